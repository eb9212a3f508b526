// Stands in for the Unity engine: UnityEvents, the EventSystem's handler interfaces, EventTrigger, and a small pointer dispatcher.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners added in code only; they are not serialized, so a clone starts without them (as in Unity).
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_calls = new List<Delegate>();
        /// <summary>
        /// Clears every listener, since none can be persistent here; Unity's RemoveAllListeners
        /// leaves listeners set in the Inspector in place.
        /// </summary>
        public void RemoveAllListeners() { m_calls.Clear(); }
        internal Delegate[] Calls() { return m_calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_calls.Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData { }

    /// <summary>
    /// Built without an EventSystem and holding only position and delta; Unity's constructor takes
    /// the EventSystem, and the class has many more fields, such as button and pointerId.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Only the pointer press, click and drag kinds; Unity's enum also has others, such as
    /// PointerEnter, Scroll and Submit, and these six keep Unity's numbers.
    /// </summary>
    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, BeginDrag = 13, EndDrag = 14 }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
            set { m_Delegates = value; }
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }

    // What the EventSystem does for one pointer: the event goes to the first object, from the target
    // up through its parents, that has live components handling it, and to each of them.
    static class EventDispatch
    {
        internal static bool Tap(GameObject go)
        {
            if (go == null) return false;
            PointerEventData data = Press(go);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return true;
        }

        internal static bool Drag(GameObject go, float dy)
        {
            if (go == null) return false;
            PointerEventData data = Press(go);
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                Vector3 p = Input.mousePosition;
                // Sets Input.mousePosition, which Unity's Input has no setter for.
                Input.mousePosition = new Vector3(p.x, p.y + dy / steps, p.z);
                data.position = new Vector2(p.x, p.y + dy / steps);
                data.delta = new Vector2(0f, dy / steps);
                Send<IDragHandler>(go, h => h.OnDrag(data));
            }
            // Ends the drag before lifting the pointer; Unity's standalone input module sends
            // OnPointerUp first and OnEndDrag after it.
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            return true;
        }

        static PointerEventData Press(GameObject go)
        {
            Vector3 p = go.transform.position;
            Input.mousePosition = p;
            return new PointerEventData { position = new Vector2(p.x, p.y) };
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.m_parent)
            {
                var handlers = new List<T>();
                foreach (Component c in t.gameObject.m_components)
                    if (c is T h && c is Behaviour b && b.m_live) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return;
            }
        }
    }
}
