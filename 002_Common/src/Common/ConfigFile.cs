/*
 * Loads a configuration tree from an XML file or a binary file and answers typed reads addressed
 * by dotted paths. Each node holds a name, a list of typed properties, and links to its parent,
 * its first child and its next sibling. The top-level nodes form one sibling chain that starts at
 * m_root. Every read goes through FindPropertyNodeFrom, which puts the path on top of the path
 * stack in front of a name that has no dot. It then walks node names down the tree, matches the
 * last segment against properties, and can fall back on a node's "[inherit]" target. Get methods
 * return a default, sometimes after converting or logging; TryGet methods accept only the exact
 * stored type and otherwise return false.
 */
using BaseMono.Xml;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Security;
using System.Globalization;
using System.Linq;

namespace Common
{
    public class ConfigFile
    {
        #region tree items
        /// <summary>
        /// Reserved property name. When a lookup misses a property, the node's property with this
        /// name (if its type is STRING) names another node path to search for the same property
        /// name.
        /// </summary>
        private const string INHERIT_FROM = "[inherit]";

        /// <summary>
        /// The order of these values is part of both formats. The binary loader casts a stored
        /// int32 straight to this enum, and GetTypeFromName turns an index into DataTypeName into a
        /// value, so the two lists must stay aligned.
        /// </summary>
        private enum DataType
        {
            UnDefine = 0,
            INT,
            STRING,
            FLOAT,
            Bool,
            UINT,
            VECTOR2,
            VECTOR3,
            VECTOR4
        }

        /// <summary>
        /// One typed property. Only the field that matches type carries the value: INT and UINT
        /// share intValue, FLOAT uses the double floatValue, and vectors are boxed in objValue.
        /// </summary>
        private class DataNode
        {
            public bool boolValue = false;
            public int intValue = 0;
            public double floatValue = .0;
            public string stringValue = string.Empty;
            public object objValue = null;
            public DataType type = DataType.UnDefine;
            public string nodeName = string.Empty;

            /// <summary>
            /// Resets every field except stringValue, which keeps its old text.
            /// </summary>
            public void Clear()
            {
                boolValue = false;
                intValue = 0;
                floatValue = 0;
                objValue = null;
                type = DataType.UnDefine;
                nodeName = string.Empty;
            }
        }

        private class TreeNode
        {
            public List<DataNode> properties = null;

            /// <summary>
            /// Creates the list on first use, so a node that never got a property keeps properties
            /// null. Code that reads the raw field must allow for null.
            /// </summary>
            public List<DataNode> props
            {
                get
                {
                    if (properties == null)
                        properties = new List<DataNode>();

                    return properties;
                }
            }

            public TreeNode parent = null;
            public TreeNode firstChild = null;
            public TreeNode nextSibling = null;
            /// <summary>
            /// The XML loader increments this; the binary loader sets it from the stored child
            /// count.
            /// </summary>
            public int childCount = 0;
            public string name = string.Empty;

            public TreeNode() { }

            public TreeNode(string nodeName)
            {
                name = nodeName;
            }

            /// <summary>
            /// Drops the properties and the name but keeps the parent, child and sibling links.
            /// </summary>
            public void Clear()
            {
                properties = null;
                name = string.Empty;
            }
        }

        private static char[] PATH_SEPS = { '.' };

        /// <summary>
        /// Indexed by DataType. The XML "type" attribute is matched against these strings exactly,
        /// so UINT is spelled "unsigned int" with a space. The empty first entry maps to UnDefine.
        /// </summary>
        private static string[] DataTypeName =
        {
            "",
            "int",
            "string",
            "float",
            "bool",
            "unsigned int",
            "vector2",
            "vector3",
            "vector4"
        };

        #endregion

        /// <summary>
        /// currentPath peeks the newest entry and PopPath removes the newest.
        /// </summary>
        private Stack<string> m_pathStack = new Stack<string>();
        /// <summary>
        /// Head of the top-level sibling chain. It is null until a load succeeds, and in that state
        /// every lookup finds nothing.
        /// </summary>
        private TreeNode m_root = null;

