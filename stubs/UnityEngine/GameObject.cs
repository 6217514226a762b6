// Stand-in for UnityEngine.GameObject: components, activity, tags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        // asset: a loaded template (or a copy being built): no messages, not in the scene.
        internal bool asset, keepOnLoad;
        internal bool m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            components.Add(new Transform { gameObject = this });
            if (!asset) Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, where Unity throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { var p = transform.parent; return m_Active && (p == null || p.gameObject.activeInHierarchy); }
        }
        internal bool Running { get { return !asset && !destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = Running;
            m_Active = value;
            Engine.ActivityChanged(this, was);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            var c = AddRaw(componentType);
            // The new one and any it required.
            if (Running) foreach (var m in components.ToArray()) if (m is MonoBehaviour) Engine.Awaken((MonoBehaviour)m);
            return c;
        }

        // Adds without messages (Awake/OnEnable come from the caller when the object runs).
        internal Component AddRaw(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return Transform.MakeRect(this);
            // Only m_Type0 is read; Unity's RequireComponent can name up to three types and adds
            // each one that is missing.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddRaw(r.m_Type0);
            if (type.Namespace == "UnityEngine.UI" || type.Name == "Canvas") Transform.MakeRect(this);
            return AddExact(type);
        }
        internal Component AddExact(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && !asset) Engine.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T && !c.destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T && !c.destroyed) list.Add((T)(object)c);
            foreach (var t in go.transform.children) Collect(t.gameObject, inactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            bool got = false;
            foreach (var c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                var m = value != null ? Engine.FindMethod(mb.GetType(), methodName, 1) : null;
                if (m == null) m = Engine.FindMethod(mb.GetType(), methodName, 0);
                if (m == null) continue;
                got = true;
                Engine.Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!got)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // "A/B" starts at a root ("/A/B" too); a plain name is searched everywhere. Active objects only.
        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (var go in Engine.AllObjects(true)) if (go.name == name) return go;
                return null;
            }
            var parts = name.TrimStart('/').Split('/');
            foreach (var root in Engine.roots.ToArray())
            {
                if (root.name != parts[0] || !root.activeSelf || root.destroyed) continue;
                var t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChildActive(parts[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// Any tag is accepted: one that is not defined gives null here, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.AllObjects(true)) if (go.tag == tag) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here; Unity throws for it as well.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.AllObjects(true)) if (go.tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
