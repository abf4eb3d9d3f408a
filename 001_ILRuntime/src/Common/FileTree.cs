using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The folders and files of a file list as a tree, looked up by relative path (case-insensitive).
    /// </summary>
    public class FileTree
    {
        public class Node
        {
            public string name;
            public Dictionary<string, Node> children;

            public bool isFile
            {
                get { return children == null; }
            }
        }

        private Node m_root = new Node { name = string.Empty, children = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase) };

        public Node root
        {
            get { return m_root; }
        }

        public bool LoadFromFileList(FileListFile list)
        {
            if (list == null)
            {
                return false;
            }
            foreach (var path in list.files)
            {
                var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                var node = m_root;
                for (int i = 0; i < parts.Length; ++i)
                {
                    bool last = i == parts.Length - 1;
                    Node child;
                    if (!node.children.TryGetValue(parts[i], out child))
                    {
                        child = new Node { name = parts[i], children = last ? null : new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase) };
                        node.children.Add(parts[i], child);
                    }
                    else if (child.isFile)
                    {
                        if (last)
                        {
                            break;
                        }
                        // a name listed as a file and then as a folder: it is a folder
                        child.children = new Dictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
                    }
                    node = child;
                }
            }
            return true;
        }

        /// <summary>
        /// The node of a relative path (file or folder), or null.
        /// </summary>
        public Node Find(string path)
        {
            var node = m_root;
            foreach (var part in path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (node.children == null || !node.children.TryGetValue(part, out node))
                {
                    return null;
                }
            }
            return node;
        }
    }
}
