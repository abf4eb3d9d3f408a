using System;
using System.Reflection;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Time, thread and reflection helpers. All six parts are built into one assembly here, so the
    /// assembly names that reflection callers give for the project's own code ("Assembly-CSharp",
    /// "Assembly-CSharp-firstpass", "GalreRen") all mean that one assembly.
    /// </summary>
    public static class Utils
    {
        private static readonly string[] _ownAssemblyNames = { "Assembly-CSharp", "Assembly-CSharp-firstpass", "GalreRen" };

        private static int _mainThreadId = Thread.CurrentThread.ManagedThreadId;

        public static void SaveMainThreadId()
        {
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static bool CheckForMainThread()
        {
            return Thread.CurrentThread.ManagedThreadId == _mainThreadId;
        }

        /// <summary>
        /// Milliseconds of a monotonic clock; it wraps like Environment.TickCount.
        /// </summary>
        public static int GetSystemTicksMS()
        {
            return Environment.TickCount;
        }

        public static long GetSystemTicksMS64()
        {
            return Environment.TickCount64;
        }

        public static int GetSystemTicksSec()
        {
            return Environment.TickCount / 1000;
        }

        public static long NowUnixTimeMS()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static void SRand(int seed)
        {
            UnityEngine.Random.InitState(seed);
        }

        public static void MemSet(byte[] buffer, byte value)
        {
            if (buffer != null)
                buffer.AsSpan().Fill(value);
        }

        /// <summary>
        /// Reads rows x columns little-endian floats, row by row.
        /// </summary>
        public static float[,] ByteArrayToFloatArray(byte[] bytes, int rows, int columns)
        {
            var ret = new float[rows, columns];
            for (int r = 0; r < rows; ++r)
                for (int c = 0; c < columns; ++c)
                    ret[r, c] = BitConverter.ToSingle(bytes, (r * columns + c) * 4);
            return ret;
        }

        /// <summary>
        /// Block pools hand out arrays whose length is a power of two.
        /// </summary>
        public static bool IsBlockAligned(int size)
        {
            return size > 0 && (size & (size - 1)) == 0;
        }

        public static int AlignToBlock(int size)
        {
            int n = 1;
            while (n < size && n > 0)
                n <<= 1;
            return n;
        }

        public static Type FindType(string typeName, string assemblyName = null)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            if (!string.IsNullOrEmpty(assemblyName))
            {
                if (Array.IndexOf(_ownAssemblyNames, assemblyName) >= 0)
                    return typeof(Utils).Assembly.GetType(typeName);
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.GetName().Name == assemblyName)
                        return asm.GetType(typeName);
                }
                return null;
            }

            var type = typeof(Utils).Assembly.GetType(typeName);
            if (type != null)
                return type;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = asm.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        public static object RflxStaticCall(string typeName, string methodName, object[] args, string assemblyName = null)
        {
            return RflxStaticCall(FindType(typeName, assemblyName), methodName, args);
        }

        /// <summary>
        /// Calls the static method of that name whose parameters take args; returns null when the
        /// type or method is missing or the call throws (the exception is logged).
        /// </summary>
        public static object RflxStaticCall(Type type, string methodName, object[] args)
        {
            if (type == null)
                return null;
            args = args ?? new object[0];
            foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !_Accepts(m.GetParameters(), args))
                    continue;
                try
                {
                    return m.Invoke(null, args);
                }
                catch (TargetInvocationException e)
                {
                    LogFile.Instance.LogException(e.InnerException ?? e);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets a static field or property; true when one of that name took the value.
        /// </summary>
        public static bool RflxSetValue(Type type, string name, object value)
        {
            if (type == null)
                return false;
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            try
            {
                var field = type.GetField(name, flags);
                if (field != null)
                {
                    field.SetValue(null, value);
                    return true;
                }
                var prop = type.GetProperty(name, flags);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(null, value);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
            return false;
        }

        private static bool _Accepts(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
                return false;
            for (int i = 0; i < ps.Length; ++i)
            {
                var t = ps[i].ParameterType;
                if (args[i] == null ? (t.IsValueType && Nullable.GetUnderlyingType(t) == null) : !t.IsInstanceOfType(args[i]))
                    return false;
            }
            return true;
        }
    }
}
