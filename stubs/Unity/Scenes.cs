// Stands in for the Unity engine: scene loading from the host's scene table, and blank placeholders for what unwritten scenes would hold.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name ?? ""; } }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { m_name = Scenes.s_active }; }
        public static void LoadScene(string sceneName) { Scenes.s_pending = sceneName; }
    }
}

namespace UnityEngine
{
    static class Scenes
    {
        internal static string s_active, s_pending;
        static List<Component> s_scripts = new List<Component>();     // the active scene's own scripts
        static readonly Dictionary<string, KeyValuePair<string, List<KeyValuePair<string, List<Type>>>>> s_table =
            new Dictionary<string, KeyValuePair<string, List<KeyValuePair<string, List<Type>>>>>();

        internal static void Register(string scene, string rootObject, Type[] components)
        {
            string key = scene.ToLowerInvariant();
            if (!s_table.TryGetValue(key, out var entry))
                s_table[key] = entry = new KeyValuePair<string, List<KeyValuePair<string, List<Type>>>>(scene, new List<KeyValuePair<string, List<Type>>>());
            var root = entry.Value.Find(r => r.Key == rootObject);
            if (root.Key == null) entry.Value.Add(root = new KeyValuePair<string, List<Type>>(rootObject, new List<Type>()));
            root.Value.AddRange(components);
        }

        // At the end of a frame: every root not kept goes, then the scene's roots are built, their
        // serialized fields filled, and only then woken.
        internal static void Load(string name)
        {
            s_pending = null;
            if (!s_table.TryGetValue(name.ToLowerInvariant(), out var entry))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject root in Engine.s_roots.ToArray())
                if (!root.m_kept) Engine.DestroyNow(root);
            s_active = entry.Key;
            var made = new List<Component>();
            Engine.s_suspend++;
            try
            {
                foreach (var root in entry.Value)
                {
                    var go = new GameObject(root.Key) { m_placeholder = true };
                    foreach (Type t in root.Value) made.Add(go.AddComponentInternal(t, false));
                }
                s_scripts = made;
                foreach (Component c in made) Fill(c, made);
            }
            finally { Engine.s_suspend--; }
            Engine.RefreshAll();
            StandIn.Player.OnSceneLoaded(s_active);
        }

        // Placeholder rule 1: a component's serialized fields get what a scene would at least hold.
        // A component field finds one of the scene's own scripts (`scene`, else the active scene's), or a
        // placeholder it fills in turn, else a placeholder of its own.
        internal static void Fill(Component c, List<Component> scene = null)
        {
            scene = scene ?? s_scripts;
            foreach (FieldInfo f in Serialized.Fields(c.GetType()))
                if (f.DeclaringType.Assembly != typeof(Object).Assembly)
                    f.SetValue(c, Value(f.FieldType, f.GetValue(c), c.gameObject, f.Name, 0, scene));
        }

        static object Value(Type t, object v, GameObject holder, string name, int depth, List<Component> scene)
        {
            if (t == typeof(string)) return v ?? "";
            if (t.IsArray) return v ?? Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return v ?? Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if ((Object)v != null) return v;
                if (t == typeof(GameObject))
                    return Placeholder(holder, name, false);
                if (typeof(Component).IsAssignableFrom(t))
                {
                    if (typeof(Transform).IsAssignableFrom(t)) return Placeholder(holder, name, true).transform;
                    Component existing = scene.Find(c => t.IsInstanceOfType(c) && c != null);
                    if (existing != null) return existing;
                    if (t.IsAbstract) return null;
                    Component made = Placeholder(holder, name, true).AddComponentInternal(t, false);
                    Fill(made, new List<Component>(scene) { made });     // and a field of its own pointing back finds it
                    return made;
                }
                if (t.IsAbstract) return null;
                var asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                return asset;
            }
            if (depth < 7 && Serialized.IsSerializableClass(t))
            {
                v = v ?? Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Serialized.Fields(t)) f.SetValue(v, Value(f.FieldType, f.GetValue(v), holder, f.Name, depth + 1, scene));
            }
            return v;
        }

        // A blank placeholder root; an inactive one stands for a prefab. It stays as long as its holder does.
        // A prefab's own parts are its children instead, so each copy has its own.
        static GameObject Placeholder(GameObject holder, string name, bool active)
        {
            var go = new GameObject(name) { m_placeholder = true, m_prefab = !active, m_active = active };
            if (holder.transform.root.gameObject.m_prefab)
            {
                go.m_prefab = false;
                go.transform.SetParent(holder.transform, false);
                return go;
            }
            go.m_kept = holder.transform.root.gameObject.m_kept;
            holder.m_owned.Add(go);
            return go;
        }
    }
}
