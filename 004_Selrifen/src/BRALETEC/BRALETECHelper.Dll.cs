using System;

namespace BRALETEC
{
    public partial class BRALETECHelper
    {
        /// <summary>
        /// File name of the launcher SDK library that exports the SY_* functions.
        /// </summary>
        public const string DllName = "SY_SDK.dll";

        private static IntPtr _dll = IntPtr.Zero;

        /// <summary>
        /// The SDK library's handle, loaded on first use; IntPtr.Zero when it cannot be loaded
        /// (no such file, or a system without kernel32), which the callers answer with -1.
        /// </summary>
        private IntPtr LoadDll()
        {
            if (_dll == IntPtr.Zero)
            {
                try
                {
                    _dll = Win32API.GetModuleHandle(DllName);
                    if (_dll == IntPtr.Zero)
                    {
                        _dll = Win32API.LoadLibrary(DllName);
                    }
                }
                catch (Exception e)
                {
                    LogFile.Instance.LogWarning("{0} not loaded: {1}", DllName, e.Message);
                }
            }
            return _dll;
        }
    }
}
