/*
 * Manages named data tables (datasets) under a global `Database` table in one Lua state.
 * `Database.loaded` maps each dataset name to its table, and the same table is also linked into
 * `Database` along its dotted path. `Load` finds a name like "a.b" as a `.luac` or `.lua` file,
 * runs it under an error handler, links the returned table as `Database.a.b`, and caches it with a
 * `__name` field holding its name. The `Push` methods, `Query` objects, key-listing helpers and
 * ForEach walkers read those tables from the stack, while serialize and walk calls go to Lua
 * functions in `DatabaseTool` through lazily built functors. `Open` creates the shared instance on
 * the main Lua thread, and most methods save the stack top and restore it with `SetTop` before
 * returning.
 */
using System;
using System.Collections.Generic;
using UniLua;
using UniLua.Tools;
using System.IO;
using Ionic.Zlib.CF;
using Common;
using UnityEngine;
using System.Reflection;

namespace UniLuax
{
    public partial class LuaDatabase
    {
        public const string LIB_NAME = "DBLib";
        /// <summary>
        /// Global name of the root table. `Query` and `QueryValue` chunks prefix their paths with
        /// it.
        /// </summary>
        public const string ROOT_NAME = "Database";
        /// <summary>
        /// Field of the root table that maps dataset names to their tables. `IsLoaded`, `Load` and
        /// `Unload` all go through it.
        /// </summary>
        public const string CACHE_NAME = "loaded";
        /// <summary>
        /// Field stamped into each cached dataset with its full name. `PushDataset` requires it to
        /// equal the requested name before treating an entry as loaded.
        /// </summary>
        public const string DATASET_KEY_NAME = "__name";

        private static string _ROOT;
        public static string ROOT
        {
            // An unset value falls back to the project's default database root.
            get { return _ROOT ?? global::Common.ProjectPath.LUA_DATABASE_ROOT; }
            set { _ROOT = value; }
        }

        #region Local shared.
        /// <summary>
        /// The Lua state every instance method works on, supplied by the constructor.
        /// </summary>
        UniLua.ILuaState L;

        private LuaFunctor __PrintDataset;
        /// <summary>
        /// Built on first access from a signature string naming a `DatabaseTool` function. The
        /// functor properties below follow the same lazy pattern and are cleared by `Dispose`.
        /// </summary>
        private LuaFunctor _PrintDataset
        {
            get
            {
                if (__PrintDataset == null)
                {
                    __PrintDataset = new LuaFunctor(this.L, @"void DatabaseTool.PrintDataset(
                                            UniLuax.LuaTinker+Table,
                                            string )");
                }
                return __PrintDataset;
            }
        }

        private LuaFunctor __WalkDataset_Default;
        /// <summary>
        /// Wraps `DatabaseTool.WalkDataset_Default`, which takes the dataset and a visitor table
        /// and returns a bool.
        /// </summary>
        private LuaFunctor _WalkDataset_Default
        {
            get
            {
                if (__WalkDataset_Default == null)
                {
                    __WalkDataset_Default = new LuaFunctor(this.L, @"bool DatabaseTool.WalkDataset_Default(
                                            UniLuax.LuaTinker+Table,
                                            UniLuax.LuaTinker+Table )");
                }
                return __WalkDataset_Default;
            }
        }

        private LuaFunctor __WalkDataset;
        /// <summary>
        /// Wraps `DatabaseTool.WalkDataset`. Both `WalkDataset` overloads and `VisitDataset` call
        /// it with a visitor table built on the C# side.
        /// </summary>
        private LuaFunctor _WalkDataset
        {
            get
            {
                if (__WalkDataset == null)
                {
                    __WalkDataset = new LuaFunctor(this.L, @"bool DatabaseTool.WalkDataset(
                                            UniLuax.LuaTinker+Table,
                                            UniLuax.LuaTinker+Table )");
                }
                return __WalkDataset;
            }
        }

        private LuaFunctor __SerializeTable;
        /// <summary>
        /// Wraps the Lua serializer. Its two bool arguments are passed straight through from
        /// `SerializeTable`.
        /// </summary>
        private LuaFunctor _SerializeTable
        {
            get
            {
                if (__SerializeTable == null)
                {
                    __SerializeTable = new LuaFunctor(this.L, @"string DatabaseTool.SerializeTable(
                                            UniLuax.LuaTinker+Table table,
                                            bool skipnewlines, bool campact )");
                }
                return __SerializeTable;
            }
        }

        private LuaFunctor __SerializeTableToPythonDict;
        private LuaFunctor _SerializeTableToPythonDict
        {
            get
            {
                if (__SerializeTableToPythonDict == null)
                {
                    __SerializeTableToPythonDict = new LuaFunctor(this.L, @"string DatabaseTool.SerializeTableToPythonDict(
                                            UniLuax.LuaTinker+Table table,
                                            bool skipnewlines, bool campact )");
                }
                return __SerializeTableToPythonDict;
            }
        }

        private LuaFunctor __DeserializeTable;
        /// <summary>
        /// Wraps the Lua deserializer, which turns a serialized string back into a table.
        /// </summary>
        private LuaFunctor _DeserializeTable
        {
            get
            {
                if (__DeserializeTable == null)
                {
                    __DeserializeTable = new LuaFunctor(this.L,
                                @"UniLuax.LuaTable DatabaseTool.DeserializeTable( string table )");
                }
                return __DeserializeTable;
            }
        }

        private LuaFunctor __SetNumberSerializedFormat;
        /// <summary>
        /// Wraps the Lua setter that controls how numbers are written by the serializer.
        /// </summary>
        private LuaFunctor _SetNumberSerializedFormat
        {
            get
            {
                if (__SetNumberSerializedFormat == null)
                {
                    __SetNumberSerializedFormat = new LuaFunctor(this.L,
                                @"void DatabaseTool.SetNumberSerializedFormat( string format )");
                }
                return __SetNumberSerializedFormat;
            }
        }
        #endregion

        #region Managed_LuaState
        public ILuaState GetLuaState() { return this.L; }

        public int GetLuaTop()
        {
            return L.GetTop();
        }
        /// <summary>
        /// Sets the stack height directly, which drops anything pushed by queries or `Push` calls
        /// above it.
        /// </summary>
        public void SetLuaTop(int top)
        {
            this.L.SetTop(top);
        }
        #endregion

        #region FIELD_FUNCS
        /// <summary>
        /// Init db environment called in every Create lua state.
        /// </summary>
        private void Initialize()
        {
            // Builds `Database = { __name = "Database", loaded = {} }` and then empties the whole
            // stack with `SetTop(0)`, so anything already pushed is discarded.
            L.NewTable();
            L.SetGlobal(ROOT_NAME);     /* Create the root table */

            L.GetGlobal(ROOT_NAME);     /* Set root table properties */
            L.PushString(ROOT_NAME);
            L.SetField(-2, DATASET_KEY_NAME);

            L.NewTable();
            L.SetField(-2, CACHE_NAME);
            L.Pop(1);

            L.SetTop(0);
        }

