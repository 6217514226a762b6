// Stand-in for UnityEngine.Object: names, Instantiate, Destroy at frame end, and "a destroyed object equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_Name = "";

        public string name
        {
            get { var c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : m_Name; }
            set { var c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else m_Name = value ?? ""; }
        }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // False once destroyed; a component made with "new" (no GameObject) is never alive, as in Unity.
        internal virtual bool Alive { get { return !destroyed; } }

        // Unity: a real null and a dead object compare equal; two objects by reference.
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an && bn) return true;
            if (an) return !b.Alive;
            if (bn) return !a.Alive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.Alive; }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = Cloner.Clone(original, null, false);
            var t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
            if (t != null) { t.localPosition = position; t.localRotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? (Object)all.GetValue(0) : null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        // The array's element type is the asked type, so "as Main[]" works as in Unity. Active objects only.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.AllObjects(true))
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    internal sealed class RefEq : IEqualityComparer<object>
    {
        public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
        public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
    }

    // Instantiate: copies a hierarchy with its components; references inside it point to the copies.
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            var src = comp != null ? comp.gameObject : original as GameObject;
            // A non-GameObject original, such as a ScriptableObject, is copied member by member
            // here, so a list, array or class field of the clone points to the same instance as
            // the original's field. Unity clones such objects through its serializer, which gives
            // the clone its own collections and class instances.
            if (src == null) { var o = original.ShallowCopy(); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<object, object>(new RefEq());
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.m_Parent = parent;
                parent.children.Add(copy.transform);
                if (worldStays) copy.transform.position = src.transform.position;
            }
            Engine.MakeLive(copy);
            if (copy.Running) Engine.Activate(copy);
            return comp != null ? (Object)map[comp] : copy;
        }

        // Copies several trees at once (a scene's top objects), sharing one map; the copies stay assets.
        internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var all = new List<Component>();
            var copy = Build(src, map, all);
            foreach (var c in all) CopyFields(c, map[c], c.GetType(), map);
            return copy;
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map, List<Component> all)
        {
            var dst = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, m_Active = src.m_Active };
            map[src] = dst;
            if (src.transform is RectTransform) Transform.MakeRect(dst);
            map[src.transform] = dst.transform;
            all.Add(src.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = dst.AddExact(c.GetType());
                all.Add(c);
            }
            foreach (var child in src.transform.children)
            {
                var cd = Build(child.gameObject, map, all);
                cd.transform.m_Parent = dst.transform;
                dst.transform.children.Add(cd.transform);
            }
            return dst;
        }

        // Engine types: every field not marked [NonSerialized]. Scripts: Unity's rule (public or [SerializeField]).
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool eng = t.Assembly == engine;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (!eng && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    object v;
                    if (Copy(f.GetValue(src), eng, map, out v)) f.SetValue(dst, v);
                }
            }
        }

        static bool Copy(object v, bool eng, Dictionary<object, object> map, out object result)
        {
            result = v;
            // Here every struct is copied as it stands, and a null field stays null. In Unity, a
            // script's struct field is copied only if the struct is serializable, and a null field
            // of a serializable class comes back as a new instance with default values.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            object done;
            if (v is Object) { if (map.TryGetValue(v, out done)) result = done; return true; }
            var d = v as Delegate;
            if (d != null) { result = Remap(d, map); return true; }
            // The map keeps shared and circular references: two fields that held one plain class
            // instance end up holding one copy. Unity's serializer, without SerializeReference,
            // gives each such field its own copy.
            if (map.TryGetValue(v, out done)) { result = done; return true; }
            var type = v.GetType();
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || list)
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (!eng && !Serializable(et)) return false;
                var items = new List<object>();
                foreach (var e in (IEnumerable)v)
                {
                    object ce;
                    if (Copy(e, eng, map, out ce) && (ce != null || e == null)) items.Add(ce);
                }
                IList n = type.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++) { if (type.IsArray) n[i] = items[i]; else n.Add(items[i]); }
                result = map[v] = n;
                return true;
            }
            if (!Serializable(type)) return false;
            object copy;
            try { copy = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { copy = FormatterServices.GetUninitializedObject(type); }
            map[v] = copy;
            CopyFields(v, copy, type, map);
            result = copy;
            return true;
        }

        static bool Serializable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || t.Assembly == engine || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsSerializable && !t.IsGenericType && !t.IsArray && t.Assembly != typeof(object).Assembly;
        }

        // Only the outline's persistent calls survive a copy (Unity copies no runtime listeners).
        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate r = null;
            foreach (var one in d.GetInvocationList())
            {
                var call = one.Target as OutlineCall;
                if (call != null) r = Delegate.Combine(r, Delegate.CreateDelegate(one.GetType(), call.Remap(map), one.Method));
            }
            return r;
        }
    }
}
