/*
 * Turns type names written as strings into System.Type objects, and picks reflected methods that
 * match textual signatures. A name lookup tries, in order, a static cache seeded with C# keyword
 * types, an alias table that maps keywords to full names, Type.GetType, a per-assembly index of
 * loaded types built on first need, and finally namespace prefixes. SelectMethod feeds the return
 * type, parameter and type-argument strings through ParseFullTypeName and compares the resolved
 * types against a MethodInfo array. Those strings can come from ParseMethodSignature. The caches
 * and one StringBuilder are static and shared by all instances. The namespace list and the
 * character table belong to each instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Linq;

namespace Common
{
    /// <summary>
    /// Static members hold the shared caches and string helpers. Instance members add a namespace
    /// search list and a 256-entry character table that the parsers consult through IsGenericTag
    /// and IsWriteSpaceChar.
    /// </summary>
    public class TypeHelper
    {
        #region AssemblyCache
        /// <summary>
        /// Only read by IsNamespaceExists; nothing shown here adds to it.
        /// </summary>
        private static HashSet<string> m_namespaces = new HashSet<string>();
        /// <summary>
        /// Maps a short name such as "int" to a full name such as "System.Int32". FindType swaps
        /// the name for its full form before the second cache lookup. AddAlias never overwrites an
        /// existing key.
        /// </summary>
        private static Dictionary<string, string> m_typenameAlias = new Dictionary<string, string>();

        /// <summary>
        /// One shared buffer for every string-building method. Each user sets Length to 0 first and
        /// calls ToString before another user can run, so two of these methods must not run at the
        /// same time.
        /// </summary>
        private static StringBuilder m_stringBuilder = new StringBuilder(100);
        /// <summary>
        /// Keyed by full names, by keyword names ("int") and by CLR short names ("Int32"). It is
        /// static, so ClearCache on any instance empties it for all instances.
        /// </summary>
        private static Dictionary<string, Type> m_typeCache = new Dictionary<string, Type>();
        /// <summary>
        /// Namespaces that FindType tries as prefixes after the caller's own list. AddNamespace
        /// keeps the entries unique.
        /// </summary>
        private List<string> m_namespaceList = new List<string>();
        /// <summary>
        /// These five characters end the namespace scan in GetNamespaceList. They are also the only
        /// entries whose statistics ResetKeyChars clears.
        /// </summary>
        private static char[] m_genericTagChars = new[] { '<', '`', '[', ']', '>' };

        private static TypeHelper _sharedInstance = null;

        #region identifier attribute
        public List<string> namespaceList
        {
            get { return m_namespaceList; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Created lazily on first read and then reused.
        /// </summary>
        public static TypeHelper sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new TypeHelper();
                }
                return _sharedInstance;
            }
        }

        /// <summary>
        /// Indexed by character code, so every character passed to the lookup helpers must have a
        /// code below 256; a higher code indexes past the array. Array elements start with every
        /// field at 0/false because the struct constructor is not run for them.
        /// </summary>
        private CharStatInfo[] m_charStat = new CharStatInfo[256];

        /// <summary>
        /// SetupKeyChars sets the classification flags. ResetKeyChars then sets firstIndex and
        /// lastIndex to -1 for the five generic-tag characters.
        /// </summary>
        public TypeHelper()
        {
            SetupKeyChars();
            ResetKeyChars();
        }

        /// <summary>
        /// Marks the five generic-tag characters and the four whitespace characters (space,
        /// newline, carriage return, tab). The flags are never cleared afterwards.
        /// </summary>
        private void SetupKeyChars()
        {
            for(int i = 0;i < m_genericTagChars.Length;++i)
            {
                m_charStat[(int)m_genericTagChars[i]].isGenericTagChar = true;
            }

            m_charStat[(int)' '].isWriteSpaceChar = true;
            m_charStat[(int)'\n'].isWriteSpaceChar = true;
            m_charStat[(int)'\r'].isWriteSpaceChar = true;
            m_charStat[(int)'\t'].isWriteSpaceChar = true;
        }

        /// <summary>
        /// Clears only the counts and indexes, leaving the flags. This covers '&lt;', which
        /// ParseFullTypeName reads after TrimScan. Counts for other characters are not reset
        /// between TrimScan calls.
        /// </summary>
        private void ResetKeyChars()
        {
            for (int i = 0; i < m_genericTagChars.Length; ++i)
            {
                var c = m_genericTagChars[i];
                m_charStat[(int)c].Clear();
            }
        }

        /// <summary>
        /// Requires a character code below 256 (see m_charStat).
        /// </summary>
        public bool IsGenericTag(char c)
        {
            return m_charStat[(int)c].isGenericTagChar;
        }

        public bool IsWriteSpaceChar(char c)
        {
            return m_charStat[(int)c].isWriteSpaceChar;
        }

        /// <summary>
        /// Per-character statistics filled by TrimScan, plus the fixed classification flags set in
        /// SetupKeyChars.
        /// </summary>
        private struct CharStatInfo
        {
            public int firstIndex;
            public int lastIndex;
            public int count;
            public bool isWriteSpaceChar;
            public bool isGenericTagChar;

            /// <summary>
            /// The defaults mark "not seen" as -1. The flags always start false.
            /// </summary>
            public CharStatInfo(int _firstIndex = -1, int _lastIndexd = -1, int _count = 0)
            {
                firstIndex = _firstIndex;
                lastIndex = _lastIndexd;
                count = _count;
                isWriteSpaceChar = false;
                isGenericTagChar = false;
            }

            /// <summary>
            /// Leaves isWriteSpaceChar and isGenericTagChar untouched, so the classification
            /// survives a reset.
            /// </summary>
            public void Clear()
            {
                firstIndex = -1;
                lastIndex = -1;
                count = 0;
            }
        }

        #region static

        public const char NamespaceSeperatorChar = '.';

        /// <summary>
        /// Each of the 16 keywords gets two entries. The alias table maps it to its System name,
        /// and the type cache maps it directly to the type, so FindType("int") returns on its first
        /// lookup.
        /// </summary>
        static TypeHelper()
        {
            m_typenameAlias["object"] = "System.Object";
            m_typenameAlias["void"] = "System.Void";
            m_typenameAlias["bool"] = "System.Boolean";
            m_typenameAlias["char"] = "System.Char";
            m_typenameAlias["byte"] = "System.Byte";
            m_typenameAlias["sbyte"] = "System.SByte";
            m_typenameAlias["short"] = "System.Int16"; ;
            m_typenameAlias["ushort"] = "System.UInt16";
            m_typenameAlias["int"] = "System.Int32";
            m_typenameAlias["uint"] = "System.UInt32";
            m_typenameAlias["long"] = "System.Int64";
            m_typenameAlias["ulong"] = "System.UInt64";
            m_typenameAlias["float"] = "System.Single";
            m_typenameAlias["double"] = "System.Double";
            m_typenameAlias["decimal"] = "System.Decimal";
            m_typenameAlias["string"] = "System.String";

            m_typeCache["object"] = typeof(object);
            m_typeCache["void"] = typeof(void);
            m_typeCache["bool"] = typeof(bool);
            m_typeCache["char"] = typeof(char);
            m_typeCache["byte"] = typeof(byte);
            m_typeCache["sbyte"] = typeof(sbyte);
            m_typeCache["short"] = typeof(short);
            m_typeCache["ushort"] = typeof(ushort);
            m_typeCache["int"] = typeof(int);
            m_typeCache["uint"] = typeof(uint);
            m_typeCache["long"] = typeof(long);
            m_typeCache["ulong"] = typeof(ulong);
            m_typeCache["float"] = typeof(float);
            m_typeCache["double"] = typeof(double);
            m_typeCache["decimal"] = typeof(decimal);
            m_typeCache["string"] = typeof(string);

            // Registers each type under its FullName and its CLR short name, for example
            // "System.Int32" and "Int32". typeof(object) is not passed here, so "Object" only
            // resolves through the later lookup stages.
            CacheType(typeof(void), true);
            CacheType(typeof(bool), true);
            CacheType(typeof(char), true);
            CacheType(typeof(byte), true);
            CacheType(typeof(sbyte), true);
            CacheType(typeof(short), true);
            CacheType(typeof(ushort), true);
            CacheType(typeof(int), true);
            CacheType(typeof(uint), true);
            CacheType(typeof(long), true);
            CacheType(typeof(ulong), true);
            CacheType(typeof(float), true);
            CacheType(typeof(double), true);
            CacheType(typeof(decimal), true);
            CacheType(typeof(string), true);
        }

        /// <summary>
        /// Returns whether the name resolves. A hit found through GetType is stored under the
        /// type's FullName as a side effect of TryFindType.
        /// </summary>
        public static bool CacheType(string typeName)
        {
            Type t;
            return TryFindType(typeName, out t);
        }

        /// <summary>
        /// Returns false without touching anything when the FullName is already cached. With
        /// withShortName, the short name is claimed only if no non-null entry holds it; a clash is
        /// logged and the existing entry kept. The method still returns true because the full name
        /// was added.
        /// </summary>
        public static bool CacheType(Type type, bool withShortName = false)
        {
            if (m_typeCache.ContainsKey(type.FullName))
                return false;
            
            m_typeCache[type.FullName] = type;
            
            if (withShortName)
            {
                Type tmp;
                if (!m_typeCache.TryGetValue(type.Name, out tmp) || tmp == null)
                {
                    m_typeCache[type.Name] = type;
                }
                else
                {
                    LogFile.Instance.LogError("TypeHelper.CacheType failed: {0}, already exists: {1}", type.FullName, tmp.FullName);
                }
            }

            return true;
        }

        /// <summary>
        /// On a miss the result is stored under t.FullName, not under the requested string. A
        /// lookup with a different spelling, such as an assembly-qualified name, therefore misses
        /// the cache again next time.
        /// </summary>
        public static bool TryFindType(string typeName, out Type t)
        {
            if(!m_typeCache.TryGetValue(typeName, out t))
            {
                // Can return null. In that case nothing is cached and the method returns false.
                t = TypeHelper.GetType(typeName);
                if (t != null)
                    m_typeCache[t.FullName] = t;
            }
            return t != null;
        }

        /// <summary>
        /// Type.GetType without an assembly-qualified name only searches the calling assembly and
        /// the core library. Anything else falls through to the full-name index of every loaded
        /// assembly.
        /// </summary>
        public static Type GetType(string name)
        {
            // The assembly index is keyed by full names only, so a bare "Foo" without its
            // namespace fails both stages.
            Type t = Type.GetType(name);
            if (t == null)
            {
                // Builds the index only while it is empty. Assemblies loaded after the first fill
                // are not indexed by this call.
                _CheckAssemblyCache();
                var it = _CachedAssemblies.Begin();
                while (it)
                {
                    if (it.Value.TryGetValue(name, out t))
                        break;
                    it.Next();
                }
            }
            return t;
        }

        #region Alias
        /// <summary>
        /// The type's FullName is stored, not the Type itself. FindType replaces the alias with
        /// that name and resolves it through the later stages.
        /// </summary>
        public static bool AddAlias(string alias, Type type)
        {
            if (!m_typenameAlias.ContainsKey(alias))
            {
                m_typenameAlias[alias] = type.FullName;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Joins with '.', for example {"A","B","C"} gives "A.B.C". A null or empty array gives
        /// string.Empty.
        /// </summary>
        public static string LinkNamespace(string[] namespaces)
        {
            m_stringBuilder.Length = 0;

            if (namespaces != null && namespaces.Length > 0)
            {
                m_stringBuilder.Append(namespaces[0]);
                for (int i = 1; i < namespaces.Length; ++i)
                {
                    m_stringBuilder.Append(Common.TypeHelper.NamespaceSeperatorChar);
                    m_stringBuilder.Append(namespaces[i]);
                }

                return m_stringBuilder.ToString();
            }

            return string.Empty;
        }

        public static string LinkNamespace(List<string> namespaces)
        {
            m_stringBuilder.Length = 0;

            if (namespaces != null && namespaces.Count > 0)
            {
                m_stringBuilder.Append(namespaces[0]);
                for (int i = 1; i < namespaces.Count; ++i)
                {
                    m_stringBuilder.Append(Common.TypeHelper.NamespaceSeperatorChar);
                    m_stringBuilder.Append(namespaces[i]);
                }

                return m_stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits "A.B.Type" into namespaces {"A","B"} and returns "Type". Without any '.' the
        /// namespaces output is null and the name comes back unchanged.
        /// </summary>
        public static string RemoveNamespace(string name, out List<string> namespaces)
        {
            int idx = name.LastIndexOf('.');
            if (idx == -1)
            {
                namespaces = null;
                return name;
            }

            namespaces = new List<string>();

            m_stringBuilder.Length = 0;
            // Each '.' closes the segment gathered so far. The last segment stays in the buffer
            // and is never added to the list, because it is the returned type name.
            for (int i = 0; i < name.Length; ++i)
            {
                var c = name[i];
                if(c == Common.TypeHelper.NamespaceSeperatorChar)
                {
                    namespaces.Add(m_stringBuilder.ToString());
                    m_stringBuilder.Length = 0;
                }
                else
                {
                    m_stringBuilder.Append(c);
                }
            }

            // idx is the last '.', so everything after it is the type name.
            return name.Substring(idx + 1);
        }

        /// <summary>
        /// Collects dot-separated segments but stops at the first generic-tag character.
        /// "System.Collections.Generic.List&lt;int&gt;" gives {"System","Collections","Generic"},
        /// and the trailing "List" segment is dropped because no '.' follows it. Returns null when
        /// no '.' comes before the stop.
        /// </summary>
        public List<string> GetNamespaceList(string name)
        {
            List<string> namespaces = null;

            m_stringBuilder.Length = 0;
            for (int i = 0; i < name.Length; ++i)
            {
                var c = name[i];
                // Keeps dots inside generic arguments, such as the one in "List`1[System.Int32]",
                // from producing segments.
                if(IsGenericTag(c))
                {
                    break;
                }

                if (c == Common.TypeHelper.NamespaceSeperatorChar)
                {
                    if (namespaces == null)
                        namespaces = new List<string>();
                    namespaces.Add(m_stringBuilder.ToString());
                    m_stringBuilder.Length = 0;
                }
                else
                {
                    m_stringBuilder.Append(c);
                }
            }
            return namespaces;
        }

        /// <summary>
        /// Returns null for types in the global namespace.
        /// </summary>
        public static string[] GetNamespaceList(Type type)
        {
            var nameSpace = type.Namespace;
            if (!string.IsNullOrEmpty(nameSpace))
            {
                return nameSpace.Split(Common.TypeHelper.NamespaceSeperatorChar);
            }
            return null;
        }
       
        //////////////////////////////////////////////////////////////////////////
        
        #region AssemblyCache
        public static bool IsNamespaceExists(string nameSpace)
        {
            if (string.IsNullOrEmpty(nameSpace))
            {
                return true;
            }
            m_namespaces.Contains(nameSpace);
            return true;
        }

        /// <summary>
        /// Maps an assembly FullName to a dictionary of that assembly's types keyed by type
        /// FullName. GetType walks it with the Begin/Next iterator.
        /// </summary>
        private static Collections.Generic.Dictionary<string, Dictionary<string, Type>> _CachedAssemblies = new Collections.Generic.Dictionary<string, Dictionary<string, Type>>();
        /// <summary>
        /// The fill happens once, on the first lookup that misses Type.GetType, and covers the
        /// assemblies loaded at that moment.
        /// </summary>
        private static void _CheckAssemblyCache()
        {
            if (_CachedAssemblies.Count == 0)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    _CacheAssemblyTypes(assembly);
                }
            }
        }

        /// <summary>
        /// Builds or rebuilds one assembly's entry. Calling it again for the same assembly clears
        /// the old dictionary and refills it, so loaded types can be replaced.
        /// </summary>
        private static void _CacheAssemblyTypes(Assembly asm)
        {
            Dictionary<string, Type> dict = null;
            Type[] types = null;

            try
            {
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, GetTypes throws. e.Types holds the loadable ones
                // and has null in the failed slots, so the assembly is still indexed with what did
                // load.
                List<Type> ltypes = new List<Type>();
                for (int i = 0; i < e.Types.Length; ++i)
                {
                    if (e.Types[i] != null)
                    {
                        ltypes.Add(e.Types[i]);
                    }
                }
                types = ltypes.ToArray();
            }

            // Keyed by the assembly's display name, so the same assembly maps to one entry.
            string asmName = asm.FullName;
            if (!_CachedAssemblies.TryGetValue(asmName, out dict))
            {
                dict = new Dictionary<string, Type>(types.Length);
                _CachedAssemblies.Add(asmName, dict);
            }
            else
            {
                dict.Clear();
            }

            // 重新添加, 可能需要替换.
            for (int i = 0; i < types.Length; ++i)
            {
                var t = types[i];
                if (t != null)
                {
                    dict.Add(t.FullName, t);
                }
            }

           
        }

        private static void _AssemblyLoadEventHandler(System.Object sender, AssemblyLoadEventArgs args)
        {
            var asm = args.LoadedAssembly;
            if (asm != null)
            {
                _CacheAssemblyTypes(asm);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Also removes the keyword entries the static constructor added. Keywords still resolve
        /// afterwards through the alias table and Type.GetType.
        /// </summary>
        public void ClearCache()
        {
            m_typeCache.Clear();
            m_namespaceList.Clear();
        }

        /// <summary>
        /// Duplicate names are ignored, so each prefix is tried at most once per FindType.
        /// </summary>
        public void AddNamespace(string name)
        {
            if (m_namespaceList.IndexOf(name) != -1)
                return;

            m_namespaceList.Add(name);
        }

        public void ClearNamespace()
        {
            m_namespaceList.Clear();
        }

        /// <summary>
        /// Returns null for a null or empty name. Example: "int" is a direct cache hit. "Foo" with
        /// namespaceList {"Game.Core"} first misses the cache, the aliases and GetType, then tries
        /// "Game.Core.Foo" through TryFindType, which caches a hit under its FullName.
        /// </summary>
        public Type FindType(string typeName, List<string> namespaceList = null)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;

            // find cached
            Type type = null;
            m_typeCache.TryGetValue(typeName, out type);
            if (type != null)
                return type;

            // A second cache lookup is needed because the alias swaps in a full name that may be
            // cached under that key.
            string alias = string.Empty;
            if (m_typenameAlias.TryGetValue(typeName, out alias))
            {
                typeName = alias;
            }
            // find cached
            m_typeCache.TryGetValue(typeName, out type);
            if (type != null)
                return type;

            // The result of this direct lookup is not cached here. Only hits through the prefix
            // loops below go into the cache.
            type = TypeHelper.GetType(typeName);
            if(type == null)
            {
                // The caller's prefixes are tried before the instance's m_namespaceList. Both
                // loops stop at the first hit.
                if (namespaceList != null)
                {
                    for (int i = 0; i < namespaceList.Count && type == null; ++i)
                    {
                        m_stringBuilder.Length = 0;
                        m_stringBuilder.Append(namespaceList[i]);
                        m_stringBuilder.Append('.');
                        m_stringBuilder.Append(typeName);
                        TryFindType(m_stringBuilder.ToString(), out type);
                    }
                }

                // Starts from the type left by the caller's loop, so this loop does not run once
                // the caller's prefixes found a match.
                for (int i = 0; type == null && i < m_namespaceList.Count; ++i)
                {
                    m_stringBuilder.Length = 0;
                    m_stringBuilder.Append(m_namespaceList[i]);
                    m_stringBuilder.Append('.');
                    m_stringBuilder.Append(typeName);
                    TryFindType(m_stringBuilder.ToString(), out type);
                }
            }

            return type;
        }
        
        /// <summary>
        /// 从字符串中解析出需要的函数签名
        /// </summary>
        public bool ParseMethodSignature(string _signature, out string returnType, out string methodName, out List<string> tArgName, out List<string> argName)
        {
            // Returns false only for null or whitespace-only input, otherwise true. Example: "void
            // Foo<T>(int a, List<T> b)" gives returnType "void", methodName "Foo", tArgName {"T"}
            // and argName {"int","List<T>"}. "Foo()" gives an empty returnType and a null argName,
            // the same as "Foo".
            returnType = string.Empty;
            methodName = string.Empty;
            tArgName = null;
            argName = null;

            if (!StringExtensions.IsNullOrWhiteSpace(_signature))
            {
                int idx = -1;
                int start = -1;
                int end = -1;
                // Finds the first whitespace-delimited token. idx ends on the whitespace after it,
                // or at Length if none follows.
                for (idx = 0; idx < _signature.Length; ++idx)
                {
                    if (start == -1)
                    {
                        if (!IsWriteSpaceChar(_signature[idx]))
                        {
                            start = idx;
                        }
                    }
                    else
                    {
                        if (IsWriteSpaceChar(_signature[idx]))
                        {
                            end = idx;
                            break;
                        }
                    }
                }

                var typeName = string.Empty;
                // When nothing but whitespace follows the first token there is no return type. idx
                // is reset to -1 so the method-name scan below starts at index 0.
                if (end > 0 && !StringExtensions.IsNullOrWhiteSpace(_signature.Substring(end)))
                {
                    // For "void Foo()", start 0 and end 4 give "void", and idx stays on the space,
                    // so the name scan starts just after it.
                    typeName = _signature.Substring(start, end - start);
                }
                else
                {
                    idx = -1;
                }

                returnType = typeName;

                int funcNameStart = -1;
                int funcNameEnd = -1;

                // Moves past the separator, or from -1 to 0 when there was no return type.
                ++idx;
                // for method name
                for (; idx < _signature.Length; ++idx)
                {
                    var c = _signature[idx];

                    if (funcNameStart == -1)
                    {
                        if (!IsWriteSpaceChar(c))
                        {
                            funcNameStart = idx;
                        }
                    }
                    else
                    {
                        if (IsWriteSpaceChar(c) || c == '<' || c == '(')
                        {
                            funcNameEnd = idx;
                            break;
                        }
                    }
                }

                // With no '<', '(' or whitespace after the name, the name runs to the end of the
                // string.
                if (funcNameEnd == -1)
                    funcNameEnd = (_signature.Length);

                methodName = _signature.Substring(funcNameStart, funcNameEnd - funcNameStart);

                // for generic
                int tArgStart = -1;
                // Remembered so the parameter scan can restart here when no type arguments are
                // found.
                int nameEndIdx = idx;
                m_stringBuilder.Length = 0;
                List<string> tArgNameList = null;
                // Stops at '(' so a '<' inside the parameter list is not taken for method type
                // arguments. Whitespace is skipped, so "<K, V>" gives {"K","V"}.
                for (; idx < _signature.Length; ++idx)
                {
                    var c = _signature[idx];
                    if (c == '(' )
                    {
                        break; // no 
                    }

                    if (tArgStart == -1)
                    {
                        if (c == '<')
                        {
                            tArgStart = idx + 1;
                            tArgNameList = new List<string>();
                        }
                    }
                    else
                    {
                        if (c == '>')
                        {
                            if (m_stringBuilder.Length == 0)
                            {
                                break; // error
                            }

                            tArgNameList.Add(m_stringBuilder.ToString());
                            m_stringBuilder.Length = 0;
                            break;
                        }
                        else if (tArgNameList != null)
                        {
                            if (c == ',')
                            {
                                if (m_stringBuilder.Length != 0)
                                {
                                    tArgNameList.Add(m_stringBuilder.ToString());
                                    m_stringBuilder.Length = 0;
                                }
                            }
                            else
                            {
                                if (!IsWriteSpaceChar(c))
                                {
                                    m_stringBuilder.Append(c);
                                }
                            }
                        }
                    }
                }

                if (tArgNameList != null && tArgNameList.Count > 0)
                {
                    // is generic
                    tArgName = tArgNameList;
                }
                else
                {
                    // Without type arguments the scan rewinds to just after the name, so it cannot
                    // skip past a '('.
                    idx = nameEndIdx;
                }

                // for arguments
                int argStart = -1;
                int argEnd = -1;
                int argDepth = 0;
                m_stringBuilder.Length = 0;
                List<string> argNameList = null;
                // argDepth counts '<'/'[' nesting so that commas inside "Dictionary<string,int>"
                // do not split parameters.
                for (; idx < _signature.Length; ++idx)
                {
                    var c = _signature[idx];
                    if (argStart == -1)
                    {
                        if (c == '(')
                        {
                            argStart = idx + 1;
                            argNameList = new List<string>();
                        }
                    }
                    else
                    {
                        if (c == ')')
                        {
                            if (m_stringBuilder.Length != 0)
                            {
                                argNameList.Add(m_stringBuilder.ToString());
                                m_stringBuilder.Length = 0;
                            }

                            argEnd = idx;
                            break;
                        }
                        else if (argNameList != null)
                        {
                            if (c == ',' && argDepth == 0)
                            {
                                if (m_stringBuilder.Length != 0)
                                {
                                    argNameList.Add(m_stringBuilder.ToString());
                                    m_stringBuilder.Length = 0;
                                }
                            }
                            else
                            {
                                // Whitespace is kept only at depth 0, where it separates type from
                                // parameter name. Inside brackets it is dropped so the type stays
                                // one token: "Dictionary<string, int> d" is gathered as
                                // "Dictionary<string,int> d".
                                if (c == '<' || c == '[')
                                    ++argDepth;
                                else if (c == '>' || c == ']')
                                    --argDepth;
                                if (argDepth == 0 || !IsWriteSpaceChar(c))
                                    m_stringBuilder.Append(c);
                            }
                        }
                    }
                }

                // For "()" argEnd equals argStart, and without '(' both stay -1. Either way
                // argName stays null.
                if (argEnd > argStart)
                {
                    if (argNameList.Count > 0)
                    {
                        List<string> args = new List<string>();
                        for (int i = 0; i < argNameList.Count; ++i)
                        {
                            var arg = argNameList[i];
                            // Keeps the first space-separated word, the type. " List<T> b" trims
                            // and splits into {"List<T>","b"} and yields "List<T>".
                            var nameList = arg.Trim().Split(' ');

                            if(nameList.Length > 0)
                            {
                                args.Add(nameList[0].Trim());
                            }
                        }
                        argNameList = args;
                    }
                    argName = argNameList;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits at the first whitespace run. "int  count" gives typeName "int" and memberName
        /// "count". Everything after the run, spaces included, becomes the member name. A single
        /// token returns false and leaves both outputs empty.
        /// </summary>
        public bool ParseMemberSignature(string _signature, out string typeName, out string memberName)
        {
            memberName = string.Empty;
            typeName = string.Empty;

            if (!StringExtensions.IsNullOrWhiteSpace(_signature))
            {
                var trimSignature = _signature;
                // Only leading and trailing whitespace is removed. The scan below then finds the
                // separator between the two parts.
                if (IsWriteSpaceChar(_signature[0]) || IsWriteSpaceChar(_signature[_signature.Length - 1]))
                {
                    trimSignature = _signature.Trim();
                }

                int writeSpaceStart = -1;
                int writeSpaceEnd = -1;

                // Records where the first whitespace run begins and the first non-whitespace
                // character after it. Without a following character, writeSpaceEnd stays -1 and
                // the method fails.
                for (int i = 0; i < trimSignature.Length; ++i)
                {
                    if (IsWriteSpaceChar(trimSignature[i]))
                    {
                        writeSpaceStart = i;
                        for (int j = writeSpaceStart + 1; j < trimSignature.Length; ++j)
                            if (!IsWriteSpaceChar(trimSignature[j]))
                            {
                                writeSpaceEnd = j;
                                break;
                            }
                        break;
                    }
                }

                if (writeSpaceStart != -1 && writeSpaceEnd != -1)
                {
                    string sTypeName = trimSignature.Substring(0, writeSpaceStart);
                    if (!string.IsNullOrEmpty(sTypeName))
                    {
                        string sMemberName = trimSignature.Substring(writeSpaceEnd, trimSignature.Length - writeSpaceEnd);
                        if (!string.IsNullOrEmpty(sMemberName))
                        {
                            typeName = sTypeName;
                            memberName = sMemberName;
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Removes every whitespace character anywhere in the string, not just at the ends:
        /// "List&lt; int &gt;" becomes "List&lt;int&gt;". When nothing is removed, including for
        /// null or empty input, the original instance is returned.
        /// </summary>
        public string Trim(string str)
        {
            m_stringBuilder.Length = 0;
            var removeCount = 0;
            if(!string.IsNullOrEmpty(str))
            {
                for(int i = 0;i < str.Length;++i)
                {
                    var c = str[i];

                    if(!IsWriteSpaceChar(c))
                    {
                        m_stringBuilder.Append(c);
                    }
                    else
                    {
                        removeCount++;
                    }
                }
            }

            if (removeCount <= 0)
                return str;

            return m_stringBuilder.ToString();
        }

        /// <summary>
        /// Does the same as Trim but also records, for each character, its count and its first and
        /// last index. ParseFullTypeName uses the '&lt;' count to choose a parser.
        /// </summary>
        public string TrimScan(string str)
        {
            // Clears only the generic-tag characters' statistics, which is enough for the '<'
            // check that follows.
            ResetKeyChars();
            m_stringBuilder.Length = 0;
            var removeCount = 0;
            if (!string.IsNullOrEmpty(str))
            {
                for (int i = 0; i < str.Length; ++i)
                {
                    var c = str[i];

                    // Counts every character, whitespace included, before deciding whether it is
                    // kept.
                    m_charStat[(int)c].count++;
                    m_charStat[(int)c].lastIndex = i;
                    if(m_charStat[(int)c].firstIndex == -1)
                    {
                        m_charStat[(int)c].firstIndex = i;
                    }

                    if (!IsWriteSpaceChar(c))
                    {
                        m_stringBuilder.Append(c);
                    }
                    else
                    {
                        removeCount++;
                    }
                }
            }

            if (removeCount <= 0)
                return str;

            return m_stringBuilder.ToString();
        }

        /// <summary>
        /// One node of a parsed type name: the resolved type, plus one child per generic argument
        /// when the name was generic.
        /// </summary>
        public class TypeHolder
        {
            public System.Type type;
            public List<TypeHolder> genericTypeInfoList;
        }

        /// <summary>
        /// Expects the backtick-and-bracket form, such as
        /// "System.Collections.Generic.List`1[System.Int32]". Whitespace is removed first.
        /// </summary>
        public TypeHolder ParseCSharpFullTypeName(string typeName)
        {
            var trimedName = Trim(typeName);

            return _ParseCSharpFullTypeName(trimedName);
        }

        /// <summary>
        /// Expects the angle-bracket form, such as
        /// "System.Collections.Generic.List&lt;System.Int32&gt;". Whitespace is removed first.
        /// </summary>
        public TypeHolder ParseDefinedFullTypeName(string typeName)
        {
            var trimedName = Trim(typeName);

            return _ParseDefinedFullTypeName(trimedName);
        }

        /// <summary>
        /// Chooses the parser from the '&lt;' count: "List&lt;int&gt;" goes to the angle-bracket
        /// parser, and anything without '&lt;' goes to the backtick parser, which also handles
        /// plain names.
        /// </summary>
        public TypeHolder ParseFullTypeName(string typeName)
        {
            var trimedName = TrimScan(typeName);

            // Valid only right after TrimScan, which refreshed this count.
            if (m_charStat[(int)'<'].count > 0)
                return _ParseDefinedFullTypeName(trimedName);

            return _ParseCSharpFullTypeName(trimedName);
        }
        
        /// <summary>
        /// Returns the first method whose name, return type when given, type-argument count and
        /// exact parameter types all match. With argName null the parameters are not checked, so
        /// the first match by name and the other filters wins. Any type name that fails to resolve
        /// makes the result null before the methods are scanned.
        /// </summary>
        public MethodInfo SelectMethod(MethodInfo[] methods, string methodName, string returnTypeName = null, List<string> argName = null, List<string> tArgName = null)
        {
            if (methods == null || methods.Length == 0 || string.IsNullOrEmpty(methodName))
                return null;
            
            System.Type returnType = null;
            // Each string resolves through ParseFullTypeName, so it must name a concrete type that
            // FindType can reach.
            if(!string.IsNullOrEmpty(returnTypeName))
            {
                var typeInfo = ParseFullTypeName(returnTypeName);
                if (typeInfo == null)
                    return null;
                returnType = typeInfo.type;
            }
            
            System.Type[] args = null;
            if(argName != null && argName.Count > 0)
            {
                args = new System.Type[argName.Count];
                for (int i = 0; i < argName.Count; ++i)
                {
                    var typeInfo = ParseFullTypeName(argName[i]);
                    if (typeInfo == null)
                        return null;
                    args[i] = typeInfo.type;
                }
            }

            System.Type[] tArgs = null;
            if (tArgName != null && tArgName.Count > 0)
            {
                tArgs = new System.Type[tArgName.Count];
                for (int i = 0; i < tArgName.Count; ++i)
                {
                    var typeInfo = ParseFullTypeName(tArgName[i]);
                    if (typeInfo == null)
                        return null;
                    tArgs[i] = typeInfo.type;
                }
            }

            MethodInfo result = null;

            // Methods are tried in array order, and the loop ends at the first result.
            for (int i = 0; i < methods.Length; ++i)
            {
                var method = methods[i];
                if (method.Name != methodName)
                    continue;

                if (returnType != null && method.ReturnType != returnType)
                    continue;

                // Generic definitions are considered only when the type-argument count equals the
                // method's generic parameter count. Parameter types are compared after closing the
                // method over tArgs.
                if (method.IsGenericMethodDefinition == true)
                {
                    var genericArgs = method.GetGenericArguments();
                    if (tArgName == null || tArgName.Count == 0 || tArgName.Count != genericArgs.Length) // length check
                        continue;

                    // MakeGenericMethod throws ArgumentException when a type argument breaks the
                    // method's constraints. That exception is not caught here.
                    System.Reflection.MethodInfo newMethod = method.MakeGenericMethod(tArgs) as MethodInfo;
                    if (newMethod != null)
                    {
                        result = newMethod;
                        if (args != null)
                        {
                            var argsTypes = newMethod.GetParameters();
                            if (argsTypes.Length != args.Length)
                            {
                                result = null;
                                continue;
                            }
                            for (int j = 0; j < argsTypes.Length; ++j)
                            {
                                if (argsTypes[j].ParameterType != args[j])
                                {
                                    result = null;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-generic methods are considered only when no type arguments were
                    // requested.
                    if (tArgName == null || tArgName.Count == 0)
                    {
                        result = method;
                        if (args != null)
                        {
                            var argsTypes = method.GetParameters();
                            if (argsTypes.Length != args.Length)
                            {
                                result = null;
                                continue; // 检查签名的时候, 参数完全匹配才行
                            }

                            for (int j = 0; j < argsTypes.Length; ++j)
                            {
                                if (argsTypes[j].ParameterType != args[j])
                                {
                                    result = null;
                                    break;
                                }
                            }
                        }
                    }
                }

                // 找到结果
                if (result != null)
                    break;
            }
           
            return result;
        }
        
        /// <summary>
        /// Example: "System.Collections.Generic.Dictionary`2[System.String,System.Int32]". The
        /// arity text between '`' and the first '[' parses as 2. The comma at depth 0 splits
        /// "System.String" and "System.Int32", each resolved recursively. FindType on the text
        /// before '[' gives the open Dictionary`2, which MakeGenericType closes. Any failed
        /// argument or lookup returns null.
        /// </summary>
        private TypeHolder _ParseCSharpFullTypeName(string typeName)
        {
            TypeHolder result = new TypeHolder();

            // A name without a backtick is resolved whole by FindType.
            int idx0 = typeName.IndexOf('`');
            if (idx0 != -1)
            {
                idx0 += 1;
                int idx1 = typeName.IndexOf('[');
                int idx2 = typeName.LastIndexOf(']');

                if (idx1 == -1 || idx2 == -1 || idx0 == idx1)
                {
                    return null;
                }

                int genericCount = 0;
                if (!int.TryParse(typeName.Substring(idx0, idx1 - idx0), out genericCount)
                    && genericCount <= 0)
                {
                    return null;
                }

                // Counts '[' nesting so that commas inside a nested argument list do not split the
                // outer arguments.
                int parentis = 0;
                if (genericCount > 0)
                {
                    List<string> genericNameList = new List<string>();

                    int lastWriteIdx = idx1 + 1;
                    for (int i = lastWriteIdx; i < idx2 - 1; ++i)
                    {
                        var c = typeName[i];
                        if (c == '[')
                        {
                            ++parentis;
                        }
                        else if (c == ']')
                        {
                            --parentis;
                        }
                        else if (c == ',')
                        {
                            if (parentis == 0)
                            {
                                var s = typeName.Substring(lastWriteIdx, i - lastWriteIdx);
                                genericNameList.Add(s);
                                lastWriteIdx = i + 1;
                            }
                        }
                    }

                    // Adds the text between the last top-level comma and the final ']'.
                    if (lastWriteIdx != idx2 - 1)
                    {
                        var s2 = typeName.Substring(lastWriteIdx, idx2 - lastWriteIdx);
                        genericNameList.Add(s2);
                    }

                    result.genericTypeInfoList = new List<TypeHolder>();
                    for (int i = 0; i < genericNameList.Count; ++i)
                    {
                        var arg = ParseCSharpFullTypeName(genericNameList[i]);
                        if (arg != null)
                            result.genericTypeInfoList.Add(arg);
                        else
                            return null;
                    }
                }

                // Only a generic type definition can be closed. Any other result, or null, leaves
                // result.type null and the method returns null.
                var name = typeName.Substring(0, idx1);
                var t = FindType(name);

                if(t != null && t.IsGenericTypeDefinition)
                {
                    var argInfos = new System.Type[result.genericTypeInfoList.Count];
                    for (int i = 0; i < result.genericTypeInfoList.Count; ++i)
                    {
                        argInfos[i] = result.genericTypeInfoList[i].type;
                    }
                    result.type = t.MakeGenericType(argInfos);
                }
            }
            else
            {
                result.type = FindType(typeName);
            }

            if (result.type == null)
                return null;

            return result;
        }

        /// <summary>
        /// Example: "System.Collections.Generic.Dictionary&lt;string,int&gt;". The top-level comma
        /// splits "string" and "int", which resolve through the keyword cache. The base name gets
        /// "`2" appended and is found by FindType, and MakeGenericType closes it. Nested arguments
        /// recurse, and any failure returns null.
        /// </summary>
        private TypeHolder _ParseDefinedFullTypeName(string typeName)
        {
            TypeHolder result = new TypeHolder();

            if (typeName.IndexOf('<') != -1)
            {
                int idx1 = typeName.IndexOf('<');
                int idx2 = typeName.LastIndexOf('>');

                if (idx1 == -1 || idx2 == -1)
                {
                    return null;
                }

                int parentis = 0;

                List<string> genericNameList = new List<string>();

                int lastWriteIdx = idx1 + 1;
                // Counts '<' nesting so that commas inside a nested generic argument do not split
                // the outer list.
                for(int i = lastWriteIdx;i < idx2 - 1;++i)
                {
                    var c = typeName[i];
                    if(c == '<')
                    {
                        ++parentis;
                    }
                    else if(c == '>')
                    {
                        --parentis;
                    }
                    else if(c == ',')
                    {
                        if(parentis == 0)
                        {
                            var s = typeName.Substring(lastWriteIdx, i - lastWriteIdx);
                            genericNameList.Add(s);
                            lastWriteIdx = i + 1;
                        }
                    }
                }

                if(lastWriteIdx != idx2 - 1)
                {
                    var s2 = typeName.Substring(lastWriteIdx, idx2 - lastWriteIdx);
                    genericNameList.Add(s2);
                }

                result.genericTypeInfoList = new List<TypeHolder>();
                for(int i = 0;i < genericNameList.Count;++i)
                {
                    var arg = _ParseDefinedFullTypeName(genericNameList[i]);
                    if (arg != null)
                        result.genericTypeInfoList.Add(arg);
                    else
                        return null;
                }

                var name = typeName.Substring(0, idx1);
                // Builds the CLR name of the open generic type from the parsed argument count:
                // "Dictionary" with two arguments becomes "Dictionary`2".
                name = string.Format("{0}`{1}", name, result.genericTypeInfoList.Count);
                var t = FindType(name);
                if (t != null && t.IsGenericTypeDefinition)
                {
                    var argInfos = new System.Type[result.genericTypeInfoList.Count];
                    for(int i = 0;i < result.genericTypeInfoList.Count;++i)
                    {
                        argInfos[i] = result.genericTypeInfoList[i].type;
                    }
                    result.type = t.MakeGenericType(argInfos);
                }
            }
            else
            {
                result.type = FindType(typeName);
            }

            if (result.type == null)
                return null;

            return result;
        }

        ////////////////////////////////////////////////////

        public static bool IsInstanceOf(object obj, System.Type superType)
        {
            // Tests the object's runtime type against superType or any of its base classes. A null
            // obj throws NullReferenceException.
            return IsKindOf(obj.GetType(), superType);
        }

        public static bool IsChildOf(object obj, System.Type superType)
        {
            return IsInheritFrom(obj.GetType(), superType);
        }

        /// <summary>
        /// Follows only the BaseType chain, so interfaces never match. IsKindOf(typeof(string),
        /// typeof(object)) is true.
        /// </summary>
        public static bool IsKindOf(System.Type type, System.Type superType)
        {
            if (type == superType)
                return true;


            Type tmp = type;
            while (tmp != null && tmp != superType)
            {
                tmp = tmp.BaseType;
            }

            return tmp != null;
        }

        /// <summary>
        /// Same as IsKindOf except that the type itself does not count, so
        /// IsInheritFrom(typeof(object), typeof(object)) is false.
        /// </summary>
        public static bool IsInheritFrom(System.Type type, System.Type superType)
        {
            Type tmp = type.BaseType;
            while (tmp != null && tmp != superType)
            {
                tmp = tmp.BaseType;
            }

            return tmp != null;
        }

        /// <summary>
        /// True only for the immediate base class.
        /// </summary>
        public static bool IsBaseOn(System.Type type, System.Type parentType)
        {
            return type.BaseType == parentType;
        }

        // 将泛型拍平
        public static string ToGenericTypeString(System.Type t)
        {
            // Drops namespaces and the arity suffix, recursing into the arguments:
            // Dictionary<string,List<int>> gives "Dictionary<String,List<Int32>>". A non-generic
            // type gives its plain Name.
            if (!t.IsGenericType)
                return t.Name;

            string genericTypeName = t.GetGenericTypeDefinition().Name;
            int tickIdx = genericTypeName.IndexOf('`');
            if (tickIdx >= 0)
                genericTypeName = genericTypeName.Substring(0, tickIdx);
            string genericArgs = string.Join(",", t.GetGenericArguments()
                .Select(ta => ToGenericTypeString(ta)).ToArray());

            return genericTypeName + "<" + genericArgs + ">";
        }
    }
}
