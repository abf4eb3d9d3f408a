// Part of the engine stand-in: the plain text form of prefabs ("<name>.prefab" under Resources)
// and ScriptableObject assets ("<name>.asset"), and the cloning that
// Instantiate does. The real engine stores these in its own serialized form; this text form holds only
// the objects, components and values that the code looks up.
//
// Format: one entry a line, nesting by indentation; blank lines and lines starting with '#' are skipped.
//   GameObject <name>            an object; indented under another GameObject it is its child
//     active: false              GameObject values: active, layer, tag, static,
//     position: 0 10 0           localPosition (position), local euler angles (rotation), localScale (scale)
//     Component <TypeName>       a component (full or short type name, searched over loaded assemblies);
//       <member>: <value>        a field (any visibility) or settable property; "a.b: v" sets inside a member
//     enabled: false             (on a Component: Behaviour.enabled)
//   ScriptableObject <TypeName>  (.asset files) followed by "<member>: <value>" lines
// Values: text as written (or "quoted" with \n \t \" \\ escapes); numbers; true/false; enum names
// ("A, B" or "A | B" for flags); vectors, colors, rects as numbers separated by spaces or commas (a
// constructor with that many numbers is used; 3 numbers for a Quaternion are euler angles; colors may be
// #RRGGBB or #RRGGBBAA); null; @path = an object of the same file by path from its root ("@" is the root;
// for a Component-typed member, that object's component); res:Path = Resources.Load(Path);
// [a; b; c] = an array or List of such values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    static class Prefabs
    {
        sealed class Node
        {
            public int indent;
            public GameObject go;
            public Object target;       // component or ScriptableObject
            public GameObject root;
            public bool skip;           // an unknown component: its values are skipped
        }

        // the template GameObject a prefab file holds (not part of the scene; Instantiate clones it)
        internal static GameObject LoadPrefab(string file)
        {
            List<GameObject> roots = Build(file, out _);
            if (roots.Count == 0) { Debug.LogError("Prefab file holds no GameObject: " + file); return null; }
            return roots[0];
        }

        internal static ScriptableObject LoadScriptableObject(string file)
        {
            Build(file, out ScriptableObject so);
            if (so != null)
            {
                Messages.Call(so, "Awake");
                Messages.Call(so, "OnEnable");
            }
            return so;
        }

        static List<GameObject> Build(string file, out ScriptableObject so)
        {
            so = null;
            var roots = new List<GameObject>();
            var stack = new List<Node>();
            var assignments = new List<(Node node, string key, string value, int line)>();
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int n = 0; n < lines.Length; n++)
            {
                string raw = lines[n];
                string text = raw.Trim();
                if (text.Length == 0 || text.StartsWith("#")) continue;
                int indent = raw.Length - raw.TrimStart().Length;
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                Node top = stack.Count > 0 ? stack[stack.Count - 1] : null;

                if (text.StartsWith("GameObject ") || text == "GameObject")
                {
                    if (top != null && (top.target != null || top.skip)) { Warn(file, n, "a GameObject cannot stand under a component"); continue; }
                    var go = new GameObject(text.Length > 11 ? text.Substring(11).Trim() : "GameObject");
                    go.m_isAsset = true;
                    if (top != null) go.m_transform.SetParent(top.go.m_transform, false);
                    else roots.Add(go);
                    stack.Add(new Node { indent = indent, go = go, root = top?.root ?? go });
                }
                else if (text.StartsWith("Component "))
                {
                    if (top == null || top.target != null || top.skip) { Warn(file, n, "a Component must stand under a GameObject"); continue; }
                    string typeName = text.Substring(10).Trim();
                    Type t = TypeResolver.Find(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) { Warn(file, n, "unknown component type " + typeName); stack.Add(new Node { indent = indent, skip = true, root = top.root, go = top.go }); continue; }
                    Component c = typeof(Transform).IsAssignableFrom(t) ? (t == typeof(RectTransform) ? top.go.AddComponent(t) : top.go.m_transform) : top.go.AddComponent(t);
                    stack.Add(new Node { indent = indent, go = top.go, target = c, root = top.root });
                }
                else if (text.StartsWith("ScriptableObject "))
                {
                    string typeName = text.Substring(17).Trim();
                    Type t = TypeResolver.Find(typeName);
                    if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) { Warn(file, n, "unknown ScriptableObject type " + typeName); continue; }
                    so = (ScriptableObject)Activator.CreateInstance(t, true);
                    stack.Add(new Node { indent = indent, target = so });
                }
                else
                {
                    int colon = text.IndexOf(':');
                    if (colon <= 0 || top == null) { Warn(file, n, "cannot read line"); continue; }
                    assignments.Add((top, text.Substring(0, colon).Trim(), text.Substring(colon + 1).Trim(), n));
                }
            }
            foreach (var a in assignments)
            {
                try
                {
                    if (a.node.skip) continue;
                    if (a.node.target == null) SetGameObjectValue(a.node.go, a.key, a.value);
                    else if (a.node.target is Behaviour b && a.key == "enabled") b.m_enabled = ParseBool(a.value);
                    else SetMember(a.node.target, a.key, a.value, a.node.root);
                }
                catch (Exception e)
                {
                    Warn(file, a.line, e.Message);
                }
            }
            return roots;
        }

        static void Warn(string file, int line, string message)
        {
            Debug.LogWarning(Path.GetFileName(file) + ":" + (line + 1) + ": " + message);
        }

        static bool ParseBool(string s) { return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase); }

        static void SetGameObjectValue(GameObject go, string key, string value)
        {
            switch (key)
            {
                case "active": go.m_activeSelf = ParseBool(value); break;
                case "layer": go.layer = int.TryParse(value, out int l) ? l : LayerMask.NameToLayer(value); break;
                case "tag": go.tag = value; break;
                case "static": go.isStatic = ParseBool(value); break;
                case "position": case "localPosition": go.m_transform.localPosition = (Vector3)Convert(value, typeof(Vector3), null); break;
                case "rotation": case "localRotation": case "localEulerAngles": go.m_transform.localRotation = (Quaternion)Convert(value, typeof(Quaternion), null); break;
                case "scale": case "localScale": go.m_transform.localScale = (Vector3)Convert(value, typeof(Vector3), null); break;
                default: throw new FormatException("unknown GameObject value " + key);
            }
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }
        static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        // sets "a" or "a.b.c" on target; returns the (possibly boxed struct) target
        static object SetMember(object target, string path, string value, GameObject root)
        {
            int dot = path.IndexOf('.');
            string name = dot < 0 ? path : path.Substring(0, dot);
            FieldInfo f = FindField(target.GetType(), name);
            PropertyInfo p = f == null ? FindProperty(target.GetType(), name) : null;
            if (f == null && p == null) throw new MissingMemberException(target.GetType().Name + " has no member " + name);
            Type type = f != null ? f.FieldType : p.PropertyType;
            object v;
            if (dot < 0) v = Convert(value, type, root);
            else
            {
                object inner = f != null ? f.GetValue(target) : p.GetValue(target);
                if (inner == null) inner = Activator.CreateInstance(type, true);
                v = SetMember(inner, path.Substring(dot + 1), value, root);
            }
            if (f != null) f.SetValue(target, v);
            else if (p.CanWrite) p.SetValue(target, v);
            else if (dot < 0 || type.IsValueType) throw new MissingMemberException(target.GetType().Name + "." + name + " cannot be set");
            return target;
        }

        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length - 1) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static bool IsNumeric(Type t)
        {
            return t == typeof(float) || t == typeof(int) || t == typeof(double) || t == typeof(byte) || t == typeof(short) || t == typeof(long) || t == typeof(uint);
        }

        // converts the text of a value to the member's type
        internal static object Convert(string value, Type type, GameObject root)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return value == "null" ? null : Unquote(value);
            if (value == "null" && !type.IsValueType) return null;
            if (value.StartsWith("res:") && typeof(Object).IsAssignableFrom(type)) return Resources.Load(value.Substring(4).Trim(), type);
            if (value.StartsWith("@") && typeof(Object).IsAssignableFrom(type))
            {
                string path = value.Substring(1).Trim();
                Transform t = path.Length == 0 || path == "." ? root.transform : root.transform.Find(path);
                if (t == null) throw new FormatException("no object at " + value);
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                return t.gameObject.GetComponent(type) ?? throw new FormatException("no " + type.Name + " at " + value);
            }
            if (type == typeof(bool)) return ParseBool(value);
            if (type.IsEnum) return Enum.Parse(type, value.Replace('|', ','), true);
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(value, type, inv);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string inner = value.Trim();
                if (inner.StartsWith("[") && inner.EndsWith("]")) inner = inner.Substring(1, inner.Length - 2);
                string[] parts = inner.Trim().Length == 0 ? new string[0] : inner.Split(';').Select(s => s.Trim()).ToArray();
                Array arr = Array.CreateInstance(elem, parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i], elem, root), i);
                if (type.IsArray) return arr;
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in arr) list.Add(o);
                return list;
            }
            if ((type == typeof(Color) || type == typeof(Color32)) && value.StartsWith("#"))
            {
                string h = value.Substring(1);
                byte B(int i) => byte.Parse(h.Substring(i, 2), NumberStyles.HexNumber);
                var c32 = new Color32(B(0), B(2), B(4), h.Length >= 8 ? B(6) : (byte)255);
                return type == typeof(Color32) ? (object)c32 : (Color)c32;
            }
            string[] nums = value.Split(new[] { ' ', ',', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
            if (type == typeof(Quaternion) && nums.Length == 3)
                return Quaternion.Euler(float.Parse(nums[0], inv), float.Parse(nums[1], inv), float.Parse(nums[2], inv));
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                if (ps.Length != nums.Length || ps.Length == 0 || !ps.All(p => IsNumeric(p.ParameterType))) continue;
                return ctor.Invoke(ps.Select((p, i) => System.Convert.ChangeType(double.Parse(nums[i], inv), p.ParameterType, inv)).ToArray());
            }
            MethodInfo parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null) return parse.Invoke(null, new object[] { Unquote(value) });
            throw new FormatException("cannot read '" + value + "' as " + type.Name);
        }
    }

    // Instantiate: clones a GameObject hierarchy with its components' serialized fields
    static class Cloning
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            Transform t = root.m_transform;
            if (original.m_transform.m_parent != null)
            {
                t.localPosition = original.m_transform.position;
                t.localRotation = original.m_transform.rotation;
            }
            if (parent != null) t.SetParent(parent, worldSpace);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            BringToScene(root, parent);
            return root;
        }

        static GameObject CloneTree(GameObject o, Dictionary<Object, Object> map)
        {
            var go = new GameObject(o.name);
            go.m_isAsset = true;
            if (o.m_transform is RectTransform) Transform.ReplaceWithRect(go);
            map[o] = go;
            map[o.m_transform] = go.m_transform;
            go.m_activeSelf = o.m_activeSelf;
            go.layer = o.layer;
            go.tag = o.tag;
            go.isStatic = o.isStatic;
            go.hideFlags = o.hideFlags;
            Transform src = o.m_transform, dst = go.m_transform;
            dst.localPosition = src.localPosition;
            dst.localRotation = src.localRotation;
            dst.localScale = src.localScale;
            if (src is RectTransform) CopyDeclared(typeof(RectTransform), src, dst, map, 0, true);
            foreach (Component c in o.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component clone = Component.Create(c.GetType(), go);
                go.m_components.Add(clone);
                clone.hideFlags = c.hideFlags;
                if (c is Behaviour b) ((Behaviour)clone).m_enabled = b.m_enabled;
                map[c] = clone;
            }
            foreach (Transform child in src.m_children)
            {
                GameObject cc = CloneTree(child.m_gameObject, map);
                cc.m_transform.m_parent = dst;
                dst.m_children.Add(cc.m_transform);
            }
            return go;
        }

        // a finished (template-built) hierarchy joins the scene: Awake/OnEnable when active
        internal static void BringToScene(GameObject root, Transform parent)
        {
            Scene scene = parent != null ? parent.m_gameObject.m_scene : SceneManager.GetActiveScene();
            foreach (GameObject go in root.SelfAndDescendants(true).ToArray())
            {
                go.m_isAsset = false;
                go.m_scene = scene;
            }
            if (root.activeInHierarchy) Messages.HierarchyActiveChanged(root, true);
        }

        static bool IsStop(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform)
                || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object) || t == null;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); !IsStop(t); t = t.BaseType)
                CopyDeclared(t, src, dst, map, depth, t.Assembly == typeof(Object).Assembly);
        }

        // engine classes: every field is their serialized state; script classes: the engine's rules
        // (public or [SerializeField], not [NonSerialized], not readonly)
        static void CopyDeclared(Type t, object src, object dst, Dictionary<Object, Object> map, int depth, bool engineType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                if (CopyValue(f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
            }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = v;
            // In this stub a null field stays null in the clone. Unity's serializer has no null
            // for a plain [Serializable] class field, so Unity's copy holds a new default
            // instance.
            if (v == null) return true;
            if (v is Object o) { copy = map.TryGetValue(o, out Object m) ? m : o; return true; }
            Type t = v.GetType();
            // Any struct is copied here as one boxed value, and its fields are not passed through
            // map. So an object reference inside it still points into the original hierarchy, and
            // a list inside it is shared with the original. Unity's copy of a [Serializable]
            // struct remaps such references and copies the list. A script struct without
            // [Serializable] is still copied here, while Unity leaves it out.
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return true;
            if (v is Delegate || depth > 7) return false;
            // Arrays and lists nested in arrays or lists are copied element by element at any
            // depth here. Unity does not serialize an array or list whose elements are themselves
            // arrays or lists.
            if (v is Array arr)
            {
                Array a = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    a.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, out object e) ? e : arr.GetValue(i), i);
                copy = a;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1, out object e) ? e : item);
                copy = list;
                return true;
            }
            bool engineType = t.Assembly == typeof(Object).Assembly;
            if (!engineType && (t.Attributes & TypeAttributes.Serializable) == 0) return false;
            if (!engineType && t.IsGenericType) return false;   // dictionaries, sets...: not serialized
            if (engineType && (v is IEnumerable)) return false;
            // The copy takes the value's runtime type, so a derived instance held in a base-typed
            // field stays derived. Unity serializes such a field by its declared type and drops
            // the derived data.
            object inst = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                CopyDeclared(bt, v, inst, map, depth + 1, bt.Assembly == typeof(Object).Assembly);
            copy = inst;
            return true;
        }

        // Instantiate of an asset that is not a GameObject or component: a copy with its own collections
        internal static Object CloneAsset(Object original)
        {
            if (original is TextAsset ta) return new TextAsset(ta.bytes) { name = ta.name + "(Clone)" };
            if (original is ScriptableObject so)
            {
                var clone = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, clone, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
                clone.name = so.name + "(Clone)";
                Messages.Call(clone, "Awake");
                Messages.Call(clone, "OnEnable");
                return clone;
            }
            Object copy = original.ShallowClone();
            copy.name = original.name + "(Clone)";
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object v = f.GetValue(copy);
                    if (v is Array a) f.SetValue(copy, a.Clone());
                    else if (v is ICollection && v.GetType().IsGenericType)
                    {
                        try { f.SetValue(copy, Activator.CreateInstance(v.GetType(), v)); }
                        catch (MissingMethodException) { }
                    }
                }
            return copy;
        }
    }
}
