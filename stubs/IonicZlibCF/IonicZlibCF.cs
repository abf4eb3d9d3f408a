// Stand-in for DotNetZip's Compact Framework zlib build: the project only names Ionic.Zlib.CF in a
// `using` (UniLuax/LuaDatabase.cs) and uses nothing from it.
namespace Ionic.Zlib.CF
{
    // Placeholder: C# needs a type for the namespace to exist.
    internal static class NamespacePlaceholder
    {
    }
}
