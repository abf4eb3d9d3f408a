/*
 * Converts C# values to and from LuaTinker Table objects so they can be stored in Lua tables by
 * key or by array slot. Every read and write picks one of three paths by the value's type.
 * Built-in types in m_buildInTypes go straight through Table.Set/Get. Enums are stored as their
 * name strings. Any other type goes through UserDataSerializer<T> or UserDataDeserializer<T>,
 * which use a per-type delegate set in the static constructor or one registered with the Register
 * methods. Nested values such as an AnimationCurve's keys recurse through SetTableValues and
 * ReadTableValues, readers turn each fetched LuaTable into a stack-backed Table with TableToStack,
 * and temporary Tables are released with Remove once copied or read.
 */
using System.Collections;
using System.Collections.Generic;
using UniLua;
using UniLuax;
using static UniLuax.LuaTinker;
using UnityEngine;

namespace Common
{

    public static class LuaSerializer
    {
        /// <summary>
        /// Types passed to Set/Get and ArraySet/ArrayGet unchanged. A type outside this set that is
        /// not an enum, such as long, takes the user-data path, so a long with no registered
        /// serializer is logged and skipped.
        /// </summary>
        static HashSet<System.Type> m_buildInTypes = new HashSet<System.Type>();

        /// <summary>
        /// Fallback converters keyed by type, filled by RegisterUserDataSerializer and consulted
        /// only when the generic _invoke for that type is null.
        /// </summary>
        static Dictionary<System.Type, System.Func<UniLua.ILuaState, object, Table>> m_userDataSers = new Dictionary<System.Type, System.Func<ILuaState, object, Table>>();
        /// <summary>
        /// Read-side counterpart of m_userDataSers; each function returns a boxed value that
        /// UserDataDeserializer&lt;T&gt; casts to T.
        /// </summary>
        static Dictionary<System.Type, System.Func<Table, object>> m_userDataDers = new Dictionary<System.Type, System.Func<Table, object>>();

