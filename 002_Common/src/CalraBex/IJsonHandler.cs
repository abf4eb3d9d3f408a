/*
 * Receives JSON content one event at a time: values, keys, and object and array bounds, with end
 * events carrying member or element counts.
 */
namespace CalraBex
{
    /// This is the basic Json Handler.
    public interface IJsonHandler 
    {
        bool OnNull();

        bool OnBoolean(bool b);

        bool OnInt(int i);

        bool OnUInt(uint u);

        bool OnInt64(long i);

        bool OnUInt64(ulong u);

        bool OnDouble(double d);

        bool OnString(string str);

        bool OnStartObject();

        bool OnKey(string str);

        bool OnEndObject(int memberCount);

        bool OnStartArray();

        bool OnEndArray(int elementCount);
    }
}
