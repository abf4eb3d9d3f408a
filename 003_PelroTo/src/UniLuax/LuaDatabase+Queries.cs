/*
 * Wraps a Lua table in a pooled query handle. The two `_Ctor` overloads either take a table
 * already on the stack or run a `return Database.<cmd>` chunk. Either way the table is stored in
 * the registry with `L_Ref`. `Validate` pushes the table back from the registry the first time and
 * records its stack slot and object identity. On later calls it finds that same object again by
 * scanning the stack if the slot has moved. The typed getters run `Validate`, then push a key,
 * read one value and pop it. `Dispose` releases the registry reference, restores the stack height
 * saved at construction and returns the instance to `SimplePool`.
 */
using System;
using Common;
using UnityEngine;
using UniLua;
using UniLuax;
using UniLua.Tools;

namespace UniLuax
{
    public partial class LuaDatabase
    {
        /// <summary>
        /// Holds one registry reference to a Lua table and the stack height to restore later.
        /// Instances come from `SimplePool` and go back to it through `Dispose`.
        /// </summary>
        public class Query : System.IDisposable
        {
            /// <summary>
            /// Registry reference from `L_Ref`. 0 means no table was captured, and `Validate` then
            /// returns false.
            /// </summary>
            private int _ref;
            /// <summary>
            /// Stack height that `Dispose` restores with `SetTop`, so the table pushed by
            /// `Validate` and anything a getter leaves behind are dropped then.
            /// </summary>
            private int _stackSize;
            /// <summary>
            /// Absolute stack slot where `Validate` last saw the table. `RawGetField` and
            /// `GetField` read it without validating first.
            /// </summary>
            private int _tableIndex;
            /// <summary>
            /// The table object seen at `_tableIndex`. `Validate` compares by reference against
            /// this to find the table again after the stack has shifted.
            /// </summary>
            private object _tableObject;
            private string _tag;
            private bool _disposed;

            protected ILuaState L;

            public ILuaState LuaState { get { return L; } }
            public string tag { get { return _tag; } }

            // ------------------------------ 

            public Query(ILuaState _L, int tableIndex, string tag = null)
            {
                _Ctor(_L, tableIndex, tag);
            }

            public Query(ILuaState _L, string cmd, int envTableIndex = 0, string tag = null)
            {
                // Runs `cmd` below the `Database` root, with the table at `envTableIndex` as the
                // chunk environment when that index is non-zero.
                _Ctor(_L, cmd, envTableIndex, tag);
            }

            /// <summary>
            /// Empty constructor used as the pool's `CreateInstance`. The instance holds no table
            /// until one of the `_Ctor` overloads runs.
            /// </summary>
            public Query() { }

            /// <summary>
            /// Registered as `SimplePool`'s `CtorFunc` by the `LuaDatabase` static constructor.
            /// Clears every field so a pooled instance starts empty.
            /// </summary>
            internal void _Reset()
            {
                _ref = 0; _stackSize = 0;
                _tableIndex = 0; _tableObject = null;
                _disposed = false;
                L = null; _tag = null;
            }

            internal void _Ctor(ILuaState _L, string cmd, int envTableIndex, string tag)
            {
                L = _L; _tag = tag;
                // The `finally` block's `SetTop(top)` drops the error handler, the chunk and any
                // non-table result, so only what `Validate` pushes afterwards stays above `top`.
                int top = L.GetTop();
                _stackSize = top;
                try
                {
                    // Example: `cmd` "items.sword" becomes the chunk "return
                    // Database.items.sword".
                    string fcode = string.Format(@"return {0}.{1}", LuaDatabase.ROOT_NAME, cmd);
                    // `LuaTinker.OnError` is the message handler for the `PCall` below. Its slot
                    // is kept so it can be removed afterwards.
                    L.PushCSharpClosure(LuaTinker.OnError, 0);
                    int errfunc = L.GetTop();
                    L.L_LoadString(fcode);

                    if (envTableIndex != 0)
                    {
                        // The environment table sits just below the saved top, so lowering
                        // `_stackSize` by one makes `Dispose` pop it as well. Example: caller at
                        // height 4 pushes env at 5, `top` is 5, `_stackSize` becomes 4.
                        --_stackSize;
                        // A copy of the env table becomes the chunk's first upvalue, which for a
                        // loaded main chunk is its `_ENV`. The global `Database` is then reached
                        // through the env table's `__index`.
                        L.PushValue(envTableIndex);
                        L.SetUpvalue(-2, 1);
                    }
                    // The result is kept only if loading produced a function, the call succeeded
                    // and it returned a table. Otherwise `_ref` stays 0 and the query reports
                    // invalid.
                    if (L.IsFunction(-1) &&
                            L.PCall(0, 1, errfunc) == ThreadStatus.LUA_OK && L.IsTable(-1))
                    {
                        // `L_Ref` pops the table and keeps it in the registry, so it survives the
                        // `SetTop` in the `finally` block.
                        _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
                    }
                    L.Remove(errfunc);
                }
                finally { L.SetTop(top); }
                // On success, `Validate` pushes the registry copy, so the stack ends one value
                // above `top`.
                Validate();
            }

