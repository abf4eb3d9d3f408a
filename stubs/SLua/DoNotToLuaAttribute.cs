// Stand-in for SLua's DoNotToLuaAttribute: the marker that keeps a member out of SLua's generated
// Lua bindings. No binding generator runs here, so it only marks.
using System;

namespace SLua
{
    [AttributeUsage(AttributeTargets.All)]
    public class DoNotToLuaAttribute : Attribute
    {
    }
}
