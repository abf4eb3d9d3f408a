/*
 * Internal invocation categories from Integer 0 to IntPtr 7, covering enums, value types and
 * objects.
 */
namespace ILRuntime.Runtime.Enviorment
{
    internal enum InvocationTypes
    {
        Integer = 0,
        Long = 1,
        Float = 2,
        Double = 3,
        Enum = 4,
        ValueType = 5,
        Object = 6,
        IntPtr = 7
    }
}
