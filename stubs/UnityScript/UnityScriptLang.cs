// Stand-in for the UnityScript runtime library: the project only names UnityScript.Lang in a `using`.
namespace UnityScript.Lang
{
    // Placeholder: C# needs a type for the namespace to exist.
    internal static class NamespacePlaceholder
    {
    }
}
