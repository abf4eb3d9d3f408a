/*
 * Bridges C# and a UniLua state. It wraps tables on the Lua stack in by-value handles, moves
 * values to and from stack slots through per-type cached delegates and reflection, exposes
 * reflected fields and properties as member objects, and supplies file lookup, logging and
 * stack-debugging helpers. Table wraps TableObject, which remembers a stack index plus the object
 * found at that slot and finds the slot again when the stack shifts; every read or write goes
 * through that check first. GPush and GRead are the typed paths used by Table, Pop and the call
 * helpers, and they fall back to PushObject or light userdata for reference types. Per-state data
 * (type helper, alias bank, class-table registry ref) comes from the tinker context returned by
 * LuaTasker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UniLua;
using UniLua.Tools;
using Common;


namespace UniLuax
{
    public static partial class LuaTinker
	{
        #region table in c#
        /// <summary>
        /// Handle to a table on the Lua stack. m_pointer keeps what ToObject returned for the slot,
        /// so the table can be found again if its index moves. Equality compares state, index and
        /// that object; an invalid handle has all three cleared.
        /// </summary>
        private struct TableObject
        {
            #region Override basic function
            public override int GetHashCode()
            {
                // The hash is only the stack index, so handles to the same slot hash alike; Equals
                // still compares the state and the identity object too.
                return m_index;
            }

            public override bool Equals(object o)
            {
                // Anything that is not a TableObject, null included, is compared as Empty, so it
                // equals only an invalid handle.
                TableObject t = o == null || o.GetType() != typeof(TableObject) ? Empty : (TableObject)o;
                return m_L == t.m_L && m_index == t.m_index && m_pointer == t.m_pointer;
            }

            public bool Equals(TableObject value)
            {
                return m_L == value.m_L && m_index == value.m_index && m_pointer == value.m_pointer;
            }

            public static bool Equals(TableObject a, TableObject b)
            {
                return a.m_L == b.m_L && a.m_index == b.m_index && a.m_pointer == b.m_pointer;
            }

            public static bool operator !=(TableObject a, TableObject b)
            {
                return !(a.m_L == b.m_L && a.m_index == b.m_index && a.m_pointer == b.m_pointer);
            }

            public static bool operator ==(TableObject a, TableObject b)
            {
                return a.m_L == b.m_L && a.m_index == b.m_index && a.m_pointer == b.m_pointer;
            }
            #endregion

            #region Member field
            /// <summary>
            /// State the table lives on; null for an invalid handle.
            /// </summary>
            private ILuaState m_L;
            /// <summary>
            /// Absolute stack slot of the table; Validate rewrites it when the table has moved.
            /// </summary>
            private int m_index;
            /// <summary>
            /// Identity object of the table taken at construction; null means the handle is invalid
            /// or has been removed.
            /// </summary>
            private object m_pointer;
            /// <summary>
            /// Invalid handle: with a null state the constructor clears every field.
            /// </summary>
            internal static readonly TableObject Empty = new TableObject(null, 0);
            #endregion

            #region Member properties
            public int index
            {
                get
                {
                    // Reading index can move it, since Validate may rescan the stack; when
                    // validation fails the last stored index is still returned.
                    Validate();
                    return m_index;
                }
            }

            public ILuaState L
            {
                get { return m_L; }
            }
            #endregion

            /// <summary>
            /// The slot must hold a table; otherwise, or with a null state, the handle is built
            /// invalid. The index is stored as given, so negative indexes must be made absolute
            /// first, which Table's constructor does.
            /// </summary>
            public TableObject(ILuaState L, int index)
            {
                if (L == null || !L.IsTable(index))
                {
                    m_L = null;
                    m_index = 0;
                    m_pointer = null;
                    return;
                }

                m_L = L;
                m_index = index;
                m_pointer = m_L.ToObject(index);
            }

            #region Basic Options
            /// <summary>
            /// Checks that the table is still on the stack: first at the stored slot, then by
            /// scanning slots 1 to top for the same object (reference comparison) and adopting the
            /// first match. Example: a table stored at slot 3 with two values removed below it is
            /// found at slot 1, and index becomes 1. If it is gone the handle is cleared and stays
            /// invalid.
            /// </summary>
            public bool Validate()
            {
                if (m_pointer == null)
                    return false;

                if (m_pointer == m_L.ToObject(m_index))
                    return true;

                int top = m_L.GetTop();
                for (int i = 1; i <= top; ++i)
                {
                    if (m_pointer == m_L.ToObject(i))
                    {
                        m_index = i;
                        return true;
                    }
                }

                m_pointer = null;
                return false;
            }

            /// <summary>
            /// Pushes the value and stores it as t[name] through SetField, which, like
            /// lua_setfield, can run a __newindex metamethod. On an invalid handle nothing is
            /// pushed or stored.
            /// </summary>
            public void Set<T>(string name, T value)
            {
                if (Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    m_L.SetField(m_index, name);
                }
            }

            /// <summary>
            /// Integer-key write through RawSetI, bypassing metamethods, at the key exactly as
            /// given.
            /// </summary>
            public void Set<T>(int key, T value)
            {
                if (Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    m_L.RawSetI(m_index, key);
                }
            }

            /// <summary>
            /// Zero-based index: element 0 goes to Lua key 1, so ArraySet(2, v) writes t[3].
            /// </summary>
            public void ArraySet<T>(int index, T value)
            {
                if (Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    m_L.RawSetI(m_index, index + 1);
                }
            }

            /// <summary>
            /// On success the sub-table is left on the stack top and the returned Table refers to
            /// that slot, so the caller owns it and must remove or dispose it. Uses a raw integer
            /// lookup.
            /// </summary>
            public Table GetSubTable(int index)
            {
                if (Validate())
                {
                    m_L.RawGetI(m_index, index);
                    // When the value is not a table, the fetched value is popped and Empty is
                    // returned.
                    if (m_L.IsTable(-1))
                        return new Table(m_L, -1);
                    m_L.Pop(1);
                }
                else
                {
                    LogError("invalid table!");
                }
                return Table.Empty;
            }

            /// <summary>
            /// Same as the integer overload but fetches t[name] with GetField, which can run an
            /// __index metamethod.
            /// </summary>
            public Table GetSubTable(string name)
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsTable(-1))
                        return new Table(m_L, -1);
                    m_L.Pop(1);
                }
                else
                {
                    LogError("invalid table!");
                }
                return Table.Empty;
            }

            /// <summary>
            /// Returns false with defaultVal when the handle is invalid or t[name] is nil;
            /// otherwise pops the value as a string and returns true. The stack ends at its
            /// starting height on every path.
            /// </summary>
            public bool TryGet(string name, out string value, string defaultVal = null)
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        value = defaultVal;
                        return false;
                    }
                }
                else
                {
                    LogError("invalid table!");
                    value = defaultVal;
                    return false;
                }
                // Reached only when the field is non-nil and on top; Pop reads and removes it.
                value = LuaTinker.Pop<string>(m_L, defaultVal);
                return true;
            }

            /// <summary>
            /// Generic form: the conversion goes through GRead&lt;T&gt;, so a T that has no
            /// registered reader and is neither a reference type nor an enum throws, though Pop
            /// still removes the value.
            /// </summary>
            public bool TryGet<T>(string name, out T value, T defaultVal = default(T))
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        value = defaultVal;
                        return false;
                    }
                }
                else
                {
                    LogError("invalid table!");
                    value = defaultVal;
                    return false;
                }
                value = LuaTinker.Pop<T>(m_L, defaultVal);
                return true;
            }

            /// <summary>
            /// Returns defaultVal for a nil field or an invalid handle. A present value is
            /// converted by GRead&lt;T&gt; with no check of its Lua type.
            /// </summary>
            public T Get<T>(string name, T defaultVal = default(T))
            {
                if (Validate())
                {
                    m_L.GetField(m_index, name);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LogError("invalid table!");
                    return defaultVal;
                }
                return LuaTinker.Pop<T>(m_L, defaultVal);
            }

            /// <summary>
            /// Raw integer-key read with the key used as given (no +1).
            /// </summary>
            public T Get<T>(int key, T defaultVal = default(T))
            {
                if (Validate())
                {
                    m_L.RawGetI(m_index, key);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LogError("invalid table!");
                    return defaultVal;
                }
                return LuaTinker.Pop<T>(m_L, defaultVal);
            }

            /// <summary>
            /// Zero-based counterpart of ArraySet: ArrayGet(0) reads t[1].
            /// </summary>
            public T ArrayGet<T>(int index, T defaultVal = default(T))
            {
                if (Validate())
                {
                    m_L.RawGetI(m_index, index + 1);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LogError("invalid table!");
                    return defaultVal;
                }
                return LuaTinker.Pop<T>(m_L, defaultVal);
            }

            /// <summary>
            /// Removes the table's slot from the stack, so values above it shift down by one, and
            /// invalidates this handle. Copies of the handle are not updated; their own Validate
            /// rescans the stack.
            /// </summary>
            public bool Remove()
            {
                if (Validate())
                {
                    m_L.Remove(m_index);
                    m_pointer = null;
                    m_index = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Raw length through RawLen, so no __len metamethod runs; 0 for an invalid handle.
            /// </summary>
            public int Length
            {
                get
                {
                    if (Validate())
                    {
                        return m_L.RawLen(m_index);
                    }
                    return 0;
                }
            }
            #endregion
        }

        /// <summary>
        /// simple by-ref type for lua table
        /// </summary>
        public struct Table : IDisposable
        {
            #region Override basic function
            /// <summary>
            /// Equality and hashing defer to the wrapped TableObject, so two Tables are equal when
            /// they share state, slot and table object.
            /// </summary>
            public override int GetHashCode()
            {
                return m_obj.GetHashCode();
            }

            public override bool Equals(object o)
            {
                Table t = o == null || o.GetType() != typeof(Table) ? Empty : (Table)o;
                return m_obj == t.m_obj;
            }

            public bool Equals(Table value)
            {
                return m_obj == value.m_obj;
            }

            public static bool Equals(Table a, Table b)
            {
                return a.m_obj == b.m_obj;
            }

            public static bool operator !=(Table a, Table b)
            {
                return !(a.m_obj == b.m_obj);
            }

            public static bool operator ==(Table a, Table b)
            {
                return a.m_obj == b.m_obj;
            }
            #endregion

            #region Member field
            /// <summary>
            /// Wraps TableObject.Empty; GPush&lt;Table&gt; pushes nil for it.
            /// </summary>
            public static readonly Table Empty = new Table(null, 0);
            private TableObject m_obj;
            #endregion

            #region Basic Options
            /// <summary>
            /// Pops the table's slot while the handle is still valid, so a Table created by the
            /// constructors can be released with using. The index getter validates first, and
            /// Remove validates again, so a table already gone from the stack is not removed.
            /// </summary>
            public void Dispose()
            {
                if (m_obj.index != 0)
                {
                    m_obj.Remove();
                }
            }

            /// <summary>
            /// Creates a new empty table on top of the stack and wraps it; the caller owns the new
            /// slot.
            /// </summary>
            public Table(ILuaState L)
            {
                if (L == null)
                {
                    m_obj = TableObject.Empty;
                }
                else
                {
                    L.NewTable();
                    m_obj = new TableObject(L, L.GetTop());
                }
            }

            /// <summary>
            /// Wraps an existing slot. A negative index is turned into an absolute one so the
            /// handle survives later pushes; for example, with top 5, index -1 becomes 5. A slot
            /// that is not a table gives an invalid handle.
            /// </summary>
            public Table(ILuaState L, int index)
            {
                if (L == null)
                {
                    m_obj = TableObject.Empty;
                }
                else
                {
                    if (index < 0)
                        index += L.GetTop() + 1;
                    m_obj = new TableObject(L, index);
                }
            }

            /// <summary>
            /// Fetches global name and, if it is not a table, replaces the global with a new empty
            /// table. Either way one table is left on the stack top and wrapped.
            /// </summary>
            public Table(ILuaState L, string name)
            {
                if (L == null)
                {
                    m_obj = TableObject.Empty;
                }
                else
                {
                    L.GetGlobal(name);
                    if (!L.IsTable(-1))
                    {
                        L.Pop(1);
                        L.NewTable();   // tN
                        L.PushValue(-1);    // tNtN
                        L.SetGlobal(name);  // tN
                    }
                    m_obj = new TableObject(L, L.GetTop());
                }
            }
            #endregion

            #region Read and Write
            public void Set<T>(string key, T value)
            {
                m_obj.Set(key, value);
            }

            public void Set<T>(int key, T value)
            {
                m_obj.Set(key, value);
            }

            public void ArraySet<T>(int key, T value)
            {
                m_obj.ArraySet(key, value);
            }

            /// <summary>
            /// The string overloads turn a null default into the empty string, so a missing key
            /// reads as an empty string rather than null.
            /// </summary>
            public string Get(string key, string defaultVal = null)
            {
                return m_obj.Get<string>(key, defaultVal ?? string.Empty);
            }
            public T Get<T>(string key, T defaultVal)
            {
                return m_obj.Get<T>(key, defaultVal);
            }
            /// <summary>
            /// default(T) is the fallback, so a missing key reads as 0, false or null depending on
            /// T.
            /// </summary>
            public T Get<T>(string key)
            {
                return m_obj.Get<T>(key, default(T));
            }

            public string Get(int key, string defaultVal = null)
            {
                return m_obj.Get(key, defaultVal ?? string.Empty);
            }
            public T Get<T>(int key, T defaultVal)
            {
                return m_obj.Get(key, defaultVal);
            }
            public T Get<T>(int key)
            {
                return m_obj.Get<T>(key, default(T));
            }

            public string ArrayGet(int index, string defaultVal)
            {
                return m_obj.ArrayGet<string>(index, defaultVal ?? string.Empty);
            }
            public T ArrayGet<T>(int index, T defaultVal)
            {
                return m_obj.ArrayGet<T>(index, defaultVal);
            }
            public T ArrayGet<T>(int index)
            {
                return m_obj.ArrayGet<T>(index);
            }

            public bool TryGet(string key, out string value, string defaultVal = null)
            {
                return m_obj.TryGet(key, out value, defaultVal ?? string.Empty);
            }
            public bool TryGet<T>(string key, out T value, T defaultVal = default(T))
            {
                return m_obj.TryGet(key, out value, defaultVal);
            }
            public bool TryGet<T>(string key, out T value)
            {
                return m_obj.TryGet(key, out value);
            }

            /// <summary>
            /// A found sub-table is left on the stack (see TableObject.GetSubTable).
            /// </summary>
            public Table GetSubTable(string key)
            {
                return m_obj.GetSubTable(key);
            }
            
            public bool Remove()
            {
                return m_obj.Remove();
            }

            public int Length
            {
                get { return m_obj.Length; }
            }
            #endregion

            #region Member properties
            /// <summary>
            /// Validates before returning, so the value can change between reads if the stack has
            /// shifted.
            /// </summary>
            public int index
            {
                get { return m_obj.index; }
            }

            public ILuaState L
            { 
                get { return m_obj.L; }
            }
            #endregion
        }
        #endregion

        #region Push functions
        /// <summary>
        /// Overloads that push each primitive with a matching UniLua call: char, ushort and uint go
        /// through PushUnsigned, the signed small types and byte through PushInteger.
        /// </summary>
        public static void Push(ILuaState L, bool value)
        {
            L.PushBoolean(value);
        }

        public static void Push(ILuaState L, char value)
        {
            L.PushUnsigned(value);
        }

        public static void Push(ILuaState L, byte value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, sbyte value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, short value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, ushort value)
        {
            L.PushUnsigned(value);
        }

        public static void Push(ILuaState L, int value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, uint value)
        {
            L.PushUnsigned(value);
        }

        /// <summary>
        /// A long is reinterpreted as its unsigned 64-bit pattern, e.g. -1 becomes ulong.MaxValue;
        /// reading back as long casts it again, so the value round-trips.
        /// </summary>
        public static void Push(ILuaState L, long value)
        {
            L.PushUInt64((ulong)value);
        }

        public static void Push(ILuaState L, ulong value)
        {
            L.PushUInt64(value);
        }

        public static void Push(ILuaState L, string value)
        {
            L.PushString(value);
        }

        public static void Push(ILuaState L, float value)
        {
            L.PushNumber(value);
        }

        public static void Push(ILuaState L, double value)
        {
            L.PushNumber(value);
        }

        /// <summary>
        /// Pushes a copy of the wrapped table's slot; unlike GPush&lt;Table&gt;, Empty is not
        /// mapped to nil here.
        /// </summary>
        public static void Push(ILuaState L, Table value)
        {
            L.PushValue(value.index);
        }

        /// <summary>
        /// Pushes the LuaTable only when it belongs to this same state and PushToStack succeeds;
        /// otherwise nil, so one value is pushed in either case.
        /// </summary>
        public static void Push(ILuaState L, LuaTable value)
        {
            if (value.L == L && value.PushToStack())
                return;
            L.PushNil();
        }
        
        /// <summary>
        /// generic call. cache delegate{ function pointer} for every type
        /// </summary>
        public class GPush<T>
        {
            /// <summary>
            /// Runs once for each closed GPush&lt;T&gt;, and every run assigns the delegates of all
            /// built-in types, not just T. Touching another GPush&lt;X&gt; field first runs that
            /// type's own static constructor, so the table is filled on first use of any GPush;
            /// types not listed keep a null delegate.
            /// </summary>
            static GPush()
            {
                GPush<bool>._invoke = (L, value) => L.PushBoolean(value);
                GPush<char>._invoke = (L, value) => L.PushUnsigned(value);
                GPush<byte>._invoke = (L, value) => L.PushInteger(value);
                GPush<sbyte>._invoke = (L, value) => L.PushInteger(value);
                GPush<short>._invoke = (L, value) => L.PushInteger(value);
                GPush<ushort>._invoke = (L, value) => L.PushUnsigned(value);
                GPush<int>._invoke = (L, value) => L.PushInteger(value);
                GPush<uint>._invoke = (L, value) => L.PushUnsigned(value);
                GPush<long>._invoke = (L, value) => L.PushUInt64((ulong)value);
                GPush<ulong>._invoke = (L, value) => L.PushUInt64(value);
                GPush<string>._invoke = (L, value) => L.PushString(value);
                GPush<float>._invoke = (L, value) => L.PushNumber(value);
                GPush<double>._invoke = (L, value) => L.PushNumber(value);
                // Empty becomes nil; any other Table pushes a copy of its slot.
                GPush<Table>._invoke = (L, value) =>
                {
                    if (value != Table.Empty)
                        L.PushValue(value.index);
                    else
                        L.PushNil();
                };
                GPush<CSharpFunctionDelegate>._invoke = (L, value) => L.PushCSharpFunction(value);
                // LuaFunctor and LuaTable push themselves; the L argument is not used for them.
                GPush<LuaFunctor>._invoke = (L, value) => { value.PushToStack(); };
                GPush<LuaTable>._invoke = (L, value) => { value.PushToStack(); };
            }
            /// <summary>
            /// Per-T push delegate; null for a type with no built-in entry and no SetInvoker call.
            /// </summary>
            private static Action<ILuaState, T> _invoke;
            public static T _value;
            /// <summary>
            /// Uses the cached delegate when present. Otherwise reference types go to PushObject,
            /// enums are pushed as their Int32 value, and any other value type pushes nil and then
            /// throws, leaving that nil on the stack.
            /// </summary>
            public static void Invoke(ILuaState L, T value = default(T))
            {
                if (_invoke != null)
                    _invoke(L, value);
                else
                {
                    Type type = typeof(T);
                    if (!type.IsValueType)
                    {
                        // PushObject pushes the one value: boxed numbers and strings as such, null
                        // as nil, other objects as light userdata with their class metatable when
                        // one is registered.
                        LuaTinker.PushObject(L, value);
                    }
                    else if (type.IsEnum)
                    {
                        // Convert.ToInt32 accepts any enum, but one whose value lies outside the
                        // Int32 range throws OverflowException.
                        L.PushInteger(Convert.ToInt32(value));
                    }
                    else
                    {
                        L.PushNil();
                        throw new Exception("Not implement GPush for type: " + type.Name);
                    }
                }
            }

            /// <summary>
            /// only for debug, or override current invoker. actually, don't call this method
            /// </summary>
            public static void SetInvoker(Action<ILuaState, T> f)
            {
                // Installs only when no delegate exists. The static constructor has already run by
                // the time this body executes, so for every built-in type this throws.
                if (_invoke == null)
                    _invoke = f;
                else
                    throw new Exception("Can't init twice");
            }
        }

        /// <summary>
        /// Pushes an enum or another IConvertible struct as its Int32 value.
        /// </summary>
        public static void PushGenericType<T>(ILuaState L, T value) where T : struct,IConvertible
        {
            L.PushInteger(Convert.ToInt32(value));
        }

        /// <summary>
        /// try to convert object to lua stack. and push the result on the stack
        /// </summary>
        public static void PushObject(ILuaState L, object value)
        {
            // Dispatches on the runtime type and pushes one value. Numbers, bool and string go
            // natively, enums as Int32, Table and LuaTable as the table or nil, null as nil, and
            // any other object as light userdata carrying its class metatable when that type is
            // cached.
            if (value != null)
            {
                Type type = value.GetType();
                if (type == typeof(int))
                {
                    L.PushInteger((int)value);
                }
                else if (type == typeof(bool))
                {
                    L.PushBoolean((bool)value);
                }
                else if (type == typeof(string))
                {
                    L.PushString((string)value);
                }
                else if (type == typeof(float))
                {
                    L.PushNumber((float)value);
                }
                else if (type == typeof(uint))
                {
                    L.PushUnsigned((uint)value);
                }
                else if (type == typeof(double))
                {
                    L.PushNumber((double)value);
                }
                else if (type.IsEnum)
                {
                    // ChangeType to int goes through the enum's IConvertible; an enum whose value
                    // does not fit in Int32 throws.
                    object ret = Convert.ChangeType(value, typeof(int));
                    L.PushInteger((int)ret);
                }
                else if (type == typeof(short))
                {
                    L.PushInteger((short)value);
                }
                else if (type == typeof(ushort))
                {
                    // ushort goes through PushInteger here, while GPush<ushort> uses PushUnsigned.
                    L.PushInteger((ushort)value);
                }
                else if (type == typeof(long))
                {
                    // Same unsigned reinterpretation as Push(long).
                    L.PushUInt64((ulong)(long)value);
                }
                else if (type == typeof(ulong))
                {
                    L.PushUInt64((ulong)value);
                }
                else if (type == typeof(Table))
                {
                    Table tbl = (Table)value;
                    if (tbl.index != 0)
                        L.PushValue(tbl.index);
                    else
                        L.PushNil();
                }
                else if (type == typeof(LuaTable))
                {
                    LuaTable tbl = value as LuaTable;
                    if (tbl == null || !tbl.PushToStack())
                        L.PushNil();
                }
                else
                {
                    // Equals(null) lets an object that reports itself equal to null be pushed as
                    // nil; a destroyed UnityEngine.Object does.
                    if (value.Equals(null) || value == null)
                    {
                        L.PushNil();
                    }
                    else
                    {
                        // PushMeta leaves the cached class table on top only when it returns true,
                        // and SetMetaTable(-2) then attaches it to the userdata and pops it. On
                        // false, PushMeta has already popped what it pushed.
                        L.PushLightUserData(value);
                        if (PushMeta(L, value.GetType()))
                            L.SetMetaTable(-2);
                    }
                }
            }
            else
            {
                L.PushNil();
            }
        }

        #endregion

        #region Read functions
        /// <summary>
        /// generic call, cache delegate{ function pointer } for every type
        /// </summary>
        public class GRead<T>
        {
            /// <summary>
            /// Per-T read delegate, filled by the static constructor for the built-in types.
            /// </summary>
            private static Func<ILuaState, int, T> _invoke;

            /// <summary>
            /// Uses the cached delegate when present. Otherwise a reference type must be light
            /// userdata at index, or a Lua error is raised with the pushed message, and the stored
            /// object is cast to T, throwing InvalidCastException on a mismatch. Enums are read
            /// through ToInteger and unboxed, which succeeds only when the enum's underlying type
            /// is int.
            /// </summary>
            public static T Invoke(ILuaState L, int index)
            {
                if (_invoke != null)
                    return _invoke(L, index);
                Type type = typeof(T);
                if (!type.IsValueType)
                {
                    if (L.Type(index) != LuaType.LUA_TLIGHTUSERDATA)
                    {
                        L.PushString("no class at first argument. (forgot ':' expression ?)");
                        L.Error();
                    }
                    return (T)L.ToUserData(index);
                }
                else if (type.IsEnum)
                {
                    return (T)((object)L.ToInteger(index));
                }
                else
                {
                    throw new Exception("Not implement GRead for type: " + type.Name);
                }
            }

            /// <summary>
            /// only for debug, or override current invoker. actually, don't call this method
            /// </summary>
            public static void SetInvoker(Func<ILuaState, int, T> f)
            {
                // Installs only when no delegate exists; for built-in types the static constructor
                // has already filled it, so this throws.
                if (_invoke == null)
                    _invoke = f;
                else
                    throw new Exception("Can't init twice");
            }

            /// <summary>
            /// Same pattern as GPush: each closed GRead assigns the readers of every built-in type.
            /// Narrow integer types truncate; for example, reading 300 as byte gives 44. long goes
            /// through ToUInt64 and a cast, matching how Push(long) writes it.
            /// </summary>
            static GRead()
            {
                GRead<bool>._invoke = (ILuaState L, int index) => L.ToBoolean(index);
                GRead<char>._invoke = (ILuaState L, int index) => (char)L.ToUnsigned(index);
                GRead<byte>._invoke = (ILuaState L, int index) => (byte)L.ToUnsigned(index);
                GRead<sbyte>._invoke = (ILuaState L, int index) => (sbyte)L.ToInteger(index);
                GRead<short>._invoke = (ILuaState L, int index) => (short)L.ToInteger(index);
                GRead<ushort>._invoke = (ILuaState L, int index) => (ushort)L.ToUnsigned(index);
                GRead<int>._invoke = (ILuaState L, int index) => L.ToInteger(index);
                GRead<uint>._invoke = (ILuaState L, int index) => L.ToUnsigned(index);
                GRead<long>._invoke = (ILuaState L, int index) => (long)L.ToUInt64(index);
                GRead<ulong>._invoke = (ILuaState L, int index) => L.ToUInt64(index);
                GRead<string>._invoke = (ILuaState L, int index) => L.ToString(index);
                GRead<float>._invoke = (ILuaState L, int index) => (float)L.ToNumber(index);
                GRead<double>._invoke = (ILuaState L, int index) => L.ToNumber(index);
                // Table and LuaTable readers wrap the slot in place; a slot that is not a table
                // gives an invalid Table.
                GRead<Table>._invoke = (ILuaState L, int index) => new Table(L, index);
                GRead<LuaTable>._invoke = (ILuaState L, int index) => new LuaTable(L, index);
                GRead<LuaFunctor>._invoke = (ILuaState L, int index) => new LuaFunctor(L, index, false);
            }
        }

        /// <summary>
        /// Out-parameter readers that mirror GRead's conversions; none of them changes the stack.
        /// </summary>
        public static void Read(ILuaState L, int index, out bool value)
        {
            value = L.ToBoolean(index);
        }

        public static void Read(ILuaState L, int index, out string value)
        {
            value = L.ToString(index);
        }

        public static void Read(ILuaState L, int index, out char value)
        {
            value = (char)L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out sbyte value)
        {
            value = (sbyte)L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out byte value)
        {
            value = (byte)L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out short value)
        {
            value = (short)L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out ushort value)
        {
            value = (ushort)L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out int value)
        {
            value = L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out uint value)
        {
            value = L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out ulong value)
        {
            value = L.ToUInt64(index);
        }

        public static void Read(ILuaState L, int index, out long value)
        {
            // Reads back the unsigned bit pattern that Push(long) writes.
            value = (long)L.ToUInt64(index);
        }

        public static void Read(ILuaState L, int index, out float value)
        {
            value = (float)L.ToNumber(index);
        }

        public static void Read(ILuaState L, int index, out double value)
        {
            value = L.ToNumber(index);
        }

        /// <summary>
        /// Boxes the Int32 and unboxes it as T, which succeeds only for int or an enum whose
        /// underlying type is int.
        /// </summary>
        public static void ReadGenericType<T>(ILuaState L, int index, out T value) where T : struct,IConvertible
        {
            value = (T)(object)L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out Table value)
        {
            value = new Table(L, index);
        }

        public static void Read(ILuaState L, int index, out LuaTable value)
        {
            value = new LuaTable(L, index);
        }
        
        /// <summary>
        /// Same check as GRead for reference types: the slot must be light userdata, or a Lua error
        /// with the message is raised.
        /// </summary>
        public static void ReadObject(ILuaState L, int index, out object value)
        {
            if (L.Type(index) != LuaType.LUA_TLIGHTUSERDATA)
            {
                L.PushString("no class at first argument. (forgot ':' expression ?)");
                L.Error();
            }
            value = L.ToUserData(index);
        }

        public static string ToNative_UTF8(string unicode)
        {
            return unicode;
        }

        /// <summary>
        /// try to read a value as specified type on lua stack.
        /// </summary>
        /// <param name="L">lua stack</param>
        /// <param name="type">specified type</param>
        /// <param name="index">index on lua stack</param>
        /// <returns></returns>
        public static object ReadObjectAsType(ILuaState L, Type type, int index)
        {
            // Converts the Lua value at index to the requested C# type according to its Lua type.
            // Numbers are cast per target type; booleans, strings and 64-bit values go through
            // Convert.ChangeType; userdata is returned as stored; tables become Table or LuaTable
            // only when asked for; functions always become a LuaFunctor. Nil and other Lua types
            // give null silently, while exceptions are caught, logged and also give null.
            object ret = null;
            bool badArg = false;
            try
            {
                LuaType lt = L.Type(index);
                switch (lt)
                {
                    case LuaType.LUA_TBOOLEAN:
                        ret = L.ToBoolean(index);
                        // Example: true read as int gives 1 through ChangeType.
                        if (type != typeof(bool))
                            ret = Convert.ChangeType(ret, type);
                        break;
                    case LuaType.LUA_TNUMBER:
                        double db = L.ToNumber(index);
                        // Enum targets go through Enum.ToObject on the truncated number, so 2.7
                        // becomes the member with value 2.
                        if (!type.IsEnum)
                        {
                            if (type == typeof(int))
                                ret = (int)db;
                            else if (type == typeof(float))
                                ret = (float)db;
                            else if (type == typeof(uint))
                                ret = (uint)db;
                            else if (type == typeof(short))
                                ret = (short)db;
                            else if (type == typeof(ushort))
                                ret = (ushort)db;
                            else if (type == typeof(char))
                                ret = (char)(ushort)db;
                            else if (type == typeof(byte))
                                ret = (byte)db;
                            else if (type == typeof(sbyte))
                                ret = (sbyte)db;
                            else if (type == typeof(double))
                                ret = db;
                            else if (type == typeof(bool))
                                ret = (db != 0);
                            else if (type == typeof(string))
                                ret = db.ToString();
                            else
                                badArg = true;
                        }
                        else
                            ret = Enum.ToObject(type, (int)db);
                        // Other targets leave ret null and only log the failure.
                        break;
                    case LuaType.LUA_TSTRING:
                        ret = L.ToString(index);
                        // Example: the string 42 read as int gives 42; a non-numeric string throws
                        // inside ChangeType, which is caught and logged.
                        if (type != typeof(string))
                            ret = Convert.ChangeType(ret, type);
                        break;
                    case LuaType.LUA_TUINT64:
                        ret = L.ToUInt64(index);
                        if (type != typeof(ulong))
                            ret = Convert.ChangeType(ret, type);
                        break;
                    case LuaType.LUA_TLIGHTUSERDATA:
                    case LuaType.LUA_TUSERDATA:
                        ret = L.ToUserData(index);
                        // An object that reports itself equal to null comes back as null.
                        if (ret.Equals(null))
                            ret = null;
                        break;
                    case LuaType.LUA_TTABLE:
                        if (type == typeof(Table))
                            ret = new Table(L, index);
                        else if (type == typeof(LuaTable))
                            ret = new LuaTable(L, index);
                        else
                            ret = null;
                        break;
                    case LuaType.LUA_TFUNCTION:
                        // The function is wrapped whatever type was requested.
                        ret = new LuaFunctor(L, index, false);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ReadObjectAsType failed: " + e.ToString());
                badArg = true;
                ret = null;
            }

            if (badArg)
            {
                ULDebug.LogError.Invoke("ReadObjectAsType failed");
            }

            return ret;
        }

        /// <summary>
        /// Converts with no target type. Whole numbers within Int32 range become int and other
        /// numbers stay double, so 3.0 gives 3, 3.5 gives 3.5 and 1e10 stays double. Tables always
        /// become Table.
        /// </summary>
        public static object ReadObjectAsLuaType(ILuaState L, int index)
        {
            object ret = null;
            bool badArg = false;
            try
            {
                LuaType lt = L.Type(index);
                switch (lt)
                {
                    case LuaType.LUA_TBOOLEAN:
                        ret = L.ToBoolean(index);
                        break;
                    case LuaType.LUA_TNUMBER:
                        double db = L.ToNumber(index);
                        if (db>=int.MinValue && db<=int.MaxValue && db==Math.Round(db))
                            ret = (int)db;                          //lua numbers are doubles, so here convert to integer.
                        else
                            ret = db;
                        break;
                    case LuaType.LUA_TSTRING:
                        ret = L.ToString(index);
                        break;
                    case LuaType.LUA_TUINT64:
                        ret = L.ToUInt64(index);
                        break;
                    case LuaType.LUA_TLIGHTUSERDATA:
                    case LuaType.LUA_TUSERDATA:
                        ret = L.ToUserData(index);
                        if (ret.Equals(null))
                            ret = null;
                        break;
                    case LuaType.LUA_TTABLE:
                        ret = new Table(L, index);
                        break;
                    case LuaType.LUA_TFUNCTION:
                        ret = new LuaFunctor(L, index, false);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ReadObjectAsType failed: " + e.ToString());
                badArg = true;
                ret = null;
            }

            if (badArg)
            {
                ULDebug.LogError.Invoke("ReadObjectAsType failed");
            }

            return ret;
        }
        #endregion

        #region Member

        /// <summary>
        /// Reflected member stored as light userdata in a class table. Get pushes the member's
        /// value and Set assigns one from the stack; MetaGet and MetaSet call them from the class's
        /// __index and __newindex.
        /// </summary>
        abstract class MemberBase
        {
            public abstract void Get(ILuaState L);
            public abstract void Set(ILuaState L);
        }

        abstract class FieldBase : MemberBase
        {
            protected FieldInfo m_fieldInfo;

            public FieldBase(FieldInfo fi)
            {
                m_fieldInfo = fi;
            }
        }

        class InstanceField : FieldBase
        {
            public InstanceField(FieldInfo fi)
                : base(fi)
            {}

            /// <summary>
            /// Reads the instance from slot 1, the object being indexed, and pushes the field
            /// value, or nil when the instance is null or equals null.
            /// </summary>
            public override void Get(ILuaState L)
            {
                object obj = null;
                ReadObject(L, 1, out obj);

                object val = null;
                if (obj != null && !obj.Equals(null))
                {
                    val = m_fieldInfo.GetValue(obj);
                }
                PushObject(L, val);
            }

            /// <summary>
            /// For __newindex the stack holds object, key and value in slots 1 to 3, so the value
            /// is read from slot 3 and converted to the field type. Nothing is pushed.
            /// </summary>
            public override void Set(ILuaState L)
            {
                object obj = null;
                ReadObject(L, 1, out obj);

                var val = ReadObjectAsType(L, m_fieldInfo.FieldType, 3);

                if (obj != null && !obj.Equals(null))
                {
                    m_fieldInfo.SetValue(obj, val);
                }
            }
        }

        class StaticField : FieldBase
        {
            public StaticField(FieldInfo fi)
                : base(fi)
            {
            }

            /// <summary>
            /// Static field: no instance is read from the stack.
            /// </summary>
            public override void Get(ILuaState L)
            {
                object val = null;
                val = m_fieldInfo.GetValue(null);
                PushObject(L, val);
            }

            public override void Set(ILuaState L)
            {
                object val = null;
                val = ReadObjectAsType(L, m_fieldInfo.FieldType, 3);
                m_fieldInfo.SetValue(null, val);
            }
        }

        abstract class PropertyBase : MemberBase
        {
            protected PropertyInfo m_propertyInfo;

            public PropertyBase(PropertyInfo pi)
            {
                m_propertyInfo = pi;
            }
        }

        class InstanceProperty : PropertyBase
        {
            public InstanceProperty(PropertyInfo pi)
                : base(pi)
            {
            }

            /// <summary>
            /// Like InstanceField.Get, but exceptions thrown by the getter are logged and nil is
            /// pushed instead.
            /// </summary>
            public override void Get(ILuaState L)
            {
                object obj = null;
                object val = null;
                ReadObject(L, 1, out obj);

                if (obj != null && !obj.Equals(null))
                {
                    try
                    {
                        val = m_propertyInfo.GetValue(obj, null);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
                PushObject(L, val);
            }

            public override void Set(ILuaState L)
            {
                object obj = null;
                object val = null;
                ReadObject(L, 1, out obj);
                L.ToObject(2);
                val = ReadObjectAsType(L, m_propertyInfo.PropertyType, 3);

                if (obj != null && !obj.Equals(null))
                {
                    m_propertyInfo.SetValue(obj, val, null);
                }
            }
        }

        class StaticProperty : PropertyBase
        {
            public StaticProperty(PropertyInfo pi)
                : base(pi)
            {
            }

            /// <summary>
            /// Pushes nil for a write-only static property, so __index still returns one value.
            /// </summary>
            public override void Get(ILuaState L)
            {
                object val = null;
                if (m_propertyInfo.CanRead)
                {
                    val = m_propertyInfo.GetValue(null, null);
                    PushObject(L, val);
                }
                else
                {
                    L.PushNil();
                }
            }

            /// <summary>
            /// Writes to a read-only static property are ignored.
            /// </summary>
            public override void Set(ILuaState L)
            {
                if (m_propertyInfo.CanWrite)
                {
                    object val = ReadObjectAsType(L, m_propertyInfo.PropertyType, 3);
                    m_propertyInfo.SetValue(null, val, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Each access to these properties goes back through LuaTasker.GetTinkerContext, so they
        /// reflect whatever context it returns at that moment.
        /// </summary>
        private static TypeHelper _CurrentTypeHelper
        {
            get
            {
                return LuaTasker.GetTinkerContext()._typeHelper;
            }
        }
        private static AliasBank _CurrentAliasBank
        {
            get
            {
                return LuaTasker.GetTinkerContext()._aliasBank;
            }
        }
        /// <summary>
        /// Registry reference of the table that maps C# type full names to class tables; CacheType,
        /// IsTypeCached, PushMeta and ListAllCachedType all read it.
        /// </summary>
        private static int _ClassTypeLuaTableRef
        {
            get
            {
                return LuaTasker.GetTinkerContext()._classTypeLuaTableRef;
            }
            set
            {
                LuaTasker.GetTinkerContext()._classTypeLuaTableRef = value;
            }
        }

        #region Lib API

        public const string LIB_NAME = "LuaTinker";
        public const string __SourceFileExt__ = ".lua";
        public const string __BinFileExt__ = ".luac";   // luac file's suffix. .lua for source file, .luac for bin binary file.

        public const string __CLASS_TYPE_TABLE_NAME__ = "__CLASS_TYPE_TABLE__";
        public const string __NAMESPACE_TABLE_NAME__ = "__NAMESPACE_TABLE__";   // flag of the namespace table (vtable)
        public const string __NAMESPACE_FULLNAME__ = "__NAMESPACE_FULLNAME__";  // flag of the vtable's full namespace name

        public const string __META_NAMEINLUA_KEY__ = "__name"; // flag of lua name of the class (native class name or alias name)
        public const string __META_FULLNAMEINLUA_KEY__ = "__fullname"; // flag of C# class's full name in lua
        public const string __META_CSTYPE_KEY__ = "__ctype";    // flag of c# class type linked with the class in lua
        public const string __LUA_PARENT_KEY__ = "__parent";    // inherit


        public const string __LUA_GLOBAL_TABLE_NAME__ = "_G";
        public const string __LUA_META_METHOD_GET__ = "__index";
        public const string __LUA_META_METHOD_SET__ = "__newindex";
        public const string __LUA_META_STATIC_INSTANCE__ = "__static_instance"; // points to the static class instance with static variables. Or keep class meta if no static variables
        public const string __LUA_META_METHOD_CALL__ = "__call";    // default c# ctor without parameters
        public const string __LUA_META_METHOD_NEW__ = "new";

        /// <summary>
        /// Registry pseudo-index used with L_Ref, L_Unref and RawGetI.
        /// </summary>
        private const int LUA_REGISTRYINDEX = -1001000;
        #endregion

        #region loaders
        /// <summary>
        /// provide a root, then return a full path with the root overrided
        /// </summary>
        public static string GetFullPath(string filename, string root = null)
        {
            // An empty root falls back to ROOT, and backslashes are then normalised; for example,
            // root scripts and ui\main.lua give scripts/ui/main.lua.
            if (string.IsNullOrEmpty(root))
                filename = Path.Combine(ROOT, filename);
            else
                filename = Path.Combine(root, filename);

            filename = filename.Replace('\\', '/');

            return filename;
        }
        /// <summary>
        /// query whether the file under the root exists.
        /// use ROOT as default
        /// </summary>
        public static bool FileReadable(string filename, string root = null)
        {
            return File.Exists(GetFullPath(filename, root));
        }


        /// <summary>
        /// Fix the filename to get the real lua file that could be loaded as luaL.
        /// Please make sure the source file exists before u call this method.
        /// </summary>
        /// <returns>the path of the lua file</returns>
        public static string FixSourceFileName(string fileName, out bool fromBin, string root = null)
        {
            // Tries the name with .luac under the root, then with .lua, and returns the empty
            // string when neither exists; fromBin tells which was chosen. An existing extension is
            // dropped first, except .luac, which is returned as is with no existence check. The
            // last dot anywhere in the path counts as the extension start.
            int point = fileName.LastIndexOf('.');
            if (point != -1)
            {
                if (fileName.Substring(point + 1).Equals(__BinFileExt__.Substring(1), StringComparison.CurrentCultureIgnoreCase))
                {
                    fromBin = true;
                    return fileName;
                }
                else
                {
                    fileName = fileName.Substring(0, point);
                }
            }

            // Capacity of length plus 5 fits the longer extension.
            StringBuilder sb = new StringBuilder(fileName.Length + 5);
            sb.Append(fileName);

            fromBin = true;
            sb.Append(__BinFileExt__);
            string fullpath = sb.ToString();
            if(!FileReadable(fullpath, root))
            {
                sb.Length = 0;
                sb.Append(fileName);

                fromBin = false;
                sb.Append(__SourceFileExt__);
                fullpath = sb.ToString();
                if (!FileReadable(fullpath, root))
                {
                    return string.Empty;
                }
            }
            return fullpath;
        }

        #endregion

        #region General & Util
        public enum LUA_GC
        {
            Stop = 0,
            Restart = 1,
            Collect = 2,
            Count = 3,
            Countb = 4,
            Step = 5,
            Setpause = 6,
            Setstepmul = 7,
            Setmajorinc = 8,
            IsRunning = 9,
            Gen = 10,
            Inc = 11
        }

        /// <summary>
        /// not usable in Lua5.2+
        /// </summary>
        public static int GC(ILuaState L, LuaTinker.LUA_GC type, int arg)
        {
            // Always returns 0 and leaves the collector alone.
            return 0;
        }

        public static string ROOT
        {
            get
            {
                return ProjectPath.LUAFILE_LUA_ROOT;
            }
        }
        /// <summary>
        /// Lua-callable createtable(narr, nhash): both sizes default to 0, and the new table is
        /// returned.
        /// </summary>
        public static CSharpFunctionDelegate luaB_createtable = luaB_createtable_;
        private static int luaB_createtable_(ILuaState L)
        {
            L.CreateTable(L.L_OptInt(1, 0), L.L_OptInt(2, 0));
            return 1;
        }

        /// <summary>
        /// simply pop a value on the stack
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="L"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static T Pop<T>(ILuaState L, T defaultVal = default(T))
        {
            // Reads the top value through GRead<T> and pops it even when the read throws. With an
            // empty stack it logs and returns defaultVal; when a value exists defaultVal is not
            // used, so a nil on top reads as whatever GRead gives for nil.
            T result;
            if (L.GetTop() > 0)
            {
                try
                {
                    result = GRead<T>.Invoke(L, -1);
                }
                finally
                {
                    L.Pop(1);
                }
            }else
            {
                LogFile.Instance.LogError("There is no value on lua stack, pop op is invalid.");
                return defaultVal;
            }
            return result;
        }

        /// <summary>
        /// Pushes obj when it is a T, nil otherwise, and reports one result.
        /// </summary>
        public static int PushObject<T>(ILuaState L, object obj) where T : class
        {
            T value = obj as T;
            PushObject(L, (object)value);
            return 1;
        }

        /// <summary>
        /// Pops the top value through GRead&lt;T&gt;, discards it and returns 1.
        /// </summary>
        public static int PopObject<T>(ILuaState L, object obj) where T : class
        {
            Pop<T>(L, default(T));
            return 1;
        }
        #endregion

        #region Open Lib

        #region Debug
        /// <summary>
        /// use this function to get all the types cached in the lua list.
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _ListAllCachedType(ILuaState L)
        {
            // Groups the cached types by assembly full name and returns a table mapping each
            // assembly name to an array of type full names; returns nothing when the cache is
            // empty.
            List<Type> all = ListAllCachedType(L);
            if (all != null && all.Count > 0)
            {
                Dictionary<string, List<Type>> assembly_list = new Dictionary<string, List<Type>>();
                for (int i = 0; i < all.Count; ++i)
                {
                    Type type = all[i];
                    List<Type> list = null;
                    if (!assembly_list.TryGetValue(type.Assembly.FullName, out list))
                    {
                        list = new List<Type>();
                        assembly_list.Add(type.Assembly.FullName, list);
                    }
                    list.Add(type);
                }

                L.NewTable();
                int T1 = L.GetTop();
                try
                {
                    foreach (var kv in assembly_list)
                    {
                        List<Type> list = kv.Value;
                        L.NewTable();
                        for (int i = 0; i < list.Count; ++i)
                        {
                            L.PushString(list[i].FullName);
                            L.RawSetI(-2, i + 1);
                        }
                        L.SetField(-2, kv.Key);
                    }
                }
                finally
                {
                    // SetTop(T1) drops any leftovers but keeps the result table at T1, the one
                    // value returned.
                    L.SetTop(T1);
                }
                return 1;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Cache the types that lua doesn't know
        /// It speed up script load when application start.
        /// It make difference if the third party library is large more or less.
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int _CacheCSharpType(ILuaState L)
        {
            // Each argument is a type name; returns how many of them TypeHelper.CacheType
            // accepted.
            int argc = L.GetTop();
            int cached_cnt = 0;
            for (int i = 1; i <= argc; ++i)
            {
                string type_name = L.ToString(i);
                cached_cnt += Common.TypeHelper.CacheType(type_name) ? 1 : 0;
            }
            L.PushInteger(cached_cnt);
            return 1;
        }

        private static int OpenLib(ILuaState lua)
        {
            // Builds the LuaTinker library of define and register functions. Context.Initialize
            // loads it through L_RequireF with the global flag set, so it is also stored as a
            // global.
            NameFuncPair[] ls =  new NameFuncPair[]{
            new NameFuncPair("Using", _Using),      // lua: using noNamespace; C#: using
            new NameFuncPair("CacheCSharpType", _CacheCSharpType),
            new NameFuncPair("ClearUsing", _ClearUsing),
            new NameFuncPair("PrintUsingList", _PrintUsingList),
            new NameFuncPair("DefineEnum", _DefineEnum),
            new NameFuncPair("DefineClass", _DefineClass),
            new NameFuncPair("BaseClass", _BaseClass), // set base class for a specified class
            new NameFuncPair("IsClassDefined", _IsClassDefined),
            new NameFuncPair("GetClassMetaTable", _GetClassMetaTable),
            new NameFuncPair("RegSField", _RegSField),          // reg static filed
            new NameFuncPair("RegSProp", _RegSProp),            // reg static property
            new NameFuncPair("RegField", _RegField),
            new NameFuncPair("RegProp", _RegProp),              // reg instance property
            new NameFuncPair("RegCtor", _RegCtor),
            new NameFuncPair("RegSMethod", _RegSMethod),
            new NameFuncPair("RegMethod", _RegMethod),          // reg instance method

            // --------------- for Debug Start -----------------------
            new NameFuncPair("ListAllCachedType", _ListAllCachedType)
            // --------------- for Debug End  ------------------------
            };
            LogFile.Instance.Log("LuaTinker.OpenLib");
            lua.L_NewLib(ls);
            LogFile.Instance.Log("LuaTinker.OpenLib end.");
            // L_NewLib leaves the library table on the stack, and returning 1 hands it to
            // L_RequireF.
            return 1;
        }
        #endregion

        #region Debug Methods

        /// <summary>
        /// Empty body: calls compile only in DEBUG or UNITY_EDITOR builds and do nothing even
        /// there.
        /// </summary>
        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        public static void Assert(bool cond, string msg = null)
        {
        }

        /// <summary>
        /// log a simple string
        /// </summary>
        public static void Print<T>(T s)
        {
            LogFile.Instance.Log<T>(s);
        }

        /// <summary>
        /// print a simple string with an object using general ToString method
        /// </summary>
        public static void Print<T>(string format, T o)
        {
            LogFile.Instance.Log<T>(format, o);
        }

        /// <summary>
        /// print a simple string with an object using general ToString method
        /// </summary>
        public static void Print<T1, T2>(string format, T1 arg1, T2 arg2)
        {
            LogFile.Instance.Log<T1, T2>(format, arg1, arg2);
        }

        /// <summary>
        /// print a simple string with an object using general ToString method
        /// </summary>
        public static void Print<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
        {
            LogFile.Instance.Log<T1, T2, T3>(format, arg1, arg2, arg3);
        }

        /// <summary>
        /// printf function
        /// </summary>
        public static void Print(string format, params object[] obj)
        {
            LogFile.Instance.Log(format, obj);
        }

        /// <summary>
        /// Log overloads are removed at call sites unless DEBUG or UNITY_EDITOR is defined; Print
        /// and LogError always run.
        /// </summary>
        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        public static void Log<T>(T o)
        {
            LogFile.Instance.Log<T>(o);
        }

        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        public static void Log<T>(string format, T o)
        {
            LogFile.Instance.Log<T>(format, o);
        }
        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]

        public static void Log<T1, T2>(string format, T1 arg1, T2 arg2)
        {
            LogFile.Instance.Log<T1, T2>(format, arg1, arg2);
        }

        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        public static void Log<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
        {
            LogFile.Instance.Log<T1, T2, T3>(format, arg1, arg2, arg3);
        }
        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        public static void Log(string format, params object[] args)
        {
            LogFile.Instance.Log(format, args);
        }

        public static void LogError<T>(T o)
        {
            LogFile.Instance.LogError<T>(o);
        }

        public static void LogError<T>(string format, T o)
        {
            LogFile.Instance.LogError<T>(format, o);
        }

        public static void LogError<T1, T2>(string format, T1 arg1, T2 arg2)
        {
            LogFile.Instance.LogError<T1, T2>(format, arg1, arg2);
        }

        public static void LogError<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
        {
            LogFile.Instance.LogError<T1, T2, T3>(format, arg1, arg2, arg3);
        }
        public static void LogError(string format, params object[] args)
        {
            LogFile.Instance.LogError(format, args);
        }

        /// <summary>
        /// Logs the message on the stack top without popping it; returns 0 on every path.
        /// </summary>
        public static int ReportCompileError(ILuaState state)
        {
            string str = state.ToString(-1);
            if (!string.IsNullOrEmpty(str))
            {
                LogError("Compile error: {0}\n", str);
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Logs the Lua call stack through CallStack before the message; the message stays on the
        /// stack.
        /// </summary>
        public static int ReportRunTimeError(ILuaState state)
        {
            string str = state.ToString(-1);
            if (str != null)
            {
                string report_str = string.Format("Running error: {0}\n", str);
                CallStack(state, 0);
                LogError(report_str);
                return 0;
            }
            return 0;
        }
        /// <summary>
        /// Hints: obtain a detailed stack info to lua
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        private static int traceback(ILuaState L)
        {
            // Leaves its result on top. Nothing is pushed when slot 1 is a string or when debug or
            // debug.traceback is missing; otherwise debug.traceback(slot 1, 2) is called and its
            // one result pushed.
            if (L.IsString(1))
                return 1;
            L.GetGlobal("debug");
            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return 1;
            }
            L.GetField(-1, "traceback");
            if (!L.IsFunction(-1))
            {
                L.Pop(2);
                return 1;
            }
            L.PushValue(1);
            L.PushInteger(2);
            L.Call(2, 1);
            return 1;
        }

        public static int loader_Luac(ILuaState L)
        {
            // Package searcher: resolves the module name to a .luac or .lua file under ROOT and
            // returns the loaded chunk, or nothing when neither file exists. A load failure raises
            // an error naming the module and the file.
            string fileName = L.L_CheckString(1);
            bool fromBin;
            string fullpath = FixSourceFileName(fileName, out fromBin);
            if (!String.IsNullOrEmpty(fullpath))
            {
                ThreadStatus lr =L.L_LoadFile(fullpath);
                if(lr!=ThreadStatus.LUA_OK)
                {
                    L.L_Error("error loading module {0} from file {1} :\n\t{2}",
                        L.ToString(1), fullpath, L.ToString(-1));
                }
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// used for debugging if u r not sure about the size of current lua stack;
        /// </summary>
        public static void PrintLuaStackTop(ILuaState L)
        {
            // L_ToString pushes a string form of the top value, so SetTop(lev) removes it before
            // logging.
            int lev = L.GetTop();
            LogFile.Instance.Log<int>("Lua current stack size: {0}", lev);
            if (lev > 0)
            {
                LuaType lt = L.Type(-1);
                string str = L.L_ToString(-1);
                L.SetTop(lev);
                LogFile.Instance.Log<string, string>("Top value: {0} with type {1}", str, L.TypeName(lt));
            }
        }

        /// <summary>
        /// A null L means the main thread from LuaTasker.
        /// </summary>
        public static void SetStackTop(int top, ILuaState L = null)
        {
            L = L ?? LuaTasker.GetLuaMainThread();
            L.SetTop(top);
        }

        public static int GetStackTop(ILuaState L = null)
        {
            L = L ?? LuaTasker.GetLuaMainThread();
            return L.GetTop();
        }


        /// <summary>
        /// Message handler pushed by the VCall and RCall helpers: prints the error and the Lua call
        /// stack.
        /// </summary>
        public static int OnError(ILuaState L)
        {
            Print(L.ToString(-1));
            CallStack(L, 0);
            return 0;
        }

        public static void CallStack(ILuaState _L, int n)
        {

            // Logs one frame per level starting at n and recurses until GetStack fails; level 0
            // gets an arrow and a header line. The cast below requires the state to be a LuaState.
            LuaDebug ar = new LuaDebug();

            if (_L.GetStack(n, ar))
            {
                LuaState L = _L as LuaState;
                // In Lua's getinfo options, n, S, l and u fill the name, source and defined-lines
                // data, the current line and the upvalue and parameter counts of ar.
                L.GetInfo("nSlu", ar);

                string str = string.Empty;
                if (n == 0)
                {
                    str = "->\t";
                    LogError("\t<call stack>");
                }
                else
                {
                    str = "\t";
                }
                if (ar.Name != null && ar.Name.Length > 0)
                    LogError("{0}{1}() : line {2} [{3} : line {4}]",
                        str,
                        ar.Name,
                        ar.CurrentLine,
                        ar.Source,
                        ar.LastLineDefined);
                else
                    LogError("{0}unknown : line {1} [{2} : line {3}]",
                        str,
                        ar.CurrentLine,
                        ar.Source,
                        ar.LastLineDefined);
                CallStack(L, n + 1);
            }
        }

        public static string GetCallStackInfo(ILuaState L, int n = 0)
        {
            // Reads whatever traceback leaves on top and leaves it on the stack.
            traceback(L);
            return L.ToString(-1);
        }

        /// <summary>
        /// add a loader to lua vm
        /// </summary>
        /// <param name="L">lua state</param>
        /// <param name="loader">pre-load script loader</param>
        /// <returns>true if add successfully, false otherwise</returns>
        public static bool AddLoader(ILuaState L, CSharpFunctionDelegate loader)
        {
            // Appends loader to package.searchers unless it is already there, and restores the
            // stack height on every path. Returns false when package is not a table; a searchers
            // value that is not a table, or a duplicate loader, raises a Lua error instead.
            bool ret = false;
            int top = L.GetTop();
            try
            {
                L.GetGlobal("package");
                if (L.IsTable(-1))
                {
                    L.GetField(-1, "searchers");
                    if (!L.IsTable(-1))
                    {
                        L.L_Error("package.searchers must be a table");
                        return ret;
                    }

                    int i = 1, l = L.L_Len(-1);
                    for (; i <= l; i++)
                    {
                        L.RawGetI(-1, i);
                        if (L.IsFunction(-1))
                        {
                            // Only C# closures can match, and they are compared by delegate
                            // equality, so the same static method passed twice counts as a
                            // duplicate.
                            LuaCsClosureValue csfv = L.ToObject(-1) as LuaCsClosureValue;
                            if (csfv != null && csfv.F == loader)
                            {
                                L.L_Error("loader has been alreadly loaded!");
                                return ret;
                            }
                        }
                        L.Pop(1);
                    }

                    L.PushCSharpFunction(loader);
                    // Index l + 1 appends after the last searcher, so the existing searchers are
                    // tried first.
                    L.RawSetI(-2, l + 1);
                    ret = true;
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return ret;
        }
        public static string DumpStack(ILuaState L)
        {
            // Lists the slots from top to bottom with their type and value, then prints and
            // returns the text; the stack is not changed. Lua types not listed in the switch
            // produce no line.
            int top = L.GetTop();
            try
            {
                LuaTinker.Print<int>("LuaDumpStack: size = {0}", top);

                StringBuilder sb = new StringBuilder();

                for (int i = top; i >= 1; --i)
                {
                    LuaType t = L.Type(i);
                    switch (t)
                    {
                        case LuaType.LUA_TSTRING:  // strings
                            sb.AppendFormat("[{0}] = String, {1}\n", i, L.ToString(i));
                            break;

                        case LuaType.LUA_TBOOLEAN:  // booleans
                            sb.AppendFormat("[{0}] = Boolean: {1}\n", i, L.ToBoolean(i));

                            break;

                        case LuaType.LUA_TNUMBER:  // numbers
                            sb.AppendFormat("[{0}] = Number: {1}\n", i, L.ToNumber(i));
                            break;

                        case LuaType.LUA_TTABLE: // tables
                            sb.AppendFormat("[{0}] = Table: {1}\n", i, L.ToObject(i));
                            break;

                        case LuaType.LUA_TFUNCTION:  // functions(can happened in Lua)
                            sb.AppendFormat("[{0}] = Function: {1}\n", i, L.ToObject(i));
                            break;

                        case LuaType.LUA_TLIGHTUSERDATA:
                            sb.AppendFormat("[{0}] = LightUserData: {1}\n", i, L.ToUserData(i));
                            break;

                        case LuaType.LUA_TUSERDATA:
                            sb.AppendFormat("[{0}] = UserData: {1}\n", i, L.ToObject(i));
                            break;

                        case LuaType.LUA_TTHREAD:
                            sb.AppendFormat("[{0}] = Thread: {1}\n", i, L.ToObject(i));
                            break;

                        case LuaType.LUA_TNIL: // nil
                            sb.AppendFormat("[{0}] = nil\n", i);
                            break;
                    }
                }

                var ret = sb.ToString();
                Print(ret);
                return ret;
            }
            finally
            {
                L.SetTop(top);
            }
        }
        #endregion
    }
}
