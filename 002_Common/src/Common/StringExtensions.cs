namespace Common
{
    public static class StringExtensions
    {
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