        /// <summary>
        /// Walks the whole sibling chain to its end, so each append costs time in proportion to the
        /// children already linked. Returns null for a node with no children.
        /// </summary>
        private TreeNode GetTheLastChildItem(TreeNode node)
        {
            if (node.firstChild == null)
            {
                return null;
            }

            TreeNode item = node.firstChild;

            while (item.nextSibling != null)
                item = item.nextSibling;

            return item;
        }

        public string currentPath
        {
            get
            {
                if (m_pathStack.Count > 0)
                    return m_pathStack.Peek();
                else
                    return string.Empty;
            }
            set
            {
                SetCurrentPath(value);
            }
        }

        /// <summary>
        /// Exceeding 10 entries only logs a warning; the push itself still happens, so the eleventh
        /// push warns and the stack grows to 11.
        /// </summary>
        public void PushPath(string currentPath)
        {
            m_pathStack.Push(currentPath);

            if (m_pathStack.Count > 10)
                LogFile.Instance.LogWarning("Config path stack overflow!");
        }

        /// <summary>
        /// Replaces the newest entry. When the stack is empty, this simply adds the path.
        /// </summary>
        public void SetCurrentPath(string currentPath)
        {
            if (m_pathStack.Count > 0)
                m_pathStack.Pop();

            PushPath(currentPath);
        }

        /// <summary>
        /// Popping an empty stack does nothing, so unbalanced pops never throw.
        /// </summary>
        public void PopPath()
        {
            if (m_pathStack.Count > 0)
                m_pathStack.Pop();
        }

        public string GetCurrentPath()
        {
            return currentPath;
        }

        /// <summary>
        /// Linear search over DataTypeName. An unknown name, or a null attribute value, matches no
        /// entry and yields UnDefine.
        /// </summary>
        private static DataType GetTypeFromName(string name)
        {
            int idx = Array.FindIndex(DataTypeName, (string s) => {
                return s == name;
            });

            if (idx != -1)
                return (DataType)idx;

			return DataType.UnDefine;
        }

