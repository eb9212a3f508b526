// Stands in for the Unity engine: the player loop (frames, Time, messages, coroutines, WWW, destruction) and the host's door into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Grows by exactly one thirtieth of a second per frame, so after 45 frames it reads 1.5
        /// whatever real time has passed; Unity's Time.time follows the clock.
        /// </summary>
        public static float time { get { return (float)Engine.s_time; } }
        /// <summary>
        /// A constant, unlike Unity's deltaTime, which measures each frame's real length.
        /// </summary>
        public static float deltaTime { get { return StandIn.Player.FrameTime; } }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal string m_name;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_resumeAt;
        internal bool m_done;
        internal int m_frame;
        internal Coroutine() { }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // No network here: a request fails on a later frame.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_frame;
        public WWW(string url) { this.url = url; m_frame = Engine.s_frame; }
        public string url { get; private set; }
        public bool isDone { get { return Engine.s_frame > m_frame; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? "Cannot resolve destination host" : null; } }
        public Texture2D texture { get { return null; } }
        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, where Unity's EscapeURL writes it as a plus
        /// sign.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public void Dispose() { }
    }

    static class Engine
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static int s_suspend, s_frame;
        internal static double s_time;
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        // Every live object, depth first in hierarchy order.
        internal static List<GameObject> All()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in s_roots) Collect(root.transform, list);
            return list;
        }

        internal static void RefreshAll()
        {
            foreach (GameObject root in s_roots.ToArray()) root.Refresh();
        }

        internal static List<GameObject> All(GameObject top)
        {
            var list = new List<GameObject>();
            Collect(top.transform, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.m_children) Collect(c, list);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in All())
                foreach (Component c in go.m_components)
                    if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        // A parameterless instance method of that name, whatever its access, in the class or a base.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out MethodInfo m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                return s_methods[key] = m;
            }
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, null);
                // Any message whose method returns an IEnumerator runs as a coroutine, Update and
                // LateUpdate included; Unity allows this for Start but reports an error for
                // Update.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, message);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Frame()
        {
            s_frame++;
            s_time = s_frame * (double)StandIn.Player.FrameTime;
            foreach (MonoBehaviour b in Behaviours())
                if (b.m_live && !b.m_started)
                {
                    b.m_started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Behaviours())
                if (b.m_live && b.m_started) Send(b, "Update");
            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c.m_done && c.m_frame != s_frame && Ready(c)) Step(c);
            foreach (MonoBehaviour b in Behaviours())
                if (b.m_live && b.m_started) Send(b, "LateUpdate");
            EndFrame();
        }

        static void EndFrame()
        {
            for (int i = 0; i < s_destroys.Count; i++)
            {
                if (s_destroys[i].Value > s_time + 1e-4) continue;
                Object o = s_destroys[i].Key;
                s_destroys.RemoveAt(i--);
                DestroyNow(o);
            }
            s_coroutines.RemoveAll(c => c.m_done);
            if (Scenes.s_pending != null) Scenes.Load(Scenes.s_pending);
        }

        internal static void QueueDestroy(Object o, double at) { s_destroys.Add(new KeyValuePair<Object, double>(o, at)); }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            // The Transform is left in place without a message; Unity refuses too, but logs an
            // error.
            if (o is Transform) return;
            if (o is GameObject go)
            {
                List<GameObject> tree = All(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is Behaviour b && b.m_live) { b.m_live = false; Send(b, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is Behaviour b && b.m_awake) Send(b, "OnDestroy");
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components)
                    {
                        c.m_destroyed = true;
                        if (c is MonoBehaviour mb) StopCoroutines(mb, null);
                    }
                }
                foreach (GameObject g in tree)
                    foreach (GameObject owned in g.m_owned) DestroyNow(owned);   // its fields' placeholders go with it
            }
            else if (o is Component comp)
            {
                if (comp is Behaviour b)
                {
                    if (b.m_live) { b.m_live = false; Send(b, "OnDisable"); }
                    if (b.m_awake) Send(b, "OnDestroy");
                }
                comp.m_destroyed = true;
                comp.gameObject.m_components.Remove(comp);
                if (comp is MonoBehaviour mb) StopCoroutines(mb, null);
            }
            else o.m_destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_name = name };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_coroutines)
                if (c.m_owner == (object)owner && (name == null || c.m_name == name)) c.m_done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (c.m_wait is WaitForSeconds) return s_time >= c.m_resumeAt - 1e-4;
            if (c.m_wait is Coroutine other) return other.m_done;
            return true;
        }

        static void Step(Coroutine c)
        {
            c.m_frame = s_frame;
            while (c.m_stack.Count > 0)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_done = true;
                    return;
                }
                if (c.m_done) return;
                if (!more)
                {
                    c.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_wait = y;
                if (y is WaitForSeconds w) c.m_resumeAt = s_time + w.m_seconds;
                return;
            }
            c.m_done = true;
        }

        internal static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray()) DestroyNow(root);
            s_roots.Clear();
            s_destroys.Clear();
            s_coroutines.Clear();
            s_suspend = 0;
            s_frame = 0;
            s_time = 0;
            Scenes.s_active = null;
            Scenes.s_pending = null;
            PlayerPrefs.Reload();
        }
    }
}

namespace UnityEngine.StandIn
{
    // The host's and the tests' door into the engine stand-in.
    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        public static void RegisterScene(string scene, string rootObject, params Type[] components) { Scenes.Register(scene, rootObject, components); }
        // Raised when a scene has loaded: after its objects have woken and before their Start, as Unity's sceneLoaded.
        public static event Action<string> SceneLoaded;
        internal static void OnSceneLoaded(string scene) { SceneLoaded?.Invoke(scene); }
        public static void Frame() { Engine.Frame(); }
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--) Engine.Frame();
        }
        public static bool Tap(string name) { return EventSystems.EventDispatch.Tap(FindActive(name)); }
        public static bool Drag(string name, float dy) { return EventSystems.EventDispatch.Drag(FindActive(name), dy); }
        public static GameObject FindActive(string name) { return Engine.All().Find(g => g.m_name == name && g.activeInHierarchy); }
        public static GameObject[] Roots { get { return Engine.s_roots.ToArray(); } }
        public static void Reset() { Engine.Reset(); }
    }
}
