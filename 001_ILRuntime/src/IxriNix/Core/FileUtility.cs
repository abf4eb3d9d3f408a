using System.IO;
using System.Text;
using Common;

namespace IxriNix.Core
{
    /// <summary>
    /// File helpers for the game's data files (SceneAssetGroups).
    /// </summary>
    public static class FileUtility
    {
        /// <summary>The folder of the game's data files (ProjectPath.ROOT).</summary>
        public static string Documents
        {
            get { return ProjectPath.ROOT; }
        }

        /// <summary>
        /// Joins folder names with '/' and ends the result with '/', ready for a file name to be
        /// appended.
        /// </summary>
        public static string PathCombine(params string[] parts)
        {
            var sb = new StringBuilder();
            foreach (var part in parts)
            {
                if (string.IsNullOrEmpty(part))
                {
                    continue;
                }
                sb.Append(part.Replace('\\', '/'));
                if (sb[sb.Length - 1] != '/')
                {
                    sb.Append('/');
                }
            }
            return sb.ToString();
        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
