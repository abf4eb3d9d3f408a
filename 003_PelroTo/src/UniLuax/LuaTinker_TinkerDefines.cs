using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Common;
using UniLua;
using UniLua.Tools;

namespace UniLuax
{
    /// <summary>
    /// Lua头函数库
    /// 用于C#方法导出至Lua
    /// </summary>
    public static partial class LuaTinker
    {
        #region alias bank
        /// <summary>
        /// lua alias names of c# types, grouped by namespace
        /// </summary>
        public class AliasBank
        {
            /// <summary>
            /// reset this bank
            /// </summary>
            public void Clear()
            {
                m_bank.Clear();
                m_nlist.Clear();
                m_aliasCache.Clear();
            }

            /// <summary>
            /// Alias maps stored in the order namespaces were first seen, indexed through m_bank.
            /// </summary>
            private List<Dictionary<string, string>> m_nlist = new List<Dictionary<string, string>>(); // key=alias value=name, one per nameSpace
            private Dictionary<string, int> m_bank = new Dictionary<string, int>();    // key=nameSpace

            /// <summary>
            /// A reverse index used for fast alias lookups across every namespace the alias was
            /// added under.
            /// </summary>
            private Dictionary<string, List<string>> m_aliasCache = new Dictionary<string, List<string>>();  // key=alias, value=nameSpace

            /// <summary>
            ///  query whether the type has a user-defined alias in the current namespace bank
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            public bool IsAliasName(string name)
            {
                List<string> namespaces;
                return m_aliasCache.TryGetValue(name, out namespaces);
            }

            /// <summary>
            /// add 'name-alias' pair under 'nameSpace'
            /// </summary>
            /// <param name="name">C# real class type name considered with namespace </param>
            /// <param name="alias">alias name in lua</param>
            /// <param name="nameSpace">namespace of lua</param>
            /// <returns></returns>
            public bool Add(string name, string alias, string nameSpace)
            {
                if (string.IsNullOrEmpty(nameSpace))
                    nameSpace = LuaTinker.__LUA_GLOBAL_TABLE_NAME__;
                int namespaceIndex;
                Dictionary<string, string> _namespaces;
                if (m_bank.TryGetValue(nameSpace, out namespaceIndex))
                {
                    _namespaces = m_nlist[namespaceIndex];
                }
                else
                {
                    m_bank[nameSpace] = m_nlist.Count;
                    _namespaces = new Dictionary<string, string>();
                    m_nlist.Add(_namespaces);
                }
                string _name;
                if (_namespaces.TryGetValue(alias, out _name))
                {
                    ULDebug.LogError.Invoke(string.Format("add alias \"{0}\" for \"{1}\" under namespace \"{2}\" failed!", alias, name, nameSpace));
                    return false;
                }
                // The mapping is alias to name.
                _namespaces[alias] = name;
                //add alias cache
                List<string> namespaces;
                if (!m_aliasCache.TryGetValue(alias, out namespaces))
                {
                    namespaces = new List<string>();
                    m_aliasCache.Add(alias, namespaces);
                }
                // Each successful Add lists the namespace once, since an alias cannot be
                // added twice under the same namespace.
                namespaces.Add(nameSpace);
                return true;
            }

            /// <summary>
            /// get 'name' with 'alias', under 'nameSpace'
            /// </summary>
            /// <param name="nameSpace"></param>
            /// <param name="alias"></param>
            /// <returns></returns>
            public string Get(string nameSpace, string alias)
            {
                if (string.IsNullOrEmpty(nameSpace))
                    nameSpace = LuaTinker.__LUA_GLOBAL_TABLE_NAME__;
                int namespaceIndex = 0;
                string ret;
                if (m_bank.TryGetValue(nameSpace, out namespaceIndex) &&
                    m_nlist[namespaceIndex].TryGetValue(alias, out ret))
                    return ret;
                return null;
            }

            /// <summary>
            /// auto search under all possible namespaces
            /// </summary>
            /// <param name="alias"></param>
            /// <param name="nameSpace"></param>
            /// <param name="namespaceList">namespaces allowed to be searched</param>
            /// <returns></returns>
            public string Get(string alias, out string nameSpace, List<string> namespaceList)
            {
                nameSpace = string.Empty;
                List<string> _possibleNamespaces;
                if (!m_aliasCache.TryGetValue(alias, out _possibleNamespaces))
                    return null;

                int retIndex = -1;
                int retCount = 0;
                string ret = null;

                if (namespaceList != null)
                    _possibleNamespaces = namespaceList;

                for (int i = 0; i < _possibleNamespaces.Count; i++)
                {
                    string _ret = Get(_possibleNamespaces[i], alias);

                    if (!string.IsNullOrEmpty(_ret))
                    {
                        if (retIndex == -1)
                        {
                            retIndex = i;
                            ret = _ret;
                            nameSpace = _possibleNamespaces[i];
                        }
                        retCount++;
                    }
                }
                if (retCount > 1)
                {
                    ULDebug.LogError.Invoke(string.Format("alias: \"{0}\" is ambiguous, multi-alias found!",
                        alias));
                    Debugger.Break();
                }
                return ret;
            }
        }
        #endregion

        /// <summary>
        /// 可看作LuaTinker对象。
        /// </summary>
        public class Context
        {
            internal Common.TypeHelper _typeHelper = new TypeHelper();
            internal AliasBank _aliasBank = new AliasBank();
            /// <summary>
            /// LUA_NOREF until Initialize has run. The registry reference of the class cache is
            /// owned here and released in Close.
            /// </summary>
            internal int _classTypeLuaTableRef = LuaConst.LUA_NOREF;

            /// <summary>
            /// To close the global state.
            /// </summary>
            /// <param name="L"></param>
            public void Close(ILuaState L)
            {
                if (L != null)
                {
                    // remove ref table
                    L.L_Unref(LUA_REGISTRYINDEX, _classTypeLuaTableRef);
                    _classTypeLuaTableRef = LuaConst.LUA_NOREF;
                }
            }
            /// <summary>
            /// initialize the global state. redefine this if you need to open other libs too.
            /// </summary>
            /// <param name="L"></param>
            public void Initialize(ILuaState L)
            {
                LogFile.Instance.Log("LuaTinker.Context.Initialize");

                try
                {
                    // create lut bank
                    L.NewTable();
                    // L_Ref pops the new table, so only the library loaded next remains on the
                    // stack.
                    _classTypeLuaTableRef = L.L_Ref(LUA_REGISTRYINDEX);

                    // Import core library
                    L.L_RequireF(LIB_NAME, OpenLib, true);
                }
                catch (LuaRuntimeException e)
                {
                    LogFile.Instance.LogError<ThreadStatus>("LuaRuntimeException: ", e.ErrCode);
                    LogFile.Instance.Log(LuaTinker.DumpStack(L));
                }
            }
        }
    }
}
