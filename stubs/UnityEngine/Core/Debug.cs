// Stand-in for UnityEngine.Debug, ILogger/Logger and LogType: messages go to standard output and to
// Application.logMessageReceived(Threaded).
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        void Log(LogType logType, object message);
        void Log(object message);
        void Log(string tag, object message);
    }

    // the default handler: writes the line and raises the Application log events
    sealed class DebugLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string msg = args == null || args.Length == 0 ? format : string.Format(format, args);
            Debug.Write(logType, msg, new StackTrace(2, false).ToString());
        }
        public void LogException(Exception exception, Object context)
        {
            Debug.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception);
        }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            return filterLogType != LogType.Exception && logType <= filterLogType;
        }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Text(message)); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Text(message)); }
        public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Text(message)); }
        public void Log(object message) { Log(LogType.Log, message); }
        public void Log(string tag, object message) { Log(LogType.Log, tag, message); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    public static class Debug
    {
        static readonly object s_lock = new object();
        static readonly Logger s_logger = new Logger(new DebugLogHandler());

        /// <summary>
        /// The stub defaults to true and lets callers set it. In Unity this property is read-only
        /// and is true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;

        // writes one message to standard output and raises the log events
        internal static void Write(LogType type, string message, string stackTrace, Exception exception = null)
        {
            lock (s_lock)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                Console.Out.WriteLine(prefix + message);
                if (exception != null) Console.Out.WriteLine(exception.ToString());
                Console.Out.Flush();
            }
            Application.RaiseLog(message, stackTrace, type);
        }

        public static void Log(object message) { s_logger.Log(LogType.Log, message); }
        /// <summary>
        /// The stub drops the context, so it is logged like the one-argument overload. Unity passes
        /// the context on to the log handler.
        /// </summary>
        public static void Log(object message, Object context) { s_logger.Log(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { s_logger.LogFormat(LogType.Log, format, args); }
        public static void LogWarning(object message) { s_logger.Log(LogType.Warning, message); }
        public static void LogError(object message) { s_logger.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { s_logger.LogException(exception); }
    }
}
