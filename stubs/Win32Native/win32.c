/* Stand-in for the native libraries that the PC channels 610 and 611 call through P/Invoke: the Windows
 * system libraries user32.dll and kernel32.dll, and the 360 launcher's SDK 360GameEngine.dll (a sign-in and
 * payment service). Plain: this machine has no windows, loads no Windows library, signs nobody in and
 * takes no payment. Built by Win32Native.targets as user32.dll.so, kernel32.dll.so and 360GameEngine.dll.so
 * (the names .NET looks for on Linux) into the output folder of the host and the tests. */
#include <stddef.h>

typedef int (*enum_proc)(void *hwnd, long lparam);

/* user32 */
int EnumWindows(enum_proc proc, long lparam) { (void)proc; (void)lparam; return 1; } /* no window to visit */
void *GetParent(void *hwnd) { (void)hwnd; return NULL; }
void *GetForegroundWindow(void) { return NULL; }
unsigned GetWindowThreadProcessId(void *hwnd, unsigned *pid) { (void)hwnd; if (pid) *pid = 0; return 0; }
int GetWindowTextW(void *hwnd, void *text, int max) { (void)hwnd; (void)text; (void)max; return 0; }
int GetWindowText(void *hwnd, void *text, int max) { (void)hwnd; (void)text; (void)max; return 0; }
int MessageBoxA(void *hwnd, const char *text, const char *caption, unsigned type) { (void)hwnd; (void)text; (void)caption; (void)type; return 0; }

/* kernel32 */
static unsigned last_error;
void *GetModuleHandle(const char *name) { (void)name; return NULL; }
void *LoadLibrary(const char *name) { (void)name; last_error = 126; return NULL; } /* ERROR_MOD_NOT_FOUND */
void *LoadLibraryEx(const char *name, void *file, unsigned flags) { (void)name; (void)file; (void)flags; last_error = 126; return NULL; }
void *GetProcAddress(void *module, const char *name) { (void)module; (void)name; return NULL; }
int FreeLibrary(void *module) { (void)module; return 0; }
void SetLastError(unsigned code) { last_error = code; }

/* 360GameEngine: the launcher is not running, so nothing signs in and no payment window opens */
int GameEngine_Init_f(const char *gkey, int type, void *hwnd) { (void)gkey; (void)type; (void)hwnd; return 0; }
void *GameEngine_GetInterface_f(void) { return NULL; }
int IGetGameParam_f(void *ge, void *param, int size) { (void)ge; (void)param; (void)size; return 0; }
int IGetGameParamByKey_f(void *ge, const char *key, void *param, int size) { (void)ge; (void)key; (void)param; (void)size; return 0; }
int BShowIapPayWnd_f(void *ge, const char *uid, const char *skey, const char *amount) { (void)ge; (void)uid; (void)skey; (void)amount; return 0; }
int BShowMiniPayWnd_f(void *ge, const char *uid, const char *skey, const char *amount, const char *rid, const char *pid, const char *ext, const char *key)
{ (void)ge; (void)uid; (void)skey; (void)amount; (void)rid; (void)pid; (void)ext; (void)key; return 0; }
int BSetPayWndSize_f(void *ge, int w, int h) { (void)ge; (void)w; (void)h; return 0; }
int GameEngine_Release_f(void *ge) { (void)ge; return 0; }
