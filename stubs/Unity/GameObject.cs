// Stands in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true, m_kept, m_placeholder, m_prefab;
        internal readonly List<GameObject> m_owned = new List<GameObject>();     // placeholders made for its fields
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_name = name ?? "";
            m_transform = new RectTransform();      // every object carries a RectTransform, as UI objects do
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.s_roots.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return !m_destroyed && m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentInternal(componentType, false);
            Refresh(false);
            return c;
        }

        internal Component AddComponentInternal(Type type, bool fill)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (fill) Scenes.Fill(c);
            return c;
        }

        public T GetComponent<T>() { return GetComponent(typeof(T)) is T t ? t : default(T); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            // On a placeholder object, a missing concrete component type is created, filled and
            // woken rather than reported as absent; Unity's GetComponent never adds a component
            // and gives null.
            if (!m_placeholder || m_destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            Component added;
            Engine.s_suspend++;         // placeholder rule 3: woken once its fields (and their placeholders) are filled
            try { added = AddComponentInternal(type, true); }
            finally { Engine.s_suspend--; }
            Engine.RefreshAll();
            return added;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            foreach (Component c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            foreach (Transform child in m_transform.m_children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
                foreach (Component c in t.gameObject.m_components)
                    if (c is T found && !c.m_destroyed) return found;
            return default(T);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.All())
            {
                if (go.m_name != path[path.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = path.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_parent;
                    ok = t != null && t.gameObject.m_name == path[i];
                }
                if (ok && (!name.StartsWith("/") || t.m_parent == null)) return go;
            }
            // Where no active object matches, a new placeholder object named by the whole path
            // string is made and returned; Unity's Find gives null.
            return new GameObject(name) { m_placeholder = true };   // placeholder rule 2
        }

        // Kept across scene loads, with the placeholders made for its (and its children's) fields.
        internal void Keep()
        {
            m_kept = true;
            foreach (GameObject g in Engine.All(this))
                foreach (GameObject owned in g.m_owned)
                    if (!owned.m_kept && owned.transform.m_parent == null) owned.Keep();
        }

        // Brings the components' state in line with the object's activity: Awake on first activation,
        // OnEnable/OnDisable as they become live or not; coroutines stop when the object goes inactive.
        internal void Refresh(bool deep = true)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is Behaviour b) || c.m_destroyed) continue;
                bool on = activeInHierarchy;
                if (on && !b.m_awake && Engine.s_suspend == 0)
                {
                    b.m_awake = true;
                    Engine.Send(b, "Awake");
                    b.m_ready = true;
                    on = activeInHierarchy;
                }
                bool live = on && b.m_Enabled && b.m_ready && !b.m_destroyed;
                if (live && !b.m_live && Engine.s_suspend == 0)
                {
                    b.m_live = true;
                    Engine.Send(b, "OnEnable");
                }
                else if (!live && b.m_live)
                {
                    b.m_live = false;
                    Engine.Send(b, "OnDisable");
                }
                if (!on && b is MonoBehaviour mb) Engine.StopCoroutines(mb, null);
            }
            if (deep)
                foreach (Transform child in m_transform.m_children.ToArray())
                    child.gameObject.Refresh();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool m_awake, m_ready, m_live, m_started;     // m_ready: Awake has returned

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled != value) { m_Enabled = value; m_gameObject.Refresh(false); } }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
    }
}
