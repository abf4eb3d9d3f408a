/*
 * Size figures for one ILType: static fields, method bodies and a total.
 */
using ILRuntime.CLR.TypeSystem;

namespace ILRuntime.Runtime.Enviorment
{
    public struct TypeSizeInfo
    {
        public ILType Type;
        public int StaticFieldSize;
        public int MethodBodySize;
        public int TotalSize;
    }
}
