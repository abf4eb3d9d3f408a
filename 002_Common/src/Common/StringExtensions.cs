/*
 * Thin wrappers over the framework's string methods: IsNotEmpty is false for null and "", and the
 * other two simply forward their arguments.
 */
namespace Common
{
    public static class StringExtensions
    {
        /// <summary>True for a string with at least one character (ModelSkinUI).</summary>
        public static bool IsNotEmpty(this string s)
        {
            return !string.IsNullOrEmpty(s);
        }

        public static bool IsNullOrWhiteSpace(string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        public static string Join(string separator, params string[] values)
        {
            return string.Join(separator, values);
        }
    }
}