        /// <summary>
        /// Clears only the shared instance's cached functors and the static reference. The Lua
        /// state and its `Database` table are left in place.
        /// </summary>
        private void Dispose()
        {
            if (_sharedInstance != null)
            {
                _sharedInstance.__PrintDataset = null;
                _sharedInstance.__WalkDataset_Default = null;
                _sharedInstance.__WalkDataset = null;
                _sharedInstance.__SerializeTable = null;
                _sharedInstance.__SerializeTableToPythonDict = null;
                _sharedInstance.__DeserializeTable = null;
                _sharedInstance.__SetNumberSerializedFormat = null;
                _sharedInstance = null;
            }
        }
        #endregion

        private static LuaDatabase _sharedInstance;
        #region API

        public static LuaDatabase sharedInstance { get { return _sharedInstance; } }

        /// <summary>
        /// Callback when a dataset was unloaded.
        /// this event is raised from an unload static method.
        /// </summary>
        public static event Action<ILuaState, object, string> datasetUnloadEvent;

        /// <summary>
        /// for each time when wana re-open all db, you should run this
        /// at first.
        /// </summary>
        public static void Open()
        {
            // Repeated calls keep the existing instance, so `Close` must run before a fresh one
            // can be built.
            if (_sharedInstance != null) return; 
            _sharedInstance = new LuaDatabase(LuaTasker.GetLuaMainThread());
        }

        public static void Close()
        {
            if (_sharedInstance != null)
            {
                _sharedInstance.Dispose();
                _sharedInstance = null;
            }
        }

        static LuaDatabase()
        {
            // Pool hooks: `CtorFunc` resets each `Query` the pool hands out, and `CreateInstance`
            // builds new ones with the empty constructor.
            Common.SimplePool<LuaDatabase.Query>.CtorFunc = (m => { m._Reset(); });
            Common.SimplePool<LuaDatabase.Query>.CreateInstance = (() => { return new LuaDatabase.Query(); });
        }
        public LuaDatabase(ILuaState _L)
        {
            this.L = _L;
            // Registers `DBLib` (`Load`, `Unload`, `UnloadAll`) as a global, since the last
            // argument is true, before the `Database` table is created.
            L.L_RequireF(LuaDatabase.LIB_NAME, OpenLib, true);
            Initialize();
        }
        #endregion

        #region Query
        public Query CreateQuery(int tableIndex, string tag = null)
        {
            // The pooled `Query` takes over the value at `tableIndex` and removes it from the
            // stack.
            Query ret = Common.SimplePool<Query>.sharedInstance.Allocate();
            ret._Ctor(L, tableIndex, tag);
            return ret;
        }
        /// <summary>
        /// The cmd is continue after the [ _G[ "Database" ]. ]
        /// </summary>
        public Query CreateQuery(string cmd, string tag = null)
        {
            // An env table is pushed first so the chunk can reach globals through `MetaGet`. The
            // query's `Dispose` pops it again because `_Ctor` lowers its saved height by one.
            int top = L.GetTop();
            CreateEnvTable(L);
            int envTableIndex = L.GetTop();
            try
            {
                Query ret = Common.SimplePool<Query>.sharedInstance.Allocate();
                ret._Ctor(L, cmd, envTableIndex, tag);
                return ret;
            }
            catch (Exception e)
            {
                // On an exception the env table and anything pushed after it are dropped, and null
                // is returned, which the callers below check for.
                L.SetTop(top);
                ULDebug.Log(e.ToString());
            }
            return null;
        }
        #endregion