            internal void _Ctor(ILuaState _L, int tableIndex, string tag)
            {
                _disposed = false;
                _tag = tag;
                // Relative indices are made absolute. With 3 values on the stack, -1 becomes 3 +
                // (-1) + 1 = 3.
                if (tableIndex < 0)
                    tableIndex = _L.GetTop() + tableIndex + 1;
                // Zero, or a negative index reaching below the stack bottom, leaves `L` unset and
                // `_ref` at 0, so the query stays empty.
                if (tableIndex > 0)
                {
                    L = _L;
                    int top = L.GetTop();
                    _stackSize = top;
                    if (L.IsTable(tableIndex))
                    {
                        // A copy is referenced so the registry keeps the table after its original
                        // slot is removed below.
                        L.PushValue(tableIndex);
                        _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);

                        // The source slot is removed before `_stackSize` is taken, so `Dispose`
                        // restores a stack without it. `Validate` then pushes the registry copy on
                        // top.
                        L.Remove(tableIndex);
                        _stackSize = L.GetTop();
                        Validate();
                        return;
                    }
                    // A non-table value at the index is removed as well, so the caller's value is
                    // consumed either way.
                    L.Remove(tableIndex);
                    _stackSize = L.GetTop();
                }
            }

            // ------------------------------ 

            ~Query() { Dispose(false); }

            /// <summary>
            /// On the finalizer path (`disposing` false) only `_disposed` is set. The registry
            /// release, the stack restore and the return to the pool all happen on an explicit
            /// `Dispose`.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (_disposed) return;
                if (disposing)
                {
                    _tableObject = null;
                    _tag = null;
                }
                // Unmanaged resource
                if (disposing && L != null)
                {
                    if (_ref != 0)
                    {
                        L.L_Unref(LuaDef.LUA_REGISTRYINDEX, _ref);
                        _tableObject = null;
                        _ref = 0;
                    }
                    // Dropping back to `_stackSize` removes the table pushed by `Validate` and any
                    // values left by `RawGetField` or `GetField`.
                    L.SetTop(_stackSize);
                    L = null;
                    _stackSize = 0;
                }
                // pooling
                Query q = this;
                if (disposing)
                    SimplePool<Query>.sharedInstance.Free(ref q); // 注意，此函数无法释放query成员变量

                _disposed = true;
            }

