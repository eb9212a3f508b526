// Stands in for the Unity engine: Transform hierarchy (positions stored, translation only) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        protected Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 position
        {
            // A parent at (2,0,0) with scale 2 and a local (1,0,0) gives (3,0,0) here; Unity
            // scales the offset and gives (4,0,0).
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index)
        {
            while (gameObject.m_placeholder && index >= m_children.Count)      // rule 2, for children found by index
                new GameObject("Child_" + m_children.Count) { m_placeholder = true }.transform.SetParent(this, false);
            return m_children[index];
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent)) return;
            Vector3 world = position;
            Detach();
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            else Engine.s_roots.Add(gameObject);
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        public void SetSiblingIndex(int index)
        {
            if (m_parent != null) Move(m_parent.m_children, this, index);
            else Move(Engine.s_roots, gameObject, index);
        }

        static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(System.Math.Clamp(index, 0, list.Count), item);
        }

        internal void Detach()
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Engine.s_roots.Remove(gameObject);
        }

        public Transform Find(string n) { return Lookup(n, gameObject.m_placeholder); }

        // Finds a child by name or path "a/b" (inactive children too, as Unity); on a placeholder
        // object a missing child becomes a blank placeholder child (rule 2).
        internal Transform Lookup(string path, bool make)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                    if (c.gameObject.m_name == part && !c.m_destroyed) { next = c; break; }
                if (next == null)
                {
                    if (!make) return null;
                    var go = new GameObject(part) { m_placeholder = true };
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;
        internal RectTransform() { }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
    }
}