        #region GET Table simple.
        /// <summary>
        /// List values accessed by number-key from 1.
        /// </summary>
        public List<T> GetTableIValues<T>(string cmd)
        {
            List<T> ret = new List<T>();
            using (Query query = CreateQuery(cmd))
            {
                // A successful query leaves its table on top. `RawLen` bounds a 1..n walk, and
                // each `RawGetI` pushes the i-th value for `LuaTinker.Pop<T>` to convert.
                if (query != null && L.IsTable(-1))
                {
                    int size = L.RawLen(-1);
                    for (int i = 1; i <= size; ++i)
                    {
                        L.RawGetI(-1, i);
                        ret.Add(LuaTinker.Pop<T>(L));
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Collects the string keys of the table the query left on top, then disposes the query,
        /// which also restores its saved stack height. Keys go into a shared `GlobalBuffer` and are
        /// copied out with `ToList` before the buffer is released.
        /// </summary>
        private List<string> _GetTableSKeys(ref Query q, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true)
        {
            using (GlobalBuffer<string> buf = GlobalBuffer<string>.Get())
            {
                if (q != null)
                {
                    using (q)
                    {
                        if (L.IsTable(-1))
                        {
                            // Standard `Next` walk: nil starts it, and each step pushes a key and
                            // a value. Popping the value leaves the key in place for the following
                            // `Next` call.
                            L.PushNil();
                            while (L.Next(-2))
                            {
                                if (L.Type(-2) == LuaType.LUA_TSTRING)
                                {
                                    string key = L.ToString(-2);
                                    // With `skipMetaKey`, the `__name` key carried by every cached
                                    // dataset is left out.
                                    if (!skipMetaKey || key != DATASET_KEY_NAME) buf.Add(key);
                                }
                                L.Pop(1);
                            }
                            // Pops the table once iteration ends. `Next` has already popped the
                            // final key.
                            L.Pop(1);
                        }
                    }
                }
                if (sort)
                {
                    if (pred == null) buf.Sort();
                    else buf.Sort(pred);
                }
                return buf.ToList();
            }
        }
        /// <summary>
        /// List 'string key's.
        /// </summary>
        public List<string> GetTableSKeys(string cmd, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true)
        {
            Query q = CreateQuery(cmd);
            return _GetTableSKeys(ref q, sort, pred, skipMetaKey);
        }
        /// <summary>
        /// List 'string key's.
        /// </summary>
        public List<string> GetDatasetSKeys(string name, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true)
        {
            // `PushDataset` leaves the dataset or nil on the stack and returns its slot. Because
            // that is an int, the table-index `CreateQuery` overload is chosen, and the query
            // takes over and removes that slot.
            Query q = CreateQuery(PushDataset(name));
            return _GetTableSKeys(ref q, sort, pred, skipMetaKey);
        }

        /// <summary>
        /// Same walk as the string-key version, but it collects every numeric key as a double,
        /// whether or not it is whole.
        /// </summary>
        private List<double> _GetTableNKeys(ref Query q, bool sort = false, Comparison<double> pred = null)
        {
            using (GlobalBuffer<double> buf = GlobalBuffer<double>.Get())
            {
                if (q != null)
                {
                    using (q)
                    {
                        if (L.IsTable(-1))
                        {
                            L.PushNil();
                            while (L.Next(-2))
                            {
                                if (L.Type(-2) == LuaType.LUA_TNUMBER)
                                {
                                    double key = L.ToNumber(-2);
                                    buf.Add(key);
                                }
                                L.Pop(1);
                            }
                            L.Pop(1);
                        }
                    }
                }
                if (sort)
                {
                    if (pred == null) buf.Sort();
                    else buf.Sort(pred);
                }
                return buf.ToList();
            }
        }
        /// <summary>
        /// List 'number key's.
        /// </summary>
        public List<double> GetTableNKeys(string cmd, bool sort = false, Comparison<double> pred = null)
        {
            // The height is saved so that whatever the query and walk leave behind is dropped on
            // return, including after an exception.
            int top = L.GetTop();
            try
            {
                Query q = CreateQuery(cmd);
                return _GetTableNKeys(ref q, sort, pred);
            }
            finally { L.SetTop(top); }
        }
        /// <summary>
        /// List 'number key's.
        /// </summary>
        public List<double> GetDatasetNKeys(string name, bool sort = false, Comparison<double> pred = null)
        {
            int top = L.GetTop();
            try
            {
                Query q = CreateQuery(PushDataset(name));
                return _GetTableNKeys(ref q, sort, pred);
            }
            finally { L.SetTop(top); }
        }

        /// <summary>
        /// Keeps only numeric keys with no fractional part: 3.0 becomes 3, and 2.5 is skipped.
        /// </summary>
        private List<int> _GetTableIKeys(ref Query q, bool sort = false, Comparison<int> pred = null)
        {
            using (GlobalBuffer<int> buf = GlobalBuffer<int>.Get())
            {
                if (q != null)
                {
                    using (q)
                    {
                        if (L.IsTable(-1))
                        {
                            L.PushNil();
                            while (L.Next(-2))
                            {
                                if (L.Type(-2) == LuaType.LUA_TNUMBER)
                                {
                                    double keyD = L.ToNumber(-2);
                                    // `Floor` followed by an exact compare tests for a whole
                                    // number. Example: -4.0 floors to -4.0, the difference is 0,
                                    // and -4 is kept.
                                    double keyI = Math.Floor(keyD);
                                    if (keyD - keyI == 0d)
                                    {
                                        int key = (int)keyI;
                                        buf.Add(key);
                                    }
                                }
                                L.Pop(1);
                            }
                            L.Pop(1);
                        }
                    }
                }
                if (sort)
                {
                    if (pred == null) buf.Sort();
                    else buf.Sort(pred);
                }
                return buf.ToList();
            }
        }
        /// <summary>
        /// Match integer from 'number keys'.
        /// </summary>
        public List<int> GetTableIKeys(string cmd, bool sort = false, Comparison<int> pred = null)
        {
            Query q = CreateQuery(cmd);
            return _GetTableIKeys(ref q, sort, pred);
        }

        /// <summary>
        /// Match integer from 'number keys'.
        /// <param name="name">Must be a exist global dataset.</param>
        /// </summary>
        public List<int> GetDatasetIKeys(string name, bool sort = false, Comparison<int> pred = null)
        {
            int top = L.GetTop();
            try
            {
                // The stack height is restored after the query has been disposed, so neither the
                // dataset slot nor any leftovers remain.
                Query q = CreateQuery(PushDataset(name));
                return _GetTableIKeys(ref q, sort, pred);
            }
            finally { L.SetTop(top); }
        }
        #endregion

        #region Lua iForEach style Fast-APIs
        /// <summary>
        /// Walks the table on top, calling `loopBody` for each string key except `__name`, with the
        /// table at -3, the key at -2 and the value at -1. Pops the table at the end and returns
        /// true, or returns false and pops nothing when the top is not a table.
        /// </summary>
        public static bool LuaTable_sForEach(ILuaState L, Action<ILuaState, string> loopBody)
        {
            if (L.IsTable(-1))
            {
                L.PushNil();
                while (L.Next(-2))
                {
                    if (L.Type(-2) == LuaType.LUA_TSTRING)
                    {
                        string key = L.ToString(-2);
                        if (key != DATASET_KEY_NAME) // skip meta '__name' key.
                        {
                            // Restoring the height after each callback lets `loopBody` push freely
                            // while `Next` still finds its key at -2.
                            int top = L.GetTop();
                            try
                            {
                                loopBody(L, key);
                            }
                            finally { L.SetTop(top); }
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same walk as the string version, but only whole-number keys are passed, as int. Example:
        /// keys 1, 2.5 and "x" give a single call, with 1.
        /// </summary>
        public static bool LuaTable_iForEach(ILuaState L, Action<ILuaState, int> loopBody)
        {
            if (L.IsTable(-1))
            {
                L.PushNil();
                while (L.Next(-2))
                {
                    if (L.Type(-2) == LuaType.LUA_TNUMBER)
                    {
                        double keyD = L.ToNumber(-2);
                        double keyI = Math.Floor(keyD);
                        if (keyD - keyI == 0d)
                        {
                            int key = (int)keyI;
                            int top = L.GetTop();
                            try
                            {
                                loopBody(L, key);
                            }
                            finally { L.SetTop(top); }
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes every numeric key as a double, including fractional ones. String and other keys
        /// are skipped.
        /// </summary>
        public static bool LuaTable_dForEach(ILuaState L, Action<ILuaState, double> loopBody)
        {
            if (L.IsTable(-1))
            {
                L.PushNil();
                while (L.Next(-2))
                {
                    if (L.Type(-2) == LuaType.LUA_TNUMBER)
                    {
                        double key = L.ToNumber(-2);
                        int top = L.GetTop();
                        try
                        {
                            loopBody(L, key);
                        }
                        finally { L.SetTop(top); }
                    }
                    L.Pop(1);
                }
                L.Pop(1);
                return true;
            }
            return false;
        }
        #endregion

        #region PUSH-DATASET-VALUE

        public bool IsLoaded(string name) { return IsLoaded(L, name); }

        /// <summary>
        /// Looks up `key` in the table on top. On a non-nil result the parent is removed, so the
        /// value takes its slot, and `tableFound` is set. On nil both stay pushed, so the caller's
        /// final height check fails and it resets to nil.
        /// </summary>
        private void _GetTableValue(int key, int top, ref bool tableFound)
        {
            L.PushInteger(key);
            L.GetTable(-2);
            if (!L.IsNil(-1))
            {
                L.Remove(-2);
                tableFound = true;
            }
        }

        private void _GetTableValue(string key, int top, ref bool tableFound)
        {
            L.PushString(key);
            L.GetTable(-2);
            if (!L.IsNil(-1))
            {
                L.Remove(-2);
                tableFound = true;
            }
        }

        public int PushDatasetValue(string name, int key) { return _PushDatasetValue(name, key); }
        /// <summary>
        /// A null or empty string key returns 0 without pushing anything, unlike the other
        /// failures, which push nil and return a slot.
        /// </summary>
        public int PushDatasetValue(string name, string key) { return string.IsNullOrEmpty(key) ? 0 : _PushDatasetValue(name, 0, key); }

        /// <summary>
        /// Pushes exactly one value and returns its absolute slot. That value is the dataset table
        /// when `Database.loaded[name]` is a table whose `__name` equals `name`, and nil otherwise.
        /// Example: with 2 values on the stack, it returns 3 either way.
        /// </summary>
        public int PushDataset(string name)
        {
            bool tableFound = false;
            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, CACHE_NAME);
                    if (L.IsTable(-1))
                    {
                        L.Remove(-2);

                        L.GetField(-1, name);   // Not nil, even can be 'false'!
                        if (L.IsTable(-1))
                        {
                            L.Remove(-2);
                            L.GetField(-1, DATASET_KEY_NAME);
                            if (L.ToString(-1) == name) /// Found!
                            {
                                // Pops the `__name` string, leaving the dataset alone at `top +
                                // 1`.
                                L.Remove(-1);
                                tableFound = true;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on success and on exceptions alike. The height check makes any stray extra
                // value count as a failure.
                tableFound = tableFound && L.GetTop() == top + 1;
                if (!tableFound)
                {
                    L.SetTop(top);
                    L.PushNil();
                }
            }
            return top + 1;
        }

        /// <summary>
        /// path contain string or int, is walk channels.
        /// </summary>
        private int _PushDatasetValueXPath(string name, object[] path)
        {
            bool tableFound = false;
            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, CACHE_NAME);
                    if (L.IsTable(-1))
                    {
                        L.Remove(-2);

                        L.GetField(-1, name);   // Not nil, even can be 'false'!
                        if (L.IsTable(-1))
                        {
                            L.Remove(-2);
                            L.GetField(-1, DATASET_KEY_NAME);
                            if (L.ToString(-1) == name) /// Found!
                            {
                                L.Remove(-1);

                                if(path != null)
                                {
                                    for(int pID = 0; pID < path.Length; ++pID)
                                    {
                                        object o = path[pID];
                                        if (o == null) break;
                                        string sKey = null;
                                        int nKey = 0;
                                        try
                                        {
                                            // An empty string element falls through to the integer
                                            // branch with `nKey` 0.
                                            if (o is string) sKey = (string)o;
                                            else nKey = (int)o;
                                            if (string.IsNullOrEmpty(sKey))
                                                _GetTableValue(nKey, top, ref tableFound);
                                            else
                                                _GetTableValue(sKey,top, ref tableFound);
                                        }
                                        catch (Exception exc)
                                        {
                                            Debug.LogException(exc);
                                        }
                                        if (!tableFound) break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // A missing value at any step leaves an extra value on the stack, so this height
                // check turns it into nil at `top + 1`.
                tableFound = tableFound && L.GetTop() == top + 1;
                if (!tableFound)
                {
                    L.SetTop(top);
                    L.PushNil();
                }
            }
            return top + 1;
        }

        /// <summary>
        /// Single-step form: the string key is used when `skey` is non-empty, otherwise the integer
        /// `key`. Example: ("items", 7) pushes `Database.loaded.items[7]`, or nil.
        /// </summary>
        private int _PushDatasetValue(string name, int key, string skey = null)
        {
            bool tableFound = false;
            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, CACHE_NAME);
                    if (L.IsTable(-1))
                    {
                        L.Remove(-2);

                        L.GetField(-1, name);   // Not nil, even can be 'false'!
                        if (L.IsTable(-1))
                        {
                            L.Remove(-2);
                            L.GetField(-1, DATASET_KEY_NAME);
                            if (L.ToString(-1) == name) /// Found!
                            {
                                L.Remove(-1);
                                if (string.IsNullOrEmpty(skey))
                                    _GetTableValue(key, top, ref tableFound);
                                else
                                    _GetTableValue(skey, top, ref tableFound);
                            }
                        }
                    }
                }
            }
            finally
            {
                tableFound = tableFound && L.GetTop() == top + 1;
                if (!tableFound)
                {
                    L.SetTop(top);
                    L.PushNil();
                }
            }
            return top + 1;
        }
        #endregion

        #region Fields

        public List<string> GetAllLoadedDatasetNames()
        {
            return GetAllLoadedDatasetNames(L);
        }

        public bool Load(string name)
        {
            bool dump;
            return Load(name, out dump);
        }

        /// <summary>
        /// Returns true at once when the name is already cached. Otherwise it loads the file, calls
        /// the chunk under the `OnError` handler, and expects a table. It links that table at its
        /// dotted path under `Database` and caches it. Any failure returns false, and the stack is
        /// reset to its entry height in every case.
        /// </summary>
        public bool Load(string name, out bool alreadyLoaded)
        {
            if (this.IsLoaded(name))
            {
                alreadyLoaded = true;
                return true;
            }
            alreadyLoaded = false;
            int top = L.GetTop();
            try
            {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errfunc = L.GetTop();

                // When the file cannot be loaded, `LoadDataset` raises a Lua error, which reaches
                // the catch below as an exception.
                LoadDataset(L, name);
                if (L.IsFunction(-1) && L.PCall(0, 1, errfunc) == ThreadStatus.LUA_OK && L.IsTable(-1))
                {
                    int datasetIndex = L.GetTop();
                    /* GetSubTable */
                    string[] paths = GetDatasetTableList(name);
                    // Ensures every namespace table except the last exists. For "a.b.c" it walks
                    // or creates `Database.a` and `Database.a.b`, and the next lines set
                    // `Database.a.b.c` to the dataset.
                    PushNamespaceTable(L, paths, paths.Length - 1);
                    if (L.IsTable(-1))
                    {
                        L.PushValue(datasetIndex);
                        L.SetField(-2, paths[paths.Length - 1]);
                    }

                    // Records the dataset in `Database.loaded` and stamps its `__name`. The
                    // `SetTop` in the `finally` block then clears the namespace tables and the
                    // result.
                    CacheLoadedDataset(L, name, datasetIndex);
                    return true;
                }
            }
            catch (Exception e)
            {
                LuaTinker.LogError("Database: load dataset failed: \"{0}:{1}\"",
                    name, e.ToString());
            }
            finally
            {
                L.SetTop(top);
            }
            return false;
        }

        public bool Reload(string name)
        {
            // `Unload`'s result is ignored, so reloading a dataset that was never loaded simply
            // loads it.
            this.Unload(name);
            return this.Load(name);
        }

        public bool Unload(string name) { return Unload(L, name); }

        public bool UnloadAll() { return UnloadAll(L); }
        #endregion

        #region Query Values APIs
        public T QueryValue<T>(string dataset, params object[] xpath)
        {
            // Always leaves one value on top (nil on any failure) for `LuaTinker.Pop<T>` to
            // convert.
            _PushDatasetValueXPath(dataset, xpath);
            return LuaTinker.Pop<T>(L);
        }

        /// <summary>
        /// Database is mandatory here, and the Query section setting in
        /// an closure context, is fast and safe enough for lightweight rvalues.
        /// </summary>
        /// <param name="cmd">"dataset.template.tree.code = { 1, 'str_lit', { 0xc }"</param>
        public T QueryValue<T>(string cmd)
        {
            // `cmd` runs as "return <cmd>" in a fresh env table. Example:
            // "Database.items.sword.damage" returns that field, with `Database` reached through
            // the env's `__index`.
            int top = L.GetTop();
            try
            {
                string code = string.Format("return {0}", cmd);
                // `DoString` leaves its results directly above `top`. The first one is read, and
                // the `finally` block drops them all.
                if (DoString(code, 1) > 0)
                {
                    return LuaTinker.Pop<T>(L);
                }
            }
            finally { L.SetTop(top); }
            return default(T);
        }

        /// <summary>
        /// Database is mandatory here, and the Query section setting in
        /// an closure context, is fast and safe enough for lightweight rvalues.
        /// </summary>
        /// <param name="code">"dataset.template.tree.code = { 1, 'str_lit', { 0xc }"</param>
        public T QueryStringValue<T>(string code)
        {
            int top = L.GetTop();
            try
            {
                // `code` runs exactly as given, so it must contain its own `return` for `DoString`
                // to report a value.
                if (DoString(code, 1) > 0)
                {
                    return LuaTinker.Pop<T>(L);
                }
            }
            finally { L.SetTop(top); }
            return default(T);
        }

        public bool TryGetValue<T>(string cmd, out T value)
        {
            try
            {
                string code = string.Format("return {0}", cmd);
                // Any chunk that yields at least one value counts as success, including a nil
                // result converted by `Pop<T>`. Exceptions give false and `default(T)`.
                if (DoString(code, 1) > 0)
                {
                    value = LuaTinker.Pop<T>(L);
                    return true;
                }
                else value = default(T);
            }
            catch (Exception)
            {
                value = default(T);
            }
            return false;
        }
        #endregion

        #region Talbe Scripts
        public void PrintDataset(LuaTinker.Table table)
        {
            // The functor is tested before invoking, so printing does nothing if the Lua function
            // could not be bound.
            if (_PrintDataset)
                _PrintDataset.Invoke(table);
        }

        /// <summary>
        /// Walk default visit(print)
        /// </summary>
        public bool WalkDataset_Default( LuaTinker.Table table , LuaTinker.Table visitor)
        {
            return _WalkDataset_Default && _WalkDataset_Default.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
        }

        /// <summary>
        /// Lua-callable trampoline for `VisitDataset`, with the C# delegate held as light userdata
        /// in upvalue 1. A two-parameter delegate receives Lua arguments 1 and 2 converted to its
        /// parameter types. Only a bool result is pushed as-is, and anything else pushes false.
        /// Delegates with another parameter count are not invoked, and false is returned.
        /// </summary>
        private static int _DoVisit(ILuaState L)
        {
            Delegate fx = L.ToUserData(L.UpvalueIndex(1)) as Delegate;
            if (fx != null)
            {
                ParameterInfo[] pis = fx.Method.GetParameters();
                object ret = null;
                if (pis.Length == 2)
                {
                    ret = fx.DynamicInvoke(
                            LuaTinker.ReadObjectAsType(L, pis[0].ParameterType, 1),
                            LuaTinker.ReadObjectAsType(L, pis[1].ParameterType, 2));
                }
                L.PushBoolean((ret != null && ret.GetType() == typeof(bool)) ? (bool)ret : false);
            }
            else L.PushBoolean(false);                          /* callback rvalue */
            return 1;
        }

        /// <summary>
        /// Walk with visitor lua table should be made before invoke.
        /// </summary>
        public bool WalkDataset(LuaTinker.Table table, LuaTinker.Table visitor)
        {
            // The visitor table must already hold the callback fields and the `recursive` flag
            // that the Lua walker reads.
            return _WalkDataset && _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
        }

        /// <summary>
        /// User callbacks.delegate style is the recommended invoke interface,
        /// it's fully cross-platform and get strong compiler supports!
        /// </summary>
        public bool WalkDataset(LuaTinker.Table table, CSharpFunctionDelegate _iVisit = null,
                                                    CSharpFunctionDelegate _nVisit = null,
                                                    CSharpFunctionDelegate _sVisit = null,
                                                    CSharpFunctionDelegate _xVisit = null,
                                                    bool recursive = true )
        {
            // Builds a visitor table with `recursive` and only the callbacks given (`iVisit`,
            // `nVisit`, `sVisit`, `xVisit`), then passes dataset and visitor to
            // `DatabaseTool.WalkDataset`. Each delegate here is already Lua-callable and becomes a
            // closure directly.
            if (_WalkDataset)
            {
                LuaTinker.Table visitor = new LuaTinker.Table(this.L);
                visitor.Set<bool>("recursive", recursive);

                var vindex = visitor.index;
                if (_iVisit != null)
                {
                    L.PushCSharpClosure(_iVisit, 0);
                    L.SetField(vindex, @"iVisit");
                }
                if (_nVisit != null)
                {
                    L.PushCSharpClosure(_nVisit, 0);
                    L.SetField(vindex, @"nVisit");
                }
                if (_sVisit != null)                                   /* callback 3 */
                {
                    L.PushCSharpClosure(_sVisit, 0);
                    L.SetField(vindex, @"sVisit");
                }
                if (_xVisit != null)                                   /* callback 4 */
                {
                    L.PushCSharpClosure(_xVisit, 0);
                    L.SetField(vindex, @"xVisit");
                }
                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }

        /// <summary>
        /// User callbacks.dynamic-closure style maybe slow on some platform.
        /// </summary>
        public bool VisitDataset(LuaTinker.Table table, Delegate _iVisit = null,
                                                        Delegate _nVisit = null,
                                                        Delegate _sVisit = null,
                                                        Delegate _xVisit = null,
                                                        bool recursive = true)
        {
            // Same visitor layout as the delegate-typed `WalkDataset`, but arbitrary delegates are
            // wrapped. Each is pushed as light userdata and captured as the single upvalue of a
            // `_DoVisit` closure, which converts arguments through reflection.
            if (_WalkDataset)
            {
                LuaTinker.Table visitor = new LuaTinker.Table(this.L);
                visitor.Set<bool>("recursive", recursive);

                var vindex = visitor.index;
                if (_iVisit != null)                                   /* callback 1 */
                {
                    this.L.PushLightUserData(_iVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(vindex, @"iVisit");
                }
                if (_nVisit != null)                                   /* callback 2 */
                {
                    this.L.PushLightUserData(_nVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(vindex, @"nVisit");
                }
                if (_sVisit != null)                                   /* callback 3 */
                {
                    this.L.PushLightUserData(_sVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(vindex, @"sVisit");
                }
                if (_xVisit != null)                                   /* callback 4 */
                {
                    this.L.PushLightUserData(_xVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(vindex, @"xVisit");
                }
                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }

        public string SerializeTable(LuaTinker.Table table, bool skipnewlines = false, bool campact = false)
        {
            var serializer = _SerializeTable;
            string ret = string.Empty;
            if (serializer != null)
            {
                ret = serializer.RInvoke<string, LuaTinker.Table, bool, bool>(table, skipnewlines, campact);
            }
            // A null from the Lua side is returned as an empty string.
            ret = ret ?? string.Empty;
            return ret;
        }
        public LuaTable DeserializeTable(string table)
        {
            var deserializer = _DeserializeTable;
            LuaTable ret = null;
            // A null input returns null without calling into Lua.
            if (deserializer != null && table != null)
            {
                ret = deserializer.RInvoke<LuaTable, string>(table);
            }
            return ret;
        }
        public void SetNumberSerializedFormat(string format)
        {
            var functor = _SetNumberSerializedFormat;
            // A null format is ignored, and the current Lua-side setting stays.
            if (functor != null && format != null)
            {
                functor.Invoke(format);
            }
        }
        #endregion

        #region Scripts'n Codes
        /// <summary>
        /// Loads `cmd`, gives it a new env table as `_ENV` by default, and calls it keeping all
        /// results. The results are moved down to sit right above the caller's height, and their
        /// count is returned. A load error, a non-function or a runtime error resets the stack to
        /// its entry height and returns 0.
        /// </summary>
        public int DoString(string cmd, int rvalNum = -1, bool newEnv = true)
        {
            int top = L.GetTop();
            int ret = 0;
            try
            {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errFunc = L.GetTop();
                if (L.L_LoadString(cmd) == ThreadStatus.LUA_OK)//加载语句
                {
                    var lvalueType = L.Type(-1);
                    if (L.IsFunction(-1))
                    {
                        if(newEnv)
                        {
                            // The env table becomes the chunk's first upvalue, its `_ENV`. Reads
                            // then fall back to globals through `MetaGet`, and assignments stay in
                            // the env table through `MetaSet`.
                            CreateEnvTable(L);
                            var envIndex = L.GetTop();
                            L.SetUpvalue(-2, 1);
                        }

                        var funcIndexBefPCalled = L.GetTop();
                        if (L.PCall(0, LuaDef.LUA_MULTRET, errFunc) == ThreadStatus.LUA_OK)
                        {
                            var funcIndexAftPCalled = L.GetTop();
                            // Example: entry height 4, handler at 5, chunk at 6, two results. The
                            // stack then ends at 7, so `rvalSize` is 7 - 6 + 1 = 2, and the loop
                            // removes slot 5 once. With no results the stack ends at 5, `rvalSize`
                            // is 0, and the loop removes only the handler.
                            var rvalSize = funcIndexAftPCalled - funcIndexBefPCalled + 1;
                            for (int i = top + 1; i <= funcIndexAftPCalled - rvalSize; ++i)
                            {
                                L.Remove(top + 1);/* move call rvals to original index */
                            }
                            // Raising the saved height by the result count makes the `finally`
                            // block's `SetTop` keep exactly the results.
                            top += rvalSize;    /* upgrade index the same as removing rvals index moving up. */
                            if (rvalNum < 0) ret = rvalSize;
                            else ret = rvalNum;

                            return rvalSize;
                        }
                    }
                }
            }
            finally { L.SetTop(top); }
            return ret;
        }
        #endregion

        #region Steps
        /// <summary>
        /// Chooses the file to load. A name already ending in `.luac` (any case) is used as is.
        /// Otherwise `name.luac` is preferred when `DataBaseFile` reports it readable, then
        /// `name.lua`, and if neither is readable an empty string is returned with `fromBin` false.
        /// </summary>
        public static string FixSourceFileName(string fileName, out bool fromBin)
        {
            int pointPos = fileName.LastIndexOf('.');
            if (pointPos != -1 && fileName.Substring(pointPos + 1).Equals("luac", StringComparison.CurrentCultureIgnoreCase))
            {
                fromBin = true;
                return fileName;
            }
            
            var sb = Common.StringUtils.newStringBuilder;
            sb.Append(fileName);
            #region LuaBin
            fromBin = true;
            sb.Append(".luac");
            string exactDBFile = sb.ToString();
            if (!DataBaseFile.Readable(exactDBFile))
            {
                sb.Length = 0;
                sb.Append(fileName);
                fromBin = false;
                sb.Append(".lua");
                exactDBFile = sb.ToString();
                if (!DataBaseFile.Readable(exactDBFile))
                {
                    return string.Empty;
                }
            }
            #endregion
            return exactDBFile;
        }
        #endregion

        #region LuaFuncs
        private static int LoadDataset(ILuaState L, string filename)
        {
            // Turns the dotted dataset name into a relative path. Example: "items.weapons" becomes
            // items/weapons where the separator is '/'.
            filename = filename.Replace('.', Path.DirectorySeparatorChar);
            bool fromBin;
            string realFile = FixSourceFileName(filename, out fromBin);
            // `fromBin` selects the binary or source loader. On success the compiled chunk is left
            // on top for the caller to call.
            if (ThreadStatus.LUA_OK != (fromBin ? LoadBinDBFileX(L, realFile, null) : LoadDBFileX(L, realFile, null)))
            {
                L.L_Error("error loading module {0} from file {1} :\n\t{2}",
                                     L.ToString(1), filename, L.ToString(-1));
            }
            return 1;
        }

        /* Save loaded db */
        private static bool CacheLoadedDataset(ILuaState L, string name, int datasetIndex)
        {
            // Writes `Database.loaded[name]` and stamps the dataset's `__name` only when no entry
            // exists yet. An existing entry is left untouched. `L_GetSubTable` creates the
            // `loaded` table if it is missing.
            if (!L.IsTable(datasetIndex)) return false;

            L.GetGlobal(ROOT_NAME);
            if (!(L.IsTable(-1))) { L.Pop(1); return false; }

            L.L_GetSubTable(-1, CACHE_NAME);
            L.GetField(-1, name);
            if (L.IsNil(-1))
            {
                L.Pop(1);
                L.PushValue(datasetIndex);/* CACHE[name] = dataset; */
                L.SetField(-2, name);
                L.PushString(name);/* datatset.__name = name; */
                L.SetField(datasetIndex, DATASET_KEY_NAME);

                // `TrimExcess` compacts the dataset table's internal storage once it is cached.
                UniLua.LuaTable datasetTable = L.ToObject(datasetIndex) as UniLua.LuaTable;/* do compact */
                if (datasetTable != null)
                    datasetTable.TrimExcess();
            }
            L.Pop(3);

            return true;
        }

        /// <summary>
        /// `__index` handler for env tables, called with (table, key) in slots 1 and 2. `RawGet`
        /// looks the key up in the env table itself, and on nil the global of that name is pushed
        /// instead, with an error logged if that is nil too.
        /// </summary>
        private static int MetaGet(ILuaState L)
        {
            string key = L.ToString(2);
            L.RawGet(1);
            if (L.IsNil(-1))
            {
                L.Pop(1);
                L.GetGlobal(key);
                if (L.IsNil(-1))
                {
                    LuaTinker.LogError("Get _G[\"{0}\"] value failed!", key);
                }
            }
            return 1;
        }

        /// <summary>
        /// `__newindex` handler called with (table, key, value). `RawSet` stores the value in the
        /// env table without re-entering the metamethod, so chunk globals stay in the env.
        /// </summary>
        private static int MetaSet(ILuaState L)
        {
            string key = L.ToString(2);
            string val = L.ToString(3);
            L.RawSet(-3);
            return 0;
        }

        /// <summary>
        /// Pushes one table whose metatable sends reads to `MetaGet` and writes to `MetaSet`.
        /// `SetMetaTable` consumes the metatable, leaving only the env table on top.
        /// </summary>
        private static void CreateEnvTable(ILuaState L)
        {
            L.NewTable();             /* create db table */
            L.NewTable();             /* create db metatable */
            /* set metamethods */
            L.PushCSharpClosure(MetaGet, 0);
            L.SetField(-2, "__index");
            L.PushCSharpClosure(MetaSet, 0);
            L.SetField(-2, "__newindex");
            /* setmetatable( env_table, metatable ) */
            L.SetMetaTable(-2);
        }
        #endregion

        #region Helper
        private static string[] GetDatasetTableList(string name)
        {
            // Example: "a.b.c" gives { "a", "b", "c" }, the last part naming the field that holds
            // the dataset.
            return name.Split('.');
        }

        /// <summary>
        /// Returns table index value.
        /// </summary>
        private static bool TryPushNamespaceTable(ILuaState L, string[] namespaces, out int tableIndex)
        {
            // Walks down from `Database` using `namespaces[1]` onward, leaving each table found on
            // the stack. On success, `tableIndex` is the deepest slot and all levels stay pushed.
            // Otherwise the stack is reset to its entry height and false is returned with
            // `tableIndex` 0.
            tableIndex = 0;
            int top = L.GetTop();
            L.GetGlobal(LuaDatabase.ROOT_NAME);
            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return false;
            }
            int namespaceIndex = L.GetTop();

            for (int id = 1; id < namespaces.Length; ++id)
            {
                L.GetField(namespaceIndex, namespaces[id]);

                if (!L.IsTable(-1))
                {
                    namespaceIndex = 0;
                    break;
                }
                namespaceIndex = L.GetTop();
            }

            tableIndex = namespaceIndex;
            if (namespaceIndex != 0)
            {
                return true;
            }
            L.SetTop(top);
            return false;
        }

        /// <summary>
        /// Returns table index value.
        /// </summary>
        private static int PushNamespaceTable(ILuaState L, string[] namespaces, int count = -1)
        {
            // Walks down from `Database` through the first `count` names, or all of them when
            // `count` is negative. Wherever a field is not a table, a new empty table is created
            // and assigned in its place. Every level stays on the stack, and the deepest slot is
            // returned, or 0 when `Database` is missing. Example: ("a", "b") with `count` 1 pushes
            // `Database` and `Database.a`, and returns the slot of `Database.a`.
            L.GetGlobal(LuaDatabase.ROOT_NAME);
            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return 0;
            }
            int namespaceIndex = L.GetTop();

            for (int id = 0; id < namespaces.Length && (id < count || count < 0); ++id)
            {
                L.GetField(namespaceIndex, namespaces[id]);

                if (!L.IsTable(-1))
                {
                    // The non-table value from `GetField` stays below the new table. The index
                    // bookkeeping uses the new table at the top.
                    L.NewTable();

                    L.PushString(namespaces[id]);
                    L.PushValue(-2);
                    L.SetTable(namespaceIndex);
                }
                namespaceIndex = L.GetTop();
            }

            return namespaceIndex;
        }
        #endregion

        #region Loada

        /// <summary>
        /// Pushes "@" + `filename` as the chunk name and loads the binary file from
        /// `DataBaseFile.OpenBinFile`. The name is then removed, so only the chunk or its error
        /// message remains. An empty file name returns `LUA_ERRFILE` with nothing pushed. An open
        /// failure leaves the name and a message and returns `LUA_ERRFILE`.
        /// </summary>
        private static ThreadStatus LoadBinDBFileX(ILuaState L, string filename, string mode)
        {
            ThreadStatus status = ThreadStatus.LUA_OK;
            if (string.IsNullOrEmpty(filename))
            {
                return ThreadStatus.LUA_ERRFILE;
            }
            int fnameindex = L.GetTop() + 1;
            L.PushString("@" + filename);
            try
            {
                using (BytesLoadInfo bi = DataBaseFile.OpenBinFile(filename))
                {
                    status = L.Load(bi, L.ToString(-1), mode);
                }
            }
            catch (LuaRuntimeException e)
            {
                L.PushString(string.Format("cannot open {0}: {1}", filename, (e.Message)));
                return ThreadStatus.LUA_ERRFILE;
            }
            L.Remove(fnameindex);
            return status;
        }

        //and lua codes as well.
        private static ThreadStatus LoadDBFileX(ILuaState L, string filename, string mode)
        {
            ThreadStatus status = ThreadStatus.LUA_OK;
            if (string.IsNullOrEmpty(filename))
            {
                return ThreadStatus.LUA_ERRFILE;
            }
            int fnameindex = L.GetTop() + 1;
            L.PushString("@" + filename);
            try
            {
                using (FileLoadInfo fi = DataBaseFile.OpenFile(filename))
                {
                    status = L.Load(fi, L.ToString(-1), mode);
                }
            }
            catch (LuaRuntimeException e)
            {
                L.PushString(string.Format("cannot open {0}: {1}", filename, (e.Message)));
                return ThreadStatus.LUA_ERRFILE;
            }
            L.Remove(fnameindex);
            return status;
        }
        #endregion

        #region APIs
        /*  UnloadDataset API  */

        private static bool Unload(ILuaState L, string name)
        {
            int top = 0;
            try
            {
                top = L.GetTop();
                if(!LuaDatabase.IsLoaded(L, name)) return false;
                L.GetGlobal(ROOT_NAME);
                if (!L.IsTable(-1))
                {
                    L.Pop(1);
                    return false;
                }
                /* Get CACHE table */
                L.L_GetSubTable(-1, CACHE_NAME);
                /* Save dataset for event finishing */
                object datasetObj = null;
                L.GetField(-1, name);
                if (L.IsTable(-1))
                {
                    // The table object is kept so the unload event can receive it after every
                    // Lua-side reference has been cleared.
                    datasetObj = L.ToObject(-1);
                }
                L.Pop(1);
                /* Set tmpHotel to nil */
                L.PushNil();
                L.SetField(-2, name);
                /* remove */
                L.Pop(1);

                int baseTop = L.GetTop();
                int nmasp_index = L.GetTop();

                string[] paths = GetDatasetTableList(name);
                // A non-table level is popped and the next name is looked up in the same parent.
                // `pushedCount` then falls short of `paths.Length`, and the unlink below is
                // skipped.
                for (int i = 0; i < paths.Length; i++)
                {
                    L.GetField(nmasp_index, paths[i]);
                    if (L.IsTable(-1))
                    {
                        if (i == paths.Length - 1)
                        {
                            /* Last name, check __name to match dataset name */
                            L.GetField(-1, DATASET_KEY_NAME);
                            string loadedName = L.ToString(-1);
                            L.Pop(1);   /* pop loadedName */
                            if (loadedName != name)
                            {
                                return false;
                            }
                        }
                        nmasp_index = L.GetTop();
                    }
                    else
                    {
                        L.Pop(1);   /* pop no table nmasp */
                    }
                }

                int pushedCount = L.GetTop() - baseTop;
                int elementCount = L.GetTop();
                // Example: "a.b" pushes `Database.a` and `Database.a.b`, so `pushedCount` is 2 and
                // equals `paths.Length`.
                if (pushedCount > 0 && pushedCount == paths.Length)
                {
                    /* Only nmasp */
                    L.Pop(1);   /* pop nmasp */
                    // Clears only the innermost link: for "a.b" it sets Database.a.b = nil and
                    // keeps Database.a for the other datasets it holds.
                    L.PushNil();
                    L.SetField(-2, paths[paths.Length - 1]); /* v[name] = nil */
                    // With a one-part name the parent is the `Database` table at `baseTop`, so
                    // there is no pushed level to pop.
                    if (pushedCount != 1)
                    {
                        L.Pop(1);   /* pop v */
                    }

                    // The event fires only when a dataset table was captured. Handler exceptions
                    // are logged and do not change the true result.
                    if (datasetUnloadEvent != null && datasetObj != null)
                    {
                        try
                        {
                            datasetUnloadEvent(L, datasetObj, name);
                        }
                        catch (Exception exc) { LuaTinker.LogError(exc); }
                    }
                    return true;
                }
            }
            finally { L.SetTop(top); }
            return false;
        }

        private static bool UnloadAll(ILuaState L)
        {
            if (L != null)
            {
                // Names are collected first, so `Database.loaded` is not modified while `Next`
                // walks it. Each `Unload` result is ignored, and true only means `L` was non-null.
                List<string> names = GetAllLoadedDatasetNames(L);

                for (int i = 0; i < names.Count; i++)
                {
                    Unload(L, names[i]);
                }
                return true;
            }
            return false;
        }
        /*  IsLoaded API  */
        private static bool IsLoaded(ILuaState L, string name)
        {
            /* Get */
            int top = L.GetTop();
            // True when `Database.loaded[name]` is a table. Unlike `PushDataset`, this does not
            // compare `__name`.
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.L_GetSubTable(-1, CACHE_NAME);
                    if (L.IsTable(-1))
                    {
                        L.GetField(-1, name);
                        if (L.IsTable(-1))
                        {
                            return true;
                        }
                    }
                }
            }
            finally { L.SetTop(top); }
            return false;
        }

        private static List<string> GetAllLoadedDatasetNames(ILuaState L)
        {
            int top = L.GetTop();
            try
            {
                List<string> ls = new List<string>();
                /* Access to Database.CACHE.each_key */
                L.GetGlobal(ROOT_NAME);
                L.L_GetSubTable(-1, CACHE_NAME);
                L.PushNil();
                while (L.Next(-2))
                {
                    // The key is copied before `ToString`, so converting a numeric key to text
                    // cannot alter the key `Next` needs for its following step.
                    L.PushValue(-2);
                    string tableName = L.ToString(-1);
                    if (L.IsTable(-2) && L.IsString(-1))
                    {
                        ls.Add(tableName);
                    }
                    L.Pop(2);
                }
                L.Pop(1);
                return ls;
            }
            finally { L.SetTop(top); }
        }
        #endregion

        #region LuaApis
        /// <summary>
        /// Lua-callable `DBLib.Load(name)`. It returns the cached table when present. Otherwise it
        /// loads as `Load` does and returns the new table, and on failure it returns no values. Lua
        /// discards this function's stack on return, so intermediate values need no cleanup.
        /// </summary>
        private static int _Load(ILuaState L)
        {
            string name = L.L_CheckString(1);
            ULDebug.Log(string.Format("DatasetTool: load dataset: {0}", name));

            L.GetGlobal(ROOT_NAME);
            if (L.IsTable(-1))
            {
                L.L_GetSubTable(-1, CACHE_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, name);
                    if (L.IsTable(-1))
                    {
                        return 1;
                    }
                }
            }

            try
            {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errfunc = L.GetTop();
                LoadDataset(L, name);
                if (L.IsFunction(-1) && L.PCall(0, 1, errfunc) == ThreadStatus.LUA_OK && L.IsTable(-1))
                {
                    int datasetIndex = L.GetTop();
                    /* GetSubTable */
                    string[] paths = GetDatasetTableList(name);
                    PushNamespaceTable(L, paths, paths.Length - 1);
                    if (L.IsTable(-1))
                    {
                        L.PushValue(datasetIndex);
                        L.SetField(-2, paths[paths.Length - 1]);
                    }

                    CacheLoadedDataset(L, name, datasetIndex);
                    // Pushes the dataset again so it is the single value returned to Lua, above
                    // the namespace tables still on the stack.
                    L.PushValue(datasetIndex);
                    ULDebug.Log(string.Format(">>DatasetTool: load dataset: {0} succeeded!", name));
                    return 1;
                }
            }
            catch (Exception exc)
            {
                LuaTinker.LogError("Database: load dataset failed: \"{0}\", exception: {1}", name, exc.ToString());
            }
            return 0;
        }

        private static int _Unload(ILuaState L)
        {
            string name = L.L_CheckString(1);
            // Exposes `Unload` to Lua as a function that takes a name and returns a boolean.
            bool ret = LuaDatabase.Unload(L, name);
            L.PushBoolean(ret);
            return 1;
        }

        private static int _UnloadAll(ILuaState L)
        {
            // Exposes `UnloadAll` to Lua. It returns true whenever the state is non-null, whatever
            // the individual unloads did.
            bool ret = LuaDatabase.UnloadAll(L);
            L.PushBoolean(ret);
            return 1;
        }

        private static int OpenLib(ILuaState lua)
        {
            // Builds the `DBLib` table with `Load`, `Unload` and `UnloadAll`, and leaves it as the
            // single return value for `L_RequireF`.
            NameFuncPair[] lib = new NameFuncPair[]{
                new NameFuncPair("Load", _Load),
                new NameFuncPair("Unload", _Unload),
                new NameFuncPair("UnloadAll", _UnloadAll),
            };
            lua.L_NewLib(lib);
            return 1;
        }
        #endregion
    }
}