            public void Dispose()
            {
                // A second call does nothing. `SuppressFinalize` keeps the finalizer from running
                // for an instance that has gone back to the pool.
                if (!_disposed)
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }
            }

            // ------------------------------ 

            /// <summary>
            /// Check if query is table.
            /// </summary>
            public bool IsTable()
            {
                return Validate();
            }

            /// <summary>
            /// Convert query to a table object.
            /// </summary>
            public LuaTinker.Table ToTable()
            {
                // The returned table is bound to the slot `Validate` located. An invalid query
                // yields the shared `Table.Empty`.
                if (Validate())
                    return new LuaTinker.Table(L, _tableIndex);
                else
                    return LuaTinker.Table.Empty;
            }

            /// <summary>
            /// Check if query is valid, return true if valid.
            /// </summary>
            public bool Validate()
            {
                // Once the object is cached, the fast check compares identity at the last known
                // slot before falling back to a scan.
                if (_tableObject != null)
                {
                    //! fasten query
                    if (_tableObject == L.ToObject(_tableIndex))
                        return true;
                    //! find table
                    var top = L.GetTop();
                    // Scans from the bottom. The first slot holding the same object becomes the
                    // new `_tableIndex`, for example after values below it were removed.
                    for (int i = 1; i <= top; ++i)
                    {
                        if (_tableObject == L.ToObject(i))
                        {
                            _tableIndex = i;
                            return true;
                        }
                    }
                    //! none found, query invalid
                    _tableObject = null;
                    return false;
                }
                else if (_ref != 0)
                {
                    // Reached only before the object is cached. It pushes the registry copy and
                    // records its slot and object, so later calls find it without pushing again.
                    L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ref);
                    _tableIndex = L.GetTop();
                    _tableObject = L.ToObject(_tableIndex);
                    return L.IsTable(_tableIndex);
                }
                return false;
            }

            /// <summary>
            /// Get integer value from table using rawget.
            /// </summary>
            public int RawGetInt(string key, int dummy = 0)
            {
                // `RawGet` bypasses any `__index` metamethod. A nil field gives 0, and other
                // values go through `ToInteger`.
                Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                int value = 0;
                if (!L.IsNil(-1))
                    value = L.ToInteger(-1);
                L.Pop(1);
                return value;
            }

            /// <summary>
            /// Get integer value from table normally.
            /// </summary>
            public int GetInt(string key, int dummy = 0)
            {
                // Same as `RawGetInt`, but `GetField` honours metamethods on the table.
                Validate();
                L.GetField(_tableIndex, key);
                int value = 0;
                if (!L.IsNil(-1))
                    value = L.ToInteger(-1);
                L.Pop(1);
                return value;
            }

            /// <summary>
            /// Get field from table using rawget.
            /// </summary>
            public void RawGetField(string key, int dummy = 0)
            {
                // Leaves the value on the stack for the caller to read and pop. `_tableIndex` must
                // already have been set by `Validate` or a getter that calls it.
                L.PushString(key);
                L.RawGet(_tableIndex);
            }

            /// <summary>
            /// Get field from table normally
            /// </summary>
            public void GetField(string key, int dummy = 0)
            {
                // Metamethod-aware counterpart of `RawGetField`. The value stays pushed until the
                // caller pops it or `Dispose` restores the stack.
                L.GetField(_tableIndex, key);
            }

            /// <summary>
            /// get string from table using rawget.
            /// </summary>
            public string RawGetString(string key, int dummy = 0)
            {
                Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                // A missing field gives `string.Empty` rather than null.
                string value = string.Empty;
                if (!L.IsNil(-1))
                    value = L.ToString(-1);
                L.Pop(1);
                return value;
            }

            /// <summary>
            /// `len` is the UTF-16 code-unit count of the returned string, for example 3 for "abc".
            /// A missing field gives an empty string and `len` 0.
            /// </summary>
            public string RawGetStringPtr(string key, out uint len, int dummy = 0)
            {
                Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                string value = string.Empty;
                if (!L.IsNil(-1))
                    value = L.ToString(-1);
                L.Pop(1);
                if (value != null)
                    len = (uint)value.Length;//C#中typeof(str) == LuaString本身就是UTF-16编码，因此计算len属性无需再做解码处理
                else
                    len = 0;
                return value;
            }

            /// <summary>
            /// Get tring from table normally.
            /// </summary>
            public string GetString(string key, int dummy = 0)
            {
                Validate();
                L.GetField(_tableIndex, key);
                string value = string.Empty;
                if (!L.IsNil(-1))
                    value = L.ToString(-1);
                L.Pop(1);
                return value;
            }

            /// <summary>
            /// Like `RawGetStringPtr`, but read through `GetField`, so `__index` metamethods apply.
            /// </summary>
            public string GetStringPtr(string key, out uint len, int dummy = 0)
            {
                Validate();
                L.GetField(_tableIndex, key);
                string value = string.Empty;
                if (!L.IsNil(-1))
                    value = L.ToString(-1);
                L.Pop(1);
                if (value != null)
                    len = (uint)value.Length;
                else
                    len = 0u;
                return value;
            }

            /// <summary>
            /// Get float value from table using rawget.
            /// </summary>
            public float RawGetFloat(string key, int dummy = 0)
            {
                Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                // Lua's `tonumber` conversion gives 0 for nil or non-numeric values, so no nil
                // check is made. The double is narrowed to float on return.
                double value = L.ToNumber(-1);
                L.Pop(1);
                return (float)value;
            }

            /// <summary>
            /// Get float value from table normally.
            /// </summary>
            public float GetFloat(string key, int dummy = 0)
            {
                Validate();
                L.GetField(_tableIndex, key);
                double value = L.ToNumber(-1);
                L.Pop(1);
                return (float)value;
            }

            /// <summary>
            /// The same raw read as `RawGetFloat`, but keeping double precision.
            /// </summary>
            public double RawGetNumber(string key, int dummy = 0)
            {
                Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                double value = L.ToNumber(-1);
                L.Pop(1);
                return (double)value;
            }

            public double GetNumber(string key, int dummy = 0)
            {
                Validate();
                L.GetField(_tableIndex, key);
                double value = L.ToNumber(-1);
                L.Pop(1);
                return (double)value;
            }

            /// <summary>
            /// Get boolean value from table using rawget.
            /// </summary>
            public bool RawGetBoolean(string key, int dummy = 0)
            {
                Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                // Follows Lua truthiness: nil and false give false, and any other value, including
                // 0, gives true.
                bool value = L.ToBoolean(-1);
                L.Pop(1);
                return value;
            }

            /// <summary>
            /// Get boolean value from table normally.
            /// </summary>
            public bool GetBoolean(string key, int dummy = 0)
            {
                Validate();
                L.GetField(_tableIndex, key);
                bool value = L.ToBoolean(-1);
                L.Pop(1);
                return value;
            }
        }
    }
}
