// Stand-in for Unity's scene and prefab serialization: reads the plain layout files (one object a
// line, children indented, components with field values) and copies fields for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class Layout
    {
        static Dictionary<string, Type> s_Types;
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        internal static IEnumerable<Type> ScriptTypes()
        {
            string engine = typeof(Object).Assembly.GetName().Name;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name != engine && !a.GetReferencedAssemblies().Any(r => r.Name == engine)) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types) yield return t;
            }
        }
        static Type FindType(string name)
        {
            if (s_Types == null || !s_Types.ContainsKey(name))
            {
                s_Types = new Dictionary<string, Type>();
                foreach (Type t in ScriptTypes())
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !s_Types.ContainsKey(t.Name)) s_Types[t.Name] = t;
            }
            s_Types.TryGetValue(name, out Type type);
            return type;
        }

        class Node
        {
            public int Indent;
            public GameObject Go;
            public List<KeyValuePair<Component, List<string>>> Fields = new List<KeyValuePair<Component, List<string>>>();
        }

        // Splits on blanks outside quotes and brackets; '|' stands alone.
        static List<string> Tokens(string line, char sep = ' ')
        {
            List<string> list = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quote = false; int depth = 0;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quote)
                {
                    sb.Append(ch);
                    if (ch == '\\' && i + 1 < line.Length) sb.Append(line[++i]);
                    else if (ch == '"') quote = false;
                    continue;
                }
                if (ch == '"') quote = true;
                else if (ch == '[') depth++;
                else if (ch == ']') depth--;
                bool split = depth == 0 && (sep == ' ' ? char.IsWhiteSpace(ch) : ch == sep);
                if (split) { if (sb.Length > 0 || sep != ' ') list.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(ch);
            }
            if (sb.Length > 0 || (sep != ' ' && list.Count > 0)) list.Add(sb.ToString());
            return list;
        }
        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"') return s;
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length - 1) { char n = s[++i]; sb.Append(n == 'n' ? '\n' : n); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        internal static List<GameObject> Load(string file)
        {
            List<GameObject> roots = new List<GameObject>();
            List<Node> nodes = new List<Node>();
            Stack<Node> stack = new Stack<Node>();
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(file))
            {
                lineNo++;
                string line = raw.TrimEnd();
                string trimmed = line.TrimStart();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                Node node = new Node { Indent = line.Length - trimmed.Length };
                List<string> tokens = Tokens(trimmed);
                bool rect = tokens.Contains("RectTransform");
                node.Go = new GameObject(Unquote(tokens[0]), rect);
                while (stack.Count > 0 && stack.Peek().Indent >= node.Indent) stack.Pop();
                if (stack.Count == 0) roots.Add(node.Go);
                else
                {
                    node.Go.transform.m_Parent = stack.Peek().Go.transform;
                    stack.Peek().Go.transform.m_Children.Add(node.Go.transform);
                }
                stack.Push(node);
                nodes.Add(node);
                List<string> current = null;
                for (int i = 1; i < tokens.Count; i++)
                {
                    string tok = tokens[i];
                    if (tok == "|")
                    {
                        if (++i >= tokens.Count) break;
                        Component comp;
                        if (tokens[i] == "Transform" || tokens[i] == "RectTransform") comp = node.Go.transform;
                        else
                        {
                            Type type = FindType(tokens[i]);
                            if (type == null) { Debug.LogError(file + ":" + lineNo + ": unknown component " + tokens[i]); current = null; continue; }
                            comp = (Component)Activator.CreateInstance(type);
                            comp.m_GameObject = node.Go;
                            node.Go.m_Components.Add(comp);
                        }
                        current = new List<string>();
                        node.Fields.Add(new KeyValuePair<Component, List<string>>(comp, current));
                    }
                    else if (current != null) current.Add(tok);
                    else Attr(node.Go, tok, file, lineNo);
                }
            }
            foreach (Node node in nodes)
                foreach (KeyValuePair<Component, List<string>> p in node.Fields)
                    foreach (string f in p.Value)
                    {
                        int eq = f.IndexOf('=');
                        if (eq < 0) { Debug.LogError(file + ": bad field " + f); continue; }
                        SetMember(p.Key, f.Substring(0, eq), f.Substring(eq + 1), roots, file);
                    }
            return roots;
        }

        static void Attr(GameObject go, string tok, string file, int lineNo)
        {
            if (tok == "inactive") { go.m_ActiveSelf = false; return; }
            int eq = tok.IndexOf('=');
            string key = eq < 0 ? tok : tok.Substring(0, eq), val = eq < 0 ? "" : Unquote(tok.Substring(eq + 1));
            switch (key)
            {
                case "tag": go.tag = val; break;
                case "layer":
                    int layer = LayerMask.NameToLayer(val);
                    if (layer < 0 && !int.TryParse(val, out layer)) Debug.LogError(file + ":" + lineNo + ": unknown layer " + val);
                    go.layer = Math.Max(0, layer);
                    break;
                case "pos": go.transform.localPosition = (Vector3)Parse(val, typeof(Vector3), null, null); break;
                case "rot": go.transform.localEulerAngles = (Vector3)Parse(val, typeof(Vector3), null, null); break;
                case "scale": go.transform.localScale = (Vector3)Parse(val, typeof(Vector3), null, null); break;
                default: Debug.LogError(file + ":" + lineNo + ": unknown attribute " + tok); break;
            }
        }

        static void SetMember(Component c, string name, string raw, List<GameObject> roots, string file)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Inst);
                if (f != null) { f.SetValue(c, Parse(raw, f.FieldType, roots, file)); return; }
                PropertyInfo p = t.GetProperty(name, Inst);
                if (p != null && p.CanWrite) { p.SetValue(c, Parse(raw, p.PropertyType, roots, file)); return; }
            }
            Debug.LogError(file + ": no field " + name + " on " + c.GetType().Name);
        }

        static object Parse(string raw, Type type, List<GameObject> roots, string file)
        {
            if (raw == "null") return null;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string inner = raw.Trim();
                if (inner.StartsWith("[")) inner = inner.Substring(1, inner.Length - 2);
                List<string> parts = inner.Trim().Length == 0 ? new List<string>() : Tokens(inner, ';');
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (string part in parts) list.Add(Parse(part.Trim(), et, roots, file));
                if (!type.IsArray) return list;
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (raw.StartsWith("@"))
            {
                string path = Unquote(raw.Substring(1));
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                GameObject root = roots.FirstOrDefault(r => r.name == rootName);
                Transform tr = root == null ? null : slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                if (tr == null) { Debug.LogError(file + ": no object " + path); return null; }
                if (type == typeof(GameObject) || type == typeof(Object)) return tr.gameObject;
                Component comp = tr.gameObject.GetComponent(type);
                if (comp == null) Debug.LogError(file + ": no " + type.Name + " on " + path);
                return comp;
            }
            if (raw.StartsWith("res:"))
            {
                string path = Unquote(raw.Substring(4));
                if (type == typeof(Material)) return new Material((Texture)Resources.Load(path, typeof(Texture)));
                Object o = Resources.Load(path, type);
                if (o == null) Debug.LogError(file + ": no resource " + path);
                return o;
            }
            string s = Unquote(raw);
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type.IsPrimitive) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            float[] v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            float at(int i) { return i < v.Length ? v[i] : 0; }
            if (type == typeof(Vector2)) return new Vector2(at(0), at(1));
            if (type == typeof(Vector3)) return new Vector3(at(0), at(1), at(2));
            if (type == typeof(Color)) return new Color(at(0), at(1), at(2), v.Length > 3 ? v[3] : 1);
            if (type == typeof(Quaternion)) return Quaternion.Euler(at(0), at(1), at(2));
            throw new FormatException("cannot read " + type.Name + " from " + raw);
        }

        // Instantiate's field copy: engine components keep all their fields but the [NonSerialized]
        // ones; scripts keep public and [SerializeField] fields, as Unity serializes them.
        internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Inst)) CopyField(f, src, dst, map, t.Assembly == typeof(Object).Assembly);
        }
        static void CopyField(FieldInfo f, object src, object dst, Dictionary<Object, Object> map, bool engine)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return;
            if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return;
            object v = CopyValue(f.GetValue(src), map);
            if (v != Skip) f.SetValue(dst, v);
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            // A null field of a [Serializable] class type stays null in this copy, unlike Unity's
            // serializer, which fills such a field with a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type type = v.GetType();
            if (type.IsValueType || v is string) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map));
                return list;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) CopyField(f, v, copy, map, false);
                return copy;
            }
            return Skip;
        }
    }
}
