/*
 * Exposes three native matrix routines, 4x4 inverse, multiply, and multiply over a pointer array
 * with a count, as delegates in an array built on the first call and shared afterwards.
 */
namespace IxriNix.NativeCore
{
    using System;


    public static class NativeMathAPI
    {
        static object[] _API = null;

        public static object[] GetInterfaces()
        {
            if (_API == null)
            {
                _API = new object[]
                {
                    new System.Action<IntPtr , IntPtr>(NativeCore.DLLAPI.IxriNix_Math_Mat4_Inverse),
                    new System.Action<IntPtr , IntPtr , IntPtr>(NativeCore.DLLAPI.IxriNix_Math_Mat4_Mul),
                    new System.Action<IntPtr , IntPtr , IntPtr,int>(NativeCore.DLLAPI.IxriNix_Math_Mat4_Mul_P3Array),
                };
            }
            return _API;
        }

    }
}
