// Stand-in for UnityEngine.Transform and RectTransform: the scene tree (world = parent's position + local; no layout).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 m_Position = Vector3.zero, m_Scale = Vector3.one;
        Quaternion m_Rotation = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get { return m_Position; } set { m_Position = value; } }
        public Quaternion localRotation { get { return m_Rotation; } set { m_Rotation = value; } }
        public Vector3 localEulerAngles { get { return m_Rotation.eulerAngles; } set { m_Rotation = Quaternion.Euler(value); } }
        public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }
        public Vector3 position
        {
            // World position adds only the parent's world position; Unity also applies the
            // parent's rotation and scale.
            get { return m_Parent == null ? m_Position : m_Parent.position + m_Position; }
            set { m_Position = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_Rotation : m_Parent.rotation * m_Rotation; }
            // The given rotation is stored as the local one, unlike Unity, which converts a world
            // rotation into the parent's space.
            set { m_Rotation = value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        // Live enumeration by index, as Unity's.
        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var p = parent; p != null; p = p.m_Parent)
                if (p == this) { Debug.LogError("Cannot make a transform its own descendant."); return; }
            var go = gameObject;
            bool was = go.Running;
            var world = position;
            Siblings().Remove(Me);
            if (m_Parent == null) go.keepOnLoad = false;
            m_Parent = parent;
            Siblings().Add(Me);
            // Only the position is kept; Unity's worldPositionStays also keeps world rotation and
            // scale.
            if (worldPositionStays) position = world;
            Engine.ActivityChanged(go, was);
        }
        IList Siblings()
        {
            if (m_Parent != null) return m_Parent.children;
            return gameObject.asset ? (IList)new List<GameObject>() : Engine.roots;
        }
        object Me { get { return m_Parent != null ? (object)this : gameObject; } }
        public int GetSiblingIndex() { return Siblings().IndexOf(Me); }
        public void SetSiblingIndex(int index)
        {
            var s = Siblings();
            s.Remove(Me);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), Me);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // Relative path "a/b"; inactive children included.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        internal Transform FindChildActive(string name)
        {
            foreach (var c in children) if (c.gameObject.name == name && c.gameObject.activeSelf) return c;
            return null;
        }

        // Gives the object a RectTransform in place of its plain Transform, keeping its place in the tree.
        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go.transform;
            var rt = old as RectTransform;
            if (rt != null) return rt;
            rt = new RectTransform { gameObject = go, m_Parent = old.m_Parent, children = old.children };
            rt.m_Position = old.m_Position; rt.m_Rotation = old.m_Rotation; rt.m_Scale = old.m_Scale;
            foreach (var c in rt.children) c.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            go.components[0] = rt;
            old.destroyed = true;
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        Vector2 m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        /// <summary>
        /// Equals localPosition here, as no anchors exist; in Unity it is measured from the anchor
        /// reference point.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// Size comes from sizeDelta alone; Unity adds the span between the anchors.
        /// </summary>
        public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }
    }
}
