/*
 * Builds Lua class tables for C# types and the Lua-callable functions that define and fill them.
 * DefineClass creates a class table holding the type's names, its Type as light userdata, the
 * __index and __newindex handlers and the register helpers. It stores that table in a chain of
 * namespace tables on the globals and caches it in the registry table keyed by type full name. The
 * register functions look members up by reflection on the stored Type and put MemberBase objects
 * or C# closures into the class table. MetaGet and MetaSet later find those entries, walking the
 * __parent links set by BaseClass, and PushObject uses the registry cache to give pushed objects
 * their class metatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UniLua;
using UniLua.Tools;
using Common;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        #region member register

        /// <summary>
        /// Lua arguments are the class table, a member signature and an optional alias. The
        /// signature is parsed into a type and a name, with the whole trimmed string as the name if
        /// parsing fails. When a type is given it must equal the property type exactly; otherwise
        /// the first match is taken. On success class[alias or name] holds a StaticProperty or
        /// InstanceProperty as light userdata and the class table is returned; failures log and
        /// return nothing.
        /// </summary>
        private static int RegProp(ILuaState L, BindingFlags bindFlags)
        {
            const int T1 = 1;
            if (L.IsTable(T1))
            {
                string sig = L.ToString(2);
                string aliasName = L.GetTop() > 2 && L.IsString(3) ? L.ToString(3) : string.Empty;
                string type;
                string name;
                if (!_CurrentTypeHelper.ParseMemberSignature(sig, out type, out name))
                {
                    name = sig.Trim();
                    type = string.Empty;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    // The __ctype value stays on the stack; only the value returned from the top
                    // matters to the caller.
                    L.GetField(T1, LuaTinker.__META_CSTYPE_KEY__);
                    Type cs_type = L.ToUserData(-1) as System.Type;
                    if (cs_type != null)
                    {
                        MemberInfo[] mi = cs_type.GetMember(name, MemberTypes.Property, bindFlags);
                        if (mi != null && mi.Length > 0)
                        {
                            PropertyInfo pi = null;
                            MemberInfo target_mi = null;
                            if (!string.IsNullOrEmpty(type))
                            {
                                // When several properties share the name, the first whose type
                                // equals the parsed type is chosen.
                                if (mi.Length > 1)//overrided
                                {
                                    Type target = _CurrentTypeHelper.FindType(type, null);
                                    for (int i = 0; i < mi.Length; ++i)
                                    {
                                        var mi_ = mi[i];
                                        pi = mi_ as PropertyInfo;
                                        if (pi.PropertyType == target)
                                        {
                                            target_mi = mi_;
                                            break;
                                        }
                                        pi = null;
                                    }
                                }
                                else
                                {
                                    pi = mi[0] as PropertyInfo;
                                    // A single candidate must also match the parsed type exactly;
                                    // a type name that FindType cannot resolve never matches.
                                    if (pi.PropertyType == _CurrentTypeHelper.FindType(type, null))
                                    {
                                        target_mi = mi[0];
                                    }
                                }
                            }
                            else
                            {
                                target_mi = mi[0];
                            }

                            if (target_mi != null)
                            {
                                if (pi == null)
                                {
                                    pi = target_mi as PropertyInfo;
                                }
                                if (string.IsNullOrEmpty(aliasName))
                                    L.PushString(name);
                                else
                                    L.PushString(aliasName);
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushLightUserData(new StaticProperty(pi));
                                }
                                else
                                {
                                    L.PushLightUserData(new InstanceProperty(pi));
                                }
                                // RawSet stores the entry directly, bypassing the class table's
                                // own metatable.
                                L.RawSet(T1);
                                // Returns the class table, so registration calls can be chained.
                                L.PushValue(T1);
                                return 1;
                            }
                            LogError("There is no such property: {0} with type {1} in {2}"
                                , name, type, cs_type.FullName);
                        }
                        else
                        {
                            LogError("There is no such property: {0} in {1}", sig, cs_type.FullName);
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Same flow as RegProp but over fields, storing a StaticField or InstanceField.
        /// </summary>
        private static int RegField(ILuaState L, BindingFlags bindFlags)
        {
            const int T1 = 1;
            if (L.IsTable(T1))
            {
                string sig = L.ToString(2);
                string aliasName = L.GetTop() > 2 && L.IsString(3) ? L.ToString(3) : string.Empty;
                string type;
                string name;
                if (!_CurrentTypeHelper.ParseMemberSignature(sig, out type, out name))
                {
                    name = sig.Trim();
                    type = string.Empty;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    L.GetField(T1, LuaTinker.__META_CSTYPE_KEY__);
                    Type cs_type = L.ToUserData(-1) as System.Type;
                    if (cs_type != null)
                    {
                        MemberInfo[] mi = cs_type.GetMember(name, MemberTypes.Field, bindFlags);
                        if (mi != null && mi.Length > 0)
                        {
                            FieldInfo fi = null;
                            MemberInfo target_mi = null;
                            if (!string.IsNullOrEmpty(type))
                            {
                                if (mi.Length > 1)//overrided
                                {
                                    Type target = _CurrentTypeHelper.FindType(type, null);
                                    for (int i = 0; i < mi.Length; ++i)
                                    {
                                        var mi_ = mi[i];
                                        fi = mi_ as FieldInfo;
                                        if (fi.FieldType == target)
                                        {
                                            target_mi = mi_;
                                            break;
                                        }
                                        fi = null;
                                    }
                                }
                                else
                                {
                                    fi = mi[0] as FieldInfo;
                                    if (fi.FieldType == _CurrentTypeHelper.FindType(type, null))
                                    {
                                        target_mi = mi[0];
                                    }
                                }
                            }
                            else
                            {
                                target_mi = mi[0];
                            }

                            if (target_mi != null)
                            {
                                if (fi == null)
                                {
                                    fi = target_mi as FieldInfo;
                                }

                                if (string.IsNullOrEmpty(aliasName))
                                    L.PushString(name);
                                else
                                    L.PushString(aliasName);
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushLightUserData(new StaticField(fi));
                                }
                                else
                                {
                                    L.PushLightUserData(new InstanceField(fi));
                                }
                                L.RawSet(T1);
                                L.PushValue(T1);
                                return 1;
                            }
                            LogError("There is no such field: {0} with type {1} in {2}"
                                , name, type, cs_type.FullName);
                        }
                        else
                        {
                            LogError("There is no such field: {0} in {1}", sig, cs_type.FullName);
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// The signature is parsed into a return type, name, parameter types and ref markers, which
        /// TypeHelper.SelectMethod uses to pick one overload. The chosen MethodInfo becomes upvalue
        /// 1 of an InvokeStaticMethod or InvokeInstanceMethod closure stored at class[alias or
        /// name]. When no overload is selected, nothing is logged or returned.
        /// </summary>
        private static int RegMethod(ILuaState L, BindingFlags bindFlags)
        {
            const int T1 = 1;
            if (L.IsTable(T1))
            {
                string sig = L.ToString(2);
                string aliasName = L.GetTop() > 2 && L.IsString(3) ? L.ToString(3) : string.Empty;
                string name, returnType;
                List<string> parameters;
                List<string> resetRef;
                _CurrentTypeHelper.ParseMethodSignature(sig, out returnType, out name, out parameters, out resetRef);
                if (!string.IsNullOrEmpty(name))
                {
                    L.GetField(T1, LuaTinker.__META_CSTYPE_KEY__);
                    Type cs_type = L.ToUserData(-1) as System.Type;
                    if (cs_type != null)
                    {
                        MethodInfo mi_ = null;
                        MethodInfo[] mis = cs_type.GetMember(name, MemberTypes.Method, bindFlags) as MethodInfo[];
                        if (mis != null && mis.Length > 0)
                        {
                            mi_ = _CurrentTypeHelper.SelectMethod(mis, name, returnType, resetRef, parameters);
                            if (mi_ != null)
                            {
                                if (string.IsNullOrEmpty(aliasName))
                                    L.PushString(name);
                                else
                                    L.PushString(aliasName);
                                L.PushLightUserData(mi_);
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushCSharpClosure(InvokeStaticMethod, 1);
                                }
                                else
                                {
                                    L.PushCSharpClosure(InvokeInstanceMethod, 1);
                                }
                                L.RawSet(T1);
                                L.PushValue(T1);
                                return 1;
                            }
                        }
                        else
                        {
                            LogError("There is no such method: {0} in {1}", sig, cs_type.FullName);
                        }
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// a lua closure that invokes a c# class's constructor
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int InvokeConstructor(ILuaState L)
        {
            // Upvalue 1 holds the ConstructorInfo. Values from slot 1 upward are converted to the
            // parameter types, and when the stack holds fewer values than there are parameters the
            // rest stay null; a (string, string) constructor called with one value gets that value
            // and null. The new object goes through PushObject, so it carries the class metatable
            // when its type is cached.
            ConstructorInfo factory = L.ToUserData(L.UpvalueIndex(1)) as ConstructorInfo;
            if (factory != null)
            {
                object ret = null;
                ParameterInfo[] pis = factory.GetParameters();
                int n = pis.Length;
                if (n > 0)
                {
                    object[] args = new object[n];
                    {
                        for (int i = 0; i < n && i < L.GetTop(); ++i)
                        {
                            args[i] = ReadObjectAsType(L, pis[i].ParameterType, i + 1);
                        }
                        ret = factory.Invoke(args);
                    }
                }
                else
                {
                    ret = factory.Invoke(null);
                }

                // A null result returns nothing.
                if (ret != null)
                {
                    PushObject(L, ret);
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// a lua closure that invokes a static method
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int InvokeStaticMethod(ILuaState L)
        {
            // Upvalue 1 holds the MethodInfo, and parameters are read from slots 1 to n with no
            // count check, so slots past the top give null. The result count follows the return
            // type: a void method returns 0 even though PushObject pushed a nil for it. Reflection
            // exceptions are logged and give 0 results.
            MethodInfo mi = L.ToUserData(L.UpvalueIndex(1)) as MethodInfo;
            try
            {
                if (mi != null)
                {
                    object ret = null;

                    ParameterInfo[] pis = mi.GetParameters();
                    int n = pis.Length;
                    if (n > 0)
                    {
                        object[] args = new object[n];
                        {
                            for (int i = 0; i < n; ++i)
                            {
                                args[i] = ReadObjectAsType(L, pis[i].ParameterType, i + 1);
                            }
                            ret = mi.Invoke(null, args);
                        }
                    }
                    else
                    {
                        ret = mi.Invoke(null, null);
                    }
                    PushObject(L, ret);
                }
                return mi.ReturnType == typeof(void) ? 0 : 1;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                LogError("InvokeStaticMethod: {0}", mi != null ? mi.Name : "??");
            }
            return 0;
        }
        /// <summary>
        /// a lua closure that invokes an instance method
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int InvokeInstanceMethod(ILuaState L)
        {
            // Slot 1 must hold the target object, as a colon call passes it, and parameters start
            // at slot 2. A null or null-equal target skips the call, and nil is pushed.
            MethodInfo mi = L.ToUserData(L.UpvalueIndex(1)) as MethodInfo;
            try
            {
                if (mi != null)
                {
                    object ret = null;
                    object obj = L.ToUserData(1);
                    ParameterInfo[] pis = mi.GetParameters();
                    int n = pis.Length;
                    if (obj != null && !obj.Equals(null))
                    {
                        if (n > 0)
                        {
                            object[] args = new object[n];
                            {
                                for (int i = 0; i < n; ++i)
                                {
                                    args[i] = ReadObjectAsType(L, pis[i].ParameterType, i + 2);
                                }
                                ret = mi.Invoke(obj, args);
                            }
                        }
                        else
                        {
                            ret = mi.Invoke(obj, null);
                        }
                    }
                    PushObject(L, ret);
                }
                return mi.ReturnType == typeof(void) ? 0 : 1; // a void method without pushing a nil on the stack will lead to stack inconsistence!
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                LogError("InvokeInstanceMethod: {0}", mi != null ? mi.Name : "??");
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// The alias wins; otherwise TypeHelper's generic-aware name string is used.
        /// </summary>
        public static string GetNameInLua(System.Type type, string aliasName = null)
        {
            if (string.IsNullOrEmpty(aliasName))
                return Common.TypeHelper.ToGenericTypeString(type);
            else
                return aliasName;
        }


        /// <summary>
        /// Logs when the table lacks a string __name; the stack is left unchanged.
        /// </summary>
        private static void DebugCheckMetaTable(ILuaState L, int metaTable)
        {
            // check integrity
            L.GetField(metaTable, LuaTinker.__META_NAMEINLUA_KEY__);
            if (L.IsNil(-1) || L.Type(-1) != LuaType.LUA_TSTRING)
                LogFile.Instance.LogError("Invalid metatable");
            L.Pop(1);
        }

        #region Debug functions

        /// <summary>
        /// cache this metatable
        /// refers to the reference table
        /// </summary>
        /// <param name="L"></param>
        private static bool CacheType(ILuaState L, Type type, int metaTable)
        {
            // Stores the class table under type.FullName in the registry cache table and restores
            // the stack height; the return value is always false.
            bool ret = false;
            DebugCheckMetaTable(L, metaTable);

            int top = L.GetTop();
            try
            {
                L.RawGetI(LUA_REGISTRYINDEX, LuaTinker._ClassTypeLuaTableRef);
                if (L.IsTable(-1))
                {
                    int t = L.GetTop();
                    L.PushString(type.FullName);
                    L.PushValue(metaTable);
                    L.RawSet(t);
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return ret;
        }

        /// <summary>
        /// check whether a type has been cached, return the cached c# type
        /// </summary>
        /// <param name="L"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type IsTypeCached(ILuaState L, Type type)
        {
            // Returns the Type from a cached class table only when its __fullname equals
            // type.FullName and its __ctype is light userdata, otherwise null; the stack is
            // restored on every path.
            int top = L.GetTop();
            Type csType = null;
            try
            {
                string key = type.FullName;
                L.RawGetI(LUA_REGISTRYINDEX, LuaTinker._ClassTypeLuaTableRef);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, key);
                    if (L.IsTable(-1)) // have cache
                    {
                        L.GetField(-1, LuaTinker.__META_FULLNAMEINLUA_KEY__);
                        if (L.IsString(-1) && L.ToString(-1) == type.FullName) // but the same one
                        {
                            L.Pop(1);
                            L.GetField(-1, LuaTinker.__META_CSTYPE_KEY__);
                            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                            {
                                csType = L.ToUserData(-1) as System.Type;
                            }
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return csType;
        }

        /// <summary>
        /// list all types cached
        /// used for debug.
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static List<Type> ListAllCachedType(ILuaState L)
        {
            // Iterates the registry cache with Next and collects the __ctype Type of each
            // string-keyed table entry.
            int top = L.GetTop();
            List<Type> all = new List<Type>();
            try
            {
                L.RawGetI(LUA_REGISTRYINDEX, LuaTinker._ClassTypeLuaTableRef);
                if (L.IsTable(-1))
                {
                    L.PushNil();
                    while (L.Next(-2))
                    {

                        if (L.Type(-2) == LuaType.LUA_TSTRING)
                        {
                            string key = L.ToString(-2);
                            int t1 = L.GetTop();
                            try
                            {
                                if (L.Type(-1) == LuaType.LUA_TTABLE) // have cache
                                {
                                    L.GetField(-1, LuaTinker.__META_CSTYPE_KEY__);
                                    if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                                    {
                                        Type type = L.ToUserData(-1) as System.Type;
                                        if (type != null)
                                            all.Add(type);
                                    }
                                }
                            }
                            finally
                            {
                                // Resets to the height just after Next pushed key and value, so
                                // once the value is popped the key remains for the next Next call.
                                L.SetTop(t1);
                            }
                        }
                        L.Pop(1);
                    }
                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return all;
        }
        #endregion

        #region LuaTinker.Context

        #region utilities
        /// <summary>
        /// try to find the namespace table chain of a specified class on the lua global table
        /// </summary>
        /// <returns>tableIndex at the top of lua stack indexing a namespace table. nil pushed if failed</returns>
        private static bool TryPushNamespaceTable(ILuaState L, List<string> namespaces, out int tableIndex)
        {
            // A nil placeholder is pushed first, so tableIndex names a real slot even on failure;
            // each lookup then pushes one more value and nothing is popped. With no namespaces the
            // global table _G is used. Example: [A, B] pushes nil, A and A.B and returns the slot
            // of A.B.
            L.PushNil();
            tableIndex = L.GetTop();
            if (namespaces != null && namespaces.Count > 0)
            {
                L.GetGlobal(namespaces[0]);
                if (!L.IsTable(-1))
                {
                    return false;
                }

                int prev = L.GetTop();
                for (int i = 1; i < namespaces.Count; ++i)
                {
                    L.GetField(prev, namespaces[i]);
                    if (!L.IsTable(-1))
                    {
                        return false;
                    }
                    prev = L.GetTop();
                }
                tableIndex = prev;
                return true;
            }
            else
            {
                L.GetGlobal(__LUA_GLOBAL_TABLE_NAME__);
                tableIndex = L.GetTop();
                return true;
            }
        }

        private static bool TryPushNamespaceTable(ILuaState L, string typeNameInLua, out int tableIndex)
        {
            // The namespaces come from the Lua-side type name through TypeHelper.
            List<string> _namespaces = _CurrentTypeHelper.GetNamespaceList(typeNameInLua);
            return TryPushNamespaceTable(L, _namespaces, out tableIndex);
        }

        /// <summary>
        /// create a lua table for namespaces on lua global table
        /// </summary>
        /// <param name="L"></param>
        /// <param name="namespaces"></param>
        /// <returns>max index</returns>
        private static int PushNamespaceTable(ILuaState L, string[] namespaces)
        {
            // Walks globals[namespaces[0]] and then each nested field, creating missing levels as
            // empty tables, and records the dotted name under __NAMESPACE_FULLNAME__ in the
            // innermost table. Every level stays on the stack and the index of the innermost is
            // returned; with no namespaces _G is pushed and tagged with its own name.
            if (namespaces != null && namespaces.Length > 0)
            {
                // top: namespaces-table[1]       
                L.GetGlobal(namespaces[0]); // top: namespaces-table[1] namespace table 
                if (!L.IsTable(-1))
                {
                    L.NewTable();
                    L.PushValue(-1);

                    L.SetGlobal(namespaces[0]);
                }

                // top: table
                int prev = L.GetTop();
                for (int i = 1; i < namespaces.Length; ++i)
                {
                    L.GetField(prev, namespaces[i]);    // prev: top: table[...]
                    if (!L.IsTable(-1))//different namespaces may use the same symbol name
                    {
                        // The new table is stored under the name in its parent, and the copy left
                        // on top becomes the next parent.
                        L.NewTable();
                        L.PushString(namespaces[i]);
                        L.PushValue(-2);
                        L.SetTable(prev);
                    }

                    prev = L.GetTop();
                }

                if (L.IsTable(prev))
                {
                    L.PushString(Common.TypeHelper.LinkNamespace(namespaces));
                    // if the namespace is specified and valid
                    L.SetField(prev, __NAMESPACE_FULLNAME__);
                }
                return prev;
            }
            else
            {
                L.GetGlobal(__LUA_GLOBAL_TABLE_NAME__);
                L.PushString(__LUA_GLOBAL_TABLE_NAME__);
                L.SetField(-2, __NAMESPACE_FULLNAME__);
                return L.GetTop();
            }
        }

        /// <summary>
        /// Same walk as the string-array overload, with the namespaces taken from the Type and the
        /// full name recorded as type.Namespace.
        /// </summary>
        private static int PushNamespaceTable(ILuaState L, System.Type type)
        {
            string[] namespaces = Common.TypeHelper.GetNamespaceList(type);
            if (namespaces != null && namespaces.Length > 0)
            {
                L.GetGlobal(namespaces[0]);
                if (!L.IsTable(-1))
                {
                    L.NewTable();
                    L.PushValue(-1);
                    L.SetGlobal(namespaces[0]);
                }

                int prev = L.GetTop();
                for (int i = 1; i < namespaces.Length; ++i)
                {
                    L.GetField(prev, namespaces[i]);
                    if (!L.IsTable(-1))
                    {
                        L.NewTable();
                        L.PushString(namespaces[i]);
                        L.PushValue(-2);
                        L.SetTable(prev);
                    }

                    prev = L.GetTop();
                }

                if (L.IsTable(prev))
                {
                    L.PushString(type.Namespace);
                    L.SetField(prev, __NAMESPACE_FULLNAME__);
                }
                return prev;
            }
            else
            {
                L.GetGlobal(__LUA_GLOBAL_TABLE_NAME__);
                L.PushString(__LUA_GLOBAL_TABLE_NAME__);
                L.SetField(-2, __NAMESPACE_FULLNAME__);
                return L.GetTop();
            }
        }

        /// <summary>
        /// Pushes the cached class table for type and returns true, or pushes nothing and returns
        /// false.
        /// </summary>
        public static bool PushMeta(ILuaState L, Type type)
        {
            L.RawGetI(LUA_REGISTRYINDEX, LuaTinker._ClassTypeLuaTableRef);
            if (L.IsTable(-1))
            {
                L.GetField(-1, type.FullName);
                if (L.IsTable(-1))
                {
                    L.Remove(-2);
                    return L.IsTable(-1);
                }
                L.Pop(2);
                return false;
            }
            L.Pop(1);
            return false;
        }

        /// <summary>
        /// look up the class table of a class name (or alias) in its namespace table.
        /// pushes a boolean and the class table (or nil)
        /// </summary>
        /// <param name="L"></param>
        /// <param name="className"></param>
        /// <returns></returns>
        private static int TryGetClassMetaTable(ILuaState L, string className)
        {
            // Always pushes two values: a success flag, then the table stored under the name or
            // nil. An alias is first resolved to its real name through the AliasBank, using the
            // namespaces written before the name or, when there are none, the using list. The type
            // is then parsed, the written namespaces are compared with the type's own, and the
            // namespace table must hold a table under the name whose __name equals that name.
            List<string> namespaces = null;
            string name = Common.TypeHelper.RemoveNamespace(className, out namespaces);
            TypeHelper.TypeHolder holder = null;
            string fullName = className;
            if (_CurrentAliasBank.IsAliasName(name))
            {
                string realName = null;
                string nameSpace = Common.TypeHelper.LinkNamespace(namespaces);
                if (string.IsNullOrEmpty(nameSpace))
                    realName = _CurrentAliasBank.Get(name, out nameSpace, _CurrentTypeHelper.namespaceList);
                else
                    realName = _CurrentAliasBank.Get(nameSpace, name);

                if (string.IsNullOrEmpty(realName))
                {
                    L.PushBoolean(false);
                    L.PushNil();
                    return 2;
                }

                if (!string.IsNullOrEmpty(nameSpace))
                    fullName = Common.StringExtensions.Join(".", nameSpace, realName);
                else
                    fullName = realName;
            }

            holder = _CurrentTypeHelper.ParseFullTypeName(fullName);
            if (holder != null)
            {
                Type type = holder.type;
                string[] typeNamespaces = Common.TypeHelper.GetNamespaceList(type);
                bool sameNamespace = true;
                // Namespaces count as different only when both lists have the same length and
                // differ, or when namespaces were written for a type that has none; lists of
                // different lengths pass.
                if (namespaces != null && typeNamespaces != null && namespaces.Count == typeNamespaces.Length)
                {
                    for (int i = 0; i < typeNamespaces.Length; ++i)
                    {
                        if (typeNamespaces[i] != namespaces[i])
                        {
                            sameNamespace = false;
                            break;
                        }
                    }
                }
                else if (namespaces != null && typeNamespaces == null)
                {
                    sameNamespace = false;
                }

                if (sameNamespace)
                {
                    int tableIndex;
                    if (TryPushNamespaceTable(L, typeNamespaces != null ? typeNamespaces.ToList() : null, out tableIndex)
                        && L.IsTable(tableIndex))
                    {
                        // The value under the short name is the static-instance table, and reading
                        // __name from it goes through its metatable's __index (MetaGet), which
                        // returns the class table's raw __name.
                        L.GetField(tableIndex, name);
                        if (L.IsTable(-1))
                        {
                            int classTable = L.GetTop();
                            L.GetField(-1, __META_NAMEINLUA_KEY__);
                            if (L.IsString(-1))
                            {
                                string nameInLua = L.ToString(-1);
                                if (!string.IsNullOrEmpty(nameInLua) && nameInLua == name)
                                {
                                    L.PushBoolean(true);
                                    L.PushValue(classTable);
                                    return 2;
                                }
                            }
                        }
                    }
                }
            }
            L.PushBoolean(false);
            L.PushNil();
            return 2;
        }
        #endregion

        #region lua closure for meta function
        
        /// <summary>
        /// invoke parent hierarchy
        /// </summary>
        /// <param name="L"></param>
        private static void InvokeParent(ILuaState L)
        {
            // Expects the current class table on top and the key in slot 2. Looks up the key raw
            // in that table's __parent and climbs further while the result is nil. It leaves two
            // values where the table was: the last table searched and the value found there, or
            // nil when a level has no __parent.
            L.PushString(__LUA_PARENT_KEY__);
            L.RawGet(-2);
            if (L.IsTable(-1))
            {
                L.Remove(-2);
                L.PushValue(2);
                L.RawGet(-2);
                if (L.IsNil(-1))
                {
                    L.Remove(-1);
                    InvokeParent(L);
                }
            }
            else
            {
                L.Remove(-1);
                L.PushNil();
            }
        }
        /// <summary>
        /// deal with the accessing of class variable from our lua script 
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int MetaGet(ILuaState L)
        {
            // __index handler: slot 1 is the object, slot 2 the key. The key is looked up raw in
            // the object's metatable, then up the __parent chain. A MemberBase entry is asked for
            // its current value; any other entry, such as a method closure or a string, is
            // returned as is. A missing key logs and returns nothing, which Lua reads as nil.
            L.GetMetaTable(1);
            L.PushValue(2);
            L.RawGet(-2);

            if (L.IsNil(-1))
            {
                L.Remove(-1);
                InvokeParent(L);
                if (L.IsNil(-1))
                {
                    L.Remove(-1); // left the stack clean
                    LogError(
                        "can't find '{0}' class variable. (forgot registering class variable ?)",
                        L.ToString(2));
                    return 0;
                }
            }

            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
            {
                MemberBase mi = L.ToUserData(-1) as MemberBase;
                if (mi != null)
                {
                    // mi.Get pushes the value above the entry, and Remove(-2) drops the entry so
                    // the value is what is returned.
                    mi.Get(L);
                    L.Remove(-2);
                    return 1;
                }
            }
            L.Remove(-2);
            return 1;
        }
        /// <summary>
        /// deal with the seting of class variable from our lua script 
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int MetaSet(ILuaState L)
        {
            // __newindex handler with object, key and value in slots 1 to 3. Only keys registered
            // on the class or its parents are handled, and a MemberBase entry assigns the value
            // from slot 3. Other entries are left as they are, and unknown keys are logged and not
            // stored on the object.
            L.GetMetaTable(1);
            L.PushValue(2);
            L.RawGet(-2);

            if (L.IsNil(-1))
            {
                L.Remove(-1);
                InvokeParent(L);
                if (L.IsNil(-1))
                {
                    L.Remove(-1); // left the stack clean
                    LogError(
                        "can't find '{0}' class variable. (forgot registering class variable ?)",
                        L.ToString(2));
                    return 0;
                }
            }

            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
            {
                MemberBase mi = L.ToUserData(-1) as MemberBase;
                if (mi != null)
                {
                    mi.Set(L);
                }
            }
            L.SetTop(3); // leave the stack clean
            return 0;
        }
        #endregion

        /// <summary>
        /// meta of class
        /// 
        /// store the full name, the lua name and the c# type of this class,
        /// the register helper methods and the meta methods.
        /// </summary>
        /// <param name="L"></param>
        /// <param name="type">its c# type</param>
        /// <param name="aliasName">its name in lua</param>
        private static int PushClassMetaTable(ILuaState L, System.Type type, string aliasName)
        {
            // push a new table
            L.NewTable();
            // Builds a class table that carries the register helpers, __fullname, __name, __ctype,
            // the __index and __newindex handlers and a __static_instance table, and leaves it on
            // the stack. The static instance is an empty table whose metatable is the class table,
            // so reading a static member from it runs MetaGet.
            int metaTable = L.GetTop();
            AddRegisterHelper(L, metaTable);

            // {meta[signature_key] = type.FullName}
            L.PushString(__META_FULLNAMEINLUA_KEY__);  // top: metatable key
            L.PushString(type.FullName);    // top: metatable key value
            L.RawSet(-3);                   // top: metatable

            // {meta[__name] = name}
            L.PushString(__META_NAMEINLUA_KEY__);  // top: metatable key
            L.PushString(GetNameInLua(type, aliasName));    // top: metatable key value
            L.RawSet(-3);                   // top: metatable
 
            // {meta[__ctype] = ctype}
            L.PushString(__META_CSTYPE_KEY__);// top: metatable key
            L.PushLightUserData(type);// top: metatable key value
            L.RawSet(-3);           // top: metatable

            // {meta[__index] = MetaGet}
            L.PushString(__LUA_META_METHOD_GET__); // top: metatable key
            L.PushCSharpClosure(MetaGet, 0); // top: metatable key value
            L.RawSet(-3);   // top: metatable

            // {meta[__newindex] = MetaSet}
            L.PushString(__LUA_META_METHOD_SET__);
            L.PushCSharpClosure(MetaSet, 0);
            L.RawSet(-3);

            // {meta[__static_instance] = new table with meta as its metatable}
            L.PushString(__LUA_META_STATIC_INSTANCE__);
            L.NewTable();
            L.PushValue(metaTable);
            L.SetMetaTable(-2);
            L.RawSet(-3);

            return metaTable;
        }
        #endregion

        #region used in LUA
        #region LUA register function

        /// <summary>
        /// Copied into every class table by AddRegisterHelper, so Lua can call them with colon
        /// syntax on the class table, e.g. cls:field("x"), which passes the class table as slot 1
        /// as the register functions expect.
        /// </summary>
        private static NameFuncPair[] ClassRegisterHelperLib =
        {
            new NameFuncPair("ctor", _RegCtor),
            new NameFuncPair("base", _BaseClass),
            new NameFuncPair("field", _RegField),
            new NameFuncPair("prop", _RegProp),
            new NameFuncPair("method", _RegMethod),
            new NameFuncPair("sfield", _RegSField),
            new NameFuncPair("sprop", _RegSProp),
            new NameFuncPair("smethod", _RegSMethod),
            new NameFuncPair("EndDefine", _UnRegisterHelper),// It is really an end
        };
        #endregion

        #region C#/Lua_Load_Define_Functions
        /// <summary>
        /// lua use namespace followed by '.'
        /// use one or multi nonamespace
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _Using(ILuaState L)
        {
            // Takes a dotted namespace name that TypeHelper knows, creates its chain of namespace
            // tables and adds it to the using list. Returns the namespace table when its recorded
            // full name matches the argument, otherwise nothing.
            if (L.IsString(1))
            {
                string ns = L.ToString(1);
                if (!string.IsNullOrEmpty(ns))
                {
                    if (Common.TypeHelper.IsNamespaceExists(ns))
                    {
                        string[] nsArr = ns.Split('.');
                        PushNamespaceTable(L, nsArr);
                        if (L.IsTable(-1))
                        {
                            L.GetField(-1, LuaTinker.__NAMESPACE_FULLNAME__);
                            string _ns = L.ToString(-1);
                            if (_ns != null && _ns == ns)
                            {
                                L.Pop(1);
                                _CurrentTypeHelper.AddNamespace(ns);
                                return 1;
                            }
                        }
                    }
                    else
                    {
                        LogError("namespace: {0} doesn't exist!", ns);
                    }
                }
            }
            return 0;
        }

        private static int _ClearUsing(ILuaState L)
        {
            _CurrentTypeHelper.ClearNamespace();
            return 0;
        }

        /// <summary>
        /// With a string argument it returns TryGetClassMetaTable's flag and table; any other
        /// argument gives only false.
        /// </summary>
        private static int _IsClassDefined(ILuaState L)
        {
            // try to cast
            if (L.IsString(1))
            {
                string className = L.ToString(1);
                return TryGetClassMetaTable(L, className);
            }
            else
            {
                L.PushBoolean(false);
            }
            return 1;
        }

        private static int _GetClassMetaTable(ILuaState L)
        {
            // Returns only the top value that _IsClassDefined pushed: the table or nil, or false
            // for a non-string argument.
            _IsClassDefined(L);
            return 1;
        }

        /// <summary>
        /// of course this is an alias name string for a specified class
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _DefineClass(ILuaState L)
        {
            // Lua arguments are a type name and an optional alias. If the type is cached and a
            // table is found by name, that table is returned. Otherwise the namespace chain is
            // built, a class table is created and stored in the innermost namespace table, cached
            // by full type name and returned. A generic type without an alias logs an error and
            // calls Debugger.Break.
            string className = L.ToString(1);
            string nameInLua = string.Empty;
            if (L.Type(2) == LuaType.LUA_TSTRING)
                nameInLua = L.ToString(2);
            TypeHelper.TypeHolder type = _CurrentTypeHelper.ParseFullTypeName(className);
            if (type == null)
            {
                LogError("class type not found: {0}", className);
                _PrintUsingList(L);
            }
            else
            {
                System.Type cSharpType = type.type;
                // if class's meta has already existed in namespace definition, return it        
                if (IsTypeCached(L, cSharpType) != null)
                {
                    // TryGetClassMetaTable pushes a flag and a table; on success the flag is
                    // removed so the table is the single result.
                    TryGetClassMetaTable(L, className);
                    if (L.ToBoolean(-2) == true)
                    {
                        L.Remove(-2);
                        return 1;
                    }
                    else
                    {
                        L.Pop(2);
                    }
                }

                // push namespace table
                int T1 = PushNamespaceTable(L, cSharpType);

                if (L.IsTable(T1))
                {
                    L.PushNil(); // T1 nil

                    // create metatable
                    int T2 = PushClassMetaTable(L, cSharpType, nameInLua); // T1 nil T2

                    if (L.IsTable(-1))
                    {
                        // define class name in namespace table
                        string gname = GetNameInLua(cSharpType, nameInLua);

                        if (cSharpType.IsGenericType
                            && string.IsNullOrEmpty(nameInLua))
                        {
                            ULDebug.LogError.Invoke(string.Format("class: {0} should use alias in lua!", className));
                            System.Diagnostics.Debugger.Break();
                        }
                        // every type has a unique alias
                        // alias duplication may cause trouble
                        if (!string.IsNullOrEmpty(nameInLua))
                        {
                            // The alias is registered under the type's generic-aware name and its
                            // C# namespace, so TryGetClassMetaTable can map it back.
                            string key = Common.TypeHelper.ToGenericTypeString(cSharpType);
                            _CurrentAliasBank.Add(key, nameInLua, cSharpType.Namespace);
                        }
                        // Example: a class Foo gets T1[@Foo] set to the class table and T1[Foo]
                        // set to its static-instance table.
                        L.PushString(string.Format("@{0}", gname));  // T1 nil T2 gname
                        L.PushValue(T2);   // T1 nil T2 name T2  copyed
                        L.RawSet(T1);                         // T1 nil T2  set T1[gname] = T2
                        L.PushString(gname);       // T1 nil T2 gname gname
                        L.PushString(LuaTinker.__LUA_META_STATIC_INSTANCE__);   // T1 nil T2 gname gname static_instance
                        L.RawGet(T2);              // T1 nil T2 gname T2[static_instance]
                        L.RawSet(T1);              // T1 nil T2 T1 [gname] == T2[static_instance]

                        // Removes the nil placeholder, leaving the class table on top as the
                        // return value.
                        L.Remove(-2);           // T1 nil T2

                        int ctype = L.GetTop();

                        // cache this type
                        CacheType(L, cSharpType, ctype);

                        return 1;
                    }
                }
            }
            LogFile.Instance.LogError<string>("Define class failed! {0}", className);
            return 0;
        }

        /// <summary>
        /// set parent type for a specified class
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _BaseClass(ILuaState L)
        {
            // Lua arguments are a class table and a base given either as a class table or as a
            // class name. Both types are read from __ctype, the derived type must be based on the
            // base according to TypeHelper.IsBaseOn, and class[__parent] is then set to the base's
            // cached class table. The stack is reset in finally, and returning the entry height
            // hands back the call's own arguments.
            int top = L.GetTop();
            int T1 = 1;
            try
            {
                if (L.IsTable(T1))
                {
                    // get this's type
                    Type type = null;
                    L.GetField(T1, LuaTinker.__META_CSTYPE_KEY__);
                    if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                    {
                        type = L.ToUserData(-1) as System.Type;
                        if (type == null)
                        {
                            LogError("Set base class failed! no class's metatable specified!");
                            return top;
                        }
                    }
                    L.Pop(1);

                    if (top > 1)
                    {
                        if (L.IsTable(2))
                        {
                            Type baseType = null;
                            L.GetField(2, LuaTinker.__META_CSTYPE_KEY__);
                            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                            {
                                baseType = L.ToUserData(-1) as System.Type;
                                if (baseType == null)
                                {
                                    return top;
                                }
                                if (!Common.TypeHelper.IsBaseOn(type, baseType))
                                {
                                    LogError("\"{0}\" is not base on \"{1}\"!", type.FullName, baseType.FullName);
                                    return top;
                                }
                            }
                            L.Pop(1);
                            // __parent points at the base's class table from the registry cache;
                            // InvokeParent follows it for members not found on the derived class.
                            L.PushString(LuaTinker.__LUA_PARENT_KEY__);
                            PushMeta(L, baseType);
                            L.RawSet(T1);
                        }
                        else if (L.IsString(2))
                        {
                            string baseClass = L.ToString(2);
                            if (string.IsNullOrEmpty(baseClass))
                                return top;
                            // Resolving by name yields the static-instance table, so its __ctype
                            // read passes through MetaGet to the class table.
                            TryGetClassMetaTable(L, baseClass);
                            if (L.ToBoolean(-2) == true && L.IsTable(-1))
                            {
                                Type baseType = null;
                                L.GetField(-1, LuaTinker.__META_CSTYPE_KEY__);
                                if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                                {
                                    baseType = L.ToUserData(-1) as System.Type;
                                    if (baseType == null)
                                    {
                                        return top;
                                    }
                                    if (!Common.TypeHelper.IsBaseOn(type, baseType))
                                    {
                                        LogError("\"{0}\" is not base on \"{1}\"!", type.FullName, baseType.FullName);
                                        return top;
                                    }
                                }
                                L.Pop(1);
                                L.PushString(LuaTinker.__LUA_PARENT_KEY__);
                                PushMeta(L, baseType);
                                L.RawSet(T1);
                            }
                        }
                        else
                        {
                            LogError("Invalid Argument: {0} !", L.L_ToString(2));
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return top;
        }

        private static int _PrintUsingList(ILuaState L)
        {
            ULDebug.Log.Invoke("--------------------------------------------------------------------");
            ULDebug.Log.Invoke(string.Format("Using list: {0}", _CurrentTypeHelper.namespaceList.Count));
            for (int i = 0; i < _CurrentTypeHelper.namespaceList.Count; i++)
            {
                ULDebug.Log.Invoke(_CurrentTypeHelper.namespaceList[i]);
            }
            ULDebug.Log.Invoke("--------------------------------------------------------------------");
            return 0;
        }
        #endregion

        /// <summary>
        /// register class's variables
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _RegField(ILuaState L)
        {
            // Only public members are found; the instance and static variants differ just in their
            // binding flags.
            return RegField(L, BindingFlags.Public | BindingFlags.Instance);
        }

        private static int _RegSField(ILuaState L)
        {
            return RegField(L, BindingFlags.Public | BindingFlags.Static);
        }

        private static int _RegProp(ILuaState L)
        {
            return RegProp(L, BindingFlags.Public | BindingFlags.Instance);
        }
        private static int _RegSProp(ILuaState L)
        {
            return RegProp(L, BindingFlags.Public | BindingFlags.Static);
        }


        /// <summary>
        /// c#'s ctor, register default ctor if no parameter specified.
        /// </summary>
        /// <param name="L"></param>
        private static int _RegCtor(ILuaState L)
        {
            // Lua arguments are a class table and an optional comma-separated list of parameter
            // type names, each of which must parse or false is returned. With no parameters, the
            // public parameterless constructor becomes class.new and the __call of a new metatable
            // set on the class table. With k parameters the matching constructor is stored as
            // new_k; for example, cls:ctor("int, string") stores new_2.
            int T1 = 1;
            if (L.IsTable(T1))
            {
                string parameters = L.GetTop() > 1 ? L.ToString(2) : string.Empty;
                L.GetField(T1, LuaTinker.__META_CSTYPE_KEY__);
                Type type = L.ToUserData(-1) as System.Type;
                if (type != null)
                {
                    int valid_param_count = 0;
                    string[] param_types = null;
                    List<System.Type> types = null;
                    if (!string.IsNullOrEmpty(parameters))
                    {
                        param_types = parameters.Split(',');
                        types = new List<Type>(param_types.Length);
                        for (int i = 0; i < param_types.Length; i++)
                        {
                            string param = param_types[i] = param_types[i].Trim();
                            TypeHelper.TypeHolder param_type = _CurrentTypeHelper.ParseFullTypeName(param); 
                            if (param_type == null)
                            {
                                break;
                            }
                            types.Add(param_type.type);
                            valid_param_count += 1;
                        }
                    }

                    // Registers only when every listed type parsed; a failed parse leaves
                    // valid_param_count below the list length.
                    if (param_types == null || valid_param_count == param_types.Length)
                    {
                        ConstructorInfo dctor = null;
                        if (types != null && types.Count > 0)
                        {
                            dctor = type.GetConstructor(types.ToArray());
                        }
                        else
                        {
                            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);

                            if (ctors != null)
                            {
                                // Keeps the parameterless constructor if present; a type has at
                                // most one.
                                for (int i = 0; i < ctors.Length; i++)
                                {
                                    ParameterInfo[] pis = ctors[i].GetParameters();

                                    if (pis.Length == 0)
                                        dctor = ctors[i];
                                }
                            }
                        }

                        if (dctor != null)
                        {
                            if (valid_param_count == 0)
                            {
                                // reg ctor -> new
                                L.PushString(LuaTinker.__LUA_META_METHOD_NEW__);
                                L.PushLightUserData(dctor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(T1);

                                // default ctor
                                // reg __call of this meta table -> class name(params) ==> namespace.classname:new(params) by default ctor
                                L.NewTable();  // new meta for the class
                                L.PushString(LuaTinker.__LUA_META_METHOD_CALL__);
                                L.PushLightUserData(dctor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(-3);
                                L.SetMetaTable(T1);
                            }
                            else
                            {
                                L.PushString("new_" + valid_param_count.ToString());
                                L.PushLightUserData(dctor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(T1);
                            }
                            L.PushValue(T1);
                            return 1;
                        }
                    }
                }
            }
            L.PushBoolean(false);
            return 1;
        }

        /// <summary>
        /// register static method of a specified class
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _RegSMethod(ILuaState L)
        {
            return RegMethod(L, BindingFlags.Public | BindingFlags.Static);
        }

        /// <summary>
        /// register instance method of a specified class
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _RegMethod(ILuaState L)
        {
            return RegMethod(L, BindingFlags.Public | BindingFlags.Instance);
        }

        private static int _DefineEnum(ILuaState L)
        {
            // Builds a table from enum member names to their values, stored in the enum's
            // namespace table under the alias or the given name, and returns nothing to Lua.
            // Example: an enum Color with Red = 0 makes Color.Red equal 0 in Lua.
            string enumName = L.ToString(1);
            string nameInLua = string.Empty;
            if (L.Type(2) == LuaType.LUA_TSTRING)
                nameInLua = L.ToString(2);
            System.Type enumType = _CurrentTypeHelper.FindType(enumName, null);
            if (enumType == null || !enumType.IsEnum)
            {
                LogError("enum type not found: {0}", enumName);
                _PrintUsingList(L);
            }
            else
            {
                int tableIndex = PushNamespaceTable(L, enumType);
                if (L.IsTable(tableIndex))
                {
                    if (string.IsNullOrEmpty(nameInLua))
                        L.PushString(enumName);
                    else
                        L.PushString(nameInLua);
                    L.NewTable();
                    int T2 = L.GetTop();

                    string[] enumNameArr = Enum.GetNames(enumType);
                    Array enumValueArr = Enum.GetValues(enumType);
                    for (int i = 0; i < enumNameArr.Length; i++)
                    {
                        L.PushString(enumNameArr[i]);
                        // have to convert to c# primitive type
                        PushObject(L, enumValueArr.GetValue(i));
                        L.RawSet(T2);
                    }
                    // Pops the name and the member table into the namespace table; the namespace
                    // levels stay on the stack until the call returns.
                    L.RawSet(tableIndex);
                    if (!string.IsNullOrEmpty(nameInLua))
                    {
                        // The alias goes into TypeHelper's alias list, not the context AliasBank
                        // that classes use.
                        TypeHelper.AddAlias(nameInLua, enumType);
                    }
                }
            }
            return 0;
        }
        #endregion

        #region register helper
        // register helper    
        private static void AddRegisterHelper(ILuaState L, int table)
        {
            // Each helper is stored raw as a fresh closure with no upvalues.
            if (L.IsTable(table))
            {
                for (int i = 0; i < ClassRegisterHelperLib.Length; ++i)
                {
                    L.PushString(ClassRegisterHelperLib[i].Name);
                    L.PushCSharpClosure(ClassRegisterHelperLib[i].Func, 0);
                    L.RawSet(table);
                }
            }
        }


        /// <summary>
        /// for debug purpose
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _UnRegisterHelper(ILuaState L)
        {
            // Logs the finished class as a C# name to Lua name mapping. Returning 1 hands back the
            // top value, which is the class table when it is the only argument.
            const int T1 = 1;
            DebugCheckMetaTable(L, T1); // even if no assert, return if T1 not a table
            if (L.IsTable(T1))
            {
                L.GetField(T1, LuaTinker.__META_NAMEINLUA_KEY__);
                string name = L.ToString(-1);
                L.Pop(1);
                if (string.IsNullOrEmpty(name))
                {
                    LogError("Invalid EndDefine call!");
                }
                else
                {
                    L.GetField(T1, LuaTinker.__META_CSTYPE_KEY__);
                    Type cs_type = L.ToUserData(-1) as System.Type;
                    L.Pop(1);
                    if (cs_type == null)
                    {
                        LogError("Invalid EndDefine call!");
                    }
                    else
                    {
                        Print(string.Format("C#[\"{0}, {1}\"] => Lua[{2}]"
, cs_type.FullName
, cs_type.Assembly.FullName
, name));
                    }
                }
            }
            return 1;
        }
        #endregion
    }
}