        /// <summary>
        /// Reads one node record and its subtree. A record is: int32 name length, ASCII name, int32
        /// child count, int32 property count, then each property (int32 name length, ASCII name,
        /// int32 type, value), then the child records in order. Returns false at end of stream or
        /// on a zero name length; LoadFromBin uses that result to stop reading top-level records.
        /// </summary>
        private bool LoadItemFromBinary(TreeNode toLoadItem, BinaryReader reader)
        {
            // Finds the stream length by seeking to the end and then seeks back to curPos. The
            // stream must therefore support seeking.
            long curPos = reader.BaseStream.Position;
            long len = reader.BaseStream.Seek(0, SeekOrigin.End);

            if (curPos >= len)
                return false;

            reader.BaseStream.Seek(curPos, SeekOrigin.Begin);
            int nameLen = reader.ReadInt32();

            // A zero name length is treated as an end marker. The reader has already consumed
            // those four bytes.
            if (nameLen == 0)
                return false;

            byte[] nameBytes = reader.ReadBytes(nameLen);
            toLoadItem.name = System.Text.Encoding.ASCII.GetString(nameBytes);

            int childCount = reader.ReadInt32();
            toLoadItem.childCount = childCount;
            int propertyCount = reader.ReadInt32();
            for (int i = 0; i < propertyCount; ++i)
            {
                DataNode node = new DataNode();

                int propertyNameLen = reader.ReadInt32();
                byte[] propertyNameBytes = reader.ReadBytes(propertyNameLen);
                node.nodeName = System.Text.Encoding.ASCII.GetString(propertyNameBytes);

                bool readSucceed = true;
                // The stored int32 is cast to DataType without a range check, so a value outside
                // the enum falls through to the default branch.
                node.type = (DataType)reader.ReadInt32();

                switch (node.type)
                {
                    // A bool takes one byte, and any nonzero byte reads as true.
                    case DataType.Bool:
                        node.boolValue = reader.ReadByte() == 0 ? false : true;
                        break;
                    case DataType.INT:
                    // UINT is stored as int32 bits; GetUInt and TryGet_UInt cast those bits back
                    // to uint.
                    case DataType.UINT:
                        node.intValue = reader.ReadInt32();
                        break;
                    case DataType.FLOAT:
                        node.floatValue = reader.ReadDouble();
                        break;
                    // A string value has an int16 length prefix and is decoded as UTF-8, while
                    // names use an int32 prefix and ASCII.
                    case DataType.STRING:
                        short strLen = reader.ReadInt16();
                        byte[] strBytes = reader.ReadBytes(strLen);
                        node.stringValue = System.Text.Encoding.UTF8.GetString(strBytes);
                        break;
                    // Vectors reach this branch and are read below. A type that matches neither
                    // this switch nor the vector checks consumes no value bytes, and the property
                    // is still added with default fields.
                    default:
                        readSucceed = false;
                        break;
                }

                // Vector components are stored as doubles and narrowed to float, so a VECTOR3
                // value occupies 24 bytes.
                if (readSucceed == false)
                {
                    if (node.type == DataType.VECTOR2)
                    {
                        Vector2 v = Vector2.zero;
                        v.x = (float)reader.ReadDouble();
                        v.y = (float)reader.ReadDouble();

                        node.objValue = v;
                    }
                    else if (node.type == DataType.VECTOR3)
                    {
                        Vector3 v = Vector3.zero;
                        v.x = (float)reader.ReadDouble();
                        v.y = (float)reader.ReadDouble();
                        v.z = (float)reader.ReadDouble();

                        node.objValue = v;
                    }
                    else if (node.type == DataType.VECTOR4)
                    {
                        Vector4 v = Vector4.zero;
                        v.x = (float)reader.ReadDouble();
                        v.y = (float)reader.ReadDouble();
                        v.z = (float)reader.ReadDouble();
                        v.w = (float)reader.ReadDouble();

                        node.objValue = v;
                    }
                }
                toLoadItem.props.Add(node);
            }

            // The child records follow directly after the properties and are parsed recursively.
            // The child's return value is ignored, so a child that hits end of stream is still
            // linked, with an empty name.
            for (int childIdx = 0; childIdx < childCount; ++childIdx)
            {
                TreeNode childNode = new TreeNode();
                LoadItemFromBinary(childNode, reader);

                if (childNode != null)
                {
                    childNode.parent = toLoadItem;
                    if (toLoadItem.firstChild == null)
                        toLoadItem.firstChild = childNode;
                    else
                        GetTheLastChildItem(toLoadItem).nextSibling = childNode;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one node from an element whose nodeType is "childNode". Its child elements are
        /// either "nodeProperty" groups, whose children are the properties (attributes name, type
        /// and value, or v0..v3 for vectors), or nested "childNode" elements. Returns false for a
        /// null argument, an element with no children, a different nodeType, or a property with an
        /// unknown type.
        /// </summary>
        private bool LoadItemFromXmlFile(TreeNode toLoadItem, SecurityElement se)
        {
            if (toLoadItem == null || se == null || se.Children == null)
            {
                return false;
            }

            // The name is assigned before the nodeType check, so a rejected element still leaves
            // its name on the node.
            toLoadItem.name = se.Attribute("name");
            if (!"childNode".Equals(se.Attribute("nodeType")))
            {
                return false;
            }

            int childElcount = se.Children.Count;
            for (int i = 0; i < childElcount; ++i)
            {
                SecurityElement subItem = se.Children[i] as SecurityElement;
                if (subItem == null)
                {
                    continue;
                }

                if (subItem.Attribute("nodeType").Equals("nodeProperty") && subItem.Children != null)
                {
                    int subElementCount = subItem.Children.Count;
                    for (int j = 0; j < subElementCount; ++j)
                    {
                        SecurityElement propEle = subItem.Children[j] as SecurityElement;
                        if (propEle != null)
                        {
                            DataNode node = new DataNode();

                            node.nodeName = propEle.Attribute("name");
                            node.type = GetTypeFromName(propEle.Attribute("type"));

                            switch (node.type)
                            {
                                case DataType.Bool:
                                    // Compared in lower case, so "TRUE" and "True" both read as
                                    // true. Any other text logs an error and stores false.
                                    string s = propEle.Attribute("value").ToLower();
                                    if (s.Equals("true"))
                                        node.boolValue = true;
                                    else if (s.Equals("false"))
                                        node.boolValue = false;
                                    else
                                    {
                                        node.boolValue = false;
                                        LogFile.Instance.LogError("Invalid boolean data in XML file!");
                                    }
                                    break;
                                case DataType.STRING:
                                    node.stringValue = propEle.Attribute("value");
                                    break;
                                case DataType.INT:
                                    // Uses Int32.TryParse without a culture argument, so the
                                    // current culture applies, unlike the invariant culture used
                                    // for floats. A failed parse stores 0.
                                    bool succ = Int32.TryParse(propEle.Attribute("value"), out node.intValue);
                                    if (!succ)
                                    {
                                        node.intValue = 0;
                                        LogFile.Instance.LogError("Invalid integer in XML file!");
                                    }
                                    break;
                                // Parsed as uint and stored as int bits. For example, "4294967295"
                                // is kept as -1 in intValue and comes back as 4294967295 through
                                // GetUInt.
                                case DataType.UINT:
                                    string val = propEle.Attribute("value");
                                    UInt32 uInt = 0;
                                    if (!UInt32.TryParse(val, out uInt))
                                    {
                                        node.intValue = 0;
                                        LogFile.Instance.LogError("Invalid unsigned integer in XML file!");
                                    }
                                    else
                                    {
                                        node.intValue = (int)uInt;
                                    }
                                    break;
                                // The invariant culture makes "1.5" parse as 1.5 whatever the
                                // machine's locale is.
                                case DataType.FLOAT:
                                    if (!double.TryParse(propEle.Attribute("value"), NumberStyles.Float, CultureInfo.InvariantCulture, out node.floatValue))
                                    {
                                        node.floatValue = 0;
                                        LogFile.Instance.LogError("Invalid float in XML file!");
                                    }
                                    break;
                                // Each component comes from its own attribute, v0 and v1. A
                                // missing or unparsable component logs an error and becomes 0
                                // while the rest still load; v0="1.5" with no v1 gives (1.5, 0).
                                case DataType.VECTOR2:
                                    Vector2 v = Vector2.zero;

                                    for (int idx = 0; idx < 2; ++idx)
                                    {
                                        string szNum = propEle.Attribute(string.Format("v{0}", idx));
                                        float fNum = .0f;
                                        if (!float.TryParse(szNum, NumberStyles.Float, CultureInfo.InvariantCulture, out fNum))
                                        {
                                            LogFile.Instance.LogError("Invalid vector2 in XML file!");
                                        }
                                        v[idx] = fNum;
                                    }

                                    node.objValue = v;
                                    break;
                                case DataType.VECTOR3:
                                    // Vector2.zero converts implicitly to a Vector3 with z = 0, so
                                    // the vector starts as all zeros.
                                    Vector3 w = Vector2.zero;

                                    for (int idx = 0; idx < 3; ++idx)
                                    {
                                        string szNum = propEle.Attribute(string.Format("v{0}", idx));
                                        float fNum = .0f;
                                        if (!float.TryParse(szNum, NumberStyles.Float, CultureInfo.InvariantCulture, out fNum))
                                        {
                                            LogFile.Instance.LogError("Invalid vector3 in XML file!");
                                        }
                                        w[idx] = fNum;
                                    }

                                    node.objValue = w;
                                    break;
                                case DataType.VECTOR4:
                                    Vector4 x = Vector4.zero;

                                    for (int idx = 0; idx < 4; ++idx)
                                    {
                                        string szNum = propEle.Attribute(string.Format("v{0}", idx));
                                        float fNum = .0f;
                                        if (!float.TryParse(szNum, NumberStyles.Float, CultureInfo.InvariantCulture, out fNum))
                                        {
                                            LogFile.Instance.LogError("Invalid vector4 in XML file!");
                                        }
                                        x[idx] = fNum;
                                    }

                                    node.objValue = x;
                                    break;
                                // An unknown type stops this node at once. Properties already
                                // added stay on it, and LoadFromXml returns false when it sees
                                // this result.
                                default:
                                    LogFile.Instance.LogError("Invalid property type.");
                                    return false;
                            }

                            toLoadItem.props.Add(node);

                        }
                    }
                }
                else if (subItem.Attribute("nodeType").Equals("childNode"))
                {
                    // childCount counts "childNode" elements. The child is linked even when its
                    // own load returns false.
                    TreeNode childNode = new TreeNode();
                    toLoadItem.childCount++;

                    LoadItemFromXmlFile(childNode, subItem);

                    childNode.parent = toLoadItem;
                    if (toLoadItem.firstChild == null)
                        toLoadItem.firstChild = childNode;
                    else
                        GetTheLastChildItem(toLoadItem).nextSibling = childNode;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes each top-level node off the root chain in turn and clears its subtree, then sets
        /// m_root to null.
        /// </summary>
        private void Unload()
        {
            if (m_root != null)
            {
                TreeNode cur = m_root;

                for (; cur != null;)
                {
                    TreeNode next = cur.nextSibling;
                    Remove(cur);
                    cur = next;
                }
                m_root = null;
            }
        }

        /// <summary>
        /// Depth-first: children are cleared before their parent.
        /// </summary>
        private void DeleteItem(TreeNode deleteNode)
        {
            TreeNode node = deleteNode.firstChild;

            for (; node != null;)
            {
                TreeNode next = node.nextSibling;
                DeleteItem(node);
                node = next;
            }

            // Clear resets only properties and name, so the links inside the subtree stay as they
            // were.
            deleteNode.Clear();
        }

        /// <summary>
        /// Unlinks deleteNode from its sibling chain, which is the root chain when it has no
        /// parent, then clears its subtree. Returns true in every case.
        /// </summary>
        private bool Remove(TreeNode deleteNode)
        {
            TreeNode pDel = null;

            if (deleteNode.parent == null)
            {
                pDel = m_root;
            }
            else
            {
                pDel = deleteNode.parent.firstChild;
            }

            if (pDel == deleteNode)
            {
                if (deleteNode.parent != null)
                {
                    deleteNode.parent.firstChild = deleteNode.nextSibling;
                }
                // When the node heads the root chain, m_root moves on to its next sibling.
                if (m_root == pDel)
                {
                    m_root = pDel.nextSibling;
                }
            }
            else
            {
                // Finds the predecessor by walking the chain from its head.
                while (pDel != null)
                {
                    if (pDel.nextSibling == deleteNode)
                    {
                        break;
                    }
                    pDel = pDel.nextSibling;
                }

                pDel.nextSibling = deleteNode.nextSibling;
            }

            DeleteItem(deleteNode);

            return true;
        }

        /// <summary>
        /// Chooses the format by extension, ignoring case. With no known extension it tries
        /// path.xml and then path.par; for example, "cfg/ui" tries "cfg/ui.xml" and then
        /// "cfg/ui.par". The error is logged only in that fallback case.
        /// </summary>
        public bool Load(string filePath)
        {
            bool bRet = false;

            if (filePath.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                return LoadFromXml(filePath);
            else if (filePath.EndsWith(".par", StringComparison.OrdinalIgnoreCase))
                return LoadFromBin(filePath);
            else
            {
                string path = filePath + ".xml";
                bRet = LoadFromXml(path);
                if (!bRet)
                {
                    string path2 = filePath + ".par";
                    if (LoadFromBin(path2))
                        return true;
                }
                else
                    return true;
            }

            LogFile.Instance.LogError("Load {0} failed!", filePath);
            return false;
        }

        public bool LoadFromBin(string filePath)
        {
            // A missing file returns false; otherwise the result is true whenever no exception is
            // raised.
            if (!File.Exists(filePath))
                return false;
            // Opened with FileShare.Read, so other readers can keep the file open at the same
            // time.
            using (BinaryReader reader = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                TreeNode node = new TreeNode();

                bool readSucceed = LoadItemFromBinary(node, reader);

                // m_root is replaced only when the first record reads; otherwise an earlier tree
                // stays loaded and the method still returns true.
                if (readSucceed)
                {
                    m_root = node;
                }

                // Further top-level records are chained as siblings of the root until
                // LoadItemFromBinary reports end of data.
                while (readSucceed)
                {
                    TreeNode next = new TreeNode();
                    readSucceed = LoadItemFromBinary(next, reader);
                    if (readSucceed)
                    {

                        node.nextSibling = next;
                        node = next;
                    }
                }

                reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Each child element of the document element is one top-level node. Any node that fails to
        /// load makes the method return false.
        /// </summary>
        public bool LoadFromXml(string filePath)
        {
            SecurityParser sp = MonoXmlUtils.LoadXml(filePath);
            

            try
            {
                if (sp == null || sp.ToXml() == null || sp.ToXml().Children == null)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // The exception is only logged, and execution continues to the ToXml call below.
                LogFile.Instance.Log("LoadFromXml Failed: " + ex.ToString());
            }
            SecurityElement se = sp.ToXml();

            int secount = se.Children.Count;

            TreeNode last = null;
            for (int i = 0; i < secount; ++i)
            {
                SecurityElement subItem = se.Children[i] as SecurityElement;

                if (subItem != null)
                {
                    TreeNode node = new TreeNode();
                    bool bRet = LoadItemFromXmlFile(node, subItem);

                    if (bRet)
                    {
                        // m_root is set as soon as the first node loads. A later failure returns
                        // false but leaves that partial chain in place.
                        if (i == 0)
                        {
                            m_root = node;
                            last = node;
                        }
                        else
                        {
                            last.nextSibling = node;
                            last = node;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Each entry except the last is a sibling offset at one level, followed by a step down to
        /// the first child. The last entry indexes the properties. Example [1,2]: move one sibling
        /// past m_root, step to its first child, step back up through parent to that sibling, and
        /// return its property 2.
        /// </summary>
        private DataNode FindPropertyNodeFrom(List<int> indexPath)
        {
            TreeNode cur = m_root;
            for (int i = 0; i < indexPath.Count - 1; ++i)
            {
                for (int j = 0; j < indexPath[i]; ++j)
                {
                    cur = cur.nextSibling;
                    if (cur == null)
                        return null;
                }

                cur = cur.firstChild;
                if (cur == null)
                    return null;
            }

            cur = cur.parent;

            // An index past the end returns null instead of throwing.
            if (cur.properties.Count <= indexPath[indexPath.Count - 1])
                return null;

            return cur.properties[indexPath[indexPath.Count - 1]];
        }

        /// <summary>
        /// Resolves a path to a property. With currentPath "ui.panel", the name "width" becomes
        /// "ui.panel.width". "ui" is matched among the top-level nodes, "panel" among ui's
        /// children, and "width" among panel's properties. treeNode receives the matched top-level
        /// node, or the one found by an inherited lookup, not the final node.
        /// </summary>
        private DataNode FindPropertyNodeFrom(string propertyPath, out TreeNode treeNode, bool ignoreCase = false)
        {
            // Any dot makes the path absolute. A dotless name is relative to currentPath.
            bool isProp = propertyPath.IndexOf('.') == -1;
            treeNode = null;

            string path;

            if (isProp)
                path = currentPath + '.' + propertyPath;
            else
                path = propertyPath;

            // Empty segments are dropped, so "a..b" resolves like "a.b".
            string[] nodeNames = path.Split(PATH_SEPS, StringSplitOptions.RemoveEmptyEntries);

            int nodePathLen = nodeNames.Length;
            // At least one node name and one property name are required. A dotless name while the
            // path stack is empty has one segment and returns null.
            if (nodePathLen <= 1)
                return null;

            TreeNode cur = m_root;
            while (cur != null)
            {
                // Node names are compared case-sensitively; ignoreCase applies only to the
                // property name.
                if (cur.name.Equals(nodeNames.First()))
                    break;

                cur = cur.nextSibling;
            }

            treeNode = cur;
            if (cur == null)
                return null;

            // Descends one level per middle segment. A missing segment leaves cur null, which ends
            // the walk.
            for (int nodeName = 1; cur != null && nodeName < nodePathLen - 1; nodeName++)
            {
                cur = cur.firstChild;
                while (cur != null)
                {
                    if (cur.name.Equals(nodeNames[nodeName]))
                    {
                        break;
                    }

                    cur = cur.nextSibling;
                }
            }

            if (cur == null)
                return null;

            DataNode node = null;
            bool foundProp = false;
            TreeNode parent = cur;

            int idx = -1;

            if (cur.properties == null)
            {
                return null;
            }

            idx = cur.properties.FindIndex((DataNode n) => {
                return n.nodeName.Equals(nodeNames[nodePathLen - 1], ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
            });
            if (idx != -1)
            {
                foundProp = true;
                node = cur.properties [idx];
            }

            // Fallback: the first "[inherit]" property decides the result. A non-string one ends
            // the search with null. A string value restarts the lookup with "<value>.<property>",
            // which contains a dot and so is absolute. For example, "base.item" turns a missed
            // "width" into "base.item.width". Targets that inherit again repeat this step.
            if (node == null || !foundProp)
            {
                for (int i = 0; i < parent.properties.Count; ++i)
                {
                    DataNode p = parent.properties[i];
                    if (p.nodeName.Equals(INHERIT_FROM))
                    {
                        if (DataType.STRING != p.type)
                        {
                            break;
                        }

                        string inheritPath = p.stringValue;
                        inheritPath += '.';
                        inheritPath += nodeNames[nodePathLen - 1];

                        return FindPropertyNodeFrom(inheritPath, out treeNode, ignoreCase);
                    }
                }
                return null;
            }

            return node;
        }

        /// <summary>
        /// Returns the child count of the top-level node reached by the lookup. It needs a path
        /// with a property segment, but that property does not have to exist, because treeNode is
        /// set before the property match.
        /// </summary>
        public int GetChildCount(string path)
        {
            TreeNode node = null;
            FindPropertyNodeFrom(path, out node, false);
            if (node != null)
                return node.childCount;

            return 0;
        }

        /// <summary>
        /// An exact Bool is returned as is. Otherwise it warns and converts: an int or uint is true
        /// when nonzero, and "true" or "false" in any case are accepted. Anything else logs an
        /// error and gives false.
        /// </summary>
        public bool GetBool(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null)
            {
                LogFile.Instance.LogError("Property{0} not found", propertyPath);
                return false;
            }

            if (datanode.type == DataType.Bool)
            {
                return datanode.boolValue;
            }

            LogFile.Instance.LogWarning(string.Format("Convert {0} to bool...", propertyPath));

            switch (datanode.type)
            {
                case DataType.INT:
                case DataType.UINT:
                    return datanode.intValue != 0;
                case DataType.STRING:
                    {
                        string s = datanode.stringValue.ToLower();
                        if (s.Equals("true"))
                            return true;
                        else if (s.Equals("false"))
                            return false;
                    }
                    break;
                default:
                    break;
            }

            LogFile.Instance.LogError("Can't convert {0} to bool type!", propertyPath);

            return false;
        }

        /// <summary>
        /// An exact INT is returned as is. Other types convert after a warning: a bool gives 1 or
        /// 0, a string is parsed as an integer, and an unconvertible value logs an error and gives
        /// 0.
        /// </summary>
        public int GetInt(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null)
            {
                LogFile.Instance.LogError("Property{0} not found", propertyPath);
                return 0;
            }

            if (datanode.type == DataType.INT)
            {
                return datanode.intValue;
            }

            LogFile.Instance.LogWarning("Convert {0} to int...", propertyPath);

            int result = 0;

            switch (datanode.type)
            {
                case DataType.Bool:
                    if (datanode.boolValue == false)
                        return 0;
                    else
                        return 1;
                // The stored bits are returned unchanged, so an unsigned 4294967295 reads as -1.
                case DataType.UINT:
                    return datanode.intValue;
                case DataType.FLOAT:
                    // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
                    return (int)datanode.floatValue;
                case DataType.STRING:
                    string s = datanode.stringValue.ToLower();

                    if (Int32.TryParse(s, out result))
                        return result;
                    break;
                default:
                    break;
            }

            LogFile.Instance.LogError("Can't convert {0} to int type!", propertyPath);

            return 0;
        }

        /// <summary>
        /// An exact UINT has its int bits reinterpreted as unsigned. Other types convert after a
        /// warning, as in GetInt, and a failed conversion logs an error and returns 0.
        /// </summary>
        public uint GetUInt(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null)
            {
                LogFile.Instance.LogError("Property{0} not found", propertyPath);
                return 0;
            }

            if (datanode.type == DataType.UINT)
            {
                return (uint)datanode.intValue;
            }

            LogFile.Instance.LogWarning(string.Format("Convert {0} to uint...", propertyPath));

            uint result = 0;

            switch (datanode.type)
            {
                case DataType.Bool:
                    if (datanode.boolValue == false)
                        return 0;
                    else
                        return 1;
                case DataType.INT:
                    // Reinterprets the bits, so an INT of -1 gives 4294967295.
                    return (uint)datanode.intValue;
                case DataType.FLOAT:
                    return (uint)datanode.floatValue;
                case DataType.STRING:
                    string s = datanode.stringValue.ToLower();

                    if (UInt32.TryParse(s, out result))
                        return result;
                    break;
                default:
                    break;
            }

            LogFile.Instance.LogError("Can't convert {0} to uint type!", propertyPath);

            return 0;
        }

        /// <summary>
        /// No conversion happens here. A wrong type logs a warning and returns the zero vector; a
        /// missing property returns it without logging.
        /// </summary>
        public Vector2 GetVector2(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || datanode.type != DataType.VECTOR2)
            {
                if (datanode != null)
                    LogFile.Instance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                return Vector2.zero;
            }

            return (Vector2)datanode.objValue;
        }

        public Vector3 GetVector3(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || datanode.type != DataType.VECTOR3)
            {
                if (datanode != null)
                    LogFile.Instance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                return Vector3.zero;
            }

            return (Vector3)datanode.objValue;
        }

        public Vector4 GetVector4(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || datanode.type != DataType.VECTOR4)
            {
                if (datanode != null)
                    LogFile.Instance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                return Vector4.zero;
            }

            return (Vector4)datanode.objValue;
        }

        public string GetString(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || datanode.type != DataType.STRING)
            {
                if (datanode != null)
                    LogFile.Instance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                return string.Empty;
            }

            return datanode.stringValue;
        }

        /// <summary>
        /// Reads only FLOAT properties, narrowing the stored double. An INT property gives 0 here,
        /// with a warning.
        /// </summary>
        public float GetFloat(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || datanode.type != DataType.FLOAT)
            {
                if (datanode != null)
                    LogFile.Instance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                return .0f;
            }

            return (float)datanode.floatValue;
        }

        /// <summary>
        /// The same FLOAT property as GetFloat, returned at full double precision.
        /// </summary>
        public double GetDouble(string propertyPath, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || datanode.type != DataType.FLOAT)
            {
                if (datanode != null)
                    LogFile.Instance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                return .0;
            }

            return (double)datanode.floatValue;
        }

        /// <summary>
        /// The TryGet methods accept only the exact stored type, with no conversion and no logging.
        /// On a miss or a type mismatch they set the default value and return false.
        /// </summary>
        public bool TryGet_Bool(string propertyPath, out bool retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.Bool != datanode.type)
            {
                retValue = false;
                return false;
            }

            retValue = datanode.boolValue;

            return true;
        }

        public bool TryGet_Int(string propertyPath, out int retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.INT != datanode.type)
            {
                retValue = 0;
                return false;
            }

            retValue = datanode.intValue;

            return true;
        }

        public bool TryGet_Double(string propertyPath, out double retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.FLOAT != datanode.type)
            {
                retValue = .0;
                return false;
            }

            retValue = datanode.floatValue;

            return true;
        }

        public bool TryGet_Float(string propertyPath, out float retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.FLOAT != datanode.type)
            {
                retValue = .0f;
                return false;
            }

            retValue = (float)datanode.floatValue;

            return true;
        }

        /// <summary>
        /// An INT property fails here, although GetUInt would convert it.
        /// </summary>
        public bool TryGet_UInt(string propertyPath, out uint retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.UINT != datanode.type)
            {
                retValue = 0;
                return false;
            }

            retValue = (uint)datanode.intValue;

            return true;
        }

        public bool TryGet_String(string propertyPath, out string retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.STRING != datanode.type)
            {
                retValue = string.Empty;
                return false;
            }

            retValue = datanode.stringValue;

            return true;
        }

        public bool TryGet_Vector2(string propertyPath, out Vector2 retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.VECTOR2 != datanode.type)
            {
                retValue = Vector2.zero;
                return false;
            }

            retValue = (Vector2)datanode.objValue;

            return true;
        }

        public bool TryGet_Vector3(string propertyPath, out Vector3 retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.VECTOR3 != datanode.type)
            {
                retValue = Vector3.zero;
                return false;
            }

            retValue = (Vector3)datanode.objValue;

            return true;
        }

        public bool TryGet_Vector4(string propertyPath, out Vector4 retValue, bool ignoreCase = false)
        {
            TreeNode node = null;
            DataNode datanode = FindPropertyNodeFrom(propertyPath, out node, ignoreCase);
            if (datanode == null || DataType.VECTOR4 != datanode.type)
            {
                retValue = Vector4.zero;
                return false;
            }

            retValue = (Vector4)datanode.objValue;

            return true;
        }
    }
}
