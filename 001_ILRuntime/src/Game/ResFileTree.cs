/*
 * Caches file trees by directory name for the life of the process. GetTree only looks up a tree.
 * On a miss, CacheTree loads "<dirName>.fls", so "ui" reads "ui.fls", and it stores the tree only
 * when both the list file read and the tree build succeed.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

namespace Game {
    public static class ResFileTree {
        const string ExtensionName = "fls";

        private static Dictionary<string, FileTree> m_trees;

        static ResFileTree() {
            m_trees = new Dictionary<string, FileTree>();
        }

        public static FileTree GetTree(string dirName) {
            FileTree tree = null;
            if (m_trees.TryGetValue(dirName, out tree)) {
                return tree;
            }
            return null;
        }

        /// <summary>
        /// Failed loads are not cached, so each call for a missing or unreadable list retries the
        /// read and returns null.
        /// </summary>
        public static FileTree CacheTree(string dirName) {
            FileTree tree = null;
            if (m_trees.TryGetValue(dirName, out tree)) {
                return tree;
            }

            var newTree = LoadTree(dirName);
            if (newTree != null) {
                m_trees.Add(dirName, newTree);
                tree = newTree;
            }
            return tree;
        }

        private static FileTree LoadTree(string dirName) {
            string fn = string.Format("{0}.{1}", dirName, ExtensionName);

            var listFile = new FileListFile();
            if (listFile.ReadFromFile(fn)) {
                FileTree tree = new FileTree();
                if (tree.LoadFromFileList(listFile)) {
                    return tree;
                }
            }
            return null;
        }
    }
}
