/*
 * Builds lists of asset paths per level id from up to three JSON files and answers queries on
 * them. Loading reads a string table from each file and expands {n} placeholders in every path
 * against it. It fills one deduplicated, insertion-ordered group per id, plus a list of ids in
 * play order. All state is static: Load clears it and must run before the queries. The queries
 * return the next id in order, every asset across the ordered groups without repeats, or one
 * group's paths. Remove drops a group but leaves its id in the order list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using SolriTra;

namespace IxriNix.Core
{
    public class SceneAssetGroups
    {
        private const string FileName = "AssetGroups";
        private const string ExtendFile = "AssetGroupsEx.json";

        /// <summary>
        /// Asset set for one level id: the dictionary only detects duplicates and the list keeps
        /// first-added order. _Load sets the dictionary to null once loading ends, so AddAsset can
        /// only run during loading.
        /// </summary>
        private class _Group
        {
            internal Dictionary<string, string> assets = new Dictionary<string, string>();
            internal List<string> assetsList = new List<string>();

            internal bool AddAsset(string path)
            {
                if (false == this.assets.ContainsKey(path))
                {
                    this.assetsList.Add(path);
                    this.assets.Add(path, path);
                    return true;
                }
                return false;
            }
        }

        #region Decode

        private static string _FixAssetPath(string path)
        {
            return path;
        }

        /// <summary>
        /// Replaces each {n} with strings[n] and copies other characters that sit outside braces.
        /// For example, strings ["Assets/Scenes", "Forest"] and "{0}/{1}.unity" give
        /// "Assets/Scenes/Forest.unity". Inside braces only digits count. If n is out of range the
        /// brace stays open and the following text is dropped until a later placeholder resolves,
        /// so "{5}x" with two strings yields an empty string.
        /// </summary>
        private static string _DecodeString(List<string> strings, string str)
        {
            str = _FixAssetPath(str);

            StringBuilder buf = Common.StringUtils.newStringBuilder;
            int brk = -1;   // '{'的下标
            int val = -1;   // 括号内索引
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                if (ch == '{')
                {
                    brk = i;
                    val = 0;
                }
                else if (ch == '}')
                {
                    if (brk >= 0 && val >= 0 && val < strings.Count)
                    {
                        buf.Append(strings[val]);
                        val = -1;
                        brk = -1;
                    }
                }
                else if (brk == -1)
                {
                    buf.Append(ch);
                }
                else if (char.IsDigit(ch))
                {
                    int num = ch - '0';
                    val = val * 10 + num;
                }
            }
            return buf.ToString();
        }

        /// <summary>
        /// Returns the decoded field, or an empty string when the field is missing or empty.
        /// </summary>
        private static string _DecodeStringField(JSONObject node, List<string> strings, string name)
        {
            if (node.GetField(out string str, name, string.Empty))
            {
                if (false == string.IsNullOrEmpty(str))
                {
                    return _DecodeString(strings, str);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Accepts either a string array or a single string; non-string array items and an empty
        /// single string are skipped. A given buffer is cleared and filled in place, so its earlier
        /// contents are lost.
        /// </summary>
        private static IList<string> _DecodeStringFields(JSONObject node, List<string> strings, string name, IList<string> stringBuffer = null)
        {
            JSONObject field = node.GetField(name);
            IList<string> result = stringBuffer ?? new List<string>();
            result.Clear();

            if (field != null && field.IsArray)
            {
                int count = field.Count;
                for (int i = 0; i < count; i++)
                {
                    JSONObject node2 = field[i];
                    if (node2 != null && node2.IsString)
                    {
                        result.Add(_DecodeString(strings, node2.str));
                    }
                }
            }
            else if (field != null && field.IsString)
            {
                if (false == string.IsNullOrEmpty(field.str))
                {
                    result.Add(_DecodeString(strings, field.str));
                }
            }

            return result;
        }

        #endregion

        #region Cache

        private static void _EnCacheAssetPath(IList<string> pathList, _Group group = null)
        {
            if (pathList != null)
            {
                int count = pathList.Count;

                for (int i = 0; i < count; i++)
                {
                    _EnCacheAssetPath(pathList[i], group);
                }
            }
        }

        /// <summary>
        /// Null or empty paths and calls without a group are ignored, and AddAsset drops
        /// duplicates.
        /// </summary>
        private static void _EnCacheAssetPath(string path, _Group group = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            if (group != null)
            {
                group.AddAsset(path);
            }
        }

        /// <summary>
        /// Each array item is read as a string without a type check, then decoded and given the
        /// suffix. With suffix ".prefab" and strings[0] = "Monsters", "{0}/Orc" becomes
        /// "Monsters/Orc.prefab".
        /// </summary>
        private static void _EnCacheAssetPathArrayField(JSONObject node, string field, List<string> strings, _Group group = null, string suffix = null)
        {
            JSONObject obj = node.GetField(field);
            if (obj != null && obj.IsArray)
            {
                int count = obj.Count;
                for (int index = 0; index < count; index++)
                {
                    string str = obj[index].str;
                    str = _DecodeString(strings, str);

                    if (string.IsNullOrEmpty(suffix) == false)
                    {
                        str += suffix;
                    }
                    _EnCacheAssetPath(str, group);
                }
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Maps a level id to its asset group; _Load fills it.
        /// </summary>
        private static Dictionary<int, _Group> m_groups = new Dictionary<int, _Group>();
        /// <summary>
        /// Ids in play order: ids from the files' order arrays come first, then every other loaded
        /// group id. It can hold ids that have no group.
        /// </summary>
        private static List<int> m_orderedGroups = new List<int>();

        private static void _Load(string path, bool forceDebug)
        {
            // Files are read in this order, and an id seen in an earlier file wins over the same
            // id later; missing or unparsable files are skipped.
            string[] files = new string[] { FileName + ".json", FileName + "_debug.json", ExtendFile };
            m_groups.Clear();
            m_orderedGroups.Clear();
            var loadedGroupIds = new HashSet<int>();
            List<string> strings = null;

            for (int i = 0; i < files.Length; ++i)
            {
                // The directory is joined straight to the file name, so a non-null path must
                // already end with a separator.
                string s = (path ?? FileUtility.PathCombine(FileUtility.Documents)) + files[i];

                if (false == FileUtility.Exists(s))
                {
                    continue;
                }

                JSONObject root = JSONObject.Create(FileUtility.ReadAllText(s), -2, false, false);
                if (root == null)
                {
                    continue;
                }

                int num = 0;
                root.GetField(out num, "num", 0);

                JSONObject order = root.GetField("order");
                if (order != null && order.IsArray)
                {
                    for (int j = 0; j < order.Count; j++)
                    {
                        var groupId = (int)order[j].i;
                        // The set keeps only the first position of an id that appears in several
                        // order arrays.
                        if(loadedGroupIds.Add(groupId))
                        {
                            m_orderedGroups.Add(groupId);
                        }
                    }
                }

                JSONObject stringsNode = root.GetField("strings");
                if (stringsNode != null && stringsNode.IsArray)
                {
                    // Each file with a strings array replaces the table. A file without one
                    // decodes with the previous file's table, or with null for the first file.
                    strings = new List<string>(stringsNode.Count);
                    for (int jsonIndex = 0; jsonIndex < stringsNode.Count; jsonIndex++)
                    {
                        strings.Add(stringsNode[jsonIndex].str);
                    }
                }

                JSONObject levels = root.GetField("levels");
                if (levels != null && levels.IsArray)
                {
                    for (int j2 = 0; j2 < levels.Count; j2++)
                    {
                        JSONObject level = levels[j2];
                        if (level != null && level.IsObject)
                        {
                            JSONObject info = level.GetField("info");
                            if (info != null && info.IsObject)
                            {
                                int id = 0;
                                // A level whose id is missing or already loaded is skipped
                                // entirely, not merged.
                                if (info.GetField(out id, "id") && false == m_groups.ContainsKey(id))
                                {
                                    _Group group = null;
                                    if (false == m_groups.TryGetValue(id, out group))
                                    {
                                        group = new _Group();
                                        m_groups.Add(id, group);
                                    }

                                    // One pooled buffer serves all three fields: each call clears
                                    // it, and its contents are added to the group before the next
                                    // call.
                                    using (GlobalBuffer<string> buffer = GlobalBuffer<string>.Get())
                                    {
                                        _EnCacheAssetPath(_DecodeStringFields(info, strings, "level", buffer), group);
                                        _EnCacheAssetPath(_DecodeStringFields(info, strings, "minimap", buffer), group);
                                        _EnCacheAssetPath(_DecodeStringFields(info, strings, "music", buffer), group);
                                    }
                                    _EnCacheAssetPathArrayField(level, "npcs", strings, group, ".prefab");
                                    _EnCacheAssetPathArrayField(level, "monsters", strings, group, ".prefab");
                                    _EnCacheAssetPathArrayField(level, "items", strings, group, ".prefab");
                                    _EnCacheAssetPathArrayField(level, "vfx", strings, group, ".prefab");
                                    _EnCacheAssetPathArrayField(level, "sfx", strings, group);
                                    _EnCacheAssetPathArrayField(level, "addons", strings, group);
                                }
                            }
                        }
                    }
                }
            }

            // Each group's lookup dictionary is dropped and its list trimmed once nothing more
            // will be added. Groups absent from every order array are appended to the order in the
            // dictionary's enumeration order.
            foreach (KeyValuePair<int, _Group> item in m_groups)
            {
                item.Value.assetsList.TrimExcess();
                item.Value.assets = null;
                if(loadedGroupIds.Add(item.Key))
                {
                    m_orderedGroups.Add(item.Key);
                }
            }
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        public static void Load(string path, bool forceDebug = false)
        {
            // A failure is logged and not rethrown, leaving whatever _Load had built before the
            // exception.
            try
            {
                _Load(path, forceDebug);
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
        }
        public static bool Remove(int groupId)
        {
            // The id stays in the order list, so GetNextLevelIDByCurId can still return it while
            // the asset queries skip it.
            return m_groups != null && m_groups.Remove(groupId);
        }

        /// <summary>
        /// 获取当前id的下一个ID
        /// </summary>
        /// <param name="curID">当前Id</param>
        /// <returns>获取当前id的下一个ID，没有则返回-1</returns>
        public static int GetNextLevelIDByCurId(int curID)
        {
            // Returns the id after the first match. For order [3, 7, 9], 7 gives 9, while 9 and
            // any absent id give -1.
            for (int i = 0; i < m_orderedGroups.Count; i++)
            {
                if (m_orderedGroups[i] == curID)
                {
                    if (i < m_orderedGroups.Count - 1)
                    {
                        return m_orderedGroups[i+1];
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            return -1;
        }

        public static List<string> GetAllOrderedGroupsResList()
        {
            using (GlobalBuffer<string> buffer = GlobalBuffer<string>.Get())
            {
                // The shared set removes paths repeated across groups, and it must be empty on
                // entry. Clearing it in finally leaves it empty for other users. Groups [a, b] and
                // [b, c] give [a, b, c].
                var set = GlobalDefine.stringHashSet;
                try
                {
                    for (int i = 0; i < m_orderedGroups.Count; ++i)
                    {
                        _Group group;
                        if (m_groups.TryGetValue(m_orderedGroups[i], out group) && group != null)
                        {
                            for (int j = 0; j < group.assetsList.Count; ++j)
                            {
                                var path = group.assetsList[j];
                                if(set.Add(path))
                                {
                                    buffer.Add(path);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    set.Clear();
                }
                // The list is taken before the pooled buffer is disposed at the end of the using
                // block.
                return buffer.ToList();
            }
        }

        /// <summary>
        /// 窥探某个场景的资源列表，此时不加载
        /// </summary>
        /// <param name="sceneId"></param>
        /// <returns></returns>
        private static List<string> PeekAllAssetPathByTargetScene(int sceneId)
        {
            // Returns the group's own list, not a copy, or null when nothing is loaded or the id
            // is unknown.
            if (m_groups == null || m_groups.Count == 0)
            {
                return null;
            }

            _Group group = null;
            if (m_groups.TryGetValue(sceneId, out group) && group !=null)
            {
                return group.assetsList;
            }

            return null;
        }

        public static List<string> PeekAssetPathList(int sceneId)
        {
            var assets = PeekAllAssetPathByTargetScene(sceneId);
          
            // Paths pass through a pooled buffer and ToList instead of handing out the group's own
            // list; an unknown id returns null.
            using (GlobalBuffer<string> assets2Remainder = GlobalBuffer<string>.Get())
            {

                if(assets != null)
                {
                    for (int j = 0; j < assets.Count; j++)
                    {
                        assets2Remainder.Add(assets[j]);
                    }
                    return assets2Remainder.ToList();
                }
            }

            return null;
        }
    }

    #endregion
}
