/*
 * Holds typed settings (bool, int, float, string or animation curve) as a Unity-serialized list of
 * Value entries kept in key order, so lookups can binary-search it. A dictionary cache of the same
 * entries speeds up Find. It is rebuilt lazily whenever m_valuesVersion, which is bumped on every
 * change to the list itself, differs from the version the cache was built at. Setters overwrite an
 * existing entry in place or insert a new one at its sorted position, and getters convert between
 * types, falling back to the caller's default. LoadFromFile replaces the whole list from a Lua
 * table file and restores the previous list if anything throws.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace Common
{
    using UniLuax;
    using UniLua;
    using LuaTable = UniLuax.LuaTable;
    using System.Runtime.CompilerServices;

	public class UConfig : MonoBehaviour
	{
		/// <summary>
		/// Finds or creates the single instance on first use: an existing UConfig in the scene is
		/// reused, otherwise a new GameObject gets one. Unity's overloaded null test also treats a
		/// destroyed instance as missing, so it gets replaced. Naming and parenting under Root.node
		/// apply to a found instance as well as a new one. In the editor outside play mode the
		/// instance also loads UConfig.lua from the streaming assets folder.
		/// </summary>
		public static UConfig sharedInstance
		{
			get
			{
				if ( _instance == null )
				{
					_instance = FindObjectOfType( typeof( UConfig ) ) as UConfig;
					
					//  Couldn't find an existing one.  Make a new one.
					if ( _instance == null )
					{
						_instance = new GameObject().AddComponent<UConfig>();
					}
					
					_instance.name = "[" + typeof( UConfig ).Name + "]";
					_instance.transform.parent = Root.node.transform;
					
					if(Application.isEditor && !Application.isPlaying)
					{
						_instance.LoadFromFile(Application.streamingAssetsPath + "/" + "UConfig.lua");
					}
				}
				
				return _instance;
			}
		}

		/// <summary>
		/// Never returns null: a null list is replaced by an empty one, and the version is bumped
		/// so the cache is rebuilt.
		/// </summary>
		public List<Value> values
		{
			get
			{
				if(m_values == null)
				{
					m_values = new List<Value>();
					m_valuesVersion++;
				}

				return m_values;
			}
		}

		/// <summary>
		/// Path given to the last LoadFromFile call; it is empty again if that load failed.
		/// </summary>
		public string srcPath
		{ get { return m_srcFilePath; } }

		/// <summary>
		/// Entries are kept in ascending key order by string.CompareTo, and LowerBound and both
		/// Find overloads depend on that order. Unity serializes the list but hides it from the
		/// default inspector.
		/// </summary>
		[SerializeField][HideInInspector]
		private List<Value> m_values = new List<Value>();
        /// <summary>
        /// Private and without SerializeField, so Unity does not store it with the component.
        /// </summary>
        private string m_srcFilePath = string.Empty;
        /// <summary>
        /// Starts at int.MinValue so it never matches the initial m_valuesVersion of zero, which
        /// forces the first RefreshCache to build the cache.
        /// </summary>
        private int m_valuesCacheVersion = int.MinValue;
        /// <summary>
        /// Bumped on every insert, removal, clear or list replacement. In-place edits of a Value
        /// leave it alone because the cache holds the same Value objects.
        /// </summary>
        private int m_valuesVersion;
        /// <summary>
        /// Maps each key to its entry and is rebuilt by RefreshCache; with duplicate keys in the
        /// list, the later entry wins.
        /// </summary>
        private Dictionary<string, Value> m_valuesCache;

		/// <summary>
		/// One setting. All payload fields are serialized, but only the one matching _type is
		/// meaningful; Clear and Optimize reset the others.
		/// </summary>
		[Serializable]
		public class Value
		{
			public enum Type
			{
				Boolean = 0,
				Int = 1,
				Float = 2,
				String = 3,
				Curve = 4,
			}

			[SerializeField]
			internal Type _type;
			[SerializeField]
			internal string _key;
			[SerializeField]
			internal bool _bval;
			[SerializeField]
			internal int _ival;
			[SerializeField]
			internal float _fval;
			[SerializeField]
			internal string _sval;
			[SerializeField]
			internal AnimationCurve _curve;
			[SerializeField]
			internal string _desc;

            /// <summary>
            /// Resets every payload field; _type, _key and _desc are kept.
            /// </summary>
            public void Clear()
            {
                _bval = false;
                _ival = 0;
                _fval = 0.0f;
                _sval = string.Empty;
                _curve = null;
            }

            /// <summary>
            /// Changing the type wipes all payloads first, so a bool turned into an int reads 0,
            /// not the old flag. Setting the same type keeps the data.
            /// </summary>
            public Type type
            {
                get { return _type; }
                set
                {
                    if (_type != value)
                    {
                        Clear();
                        _type = value;
                    }
                }
            }
			public string		key{ get { return _key; } }
			public bool			bval{ get { return _bval; } set { _bval = value; } }
			public int			ival{ get { return _ival; } set { _ival = value; } }
			public string		sval{ get { return _sval; } set { _sval = value; } }
			public float		fval{ get { return _fval; } set { _fval = value; } }
			public AnimationCurve curve { get { return _curve; } set { _curve = value; } }
            /// <summary>
            /// Null is stored as an empty string; entries made by CreateValue have a null _desc
            /// until this setter runs.
            /// </summary>
            public string desc { get { return _desc; } set { _desc = value ?? string.Empty; } }
		}
        /// <summary>
        /// Names of the entries in a loaded Lua table that list each key's integer type code and
        /// each key's description; LoadFromFile reads both.
        /// </summary>
        public const string TypeListTag = "__type_list__";
        public const string DescListTag = "__desc_list__";
        private static UConfig _instance = null;
        /// <summary>
        /// Linear curve from (0,0) to (1,1), returned by the curve getter whenever no curve is
        /// available.
        /// </summary>
        private static readonly AnimationCurve DefaultCurve = new AnimationCurve(new Keyframe[]
        {
            new Keyframe(0,0), new Keyframe(1,1)
        });

        /// <summary>
        /// Reads the curve stored under key: a table with postWrapMode, preWrapMode and a keys
        /// array. Each key entry is an array holding time at index 0, value at 1, inTangent at 3
        /// and outTangent at 4; index 2 is not read. Each sub-table is released with Remove in a
        /// finally, innermost first, so each is released even when a read throws.
        /// </summary>
        private static AnimationCurve LoadCurveFromLuaTable(UniLuax.LuaTinker.Table table, string key)
        {
            var tCurve = table.GetSubTable(key);
            try
            {
                var kCurve = new AnimationCurve();
                kCurve.postWrapMode = tCurve.Get<WrapMode>("postWrapMode");
                kCurve.preWrapMode = tCurve.Get<WrapMode>("preWrapMode");
                var tKeys = tCurve.GetSubTable("keys");
                try
                {
                    var numKeys = tKeys.Length;
                    // An empty keys array leaves the new curve with no keys.
                    if (numKeys > 0)
                    {
                        var keys = new Keyframe[numKeys];
                        for (var i = 0; i < numKeys; ++i)
                        {
                            using (var kLuaKey = tKeys.ArrayGet<LuaTable>(i))
                            {
                                // A missing entry leaves that slot as a default Keyframe, with
                                // time, value and tangents at zero.
                                if (kLuaKey != null)
                                {
                                    var kKey = kLuaKey.ToStackTable();
                                    try
                                    {
                                        keys[i].time =      kKey.ArrayGet<float>(0);
                                        keys[i].value =     kKey.ArrayGet<float>(1);
                                        keys[i].inTangent =     kKey.ArrayGet<float>(3);
                                        keys[i].outTangent =    kKey.ArrayGet<float>(4);
                                    }
                                    finally
                                    {
                                        kKey.Remove();
                                    }
                                }
                            }
                        }

                        kCurve.keys = keys;
                    }
                }
                finally
                {
                    tKeys.Remove();
                }

                return kCurve;
            }
            finally
            {
                tCurve.Remove();
            }
        }

        /// <summary>
        /// Lower bound by halving: returns the index of the first entry whose key does not compare
        /// less than key, or Count if all do; this is also where a new key goes to keep the order.
        /// Example with keys a, c, e and key d: middle 1 holds c, which is less than d, so first =
        /// 2 and count = 1. Then middle 2 holds e, which is not less, so count = 0 and 2 is
        /// returned.
        /// </summary>
        private int LowerBound(string key)
        {
            int first = 0;
            var container = values;
            var count = container.Count;
            int half;
            while(count > 0)
            {
                half = count >> 1;
                int middle = first + half;
                if(container[middle]._key.CompareTo(key) < 0)
                {
                    first = middle + 1;
                    count = count - half - 1;
                }
                else
                {
                    count = half;
                }
            }

            return first;
        }

        /// <summary>
        /// Tries the cache first, rebuilding it if stale. Falls back to binary search when the key
        /// is missing from the cache, for example after a failed rebuild. Returns null when the key
        /// is absent.
        /// </summary>
        private Value Find(string key)
        {
            Value cached;
            RefreshCache();
            if(m_valuesCache != null && m_valuesCache.TryGetValue(key, out cached) &&
                cached != null)
                return cached;

			var list = values;
            var lowerBound = LowerBound(key);
            // A lower bound equal to Count, or one landing on a different key, means the key is
            // absent.
            return lowerBound != list.Count && list[lowerBound]._key == key ?
                list[lowerBound] : null;
        }

        /// <summary>
        /// Bypasses the cache because callers also need lowerBound as the insert position when the
        /// key is absent.
        /// </summary>
        private Value Find(string key, out int lowerBound)
        {
            var list = values;
            lowerBound = LowerBound(key);
            return lowerBound != list.Count && list[lowerBound]._key == key ?
                list[lowerBound] : null;
        }
		
		/// <summary>
		/// Calls RefreshCache right away, so the cache is emptied now rather than on the next
		/// lookup.
		/// </summary>
		public void Clear()
		{
            //此处判断可以防止出现Value为null的情况
            if(m_values != null)
            {
			    m_values.Clear();
                m_valuesVersion++;
                RefreshCache();
            }
		}

        /// <summary>
        /// index counts in key order, and a bad index makes List.RemoveAt throw. The cache is
        /// rebuilt on the next Find, not here.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (m_values != null)
            {
                m_values.RemoveAt(index);
                m_valuesVersion++;
            }
        }

        /// <summary>
        /// Zeroes every payload field that does not match an entry's type, leaving only the active
        /// payload to be serialized; a null _sval stays null. The list and the version stay
        /// unchanged.
        /// </summary>
        public void Optimize()
        {
            if(m_values != null)
            {
                for(var i=0; i<m_values.Count; ++i)
                {
                    var val = m_values[i];
                    if(val._curve != null && val._type != Value.Type.Curve)
                        val._curve = null;
                    if(val._sval != null && val._type != Value.Type.String)
                        val._sval = string.Empty;
                    if(val._type != Value.Type.Boolean)
                        val._bval = false;
                    if(val._type != Value.Type.Int)
                        val._ival = 0;
                    if(val._type != Value.Type.Float)
                        val._fval = 0.0f;
                }
            }
        }
		
		public bool Contains(string key)
		{
			return Find( key ) != null;
		}
		
		/// <summary>
		/// The stored type must match exactly, with none of GetValue's conversion, so an Int entry
		/// does not count as Float.
		/// </summary>
		public bool Contains(string key, Value.Type type)
		{
            var val = Find(key);
			return val != null && val._type == type;
		}

        /// <summary>
        /// Only updates an existing entry; when the key is absent it returns false and adds
        /// nothing.
        /// </summary>
        public bool SetValueDesc(string key, string desc)
        {
            int lowerBound;
            var val = Find(key, out lowerBound);
            if(val != null)
            {
                val.desc = desc;
                return true;
            }

            return false;
        }
		
		/// <summary>
		/// Overwrites an existing entry in place after Clear wipes the other payloads, keeping its
		/// key and description. Otherwise it inserts at the lower bound so the list stays sorted;
		/// for example, with keys a and c, setting b inserts at index 1. Only the insert bumps the
		/// version, since the cache already references the updated object.
		/// </summary>
		public void SetValue(string key, int value)
		{
			int lowerBound;
            var val = Find(key, out lowerBound);
            if (val != null)
            {
                val.Clear();
                val._type = Value.Type.Int;
                val._ival = value;
            }
            else
            {
                values.Insert(lowerBound, CreateValue(key, value));
                ++m_valuesVersion;
            }
		}
		
		/// <summary>
		/// Same pattern as the int overload, storing a Float entry.
		/// </summary>
		public void SetValue(string key, float value)
		{
			int lowerBound;
            var val = Find(key, out lowerBound);
            if (val != null)
            {
                val.Clear();
                val._type = Value.Type.Float;
                val._fval = value;
            }
            else
            {
                values.Insert(lowerBound, CreateValue(key, value));
                ++m_valuesVersion;
            }
		}
		
		/// <summary>
		/// Same pattern, storing a Boolean entry.
		/// </summary>
		public void SetValue(string key, bool value)
		{
			int lowerBound;
            var val = Find(key, out lowerBound);
            if (val != null)
            {
                val.Clear();
                val._type = Value.Type.Boolean;
                val._bval = value;
            }
            else
            {
                values.Insert(lowerBound, CreateValue(key, value));
                ++m_valuesVersion;
            }
		}
		
		/// <summary>
		/// On overwrite, null becomes an empty string, but a new entry stores the value as given
		/// and may hold null; the string getter maps that null to an empty string.
		/// </summary>
		public void SetValue(string key, string value)
		{
			int lowerBound;
            var val = Find(key, out lowerBound);
            if (val != null)
            {
                val.Clear();
                val._type = Value.Type.String;
                val._sval = value ?? string.Empty;
            }
            else
            {
                values.Insert(lowerBound, CreateValue(key, value));
                ++m_valuesVersion;
            }
		}

        /// <summary>
        /// A null curve is stored as is; the curve getter then returns DefaultCurve for this key.
        /// </summary>
        public void SetValue(string key, AnimationCurve value)
        {
			int lowerBound;
            var val = Find(key, out lowerBound);
            if (val != null)
            {
                val.Clear();
                val._type = Value.Type.Curve;
                val._curve = value;
            }
            else
            {
                values.Insert(lowerBound, CreateValue(key, value));
                ++m_valuesVersion;
            }
        }
		
		/// <summary>
		/// Converts from other types: Float truncates toward zero (2.9 gives 2, -2.9 gives -2),
		/// Boolean gives 1 or 0, and String is parsed with int.TryParse. A missing key, a Curve
		/// entry, or an empty or unparsable string yields defaultVal.
		/// </summary>
		public int GetValue(string key, int defaultVal)
		{
            var val = Find(key);
            if (val != null)
            {
                if (val._type == Value.Type.Int)
                    return val._ival;
                if (val._type == Value.Type.Float)
                    return (int)val._fval;
                if (val._type == Value.Type.Boolean)
                    return val._bval ? 1 : 0;
                if (val._type == Value.Type.String)
                {
                    int intVal;
                    if (!string.IsNullOrEmpty(val._sval))
                    {
                        if (int.TryParse(val._sval, out intVal))
                            return intVal;
                    }
                }
            }

            return defaultVal;
        }
		
		/// <summary>
		/// Int and Boolean convert exactly. String is parsed with float.TryParse using the current
		/// culture, so "1,5" and "1.5" can parse differently between machines. Missing keys, Curve
		/// entries and empty or unparsable strings give defaultVal.
		/// </summary>
		public float GetValue(string key, float defaultVal)
		{
            var val = Find(key);
            if (val != null)
            {
                if (val._type == Value.Type.Float)
                    return val._fval;
                if (val._type == Value.Type.Int)
                    return (float)val._ival;
                if (val._type == Value.Type.Boolean)
                    return val._bval ? 1.0f : 0.0f;
                if (val._type == Value.Type.String)
                {
                    float fval;
                    if (!string.IsNullOrEmpty(val._sval))
                    {
                        if (float.TryParse(val._sval, out fval))
                            return fval;
                    }
                }
            }

            return defaultVal;
        }
		
		/// <summary>
		/// Numbers are true when non-zero. A non-empty string is true only for "1" or "true" in any
		/// case; other non-empty text, such as "yes", returns false rather than defaultVal. Missing
		/// keys, Curve entries and empty strings give defaultVal.
		/// </summary>
		public bool GetValue(string key, bool defaultVal)
		{
            var val = Find(key);
            if (val != null)
            {
                if (val._type == Value.Type.Boolean)
                    return val._bval;
                if (val._type == Value.Type.Int)
                    return val._ival != 0;
                if (val._type == Value.Type.Float)
                    return val._fval != 0.0f;
                if (val._type == Value.Type.String)
                {
                    if (!string.IsNullOrEmpty(val._sval))
                        return val._sval == "1" || val._sval.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
            }

            return defaultVal;
        }
		
		/// <summary>
		/// Numbers use ToString with the current culture, and booleans become "true" or "false". A
		/// Curve entry or missing key gives defaultVal, and a null from either path becomes an
		/// empty string, so this never returns null.
		/// </summary>
		public string GetValue(string key, string defaultVal)
		{
            var val = Find(key);
            if (val != null)
            {
                if (val._type == Value.Type.String)
                    return val._sval ?? string.Empty;
                if (val._type == Value.Type.Int)
                    return val._ival.ToString();
                if (val._type == Value.Type.Float)
                    return val._fval.ToString();
                if (val._type == Value.Type.Boolean)
                    return val._bval ? "true" : "false";
            }

            return defaultVal ?? string.Empty;
        }

        /// <summary>
        /// Only a Curve entry replaces defaultVal. If that entry holds a null curve, the caller's
        /// default is discarded too and DefaultCurve is returned, as it is for a null default.
        /// </summary>
        public AnimationCurve GetValue(string key, AnimationCurve defaultVal)
        {
            var val = Find(key);
            if (val != null)
            {
                if (val._type == Value.Type.Curve)
                {
                    defaultVal = val._curve;
                }
            }

            return defaultVal ?? DefaultCurve;
        }

        /// <summary>
        /// The typed overload above for T (int, float, bool, string or AnimationCurve); any other
        /// T gives defaultVal.
        /// </summary>
        public T GetValue<T>(string key, T defaultVal)
        {
            // Boxing to object lets the generic default be unboxed as the matching concrete type
            // once typeof(T) has been checked; the result is boxed back to T the same way.
            object def = defaultVal;
            if (typeof(T) == typeof(int))
                return (T)(object)GetValue(key, (int)def);
            if (typeof(T) == typeof(float))
                return (T)(object)GetValue(key, (float)def);
            if (typeof(T) == typeof(bool))
                return (T)(object)GetValue(key, (bool)def);
            if (typeof(T) == typeof(string))
                return (T)(object)GetValue(key, (string)def);
            if (typeof(T) == typeof(AnimationCurve))
                return (T)(object)GetValue(key, (AnimationCurve)def);
            return defaultVal;
        }

        /// <summary>
        /// Each CreateValue overload builds a new entry with only the matching payload set; _desc
        /// starts null.
        /// </summary>
        private Value CreateValue(string key, int value)
        {
            return new Value
            {
                _key = key,
                _type = Value.Type.Int,
                _ival = value
            };
        }
        private Value CreateValue(string key, float value)
        {
            return new Value
            {
                _key = key,
                _type = Value.Type.Float,
                _fval = value
            };
        }
        private Value CreateValue(string key, bool value)
        {
            return new Value
            {
                _key = key,
                _type = Value.Type.Boolean,
                _bval = value
            };
        }
        private Value CreateValue(string key, string value)
        {
            return new Value
            {
                _key = key,
                _type = Value.Type.String,
                _sval = value
            };
        }
        private Value CreateValue(string key, AnimationCurve value)
        {
            return new Value
            {
                _key = key,
                _type = Value.Type.Curve,
                _curve = value
            };
        }

        /// <summary>
        /// Rebuilds only when the version has moved or no cache exists, and does nothing if the
        /// list is null. A null key makes the Dictionary indexer throw. The exception is logged and
        /// the version is not recorded, so the next call tries again, while Find falls back to
        /// binary search.
        /// </summary>
        private void RefreshCache()
        {
            if (m_valuesCacheVersion != m_valuesVersion || m_valuesCache == null)
            {
                if(m_values != null)
                {
                    try
                    {
                        if (m_valuesCache == null)
                        {
                            m_valuesCache = new Dictionary<string, Value>(m_values.Count);
                        }
                        else
                        {
                            m_valuesCache.Clear();
                        }

                        for (int i = 0; i < m_values.Count; ++i)
                        {
                            m_valuesCache[m_values[i].key] = m_values[i];
                        }

                        m_valuesCacheVersion = m_valuesVersion;
                    }
                    catch(Exception ex)
                    {
                        LogFile.Instance.LogException(ex);
                    }
                }
            }
        }

		/// <summary>
		/// Replaces the list with the contents of a Lua table file. The stack top is recorded first
		/// and restored in finally, so the Lua stack returns to its earlier height even on failure.
		/// On any exception, including a missing file, the previous list is restored, srcPath is
		/// cleared and the error is logged. In both outcomes the cache is rebuilt at the end.
		/// </summary>
		public void LoadFromFile(string path)
		{
            LuaStartup.Ensure();
            var state = LuaDatabase.sharedInstance.GetLuaState();
			var curTop = state.GetTop();
            var backup = m_values;
			
			try
			{
                // A fresh list rather than a cleared one, so the backup stays intact for the catch
                // block.
                m_values = new List<Value>();
                ++m_valuesVersion;
                m_srcFilePath = path;

                // Both are created lazily by the callbacks, so they stay null when the file has no
                // type or description list.
                List<KeyValuePair<string,Value.Type>> typeList = null;
                Dictionary<string, string> descDict = null;
				
				LogFile.Instance.Log("UConfig.LoadFromFile: {0}", path);
				var contents = File.ReadAllText(path);
                using (var table = LuaDatabase.sharedInstance.DeserializeTable(contents))
				{
                    var stTable = table.ToStackTable();

                    var typeTable = stTable.GetSubTable(TypeListTag);
                    try
                    {
                        // Each entry maps a key to an integer type code; the callback reads the
                        // value from the stack top. A missing list leaves nothing pushed to walk.
                        if (typeTable != UniLuax.LuaTinker.Table.Empty) LuaDatabase.LuaTable_sForEach(state, (_L, _key) =>
                        {
                            var L = _L;
                            typeList = typeList ?? new List<KeyValuePair<string,Value.Type>>();
                            var type = (Value.Type)L.ToInteger(-1);
                            typeList.Add(new KeyValuePair<string,Value.Type>(_key, type));
                        });
                    }
                    finally
                    {
                        typeTable.Remove();
                    }

                    var descTable = stTable.GetSubTable(DescListTag);
                    try
                    {
                        if (descTable != UniLuax.LuaTinker.Table.Empty) LuaDatabase.LuaTable_sForEach(state, (_L, _key) =>
                        {
                            // Empty descriptions are skipped, leaving those entries without a
                            // description.
                            descDict = descDict ?? new Dictionary<string, string>();
                            var value = _L.ToString(-1);
                            if(!string.IsNullOrEmpty(value))
                            {
                                descDict[_key] = value;
                            }
                        });
                    }
                    finally
                    {
                        descTable.Remove();
                    }

                    // Only keys named in the type list are loaded; other entries in the table are
                    // ignored. The order of the list does not matter, because SetValue inserts
                    // each key at its sorted position.
                    if (typeList != null)
                    {
                        for (var i = 0; i < typeList.Count; ++i)
                        {
                            // A code outside the enum matches no case, so no entry is made and the
                            // later SetValueDesc finds nothing.
                            switch (typeList[i].Value)
                            {
                                case Value.Type.Boolean:
                                    SetValue(typeList[i].Key, stTable.Get<bool>(typeList[i].Key));
                                    break;
                                case Value.Type.Int:
                                    SetValue(typeList[i].Key, stTable.Get<int>(typeList[i].Key));
                                    break;
                                case Value.Type.Float:
                                    SetValue(typeList[i].Key, stTable.Get<float>(typeList[i].Key));
                                    break;
                                case Value.Type.String:
                                    SetValue(typeList[i].Key, stTable.Get<string>(typeList[i].Key));
                                    break;
                                case Value.Type.Curve:
                                    SetValue(typeList[i].Key, LoadCurveFromLuaTable(stTable, typeList[i].Key));
                                    break;
                            }

                            // Descriptions are applied after the value so that SetValueDesc can
                            // find the entry just created.
                            string tempDesc = null;
                            if (descDict != null)
                            {
                                if (descDict.TryGetValue(typeList[i].Key, out tempDesc))
                                {
                                    SetValueDesc(typeList[i].Key, tempDesc);
                                }
                            }
                        }
                    }
				}
			}
			catch(Exception ex)
			{
                m_values = backup;
                ++m_valuesVersion;
                m_srcFilePath = string.Empty;
				LogFile.Instance.LogException(ex);
			}
			finally
			{
				state.SetTop(curTop);
			}

            // Runs after the stack is restored, whether the new list or the restored backup is in
            // place.
            RefreshCache();
		}
	}
}