        /// <summary>
        /// Fills the built-in type set and installs the Unity value-type converters. Each
        /// deserializer reads the same slots its serializer writes, so a round trip keeps the
        /// values: Vector3(1,2,3) becomes slots 0, 1, 2 holding 1, 2, 3 and is rebuilt from those
        /// slots.
        /// </summary>
        static LuaSerializer()
        {
            m_buildInTypes.Add(typeof(byte));
            m_buildInTypes.Add(typeof(sbyte));
            m_buildInTypes.Add(typeof(short));
            m_buildInTypes.Add(typeof(ushort));
            m_buildInTypes.Add(typeof(int));
            m_buildInTypes.Add(typeof(uint));
            m_buildInTypes.Add(typeof(float));
            m_buildInTypes.Add(typeof(double));
            m_buildInTypes.Add(typeof(string));
            m_buildInTypes.Add(typeof(bool));
            m_buildInTypes.Add(typeof(char));
            m_buildInTypes.Add(typeof(Table));
            m_buildInTypes.Add(typeof(UniLuax.LuaTable));

            //Serializer
            UserDataSerializer<Vector2>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.x);
                table.ArraySet<float>(1, value.y);
                return table;
            };
            UserDataSerializer<Vector3>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.x);
                table.ArraySet<float>(1, value.y);
                table.ArraySet<float>(2, value.z);
                return table;
            };
            UserDataSerializer<Vector4>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.x);
                table.ArraySet<float>(1, value.y);
                table.ArraySet<float>(2, value.z);
                table.ArraySet<float>(3, value.w);
                return table;
            };
            UserDataSerializer<Quaternion>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.x);
                table.ArraySet<float>(1, value.y);
                table.ArraySet<float>(2, value.z);
                table.ArraySet<float>(3, value.w);
                return table;
            };
            UserDataSerializer<Color>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.r);
                table.ArraySet<float>(1, value.g);
                table.ArraySet<float>(2, value.b);
                table.ArraySet<float>(3, value.a);
                return table;
            };
            // Stored as xMin, yMin, width, height, the argument order of the Rect(x, y, width,
            // height) constructor used when reading back.
            UserDataSerializer<Rect>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.xMin);
                table.ArraySet<float>(1, value.yMin);
                table.ArraySet<float>(2, value.width);
                table.ArraySet<float>(3, value.height);
                return table;
            };
            // Uses slots 0, 1, 3 and 4, and slot 2 is not written; the Keyframe deserializer reads
            // the same four slots. Only time, value and the two tangents are kept.
            UserDataSerializer<Keyframe>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.ArraySet<float>(0, value.time);
                table.ArraySet<float>(1, value.value);
                table.ArraySet<float>(3, value.inTangent);
                table.ArraySet<float>(4, value.outTangent);
                return table;
            };
            // Wrap modes go under named keys, and the keyframes are nested under "keys" through
            // SetTableValues, whose user-data branch reaches the Keyframe serializer above. A
            // curve with no keys writes no "keys" entry.
            UserDataSerializer<AnimationCurve>._invoke = (L, value) =>
            {
                Table table = new Table(L);
                table.Set<WrapMode>("postWrapMode", value.postWrapMode);
                table.Set<WrapMode>("preWrapMode", value.preWrapMode);
                SetTableValues<Keyframe>(table, "keys", value.keys);
                return table;
            };

            //Deserializer
            UserDataDeserializer<Vector2>._invoke = table => new Vector2(
                table.ArrayGet<float>(0),
                table.ArrayGet<float>(1));
            UserDataDeserializer<Vector3>._invoke = table => new Vector3(
                table.ArrayGet<float>(0),
                table.ArrayGet<float>(1),
                table.ArrayGet<float>(2));
            UserDataDeserializer<Vector4>._invoke = table => new Vector4(
                table.ArrayGet<float>(0),
                table.ArrayGet<float>(1),
                table.ArrayGet<float>(2),
                table.ArrayGet<float>(3));
            UserDataDeserializer<Quaternion>._invoke = table => new Quaternion(
                table.ArrayGet<float>(0),
                table.ArrayGet<float>(1),
                table.ArrayGet<float>(2),
                table.ArrayGet<float>(3));
            UserDataDeserializer<Color>._invoke = table => new Color(
                table.ArrayGet<float>(0),
                table.ArrayGet<float>(1),
                table.ArrayGet<float>(2),
                table.ArrayGet<float>(3));
            UserDataDeserializer<Rect>._invoke = table => new Rect(
                table.ArrayGet<float>(0),
                table.ArrayGet<float>(1),
                table.ArrayGet<float>(2),
                table.ArrayGet<float>(3));
            UserDataDeserializer<Keyframe>._invoke = table => new Keyframe()
            {
                time = table.ArrayGet<float>(0),
                value = table.ArrayGet<float>(1),
                inTangent = table.ArrayGet<float>(3),
                outTangent = table.ArrayGet<float>(4)
            };
            // Reads back the layout written above; keys come from ReadTableValues, which maps each
            // nested table through the Keyframe deserializer.
            UserDataDeserializer<AnimationCurve>._invoke = table => new AnimationCurve()
            {
                postWrapMode = table.Get<WrapMode>("postWrapMode"),
                preWrapMode = table.Get<WrapMode>("preWrapMode"),
                keys = ReadTableValues<Keyframe>(table, "keys")
            };
        }


        /// <summary>
        /// Each closed type, such as UserDataSerializer&lt;Vector3&gt;, has its own _invoke field,
        /// so dispatch per type needs no dictionary lookup when it is set.
        /// </summary>
        public class UserDataSerializer<T>
        {
            internal static System.Func<UniLua.ILuaState, T, Table> _invoke;

            /// <summary>
            /// Prefers the type's own _invoke, then a function registered in m_userDataSers for
            /// typeof(T). With neither, it logs an error and returns Table.Empty, which callers
            /// compare against to skip the value.
            /// </summary>
            public static Table Invoke(UniLua.ILuaState L, T value)
            {
                if (_invoke != null)
                    return _invoke(L, value);

                System.Func<UniLua.ILuaState, object, Table> func = null;
                if (m_userDataSers.TryGetValue(typeof(T), out func))
                {
                    return func(L, value);
                }
                else
                {
                    LogFile.Instance.LogError("UserDataSerializer<{0}> not found!", typeof(T).Name);
                    return Table.Empty;
                }
            }
        }

        public class UserDataDeserializer<T>
        {
            internal static System.Func<Table, T> _invoke;

            /// <summary>
            /// Same lookup order as the serializer. defaultValue is returned only when no converter
            /// exists; an exception thrown by a converter passes to the caller.
            /// </summary>
            public static T Invoke(Table table, T defaultValue = default(T))
            {
                if (_invoke != null)
                    return _invoke(table);

                System.Func<Table, object> func = null;
                if (m_userDataDers.TryGetValue(typeof(T), out func))
                {
                    // The registered function returns object, so its result must really be a T for
                    // this cast to succeed.
                    return (T)func(table);
                }
                else
                {
                    LogFile.Instance.LogError("UserDataDeserializer<{0}> not found!", typeof(T).Name);
                    return defaultValue;
                }
            }
        }

        public struct TransformInfo
        {
            public string hierarchyPath;
        }



        /// <summary>
        /// Pushes a LuaTable onto its Lua stack and wraps the top slot in a Table. A null or
        /// invalid input, or a failed push, gives Table.Empty. Past the validity check the LuaTable
        /// is disposed on every path, so callers must not use it afterwards.
        /// </summary>
        public static Table TableToStack(UniLuax.LuaTable table)
        {
            if (table == null || !table.valid)
            {
                return Table.Empty;
            }

            var L = table.L;
            var top = L.GetTop();
            try
            {
                if (table.PushToStack())
                {
                    // Raising top before the finally runs makes SetTop keep the pushed table on
                    // the stack for the returned Table; on the failure path top is unchanged, so
                    // the stack goes back to its size on entry.
                    ++top;
                    return new Table(table.L, -1);
                }
                else
                {
                    return Table.Empty;
                }
            }
            finally
            {
                table.Dispose();
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Writes values as a nested array table under name, or under slot index when index is 0 or
        /// more. Null or empty input writes nothing, so the key stays absent instead of holding an
        /// empty table. Elements go in slots 0 to n-1; for user-data types an element whose
        /// serializer returns Table.Empty leaves its slot unset.
        /// </summary>
        public static void SetTableValues<T>(this Table table, string name, T[] values, int index = -1)
        {
            if (values == null || values.Length == 0)
            {
                return;
            }

            var type = typeof(T);

            var tableItem = new Table(table.L);
            if (m_buildInTypes.Contains(type))
            {
                for (var i = 0; i < values.Length; ++i)
                {
                    tableItem.ArraySet(i, values[i]);
                }
            }
            else if (type.IsEnum)
            {
                for (var i = 0; i < values.Length; ++i)
                {
                    // Enums are stored by name, e.g. WrapMode.Loop as "Loop", which the readers
                    // turn back with a case-insensitive Enum.Parse.
                    tableItem.ArraySet(i, values[i].ToString());
                }
            }
            else
            {
                for (var i = 0; i < values.Length; ++i)
                {
                    var tmp = (Table)LuaSerializer.UserDataSerializer<T>.Invoke(tableItem.L, values[i]);
                    if (tmp != Table.Empty)
                    {
                        tableItem.ArraySet(i, tmp);
                        // The element table has been copied into tableItem, so the temporary is
                        // released.
                        tmp.Remove();
                    }
                }
            }

            // The index is stored with ArraySet, the same as the IList overload.
            if (index >= 0)
            {
                table.ArraySet(index, tableItem);
            }
            else
            {
                table.Set(name, tableItem);
            }

            // tableItem is released once it is attached to table.
            tableItem.Remove();
        }

        /// <summary>
        /// Same steps as the array overload, for IList inputs such as List&lt;T&gt;.
        /// </summary>
        public static void SetTableValues<T>(this Table table, string name, IList<T> values, int index = -1)
        {
            if (values == null || values.Count == 0)
            {
                return;
            }

            var type = typeof(T);

            var tableItem = new Table(table.L);
            if (m_buildInTypes.Contains(type))
            {
                for (var i = 0; i < values.Count; ++i)
                {
                    tableItem.ArraySet(i, values[i]);
                }
            }
            else if (type.IsEnum)
            {
                for (var i = 0; i < values.Count; ++i)
                {
                    tableItem.ArraySet(i, values[i].ToString());
                }
            }
            else
            {
                for (var i = 0; i < values.Count; ++i)
                {
                    var tmp = (Table)LuaSerializer.UserDataSerializer<T>.Invoke(tableItem.L, values[i]);
                    if (tmp != Table.Empty)
                    {
                        tableItem.ArraySet(i, tmp);
                        tmp.Remove();
                    }
                }
            }

            if (index >= 0)
            {
                table.ArraySet(index, tableItem);
            }
            else
            {
                table.Set(name, tableItem);
            }

            tableItem.Remove();
        }

        /// <summary>
        /// Reads a nested array table from key name, or from slot index when name is null or empty,
        /// into a List&lt;T&gt;. Empty enum entries are skipped, and enum entries that fail to
        /// parse or user-data entries whose conversion throws are logged and left out. The list can
        /// therefore be shorter than the table: ["A","","B"] gives two items.
        /// </summary>
        public static List<T> ReadTableValueList<T>(this Table table, string name, int index = -1)
        {
            var type = typeof(T);

            List<T> values = null;
            Table tableItems = Table.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                tableItems = TableToStack(table.Get<UniLuax.LuaTable>(name));
            }
            else
            {
                tableItems = TableToStack(table.ArrayGet<UniLuax.LuaTable>(index));
            }
            try
            {
                // The wrapped table's Length sets both the capacity and the loop bound; reads use
                // 0-based slots, matching SetTableValues.
                int count = tableItems.Length;
                values = new System.Collections.Generic.List<T>(count);
                if (m_buildInTypes.Contains(type))
                {
                    for (var i = 0; i < count; ++i)
                    {
                        values.Add(tableItems.ArrayGet<T>(i));
                    }
                }
                else if (type.IsEnum)
                {
                    for (var i = 0; i < count; ++i)
                    {
                        string state = tableItems.ArrayGet<string>(i);
                        if (!string.IsNullOrEmpty(state))
                        {
                            try
                            {
                                values.Add((T)System.Enum.Parse(type, state, true));
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < count; ++i)
                    {
                        var tmp = TableToStack(tableItems.ArrayGet<UniLuax.LuaTable>(i));
                        try
                        {
                            values.Add((T)LuaSerializer.UserDataDeserializer<T>.Invoke(tmp));
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                        finally
                        {
                            tmp.Remove();
                        }
                    }
                }
                return values;
            }
            finally
            {
                // tableItems is released on every exit path, including an early return or a throw.
                tableItems.Remove();
            }
        }

        /// <summary>
        /// Array counterpart of ReadTableValueList with the same lookup rule, but each slot keeps
        /// its position. An empty, unparsable or failed entry stays default(T), so ["A","","B"]
        /// gives three items and the middle one is the enum's zero value.
        /// </summary>
        public static T[] ReadTableValues<T>(this Table table, string name, int index = -1)
        {
            var type = typeof(T);

            T[] values = null;
            Table tableItems;
            if (!string.IsNullOrEmpty(name))
            {
                tableItems = TableToStack(table.Get<UniLuax.LuaTable>(name));
            }
            else
            {
                tableItems = TableToStack(table.ArrayGet<UniLuax.LuaTable>(index));
            }
            try
            {
                int count = tableItems.Length;
                values = new T[count];
                if (m_buildInTypes.Contains(type))
                {
                    for (var i = 0; i < count; ++i)
                    {
                        values[i] = tableItems.ArrayGet<T>(i);
                    }
                }
                else if (type.IsEnum)
                {
                    for (var i = 0; i < count; ++i)
                    {
                        string state = tableItems.ArrayGet<string>(i);
                        if (!string.IsNullOrEmpty(state))
                        {
                            try
                            {
                                values[i] = (T)System.Enum.Parse(type, state, true);
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < count; ++i)
                    {
                        var tmp = TableToStack(tableItems.ArrayGet<UniLuax.LuaTable>(i));
                        try
                        {
                            values[i] = (T)LuaSerializer.UserDataDeserializer<T>.Invoke(tmp);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogException(e);
                        }
                        finally
                        {
                            tmp.Remove();
                        }
                    }
                }
                return values;
            }
            finally
            {
                tableItems.Remove();
            }
        }

        /// <summary>
        /// Reads one value. For built-in and enum types a non-empty name takes precedence over
        /// index, but for user-data types an index of 0 or more takes precedence over name: name
        /// "pos" with index 2 reads key "pos" for a float and slot 2 for a Vector3. A missing,
        /// empty or unparsable enum value and a missing nested table all return defaultValue.
        /// </summary>
        public static T ReadTableValue<T>(this Table table, string name, T defaultValue, int index)
        {
            var type = typeof(T);

            if (m_buildInTypes.Contains(type))
            {
                if (!string.IsNullOrEmpty(name))
                {
                    return table.Get<T>(name, defaultValue);
                }
                else
                {
                    return table.ArrayGet<T>(index, defaultValue);
                }
            }
            else if (type.IsEnum)
            {
                string state = string.Empty;
                if (!string.IsNullOrEmpty(name))
                {
                    state = table.Get<string>(name);
                }
                else
                {
                    // The index is read with ArrayGet, matching the ArraySet used on write.
                    state = table.ArrayGet<string>(index);
                }
                if (!string.IsNullOrEmpty(state))
                {
                    try
                    {
                        return (T)System.Enum.Parse(type, state, true);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            else
            {
                var tmp = Table.Empty;
                try
                {
                    if (index >= 0)
                    {
                        tmp = TableToStack(table.ArrayGet<UniLuax.LuaTable>(index));
                    }
                    else
                    {
                        tmp = TableToStack(table.Get<UniLuax.LuaTable>(name));
                    }

                    if (tmp != Table.Empty)
                    {
                        // defaultValue is passed on so a type with no converter also yields it; an
                        // exception from the converter is not caught here.
                        return (T)LuaSerializer.UserDataDeserializer<T>.Invoke(tmp, defaultValue);
                    }
                }
                finally
                {
                    // Only a real table is released; Table.Empty is left alone.
                    if (tmp != Table.Empty)
                    {
                        tmp.Remove();
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// With index -1 the user-data branch always looks up name; built-in and enum values also
        /// use name unless it is null or empty.
        /// </summary>
        public static T ReadTableValue<T>(this Table table, string name, T defaultValue)
        {
            return ReadTableValue<T>(table, name, defaultValue, -1);
        }

        /// <summary>
        /// Same lookup as above, with default(T) as the fallback.
        /// </summary>
        public static T ReadTableValue<T>(this Table table, string name)
        {
            return ReadTableValue<T>(table, name, default(T), -1);
        }

        /// <summary>
        /// Writes one value under name, or under slot index when index is 0 or more, using the same
        /// type dispatch as SetTableValues. A null reference writes nothing, and a user-data value
        /// whose serializer returns Table.Empty is skipped too.
        /// </summary>
        public static void SetTableValue<T>(this Table table, string name, T value, int index = -1)
        {
            if (value == null)
                return;

            var type = typeof(T);

            //build-in type
            if (m_buildInTypes.Contains(type))
            {
                //NOTE: ignore empty string
                if (type == typeof(string) && string.IsNullOrEmpty((object)value as string))
                    return;

                if (index >= 0)
                {
                    table.ArraySet(index, value);
                }
                else
                {
                    table.Set(name, value);
                }
            }
            else if (type.IsEnum)
            {
                if (index >= 0)
                {
                    table.ArraySet(index, value.ToString());
                }
                else
                {
                    table.Set(name, value.ToString());
                }
            }
            else
            {
                // The serializer builds a new table on the same Lua state; it is attached to table
                // and then released with Remove.
                var tmp = (Table)LuaSerializer.UserDataSerializer<T>.Invoke(table.L, value);
                if (tmp != Table.Empty)
                {
                    if (index >= 0)
                    {
                        table.ArraySet(index, tmp);
                    }
                    else
                    {
                        table.Set(name, tmp);
                    }

                    tmp.Remove();
                }
            }
        }

        /// <summary>
        /// Adds or replaces the fallback serializer for T, so the last registration wins. It is
        /// used only while UserDataSerializer&lt;T&gt;._invoke is null, so it does not apply to the
        /// Unity types given one in the static constructor.
        /// </summary>
        public static void RegisterUserDataSerializer<T>(System.Func<ILuaState, object, UniLuax.LuaTinker.Table> func)
        {
            if (!m_userDataSers.ContainsKey(typeof(T)))
            {
                m_userDataSers.Add(typeof(T), func);
            }
            else
            {
                m_userDataSers[typeof(T)] = func;
            }
        }

        /// <summary>
        /// Read-side counterpart with the same replace rule; UserDataDeserializer&lt;T&gt; casts
        /// the function's result to T.
        /// </summary>
        public static void RegisterUserDataDeserializer<T>(System.Func<UniLuax.LuaTinker.Table, object> func)
        {
            if (!m_userDataDers.ContainsKey(typeof(T)))
            {
                m_userDataDers.Add(typeof(T), func);
            }
            else
            {
                m_userDataDers[typeof(T)] = func;
            }
        }
    }
}
