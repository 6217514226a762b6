// Stand-in for UnityEngine.Resources and TextAsset, and the loader of prefab outlines (the stand-in's prefab format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = new byte[0];
        public TextAsset() { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text
        {
            get
            {
                int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom);
            }
        }
        public override string ToString() { return text; }
    }

    // Reads <app dir>/Resources/<path>.prefab (an outline template), .txt/.xml/.json/.bytes, .png/.jpg.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExts = { ".txt", ".xml", ".json", ".bytes" }, imageExts = { ".png", ".jpg", ".jpeg" };

        internal static string Root { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }
        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            var b = Path.Combine(Root, path);
            if ((type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)) && File.Exists(b + ".prefab"))
            {
                var go = Cached(b + ".prefab", () =>
                {
                    var tops = Outline.Load(b + ".prefab");
                    return tops.Count > 0 ? tops[0] : null;
                }) as GameObject;
                return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : (Object)go;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (var ext in textExts)
                    if (File.Exists(b + ext))
                        return Cached(b + ext, () => new TextAsset(File.ReadAllBytes(b + ext)) { name = Path.GetFileName(path) });
            bool sprite = type == typeof(Sprite);
            if (sprite || type.IsAssignableFrom(typeof(Texture2D)))
                foreach (var ext in imageExts)
                    if (File.Exists(b + ext))
                        return Cached(b + ext + (sprite ? "|sprite" : ""), () =>
                        {
                            var tex = new Texture2D(2, 2);
                            tex.LoadImage(File.ReadAllBytes(b + ext));
                            tex.name = Path.GetFileName(path);
                            if (!sprite) return tex;
                            var sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                            sp.name = tex.name;
                            return sp;
                        });
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (!cache.TryGetValue(key, out o) || o == null) cache[key] = o = make();
            return o;
        }
    }

    // A persistent listener from an outline's "-> Type.Method[(arg)]": finds its target when invoked.
    internal sealed class OutlineCall
    {
        internal GameObject owner;
        internal string typeName, method;
        internal object arg;
        internal bool hasArg;

        internal OutlineCall Remap(Dictionary<object, object> map)
        {
            var c = (OutlineCall)MemberwiseClone();
            object m;
            if (map.TryGetValue(owner, out m)) c.owner = (GameObject)m;
            if (arg is Object && map.TryGetValue(arg, out m)) c.arg = m;
            return c;
        }

        internal void Invoke(object value)
        {
            var type = Outline.FindType(typeName);
            Component target = null;
            // The target is looked up by type name on the owner and then up its parents on every
            // call, and the method is picked by name among its overloads. A Unity persistent call
            // keeps one fixed target object and method instead.
            for (var t = owner.transform; t != null && target == null; t = t.parent)
                target = type != null ? t.gameObject.GetComponent(type) : t.gameObject.GetComponent(typeName);
            if (target == null)
            {
                Debug.LogError("Persistent call " + typeName + "." + method + " on '" + owner.name + "': no " + typeName + " on it or above it.");
                return;
            }
            bool one = hasArg || value != null;
            MethodInfo m = null;
            for (var t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = mi.GetParameters().Length;
                    if (mi.Name != method || n > 1 || hasArg && n == 0) continue;
                    if (m == null || (n == 1) == one && (m.GetParameters().Length == 1) != one) m = mi;
                }
            if (m == null) { Debug.LogError("Persistent call: " + target.GetType().Name + " has no method " + method + "."); return; }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                var pt = m.GetParameters()[0].ParameterType;
                object a = hasArg ? arg : value;
                if (a is GameObject && typeof(Component).IsAssignableFrom(pt)) a = ((GameObject)a).GetComponent(pt);
                else if (a is string && pt != typeof(string)) Outline.Convert((string)a, pt, null, null, out a);
                else if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                args = new[] { a };
            }
            Engine.Invoke(target, m, args);
        }
    }

    internal static class Outline
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static Dictionary<string, Type> types;
        static int asmCount;
        static bool dllsLoaded;

        // Builds the objects of an outline file as templates (no messages, not in the scene); returns the top ones.
        internal static List<GameObject> Load(string file)
        {
            var tops = new List<GameObject>();
            var all = new List<GameObject>();
            var stack = new List<GameObject>();
            var later = new List<Action>();
            var wires = new List<Action>();
            var lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd(), s = raw.TrimStart(' '), where = file + ":" + (i + 1);
                if (s.Length == 0 || s[0] == '#') continue;
                int level = (raw.Length - s.Length) / 2;
                if (level > stack.Count) { Debug.LogError(where + ": indented too deep"); level = stack.Count; }
                bool inactive = s[0] == '~';
                if (inactive) s = s.Substring(1);
                string name = s, rest = "", wire = null;
                int colon = s.IndexOf(':');
                if (colon >= 0) { name = s.Substring(0, colon).Trim(); rest = s.Substring(colon + 1).Trim(); }
                int arrow = IndexTop(rest, "->");
                if (arrow >= 0) { wire = rest.Substring(arrow + 2).Trim(); rest = rest.Substring(0, arrow).Trim(); }

                var go = new GameObject(name, true) { m_Active = !inactive };
                var parent = level > 0 ? stack[level - 1] : null;
                if (parent != null)
                {
                    go.transform.m_Parent = parent.transform;
                    parent.transform.children.Add(go.transform);
                    if (parent.transform is RectTransform) Transform.MakeRect(go);
                }
                else tops.Add(go);
                stack.RemoveRange(level, stack.Count - level);
                stack.Add(go);
                all.Add(go);
                var top = stack[0];

                foreach (var part in SplitTop(rest, ','))
                {
                    string p = part.Trim(), tn = p, args = null;
                    if (p.Length == 0) continue;
                    int open = p.IndexOf('(');
                    if (open >= 0)
                    {
                        int close = p.LastIndexOf(')');
                        tn = p.Substring(0, open).Trim();
                        args = p.Substring(open + 1, (close > open ? close : p.Length) - open - 1);
                    }
                    object target = go;
                    if (tn != "GameObject")
                    {
                        var type = FindType(tn);
                        if (type == null) { Debug.LogError(where + ": no component class " + tn); continue; }
                        target = go.components.FirstOrDefault(c => c.GetType() == type) ?? go.AddRaw(type);
                    }
                    if (args == null) continue;
                    foreach (var kv in SplitTop(args, ';'))
                    {
                        int eq = kv.IndexOf('=');
                        if (eq < 0) { if (kv.Trim().Length > 0) Debug.LogError(where + ": expected name=value in " + kv); continue; }
                        string k = kv.Substring(0, eq).Trim(), v = kv.Substring(eq + 1).Trim();
                        later.Add(() => Set(target, k, v, top, tops, where));
                    }
                }
                if (wire != null)
                    foreach (var w in SplitTop(wire, ','))
                    {
                        string spec = w.Trim();
                        wires.Add(() => Wire(go, spec, top, tops, where));
                    }
            }
            foreach (var a in later) a();
            foreach (var a in wires) a();
            foreach (var go in all) Bind(go, tops);
            return tops;
        }

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        static int IndexTop(string s, string token)
        {
            int depth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (depth == 0 && string.CompareOrdinal(s, i, token, 0, token.Length) == 0) return i;
            }
            return -1;
        }

        // A component class by name (or full name) in any loaded assembly; loads the app's dlls once if needed.
        internal static Type FindType(string name)
        {
            var t = Lookup(name);
            if (t == null && !dllsLoaded)
            {
                dllsLoaded = true;
                foreach (var f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    try { Assembly.LoadFrom(f); } catch (Exception) { }
                t = Lookup(name);
            }
            return t;
        }
        static Type Lookup(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (types == null || asms.Length != asmCount)
            {
                asmCount = asms.Length;
                types = new Dictionary<string, Type>();
                foreach (var a in asms)
                {
                    if (a != engine && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")) continue;
                    Type[] ts;
                    try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
                    foreach (var t in ts)
                    {
                        if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
                        if (!types.ContainsKey(t.Name)) types[t.Name] = t;
                        types[t.FullName] = t;
                    }
                }
            }
            Type r;
            types.TryGetValue(name, out r);
            return r;
        }

        // "a/b" below the line's top object, or below (or at) another top object of the outline.
        static GameObject Resolve(string path, GameObject top, List<GameObject> tops)
        {
            if (path == "" || path == ".") return top;
            var t = top.transform.Find(path);
            if (t != null) return t.gameObject;
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var other in tops)
            {
                if (other.name != parts[0]) continue;
                if (parts.Length == 1) return other;
                t = other.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static MemberInfo Member(Type type, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var cmp in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                for (var t = type; t != null; t = t.BaseType)
                {
                    var f = t.GetFields(all).FirstOrDefault(x => string.Equals(x.Name, name, cmp));
                    if (f != null) return f;
                    var p = t.GetProperties(all).FirstOrDefault(x => string.Equals(x.Name, name, cmp) && x.GetIndexParameters().Length == 0);
                    if (p != null) return p;
                }
            return null;
        }

        static void Set(object target, string key, string value, GameObject top, List<GameObject> tops, string where)
        {
            // "a.b": field b of the [Serializable] class in field a, made as Unity's serializer makes it.
            int dot = key.IndexOf('.');
            if (dot > 0)
            {
                var outer = Member(target.GetType(), key.Substring(0, dot)) as FieldInfo;
                if (outer == null || !outer.FieldType.IsSerializable) { Debug.LogError(where + ": " + target.GetType().Name + " has no serializable " + key.Substring(0, dot)); return; }
                if (outer.GetValue(target) == null) outer.SetValue(target, Activator.CreateInstance(outer.FieldType));
                Set(outer.GetValue(target), key.Substring(dot + 1), value, top, tops, where);
                return;
            }
            var m = Member(target.GetType(), key);
            var f = m as FieldInfo;
            var p = m as PropertyInfo;
            if (m == null || p != null && !p.CanWrite) { Debug.LogError(where + ": " + target.GetType().Name + " has no settable " + key); return; }
            object v;
            if (!Convert(value, f != null ? f.FieldType : p.PropertyType, top, tops, out v)) { Debug.LogError(where + ": cannot read '" + value + "' for " + key); return; }
            try { if (f != null) f.SetValue(target, v); else p.SetValue(target, v, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static bool Convert(string s, Type t, GameObject top, List<GameObject> tops, out object v)
        {
            v = null;
            try
            {
                var inv = CultureInfo.InvariantCulture;
                Func<float[]> nums = () => s.Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray();
                if (t == typeof(string)) v = s.Replace("\\n", "\n");
                else if (t == typeof(bool)) v = s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
                else if (t.IsEnum) v = Enum.Parse(t, s, true);
                else if (t.IsPrimitive) v = System.Convert.ChangeType(s, t, inv);
                else if (t == typeof(Color)) { var n = nums(); v = new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1); }
                else if (t == typeof(Vector2)) { var n = nums(); v = new Vector2(n[0], n[1]); }
                else if (t == typeof(Vector3)) { var n = nums(); v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }
                else if (top == null) return false;
                else if (typeof(Object).IsAssignableFrom(t)) return (v = Ref(s, t, top, tops)) != null;
                else
                {
                    bool arr = t.IsArray, list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                    var et = arr ? t.GetElementType() : list ? t.GetGenericArguments()[0] : null;
                    if (et == null || !typeof(Object).IsAssignableFrom(et)) return false;
                    var items = s.Split('|').Select(x => Ref(x.Trim(), et, top, tops)).ToList();
                    if (items.Contains(null)) return false;
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    v = arr ? (object)a : Activator.CreateInstance(t, a);
                }
                return true;
            }
            catch (Exception) { return false; }
        }

        static Object Ref(string path, Type t, GameObject top, List<GameObject> tops)
        {
            var go = Resolve(path, top, tops);
            if (go == null || t.IsAssignableFrom(typeof(GameObject))) return go;
            return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }

        // Button.onClick, else the onValueChanged of a Toggle/InputField/Slider/ScrollRect on the object.
        static void Wire(GameObject go, string spec, GameObject top, List<GameObject> tops, string where)
        {
            string arg = null;
            int open = spec.IndexOf('(');
            if (open >= 0) { arg = spec.Substring(open + 1, Math.Max(open + 1, spec.LastIndexOf(')')) - open - 1).Trim(); spec = spec.Substring(0, open).Trim(); }
            int dot = spec.LastIndexOf('.');
            if (dot <= 0) { Debug.LogError(where + ": expected -> Type.Method"); return; }
            UnityEventBase ev = null;
            foreach (var member in new[] { "onClick", "onValueChanged" })
                foreach (var c in go.components)
                {
                    if (ev != null) break;
                    var m = Member(c.GetType(), member);
                    ev = (m is FieldInfo ? ((FieldInfo)m).GetValue(c) : m is PropertyInfo ? ((PropertyInfo)m).GetValue(c, null) : null) as UnityEventBase;
                }
            if (ev == null) { Debug.LogError(where + ": no onClick/onValueChanged event on " + go.name); return; }
            var call = new OutlineCall { owner = go, typeName = spec.Substring(0, dot), method = spec.Substring(dot + 1), hasArg = arg != null };
            if (arg != null) call.arg = (object)Resolve(arg, top, tops) ?? arg;
            ev.AddPersistentCall(call.Invoke);
        }

        // Null inspector fields of scripts take the same-named object of the outline (its own subtree first),
        // art fields a blank placeholder named after the field.
        static void Bind(GameObject go, List<GameObject> tops)
        {
            // In Unity an unassigned reference field stays null. Here a field stays null only when
            // no same-named object is found and Blank has no placeholder for its type.
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                for (var t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.GetValue(c) != null) continue;
                        var ft = f.FieldType;
                        object v = null;
                        if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                        {
                            var found = Named(go, f.Name);
                            foreach (var top in tops) if (found == null) found = Named(top, f.Name);
                            if (found != null) v = ft == typeof(GameObject) ? found : (object)found.GetComponent(ft);
                        }
                        if (v == null) v = Blank(ft, f.Name);
                        if (v != null) f.SetValue(c, v);
                    }
            }
        }

        static GameObject Named(GameObject go, string name)
        {
            if (go.name == name) return go;
            foreach (var t in go.transform.children)
            {
                var r = Named(t.gameObject, name);
                if (r != null) return r;
            }
            return null;
        }

        static Object Blank(Type t, string name)
        {
            if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (t == typeof(Sprite))
            {
                var s = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                s.name = name;
                return s;
            }
            if (t == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
            return null;
        }
    }
}
