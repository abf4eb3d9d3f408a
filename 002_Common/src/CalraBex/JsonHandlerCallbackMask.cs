/*
 * One bit per IJsonHandler callback, in the interface's declared order. All and Default are -1,
 * which sets every bit, including the unused ones.
 */
namespace CalraBex
{
    public enum JsonHandlerCallbackMask
    {
        None = 0x0,
        OnNull = 0x1 << 0,
        OnBoolean = 0x1 << 1,
        OnInt = 0x1 << 2,
        OnUInt = 0x1 << 3,
        OnInt64 = 0x1 << 4,
        OnUInt64 = 0x1 << 5,
        OnDouble = 0x1 << 6,
        OnString = 0x1 << 7,
        OnStartObject = 0x1 << 8,
        OnKey = 0x1 << 9,
        OnEndObject = 0x1 << 10,
        OnStartArray = 0x1 << 11,
        OnEndArray = 0x1 << 12,
        All = -1,
        Default = -1,
    }
}
