/*
 * Wraps the native asset bundle decompressor in a by-ref delegate that the static constructor
 * stores and GetInterface hands out. Each call forwards to DLLAPI.AB_Decompress and passes the
 * native out size back through the ref fileSize. If the native library is missing, the call logs
 * the exception, passes null to IxriNix.ArcReactor.AssetBundleCache.SetNativeBundleDecompressor by
 * reflection, and returns ABDEC_INVALID_C_FUNCTION.
 */
using IxriNix;
using System;

namespace IxriNix.NativeCore
{
    public static class AssetBundleUtil
    {
        private const int ABDEC_INVALID_C_FUNCTION = -1000;
        private static SystemEX.Func_ByRef<string, string, int, IntPtr, int> _Decompressor;
        private static int _Decompress(ref string inputFilePath, ref string outputFilePath, ref int fileSize, ref IntPtr context) {
            var ret = 0;
            try {
                // Only DllNotFoundException is caught here, so any other native or marshalling
                // exception leaves the method.
                ret = DLLAPI.AB_Decompress(inputFilePath, outputFilePath, out fileSize, context);                
            }catch(System.DllNotFoundException e) {
                try {
                    LogFile.Instance.LogException(e);
                    Common.Utils.RflxStaticCall(
                        "IxriNix.ArcReactor.AssetBundleCache", 
                        "SetNativeBundleDecompressor",
                        new object[]{null},
                        "GalreRen");
                    LogFile.Instance.LogError("Native bundle decompressor not found.");
                }finally {
                    // Set in finally so the code is assigned even if logging or the reflection
                    // call throws, though such an exception still propagates.
                    ret = ABDEC_INVALID_C_FUNCTION;
                }
            }
            return ret;
        }

        static AssetBundleUtil()
        {
            _Decompressor = _Decompress;
            LogFile.Instance.Log("AssetBundleUtil.Setup, Has C bundle decoder : {0}", (_Decompressor != null));
        }

        public static SystemEX.Func_ByRef<string, string, int, IntPtr, int> GetInterface() {
            return _Decompressor;
        }
    }
}
