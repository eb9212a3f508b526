// Stands in for the Unity engine: UnityEngine.Object (Unity's null rule, Instantiate, Destroy), assets and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        internal string m_name = "";

        public string name
        {
            get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
            set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.m_name = value ?? ""; else m_name = value ?? ""; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // A ScriptableObject or other asset comes back as the same instance in this stub,
            // where Unity returns a new copy of it.
            if (source == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.s_suspend++;
            try
            {
                clone = Cloner.CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                if (source.m_prefab) clone.m_active = true;
                clone.transform.SetParent(parent, worldPositionStays);
                Cloner.CopyFields(map);
            }
            finally { Engine.s_suspend--; }
            clone.Refresh();
            return (T)map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.QueueDestroy(obj, Time.time + t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.Keep();
        }
    }

    // Copies a hierarchy as Instantiate does: objects, components and their serialized fields,
    // references into the copied hierarchy remapped to the copy.
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.m_active = src.m_active;
            go.m_placeholder = src.m_placeholder;
            go.transform.m_localPosition = src.transform.m_localPosition;
            go.transform.m_localScale = src.transform.m_localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform) continue;
                map[c] = go.AddComponentInternal(c.GetType(), false);
            }
            foreach (Transform child in src.transform.m_children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static void CopyFields(Dictionary<object, object> map)
        {
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component)
                    foreach (FieldInfo f in Serialized.Fields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map, 0));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (depth > 7) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in l) n.Add(Copy(e, map, depth + 1));
                return n;
            }
            // A field holding a class Unity doesn't serialize is shared between original and copy
            // here, while Unity leaves such a field as the clone's own constructor set it.
            if (!Serialized.IsSerializableClass(t) && !t.IsValueType) return v;
            object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
            foreach (FieldInfo f in Serialized.Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }

    // Which fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
    static class Serialized
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
                && !(t.Namespace ?? "").StartsWith("System")
                && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static List<FieldInfo> Fields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out var list)) return list;
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                            list.Add(f);
                return s_fields[type] = list;
            }
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object, unlike Unity, which also runs its Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text; }
        public string text { get { return m_text; } }
        public override string ToString() { return m_text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        /// <summary>
        /// Only records the size here; Unity also allocates the texture's pixel data.
        /// </summary>
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        Rect m_rect;
        public Rect rect { get { return m_rect; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is ignored and not kept in this stub, unlike Unity, whose sprite
            // holds it.
            return new Sprite { m_rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object { }

    public class GUIStyle { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
