using System;
using UnityEngine;

/// <summary>
/// The project's log: every line goes through UnityEngine.Debug, so Application.logMessageReceived
/// sees it too. While enable is false, Log, LogWarning and LogWrite print nothing; errors and
/// exceptions always print.
/// </summary>
public class LogFile
{
    private static LogFile _instance;

    public static LogFile Instance
    {
        get { return _instance ?? (_instance = new LogFile()); }
    }

    public bool enable = true;

    // Callers may put a tag first, as Network.SocketClient does: Log(LogName, "Status Changed: {0} -> {1}", a, b).
    // A first string that is a name (no format item, no space) followed by a string is such a tag:
    // the line is "tag: message". GVoiceCenter hands its own arguments on as one array.
    private static string Format(string format, object[] args)
    {
        if (format == null || args == null || args.Length == 0)
            return format;
        if (args[0] is string && format.IndexOfAny(new[] { '{', ' ' }) < 0)
            return format + ": " + Format((string)args[0], args.Length == 2 && args[1] is object[] ? (object[])args[1] : args[1..]);
        try
        {
            return string.Format(format, args);
        }
        catch (FormatException)
        {
            return format + " " + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()));
        }
    }

    public void Log(string format, params object[] args)
    {
        if (enable)
            Debug.Log(Format(format, args));
    }

    public void Log<T>(T o)
    {
        if (enable)
            Debug.Log(o);
    }

    public void Log<T>(string format, T arg)
    {
        Log(format, new object[] { arg });
    }

    public void Log<T1, T2>(string format, T1 arg1, T2 arg2)
    {
        Log(format, new object[] { arg1, arg2 });
    }

    public void Log<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
    {
        Log(format, new object[] { arg1, arg2, arg3 });
    }

    public void LogWrite(string format, params object[] args)
    {
        Log(format, args);
    }

    public void LogWarning(string format, params object[] args)
    {
        if (enable)
            Debug.LogWarning(Format(format, args));
    }

    public void LogError(string format, params object[] args)
    {
        Debug.LogError(Format(format, args));
    }

    public void LogError(Exception e)
    {
        LogException(e);
    }

    public void LogError<T>(T o)
    {
        if (o is Exception)
            LogException(o as Exception);
        else
            Debug.LogError(o);
    }

    public void LogError<T>(string format, T arg)
    {
        LogError(format, new object[] { arg });
    }

    public void LogError<T1, T2>(string format, T1 arg1, T2 arg2)
    {
        LogError(format, new object[] { arg1, arg2 });
    }

    public void LogError<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
    {
        LogError(format, new object[] { arg1, arg2, arg3 });
    }

    public void LogException(Exception e)
    {
        if (e != null)
            Debug.LogException(e);
    }

    public void LogException(string tag, Exception e)
    {
        Debug.LogError(string.Format("{0}: {1}", tag, e));
    }
}
