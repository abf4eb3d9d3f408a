/*
 * Wraps native calls for a Windows game client. Win32API declares kernel32 and user32 imports and
 * uses them to find the current process's top-level window by enumerating windows. BRALETECHelper
 * looks up exports by name in the module handle that LoadDll returns, turns each export into a
 * stdcall delegate and calls it. It returns -1 when either the handle or the export is zero.
 * BRALETECHelper_360 only declares imports from 360GameEngine.dll and a few user32 window helpers.
 * The engine calls after GameEngine_GetInterface_f take the pointer it returns as their `ge`
 * argument.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace BRALETEC
{
    public class Win32API
    {
        /// <summary>
        /// EnumWindows callback signature; returning false stops the enumeration, and GetProcessWnd
        /// uses lParam to carry the process id it is looking for.
        /// </summary>
        public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetModuleHandle(string lpLibFileName);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr LoadLibrary(string lpLibFileName);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadLibraryEx(string lpLibFileName, IntPtr hModule, uint dwFlags);
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int MessageBoxA(IntPtr hWnd, byte[] text, byte[] caption, uint type);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hLibModule);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, uint lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        /// <summary>
        /// Called from inside the enumeration callback so that an early stop can be told apart from
        /// a real EnumWindows failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void SetLastError(uint dwErrCode);

        /// <summary>
        /// 获取当前所在进程的窗口句柄
        /// </summary>
        /// <returns></returns>
        public static IntPtr GetProcessWnd()
        {
            // Captured by the anonymous callback below and written from inside it, so it holds the
            // match after EnumWindows returns.
            IntPtr ptrWnd = IntPtr.Zero;
            uint pid = (uint)Process.GetCurrentProcess().Id;  // 当前进程 ID

            // The current process id goes in as lParam and comes back as the callback's second
            // argument for the comparison.
            bool bResult = EnumWindows(new WNDENUMPROC(delegate (IntPtr hwnd, uint lParam) {
                uint id = 0;

                // Only windows with no parent are checked, and the first one owned by this process
                // wins; later windows are never visited.
                if (GetParent(hwnd) == IntPtr.Zero) {
                    Win32API.GetWindowThreadProcessId(hwnd, ref id);
                    if (id == lParam) { // 找到进程对应的主窗口句柄
                        ptrWnd = hwnd;  // 把句柄缓存起来
                        // Clears the last error, so the check after EnumWindows reads 0 for this
                        // deliberate stop.
                        Win32API.SetLastError(0);   // 设置无错误
                        return false;   // 返回 false 以终止枚举窗口
                    }
                }

                return true;
            }), pid);

            // A false result with error 0 means the callback stopped on a match. A false result
            // with a nonzero error is a real failure and gives zero. A true result means no window
            // matched, so ptrWnd is still zero.
            if (!bResult && Marshal.GetLastWin32Error() != 0)
            {
                return IntPtr.Zero;
            }

            return ptrWnd;
        }
    }

    public partial class BRALETECHelper
    {
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int AuthenticDelegate(IntPtr hWnd, string Uid);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int IsparameterDelegate(int num);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int PayDelegate(string payment);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int BraleTecCcallback();
        
        /// <summary>
        /// Calls the "SY_Start" export with no arguments and returns its int result. A -1 from the
        /// export itself looks the same as a missing module or export.
        /// </summary>
        public int SycallbackGame()
        {
            IntPtr dll = LoadDll();
            if (dll != IntPtr.Zero)
            {
                IntPtr P_ACTest = Win32API.GetProcAddress(dll, "SY_Start");
                if (P_ACTest != IntPtr.Zero)
                {
                    // The raw address is wrapped in a delegate whose signature and stdcall
                    // convention must match the export; a mismatch corrupts the stack rather than
                    // failing the lookup.
                    BraleTecCcallback ACTest = (BraleTecCcallback)Marshal.GetDelegateForFunctionPointer(P_ACTest, typeof(BraleTecCcallback));
                    return ACTest();
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 启动渠道登录功能以及初始化功能
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Uid"></param>
        /// <returns></returns>
        public int SyUserAuthentic(IntPtr hWnd,string Uid)
        {
            // Same lookup-then-call pattern for "SY_UserAuthentic", passing the window handle and
            // Uid straight through and returning the export's result.
            IntPtr dll = LoadDll();
            if (dll != IntPtr.Zero)
            {
                IntPtr P_ACTest = Win32API.GetProcAddress(dll, "SY_UserAuthentic");
                if (P_ACTest != IntPtr.Zero)
                {
                    AuthenticDelegate ACTest = (AuthenticDelegate)Marshal.GetDelegateForFunctionPointer(P_ACTest, typeof(AuthenticDelegate));
                    return ACTest(hWnd,Uid);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 渠道支付唤起
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        public int SyPay(string payment)
        {
            // Passes the payment string to the "SY_Pay" export and returns its result, or -1 when
            // the module or export is missing.
            IntPtr dll = LoadDll();
            if (dll != IntPtr.Zero)
            {
                IntPtr P_ACTest = Win32API.GetProcAddress(dll, "SY_Pay");
                if (P_ACTest != IntPtr.Zero)
                {
                    PayDelegate ACTest = (PayDelegate)Marshal.GetDelegateForFunctionPointer(P_ACTest, typeof(PayDelegate));
                    return ACTest(payment);
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        
        public int SYIsparameter(int num)
        {
            IntPtr dll = LoadDll();
            if (dll != IntPtr.Zero)
            {
                IntPtr P_ACTest = Win32API.GetProcAddress(dll, "SY_Isparameter");
                if (P_ACTest != IntPtr.Zero)
                {
                    IsparameterDelegate ACTest = (IsparameterDelegate)Marshal.GetDelegateForFunctionPointer(P_ACTest, typeof(IsparameterDelegate));
                    // The native result is discarded, so any successful lookup returns 0 whatever
                    // the export reports.
                    ACTest(num);
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
    }

    public class BRALETECHelper_360
    {
        public delegate bool EnumWindowsProc(IntPtr hWnd, int param);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool GameEngine_Init_f(string chGkey, int gType, IntPtr hWndGameHwnd);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr GameEngine_GetInterface_f();

        /// <summary>
        /// Writes into chParam; the StringBuilder needs a capacity of at least iSize characters
        /// before the call, since iSize tells the native side how much it may write.
        /// </summary>
        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int IGetGameParam_f(IntPtr ge, StringBuilder chParam, int iSize);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int IGetGameParamByKey_f(IntPtr ge, string chKey, StringBuilder chParam, int iSize);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool BShowIapPayWnd_f(IntPtr ge, string chUserID, string chSkey, string chAmount);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool BShowMiniPayWnd_f(IntPtr ge, string chUserID, string chSkey, string chAmount, string chRid,string chPid,string strExtscp,string strPayKey);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool BSetPayWndSize_f(IntPtr ge, int w, int h);

        [DllImport("360GameEngine.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool GameEngine_Release_f(IntPtr ge);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Same user32 entry point as Win32API.EnumWindows, bound here to an int lParam and this
        /// class's callback type.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        public static extern bool EnumWindows(EnumWindowsProc enumProc, int lParam);

        // 获取进程标识符 
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        // 获取窗口标题 
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpWindowText, int nMaxCount);

        // 获取指定窗口对应进程Id 
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
    }
}
