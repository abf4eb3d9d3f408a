using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// A file list (".fls"): one relative path a line, '/' or '\' between folders; blank lines are
    /// skipped.
    /// </summary>
    public class FileListFile
    {
        private readonly List<string> m_files = new List<string>();

        public List<string> files
        {
            get { return m_files; }
        }

        /// <summary>
        /// False when the file is missing or unreadable; the list then stays empty.
        /// </summary>
        public bool ReadFromFile(string path)
        {
            m_files.Clear();
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var name = line.Trim();
                    if (name.Length > 0)
                    {
                        m_files.Add(name.Replace('\\', '/'));
                    }
                }
                return true;
            }
            catch (IOException ex)
            {
                LogFile.Instance.LogException(ex);
                return false;
            }
        }
    }
}
