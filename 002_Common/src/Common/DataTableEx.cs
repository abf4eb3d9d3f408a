/*
 * Stores dynamically typed values by string key and by integer position, converting between the
 * stored kind and the requested kind on every read. Each slot is a Value: a type tag plus either
 * an overlapping union of numeric, vector and colour fields or an object reference for strings,
 * nested tables and user data. The generic Get, TryGet, Set and Add calls dispatch through
 * per-type delegates cached in Reader<T> and Writer<T>. ReaderInit and WriterInit fill these
 * caches for bool, char, the integer and floating-point types, string, object, DataTableEx, the
 * Unity vector, quaternion and colour types, and Vector4i; any other type is boxed into the
 * user-data slot. The typed getters return zero, false, an empty string or null for a missing key
 * or out-of-range index instead of throwing, and ToString renders the whole tree with tab-indented
 * nesting.
 */
using CalraBex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Common
{
  /// <summary>
  /// Keyed and positional slots are independent stores: a name and an index never refer to the same
  /// Value, and one instance may use both at once.
  /// </summary>
  public class DataTableEx
  {
    /// <summary>
    /// Named entries. Set reuses the existing Value object for a known key, so a Value obtained
    /// earlier from GetValue observes later writes to that key; Set and Add create a new Value only
    /// for an unseen key.
    /// </summary>
    private Dictionary<string, DataTableEx.Value> m_table = new Dictionary<string, DataTableEx.Value>();
    /// <summary>
    /// Positional entries. A slot can hold null (padding added by Set for a far index) or a Nil
    /// Value (left by Remove); the getters return the same defaults for both, Contains reports
    /// false for both, and ToString skips both.
    /// </summary>
    private List<DataTableEx.Value> m_array = new List<DataTableEx.Value>();

    /// <summary>
    /// Recreates the dictionary only if it has been set to null, since the field initializer
    /// normally provides it; Set&lt;T&gt;(string) is the only caller.
    /// </summary>
    private void _CheckTable()
    {
      if (this.m_table != null)
        return;
      this.m_table = new Dictionary<string, DataTableEx.Value>();
    }

    private void _CheckArray()
    {
      if (this.m_array != null)
        return;
      this.m_array = new List<DataTableEx.Value>();
    }

    /// <summary>
    /// A missing key gives null rather than throwing; a null name makes the dictionary throw
    /// ArgumentNullException.
    /// </summary>
    public DataTableEx.Value GetValue(string name)
    {
      DataTableEx.Value entry = null;
      if (this.m_table.TryGetValue(name, out entry))
        return entry;
      else
        return null;
    }

    /// <summary>
    /// The two-sided check makes negative and past-the-end indices return null; an in-range padding
    /// slot also yields null because it holds null.
    /// </summary>
    public DataTableEx.Value GetValue(int index)
    {
      if (this.m_array.Count > index && index >= 0)
        return this.m_array[index];
      else
        return null;
    }

    /// <summary>
    /// Every typed getter follows this shape: look up the Value, return the kind's neutral default
    /// when absent, otherwise convert with the matching Value.ToX. A present entry of another kind
    /// is converted too, so a string "42" gives 42 and "abc" gives 0, which looks the same as a
    /// missing key; Contains tells the two apart.
    /// </summary>
    public int GetInteger(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
        return entry.ToInteger();
      else
        return 0;
    }

    public int GetInteger(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null)
        return entry.ToInteger();
      else
        return 0;
    }

    public double GetNumber(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
        return entry.ToNumber();
      else
        return 0.0;
    }

    public double GetNumber(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null)
        return entry.ToNumber();
      else
        return 0.0;
    }

    public bool GetBoolean(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry == null)
        return false;
      else
        return entry.ToBoolean();
    }

    public bool GetBoolean(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry == null)
        return false;
      else
        return entry.ToBoolean();
    }

    /// <summary>
    /// Absence yields string.Empty, but a present vector, colour, table or user-data entry also
    /// yields an empty string through Value.ToString, and a String entry set to null yields null.
    /// </summary>
    public string GetString(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
        return entry.ToString();
      else
        return string.Empty;
    }

    public string GetString(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null)
        return entry.ToString();
      else
        return string.Empty;
    }

    /// <summary>
    /// Returns the stored object only for UserData entries; strings and tables share the same
    /// object field yet come back as null here.
    /// </summary>
    public object GetUserData(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
        return entry.ToUserData();
      else
        return (object) null;
    }

    public object GetUserData(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null)
        return entry.ToUserData();
      else
        return (object) null;
    }

    /// <summary>
    /// Gives the nested instance itself, so edits made through the result change what this table
    /// holds.
    /// </summary>
    public DataTableEx GetTable(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
        return entry.ToTable();
      else
        return (DataTableEx) null;
    }

    public DataTableEx GetTable(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null)
        return entry.ToTable();
      else
        return (DataTableEx) null;
    }

    /// <summary>
    /// The return value reports only that the key exists; the conversion still runs, so a present
    /// entry of the wrong kind returns true with a converted or default value. Example: an entry
    /// holding "x" read as int returns true with 0.
    /// </summary>
    public bool TryGet<T>(string name, out T value)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
      {
        value = DataTableEx.Reader<T>.invoke(entry);
        return true;
      }
      else
      {
        value = default (T);
        return false;
      }
    }

    /// <summary>
    /// The first use of Reader&lt;T&gt; for a given T runs its static constructor, which also
    /// triggers registration of all built-in readers before the conversion runs.
    /// </summary>
    public T Get<T>(string name)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null)
        return DataTableEx.Reader<T>.invoke(entry);
      else
        return default (T);
    }

    public T Get<T>(int index)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null)
        return DataTableEx.Reader<T>.invoke(entry);
      else
        return default (T);
    }

    /// <summary>
    /// An existing Value is rewritten in place through Writer&lt;T&gt;, possibly changing its kind,
    /// so the key keeps the same Value object.
    /// </summary>
    public void Set<T>(string name, T value)
    {
      this._CheckTable();
      DataTableEx.Value entry = null;
      if (this.m_table.TryGetValue(name, out entry))
      {
        DataTableEx.Writer<T>.invoke(entry, value);
      }
      else
      {
        entry = new DataTableEx.Value();
        DataTableEx.Writer<T>.invoke(entry, value);
        this.m_table.Add(name, entry);
      }
    }

    /// <summary>
    /// Grows the list with null padding so the index exists. Example: with Count 2, Set(5, x)
    /// computes missing = 5 - 2 + 1 = 4, appends four nulls for indices 2 to 5, then fills index 5
    /// while indices 2 to 4 stay null. When the index is already inside the list, missing is zero
    /// or negative and nothing is appended.
    /// </summary>
    public bool Set<T>(int index, T value)
    {
      if (index < 0)
        return false;
      int missing = index - this.m_array.Count + 1;
      for (int i = 0; i < missing; ++i)
        this.m_array.Add(null);
      DataTableEx.Value entry = this.m_array[index];
      // Padding or a null slot gets a fresh Value; an existing Value, including a Nil one left by
      // Remove, is rewritten in place.
      if (entry == null)
        this.m_array[index] = entry = new DataTableEx.Value();
      DataTableEx.Writer<T>.invoke(entry, value);
      return true;
    }

    /// <summary>
    /// With the default Nil, any entry whose kind is not Nil counts; with a specific kind only an
    /// exact tag match counts, and aliases resolve to the same tag. Example: an entry set from a
    /// float has kind Double, so Contains(name, DataType.Float) is true and Contains(name,
    /// DataType.Integer) is false.
    /// </summary>
    public bool Contains(string name, DataTableEx.DataType type = DataTableEx.DataType.Nil)
    {
      DataTableEx.Value entry = this.GetValue(name);
      if (entry != null && (entry.valueType == type && type != DataTableEx.DataType.Nil || type == DataTableEx.DataType.Nil && entry.valueType > DataTableEx.DataType.Nil))
        return true;
      else
        return false;
    }

    public bool Contains(int index, DataTableEx.DataType type = DataTableEx.DataType.Nil)
    {
      DataTableEx.Value entry = this.GetValue(index);
      if (entry != null && (entry.valueType == type && type != DataTableEx.DataType.Nil || type == DataTableEx.DataType.Nil && entry.valueType > DataTableEx.DataType.Nil))
        return true;
      else
        return false;
    }

    /// <summary>
    /// Unlike Set, refuses to replace: when the key is present it returns false and leaves the
    /// existing entry untouched.
    /// </summary>
    public bool Add<T>(string name, T value)
    {
      if (this.m_table.ContainsKey(name))
        return false;
      DataTableEx.Value entry = new DataTableEx.Value();
      DataTableEx.Writer<T>.invoke(entry, value);
      this.m_table.Add(name, entry);
      return true;
    }

    /// <summary>
    /// Returns a new list copied from the keys, so the table can be modified while the list is
    /// iterated; order follows the dictionary's enumeration order.
    /// </summary>
    public List<string> GetTableKeys()
    {
      if (this.m_table == null || this.m_table.Keys == null)
        return (List<string>) null;
      else
        return this.m_table.Keys.ToList<string>();
    }

    /// <summary>
    /// Drops all positional slots and resets the count to zero, unlike Remove(int), which keeps the
    /// slot.
    /// </summary>
    public void ClearArray()
    {
      this.m_array.Clear();
    }

    public void ClearTable()
    {
      this.m_table.Clear();
    }

    public void Clear()
    {
      this.m_array.Clear();
      this.m_table.Clear();
    }

    /// <summary>
    /// Counts slots, including null padding and Nil holes, so it is one more than the highest index
    /// set since the last clear rather than the number of live values.
    /// </summary>
    public int GetArrayCount()
    {
      return this.m_array.Count;
    }

    public int GetTableCount()
    {
      return this.m_table.Count;
    }

    /// <summary>
    /// Positional add is just Set: it overwrites an existing slot and returns false only for a
    /// negative index.
    /// </summary>
    public bool Add<T>(int index, T value)
    {
      return this.Set<T>(index, value);
    }

    /// <summary>
    /// Deletes the key outright, so GetTableCount drops by one, unlike Remove(int).
    /// </summary>
    public bool Remove(string name)
    {
      return this.m_table.Remove(name);
    }

    public bool Remove(int index)
    {
      if (this.m_array != null && this.m_array.Count > index)
      {
        // Removal leaves a hole rather than shifting later items, so indices stay stable and the
        // count does not drop. The slot gets its own Nil value, which a later Set fills in place.
        this.m_array[index] = new DataTableEx.Value();
        return true;
      }
      else
        return false;
    }

    /// <summary>
    /// Renders keyed entries first, then array slots after a blank line, each line prefixed by
    /// level tabs. A nested table prints as its key and a colon, then its own rendering at level +
    /// 1 and an extra newline. Example: keys hp = 10 and pos holding x = 1 give "hp = 10\npos:\n\tx
    /// = 1\n\n", with key order following the dictionary. Kinds with no text form, such as vectors,
    /// print as the key and " = " with nothing after.
    /// </summary>
    internal string ToString(int level)
    {
      StringBuilder stringBuilder = new StringBuilder();
      using (Dictionary<string, DataTableEx.Value>.Enumerator enumerator = this.m_table.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<string, DataTableEx.Value> cur = enumerator.Current;
          string index = cur.Key;
          DataTableEx.Value data = cur.Value;
          if (level > 0)
            stringBuilder.Append('\t', level);
          if (data.valueType != DataTableEx.DataType.Table)
            stringBuilder.Append(string.Format("{0} = {1}\n", (object) index, (object) data.ToString()));
          else
          {
            DataTableEx dataTableEx = data.ToTable();
            stringBuilder.Append(string.Format("{0}:\n", (object) index));
            stringBuilder.Append(string.Format("{0}\n", (object) dataTableEx.ToString(level + 1)));
          }
        }
      }
      if (this.m_array.Count > 0)
      {
        stringBuilder.Append('\n');
        for (int index = 0; index < this.m_array.Count; ++index)
        {
          DataTableEx.Value data = this.m_array[index];
          if (level > 0)
            stringBuilder.Append('\t', level);
          // Null padding and Nil holes are skipped, but printed indices keep their real positions,
          // so gaps in the numbering show where they were.
          if (data != null && data.valueType != DataTableEx.DataType.Nil)
          {
            if (data.valueType != DataTableEx.DataType.Table)
              stringBuilder.Append(string.Format("[{0}] = {1}\n", (object) index, (object) data.ToString()));
            else
            {
              DataTableEx dataTableEx = data.ToTable();
              stringBuilder.Append(string.Format("[{0}]:\n", (object) index));
              stringBuilder.Append(string.Format("{0}\n", (object) dataTableEx.ToString(level + 1)));
            }
          }
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// The top level starts with no indentation.
    /// </summary>
    public override string ToString()
    {
      return this.ToString(0);
    }

    /// <summary>
    /// Tag stored in each Value. Nil is zero and Contains relies on every real kind being greater
    /// than it; the trailing aliases add no new tags, each equals an existing one.
    /// </summary>
    public enum DataType
    {
      Nil,
      UserData,
      Bool,
      Integer,
      Int64,
      Double,
      String,
      Table,
      Vector2,
      Vector3,
      Vector4,
      Quaternion,
      Color4f,
      Color32,
      Vector4i,
      // the names the material code uses for the same kinds
      Color = Color4f,
      Int = Integer,
      Int32 = Integer,
      Float = Double,
    }

    /// <summary>
    /// A single tagged slot. The type field decides which part is meaningful: numbers, booleans,
    /// vectors, quaternions and colours live in the overlapping _val union, while strings, tables
    /// and user data live in obj. Each accessor checks the tag before reading _val, since all its
    /// fields share the same bytes and reading the wrong one gives reinterpreted bits.
    /// </summary>
    public class Value
    {
      /// <summary>
      /// Internal so the Reader delegates can copy vector, quaternion and colour fields straight
      /// out after checking valueType.
      /// </summary>
      internal DataTableEx.Value.__Value _val;
      private DataTableEx.DataType type;
      private object obj;

      public DataTableEx.DataType valueType
      {
        get
        {
          return this.type;
        }
      }

      /// <summary>
      /// A fresh Value is Nil: every conversion returns its default and Contains treats it as
      /// absent.
      /// </summary>
      public Value()
      {
        this.type = DataTableEx.DataType.Nil;
      }

      public Value(bool value)
      {
        this.type = DataTableEx.DataType.Bool;
        this._val.bVal = value;
      }

      public Value(int value)
      {
        this.type = DataTableEx.DataType.Integer;
        this._val.iVal = value;
      }

      public Value(long value)
      {
        this.type = DataTableEx.DataType.Int64;
        this._val.iVal64 = value;
      }

      /// <summary>
      /// The ref constructor and setter overloads behave like the by-value ones; the argument is
      /// only read.
      /// </summary>
      public Value(ref long value)
      {
        this.type = DataTableEx.DataType.Int64;
        this._val.iVal64 = (long) value;
      }

      public Value(double value)
      {
        this.type = DataTableEx.DataType.Double;
        this._val.dVal = value;
      }

      public Value(ref double value)
      {
        this.type = DataTableEx.DataType.Double;
        this._val.dVal = (double) value;
      }

      /// <summary>
      /// A null string is stored as empty here, whereas Set(string) keeps null as given.
      /// </summary>
      public Value(string value)
      {
        this.type = DataTableEx.DataType.String;
        this.obj = (object) (value != null ? value : string.Empty);
      }

      public Value(DataTableEx value)
      {
        this.type = DataTableEx.DataType.Table;
        this.obj = (object) value;
      }

      public Value(Vector2 value)
      {
        this.type = DataTableEx.DataType.Vector2;
        this._val.vec2 = value;
      }

      public Value(Vector3 value)
      {
        this.type = DataTableEx.DataType.Vector3;
        this._val.vec3 = value;
      }

      public Value(Vector4 value)
      {
        this.type = DataTableEx.DataType.Vector4;
        this._val.vec4 = value;
      }

      public Value(Quaternion value)
      {
        this.type = DataTableEx.DataType.Quaternion;
        this._val.quat = value;
      }

      public Value(ref Vector2 value)
      {
        this.type = DataTableEx.DataType.Vector2;
        this._val.vec2 = value;
      }

      public Value(ref Vector3 value)
      {
        this.type = DataTableEx.DataType.Vector3;
        this._val.vec3 = value;
      }

      public Value(ref Vector4 value)
      {
        this.type = DataTableEx.DataType.Vector4;
        this._val.vec4 = value;
      }

      public Value(ref Quaternion value)
      {
        this.type = DataTableEx.DataType.Quaternion;
        this._val.quat = value;
      }

      public Value(Color value)
      {
        this.type = DataTableEx.DataType.Color4f;
        this._val.color4f = value;
      }

      public Value(ref Color value)
      {
        this.type = DataTableEx.DataType.Color4f;
        this._val.color4f = value;
      }

      public Value(Color32 value)
      {
        this.type = DataTableEx.DataType.Color32;
        this._val.color32 = value;
      }

      public Value(Vector4i value)
      {
        this.type = DataTableEx.DataType.Vector4i;
        this._val.vec4i = value;
      }

      public Value(ref Vector4i value)
      {
        this.type = DataTableEx.DataType.Vector4i;
        this._val.vec4i = value;
      }

      /// <summary>
      /// Numbers count as true when non-zero, so 0.5 and -1 are true and 0 is false. Strings go
      /// through bool.TryParse, which accepts "true" or "false" in any letter case; "1" or "yes"
      /// fail and give false. Vectors, colours, tables, user data and Nil give false.
      /// </summary>
      public bool ToBoolean()
      {
        if (this.type == DataTableEx.DataType.Bool)
          return this._val.bVal;
        if (this.type == DataTableEx.DataType.Double)
        {
          if (this._val.dVal == 0.0)
            return false;
          else
            return true;
        }
        else
        {
          if (this.type == DataTableEx.DataType.Integer)
          {
            if (this._val.iVal == 0)
              return false;
            else
              return true;
          }
          else if (this.type == DataTableEx.DataType.Int64)
          {
            if (this._val.iVal64 == 0L)
              return false;
            else
              return true;
          }
          else
          {
            if (this.type != DataTableEx.DataType.String)
              return false;
            bool result;
            if (bool.TryParse(this.obj as string, out result))
              return result;
            else
              return false;
          }
        }
      }

      /// <summary>
      /// Without overflow checking, an Int64 keeps only its low 32 bits, so 4294967297 becomes 1,
      /// and a Double is truncated toward zero, so 2.9 becomes 2 and -2.9 becomes -2. Strings parse
      /// with int.TryParse under the current culture, so "12.5" fails and gives 0; non-numeric
      /// kinds give 0.
      /// </summary>
      public int ToInteger()
      {
        if (this.type == DataTableEx.DataType.Integer)
          return this._val.iVal;
        if (this.type == DataTableEx.DataType.Int64)
          return (int) this._val.iVal64;
        if (this.type == DataTableEx.DataType.Double)
          return (int) this._val.dVal;
        if (this.type == DataTableEx.DataType.Bool)
        {
          if (!this._val.bVal)
            return 0;
          else
            return 1;
        }
        else
        {
          if (this.type != DataTableEx.DataType.String)
            return 0;
          int result;
          if (int.TryParse(this.obj as string, out result))
            return result;
          else
            return 0;
        }
      }

      /// <summary>
      /// Same rules as ToInteger at 64 bits: an Integer widens without loss and a Double truncates
      /// toward zero.
      /// </summary>
      public long ToInt64()
      {
        if (this.type == DataTableEx.DataType.Int64)
          return this._val.iVal64;
        if (this.type == DataTableEx.DataType.Integer)
          return (long) this._val.iVal;
        if (this.type == DataTableEx.DataType.Double)
          return (long) this._val.dVal;
        if (this.type == DataTableEx.DataType.Bool)
          return !this._val.bVal ? 0L : 1L;
        if (this.type != DataTableEx.DataType.String)
          return 0L;
        long result;
        if (long.TryParse(this.obj as string, out result))
          return result;
        else
          return 0L;
      }

      /// <summary>
      /// Integer kinds widen to double, and an Int64 beyond 2^53 in size can round. Strings use
      /// double.TryParse with the current culture, so the decimal separator it expects follows that
      /// culture.
      /// </summary>
      public double ToNumber()
      {
        if (this.type == DataTableEx.DataType.Double)
          return this._val.dVal;
        if (this.type == DataTableEx.DataType.Integer)
          return (double) this._val.iVal;
        if (this.type == DataTableEx.DataType.Int64)
          return (double) this._val.iVal64;
        if (this.type == DataTableEx.DataType.Bool)
        {
          if (!this._val.bVal)
            return 0.0;
          else
            return 1.0;
        }
        else
        {
          if (this.type != DataTableEx.DataType.String)
            return 0.0;
          double result;
          if (double.TryParse(this.obj as string, out result))
            return result;
          else
            return 0.0;
        }
      }

      /// <summary>
      /// Only strings, the three numeric kinds and Bool have a text form; booleans print as "True"
      /// or "False", numbers in the current culture's format, and every other kind, Nil included,
      /// gives an empty string.
      /// </summary>
      public override string ToString()
      {
        if (this.type == DataTableEx.DataType.String)
          return this.obj as string;
        if (this.type == DataTableEx.DataType.Integer)
          return this._val.iVal.ToString();
        if (this.type == DataTableEx.DataType.Int64)
          return this._val.iVal64.ToString();
        if (this.type == DataTableEx.DataType.Double)
          return this._val.dVal.ToString();
        if (this.type != DataTableEx.DataType.Bool)
          return string.Empty;
        else
          return this._val.bVal.ToString();
      }

      /// <summary>
      /// Returns the stored instance, or null for any other kind and for a table entry set from
      /// null.
      /// </summary>
      public DataTableEx ToTable()
      {
        if (this.type == DataTableEx.DataType.Table)
          return this.obj as DataTableEx;
        else
          return (DataTableEx) null;
      }

      public object ToUserData()
      {
        if (this.type == DataTableEx.DataType.UserData)
          return this.obj;
        else
          return (object) null;
      }

      /// <summary>
      /// Switches the kind unconditionally and keeps the object reference; _val is ignored for this
      /// kind.
      /// </summary>
      public void SetUserData(object val)
      {
        this.type = DataTableEx.DataType.UserData;
        this.obj = val;
      }

      /// <summary>
      /// The primitive setters clear obj only when the kind changes, releasing a previous string,
      /// table or user-data reference; when the kind already matches, obj is already null for these
      /// kinds.
      /// </summary>
      public void Set(bool val)
      {
        if (this.type != DataTableEx.DataType.Bool)
        {
          this.type = DataTableEx.DataType.Bool;
          this.obj = (object) null;
        }
        // Only the union's boolean field is written; the remaining bytes keep what an earlier kind
        // left, which ToBoolean never reads.
        this._val.bVal = val;
      }

      public void Set(int val)
      {
        if (this.type != DataTableEx.DataType.Integer)
        {
          this.type = DataTableEx.DataType.Integer;
          this.obj = (object) null;
        }
        this._val.iVal = val;
      }

      public void Set(long val)
      {
        if (this.type != DataTableEx.DataType.Int64)
        {
          this.type = DataTableEx.DataType.Int64;
          this.obj = (object) null;
        }
        this._val.iVal64 = val;
      }

      public void Set(ref long val)
      {
        if (this.type != DataTableEx.DataType.Int64)
        {
          this.type = DataTableEx.DataType.Int64;
          this.obj = (object) null;
        }
        this._val.iVal64 = (long) val;
      }

      public void Set(double val)
      {
        if (this.type != DataTableEx.DataType.Double)
        {
          this.type = DataTableEx.DataType.Double;
          this.obj = (object) null;
        }
        this._val.dVal = val;
      }

      public void Set(ref double val)
      {
        if (this.type != DataTableEx.DataType.Double)
        {
          this.type = DataTableEx.DataType.Double;
          this.obj = (object) null;
        }
        this._val.dVal = (double) val;
      }

      /// <summary>
      /// Floats are stored as Double, so reading back widens the value: 0.1f comes back from
      /// ToNumber as about 0.100000001.
      /// </summary>
      public void Set(float val)
      {
        if (this.type != DataTableEx.DataType.Double)
        {
          this.type = DataTableEx.DataType.Double;
          this.obj = (object) null;
        }
        this._val.dVal = (double) val;
      }

      /// <summary>
      /// Stores the reference as given, including null, in which case ToString on this Value
      /// returns null.
      /// </summary>
      public void Set(string val)
      {
        this.type = DataTableEx.DataType.String;
        this.obj = (object) val;
      }

      public void Set(DataTableEx val)
      {
        this.type = DataTableEx.DataType.Table;
        this.obj = (object) val;
      }

      /// <summary>
      /// The vector, quaternion and colour setters retag and write the union; obj is not read for
      /// these kinds.
      /// </summary>
      public void Set(Vector2 val)
      {
        this.type = DataTableEx.DataType.Vector2;
        this._val.vec2 = val;
      }

      public void Set(Vector3 val)
      {
        this.type = DataTableEx.DataType.Vector3;
        this._val.vec3 = val;
      }

      public void Set(Vector4 val)
      {
        this.type = DataTableEx.DataType.Vector4;
        this._val.vec4 = val;
      }

      public void Set(Vector4i val)
      {
        this.type = DataTableEx.DataType.Vector4i;
        this._val.vec4i = val;
      }

      public void Set(Quaternion val)
      {
        this.type = DataTableEx.DataType.Quaternion;
        this._val.quat = val;
      }

      public void Set(Color val)
      {
        this.type = DataTableEx.DataType.Color4f;
        this._val.color4f = val;
      }

      public void Set(ref Vector2 val)
      {
        this.type = DataTableEx.DataType.Vector2;
        this._val.vec2 = val;
      }

      public void Set(ref Vector3 val)
      {
        this.type = DataTableEx.DataType.Vector3;
        this._val.vec3 = val;
      }

      public void Set(ref Vector4 val)
      {
        this.type = DataTableEx.DataType.Vector4;
        this._val.vec4 = val;
      }

      public void Set(ref Vector4i val)
      {
        this.type = DataTableEx.DataType.Vector4i;
        this._val.vec4i = val;
      }

      public void Set(ref Quaternion val)
      {
        this.type = DataTableEx.DataType.Quaternion;
        this._val.quat = val;
      }

      public void Set(ref Color val)
      {
        this.type = DataTableEx.DataType.Color4f;
        this._val.color4f = val;
      }

      public void Set(Color32 val)
      {
        this.type = DataTableEx.DataType.Color32;
        this._val.color32 = val;
      }

      /// <summary>
      /// The out overloads mirror the converters; the struct overloads return a fixed default on a
      /// kind mismatch instead of converting.
      /// </summary>
      public void Get(out bool val)
      {
        val = this.ToBoolean();
      }

      public void Get(out int val)
      {
        val = this.ToInteger();
      }

      public void Get(out double val)
      {
        val = this.ToNumber();
      }

      /// <summary>
      /// Narrows the stored double, so precision beyond float is lost.
      /// </summary>
      public void Get(out float val)
      {
        val = (float) this.ToNumber();
      }

      public void Get(out string val)
      {
        val = this.ToString();
      }

      public void Get(out DataTableEx val)
      {
        val = this.ToTable();
      }

      public void Get(out Vector2 val)
      {
        if (this.type == DataTableEx.DataType.Vector2)
          val = this._val.vec2;
        else
          val = Vector2.zero;
      }

      public void Get(out Vector3 val)
      {
        if (this.type == DataTableEx.DataType.Vector3)
          val = this._val.vec3;
        else
          val = Vector3.zero;
      }

      public void Get(out Vector4 val)
      {
        if (this.type == DataTableEx.DataType.Vector4)
          val = this._val.vec4;
        else
          val = Vector4.zero;
      }

      public void Get(out Vector4i val)
      {
        if (this.type == DataTableEx.DataType.Vector4i)
          val = this._val.vec4i;
        else
          val = Vector4i.zero;
      }

      /// <summary>
      /// The fallback is identity, not all zeros, so a missing rotation reads as no rotation.
      /// </summary>
      public void Get(out Quaternion val)
      {
        if (this.type == DataTableEx.DataType.Quaternion)
          val = this._val.quat;
        else
          val = Quaternion.identity;
      }

      /// <summary>
      /// Only a Color4f entry yields its colour; a Color32 entry is not converted and gives
      /// all-zero components.
      /// </summary>
      public void Get(out Color val)
      {
        if (this.type == DataTableEx.DataType.Color4f)
          val = this._val.color4f;
        else
          val = new Color();
      }

      public void Get(out Color32 val)
      {
        if (this.type == DataTableEx.DataType.Color32)
          val = this._val.color32;
        else
          val = new Color32();
      }

      /// <summary>
      /// Explicit layout puts every field at offset 0, so the struct is as large as its largest
      /// member and writing one field overwrites the bytes of the others. Value's type tag is the
      /// only record of which field is current.
      /// </summary>
      [StructLayout(LayoutKind.Explicit)]
      internal struct __Value
      {
        [FieldOffset(0)]
        internal bool bVal;
        [FieldOffset(0)]
        internal int iVal;
        [FieldOffset(0)]
        internal long iVal64;
        [FieldOffset(0)]
        internal double dVal;
        [FieldOffset(0)]
        internal Vector2 vec2;
        [FieldOffset(0)]
        internal Vector3 vec3;
        [FieldOffset(0)]
        internal Vector4 vec4;
        [FieldOffset(0)]
        internal Quaternion quat;
        [FieldOffset(0)]
        internal Color color4f;
        [FieldOffset(0)]
        internal Color32 color32;
        [FieldOffset(0)]
        internal Vector4i vec4i;
      }
    }

    /// <summary>
    /// Its static constructor runs once, the first time DoInit is called from a Reader&lt;T&gt;
    /// static constructor, and registers the built-in conversions. Small integer types read through
    /// ToInteger and a narrowing cast, so an Integer of 300 read as byte gives 44; uint and ulong
    /// come from signed reads, so a stored -1 reads as uint 4294967295.
    /// </summary>
    internal static class ReaderInit
    {
      static ReaderInit()
      {
        // Touching Reader<X>._invoke first runs Reader<X>'s static constructor, which resets
        // _invoke to null, so the assignment made here is the value that remains.
        DataTableEx.Reader<bool>._invoke = (Func<DataTableEx.Value, bool>) (s => s.ToBoolean());
        DataTableEx.Reader<char>._invoke = (Func<DataTableEx.Value, char>) (s => (char) s.ToInteger());
        DataTableEx.Reader<byte>._invoke = (Func<DataTableEx.Value, byte>) (s => (byte) s.ToInteger());
        DataTableEx.Reader<sbyte>._invoke = (Func<DataTableEx.Value, sbyte>) (s => (sbyte) s.ToInteger());
        DataTableEx.Reader<short>._invoke = (Func<DataTableEx.Value, short>) (s => (short) s.ToInteger());
        DataTableEx.Reader<ushort>._invoke = (Func<DataTableEx.Value, ushort>) (s => (ushort) s.ToInteger());
        DataTableEx.Reader<int>._invoke = (Func<DataTableEx.Value, int>) (s => s.ToInteger());
        DataTableEx.Reader<long>._invoke = (Func<DataTableEx.Value, long>) (s => s.ToInt64());
        DataTableEx.Reader<ulong>._invoke = (Func<DataTableEx.Value, ulong>) (s => (ulong) s.ToInt64());
        DataTableEx.Reader<uint>._invoke = (Func<DataTableEx.Value, uint>) (s => (uint) s.ToInteger());
        DataTableEx.Reader<string>._invoke = (Func<DataTableEx.Value, string>) (s => s.ToString());
        DataTableEx.Reader<float>._invoke = (Func<DataTableEx.Value, float>) (s => (float) s.ToNumber());
        DataTableEx.Reader<double>._invoke = (Func<DataTableEx.Value, double>) (s => s.ToNumber());
        DataTableEx.Reader<DataTableEx>._invoke = (Func<DataTableEx.Value, DataTableEx>) (s => s.ToTable());
        // object is registered explicitly, so Get<object> returns only UserData entries and gives
        // null for a string or number.
        DataTableEx.Reader<object>._invoke = (Func<DataTableEx.Value, object>) (s => s.ToUserData());
        // Struct readers return the union field only on an exact tag match; there is no conversion
        // between vector sizes, so a Vector3 entry read as Vector2 gives zero.
        DataTableEx.Reader<Vector2>._invoke = (Func<DataTableEx.Value, Vector2>) (s =>
        {
          if (s.valueType != DataTableEx.DataType.Vector2)
            return Vector2.zero;
          else
            return s._val.vec2;
        });
        DataTableEx.Reader<Vector3>._invoke = (Func<DataTableEx.Value, Vector3>) (s =>
        {
          if (s.valueType != DataTableEx.DataType.Vector3)
            return Vector3.zero;
          else
            return s._val.vec3;
        });
        DataTableEx.Reader<Vector4>._invoke = (Func<DataTableEx.Value, Vector4>) (s =>
        {
          if (s.valueType != DataTableEx.DataType.Vector4)
            return Vector4.zero;
          else
            return s._val.vec4;
        });
        DataTableEx.Reader<Vector4i>._invoke = (Func<DataTableEx.Value, Vector4i>) (s =>
        {
          if (s.valueType != DataTableEx.DataType.Vector4i)
            return Vector4i.zero;
          else
            return s._val.vec4i;
        });
        DataTableEx.Reader<Quaternion>._invoke = (Func<DataTableEx.Value, Quaternion>) (s =>
        {
          if (s.valueType != DataTableEx.DataType.Quaternion)
            return Quaternion.identity;
          else
            return s._val.quat;
        });
        DataTableEx.Reader<Color>._invoke = (Func<DataTableEx.Value, Color>) (s =>
        {
          if (s.valueType == DataTableEx.DataType.Color4f)
            return s._val.color4f;
          else
            return new Color();
        });
        DataTableEx.Reader<Color32>._invoke = (Func<DataTableEx.Value, Color32>) (s =>
        {
          if (s.valueType == DataTableEx.DataType.Color32)
            return s._val.color32;
          else
            return new Color32();
        });
      }

      /// <summary>
      /// Has no body; calling it only forces the static constructor above to run, once.
      /// </summary>
      public static void DoInit()
      {
      }
    }

    /// <summary>
    /// Writer counterpart: narrow integer types widen to int, uint and ulong are reinterpreted as
    /// signed, floats widen to double. Example: uint 4000000000 is stored as Integer -294967296;
    /// Get&lt;uint&gt; casts it back to 4000000000, while GetNumber on the same entry gives
    /// -294967296.0.
    /// </summary>
    internal static class WriterInit
    {
      static WriterInit()
      {
        DataTableEx.Writer<bool>._invoke = (Action<DataTableEx.Value, bool>) ((s, v) => s.Set(v));
        DataTableEx.Writer<char>._invoke = (Action<DataTableEx.Value, char>) ((s, v) => s.Set((int) v));
        DataTableEx.Writer<byte>._invoke = (Action<DataTableEx.Value, byte>) ((s, v) => s.Set((int) v));
        DataTableEx.Writer<sbyte>._invoke = (Action<DataTableEx.Value, sbyte>) ((s, v) => s.Set((int) v));
        DataTableEx.Writer<short>._invoke = (Action<DataTableEx.Value, short>) ((s, v) => s.Set((int) v));
        DataTableEx.Writer<ushort>._invoke = (Action<DataTableEx.Value, ushort>) ((s, v) => s.Set((int) v));
        DataTableEx.Writer<int>._invoke = (Action<DataTableEx.Value, int>) ((s, v) => s.Set(v));
        DataTableEx.Writer<uint>._invoke = (Action<DataTableEx.Value, uint>) ((s, v) => s.Set((int) v));
        DataTableEx.Writer<long>._invoke = (Action<DataTableEx.Value, long>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<ulong>._invoke = (Action<DataTableEx.Value, ulong>) ((s, v) => s.Set((long) v));
        DataTableEx.Writer<string>._invoke = (Action<DataTableEx.Value, string>) ((s, v) => s.Set(v));
        DataTableEx.Writer<float>._invoke = (Action<DataTableEx.Value, float>) ((s, v) => s.Set((double) v));
        DataTableEx.Writer<double>._invoke = (Action<DataTableEx.Value, double>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<DataTableEx>._invoke = (Action<DataTableEx.Value, DataTableEx>) ((s, v) => s.Set(v));
        // Chosen by the static type T, so Set<object>(name, "text") produces a UserData entry
        // rather than a String one.
        DataTableEx.Writer<object>._invoke = (Action<DataTableEx.Value, object>) ((s, v) => s.SetUserData(v));
        DataTableEx.Writer<Vector2>._invoke = (Action<DataTableEx.Value, Vector2>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<Vector3>._invoke = (Action<DataTableEx.Value, Vector3>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<Vector4>._invoke = (Action<DataTableEx.Value, Vector4>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<Vector4i>._invoke = (Action<DataTableEx.Value, Vector4i>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<Quaternion>._invoke = (Action<DataTableEx.Value, Quaternion>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<Color>._invoke = (Action<DataTableEx.Value, Color>) ((s, v) => s.Set(ref v));
        DataTableEx.Writer<Color32>._invoke = (Action<DataTableEx.Value, Color32>) ((s, v) => s.Set(v));
      }

      public static void DoInit()
      {
      }
    }

    /// <summary>
    /// Per-type conversion cache; each closed type has its own static fields. invoke prefers a
    /// registered delegate and otherwise uses _default, which casts whatever ToUserData returns, so
    /// unregistered types round-trip only through the user-data slot, and for a reference type T
    /// any other kind reads as null.
    /// </summary>
    public class Reader<T>
    {
      internal static Func<DataTableEx.Value, T> _invoke;
      internal static Func<DataTableEx.Value, T> _default;

      public static Func<DataTableEx.Value, T> invoke
      {
        get
        {
          if (DataTableEx.Reader<T>._invoke == null)
            return DataTableEx.Reader<T>._default;
          else
            return DataTableEx.Reader<T>._invoke;
        }
      }

      /// <summary>
      /// _invoke is cleared and _default set before DoInit, so when ReaderInit registers this T,
      /// its assignment lands after the reset.
      /// </summary>
      static Reader()
      {
        DataTableEx.Reader<T>._invoke = (Func<DataTableEx.Value, T>) null;
        DataTableEx.Reader<T>._default = (Func<DataTableEx.Value, T>) (val => (T) val.ToUserData());
        DataTableEx.ReaderInit.DoInit();
      }
    }

    /// <summary>
    /// The default boxes the value into the user-data slot, so unregistered types such as enums or
    /// custom structs are stored as UserData, structs as a boxed copy, and are read back through
    /// Get of the same type.
    /// </summary>
    public class Writer<T>
    {
      internal static Action<DataTableEx.Value, T> _invoke;
      internal static Action<DataTableEx.Value, T> _default;

      public static Action<DataTableEx.Value, T> invoke
      {
        get
        {
          if (DataTableEx.Writer<T>._invoke == null)
            return DataTableEx.Writer<T>._default;
          else
            return DataTableEx.Writer<T>._invoke;
        }
      }

      /// <summary>
      /// As in Reader&lt;T&gt;, the reset precedes DoInit so WriterInit's registrations land after
      /// it.
      /// </summary>
      static Writer()
      {
        DataTableEx.Writer<T>._invoke = (Action<DataTableEx.Value, T>) null;
        DataTableEx.Writer<T>._default = (Action<DataTableEx.Value, T>) ((val, value) => val.SetUserData((object) value));
        DataTableEx.WriterInit.DoInit();
      }
    }
  }
}
