/*
 * Exposes three matrix routines that call native code when it is available and fall back to Unity
 * and MathLib math otherwise. The static constructor asks once, through reflection, for the native
 * delegates; each wrapper then pins its ref and array arguments with fixed and passes raw
 * pointers.
 */
namespace NGUIBoost
{
    public static class NativeMathAPI
    {
        #region Native Method BridgeFunc
        static System.Action<System.IntPtr, System.IntPtr> _Math_Mat4_Inverse;
        static System.Action<System.IntPtr, System.IntPtr, System.IntPtr> _Math_Mat4_Mul;
        static System.Action<System.IntPtr, System.IntPtr, System.IntPtr, int> _Math_Mat4_Mul_P3Array;
        /// <summary>
        /// The three delegates are installed together only when the returned array has at least
        /// three entries of exactly the expected delegate types; otherwise all stay null and every
        /// wrapper takes its managed path.
        /// </summary>
        static NativeMathAPI()
        {
            var funcs = Common.Utils.RflxStaticCall("IxriNix.NativeCore.NativeMathAPI", "GetInterfaces", null
                , "Assembly-CSharp-firstpass") as object[];
            if( funcs != null
             && funcs.Length >= 3)
            {
                var f1 = funcs[0] as System.Action<System.IntPtr, System.IntPtr>;
                var f2 = funcs[1] as System.Action<System.IntPtr, System.IntPtr, System.IntPtr>;
                var f3 = funcs[2] as System.Action<System.IntPtr, System.IntPtr, System.IntPtr, int>;

                if(f1 != null && f2 != null && f3 != null)
                {
                    _Math_Mat4_Inverse = f1;
                    _Math_Mat4_Mul = f2;
                    _Math_Mat4_Mul_P3Array = f3;
                    LogFile.Instance.Log("NativeMathAPI Setup.");
                }
            }
        }
        #endregion

        #region Native Method Wrappper
        public unsafe static void Mat4_Inverse(ref UnityEngine.Matrix4x4 output, ref UnityEngine.Matrix4x4 mat)
        {
            if(_Math_Mat4_Inverse != null)
            {
                fixed (UnityEngine.Matrix4x4* pOut = &output)
                    fixed(UnityEngine.Matrix4x4* pMat = &mat)
                    {
                        _Math_Mat4_Inverse((System.IntPtr)pOut, (System.IntPtr)pMat);
                    }
            }
            else
            {
                // Without the native routine the result is Unity's Matrix4x4.inverse.
                output = mat.inverse;
            }
            

        }

        public unsafe static void Mat4_Mul(ref UnityEngine.Matrix4x4 output, ref UnityEngine.Matrix4x4 mat1, ref UnityEngine.Matrix4x4 mat2)
        {
            if(_Math_Mat4_Mul != null)
            {
                fixed (UnityEngine.Matrix4x4* pOut = &output)
                    fixed (UnityEngine.Matrix4x4* pM1 = &mat1)
                        fixed (UnityEngine.Matrix4x4* pM2 = &mat2)
                        {
                            _Math_Mat4_Mul((System.IntPtr)pOut, (System.IntPtr)pM1, (System.IntPtr)pM2);
                        }
            }
            else
            {
                MathLib.Mul(ref output, ref mat1, ref mat2);
            }
        }

        /// <summary>
        /// The native delegate takes output, matrix, input, count in that order, unlike this
        /// wrapper. Both paths handle count points, so i and o need at least count entries; the
        /// managed path transforms each point with MathLib.TransformCoord.
        /// </summary>
        public unsafe static void Mat4_Mul_P3Array(ref UnityEngine.Matrix4x4 mat, UnityEngine.Vector3[] i, UnityEngine.Vector3[] o, int count)
        {
            if(_Math_Mat4_Mul_P3Array != null)
            {
                // Pinning keeps the garbage collector from moving the matrix and arrays while
                // native code reads and writes through the pointers.
                fixed (UnityEngine.Matrix4x4* pM = &mat)
                    fixed (UnityEngine.Vector3* pI = i)
                        fixed (UnityEngine.Vector3* pO = o)
                        {
                            _Math_Mat4_Mul_P3Array((System.IntPtr)pO, (System.IntPtr)pM, (System.IntPtr)pI, count);
                        }
            }
            else
            {
                for (int j = 0; j < count; j++)
                    MathLib.TransformCoord(ref o[j], ref mat, ref i[j]);
            }
        }
        #endregion
    }
}
