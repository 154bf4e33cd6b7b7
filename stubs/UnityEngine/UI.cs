// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events) and
// EventSystem (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners wired in the editor: a target and a method name, pointed at the clone's
        // objects when the event's owner is instantiated.
        internal List<(Object target, string method)> persistent = new List<(Object, string)>();
        internal void AddPersistent(Object target, string method) { persistent.Add((target, method)); }
        internal void InvokePersistent(object arg, bool hasArg)
        {
            foreach (var p in persistent.ToList())
                if (p.target is Component c) World.Call(c, p.method, arg, hasArg);
                else if (p.target is GameObject g) World.Send(g, p.method, arg, hasArg);
        }
        internal abstract UnityEventBase Clone(Func<object, object> map);
        protected T CloneBase<T>(Func<object, object> map) where T : UnityEventBase
        {
            var e = (T)Activator.CreateInstance(GetType());
            foreach (var p in persistent) e.persistent.Add(((Object)map(p.target), p.method));
            return e;
        }
    }
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokePersistent(null, false); foreach (UnityAction a in listeners.ToList()) a(); }
        internal override UnityEventBase Clone(Func<object, object> map)
        {
            var e = CloneBase<UnityEvent>(map);
            e.listeners.AddRange(listeners);
            return e;
        }
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { InvokePersistent(arg, true); foreach (var a in listeners.ToList()) a(arg); }
        internal override UnityEventBase Clone(Func<object, object> map)
        {
            var e = CloneBase<UnityEvent<T0>>(map);
            e.listeners.AddRange(listeners);
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        /// <summary>
        /// Null when the object's Transform is not a RectTransform; Unity always gives a Graphic
        /// one.
        /// </summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
    public class Text : Graphic
    {
        public string text = "";
    }
    public class Selectable : Behaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
    }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current
        {
            get { return World.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<EventSystem>()).FirstOrDefault(e => e != null && e.enabled); }
        }
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        // True when the pointer lies in the screen rectangle of an active UI Image or Text that
        // is a raycast target.
        public bool IsPointerOverGameObject(int pointerId)
        {
            // Reports only while a tap is held this frame, ignores pointerId and Canvas scaling,
            // and compares the screen point with each graphic's world position and size; Unity
            // raycasts through the canvas instead.
            if (Input.touchCount == 0) return false;
            Vector2 p = Input.mousePosition;
            foreach (GameObject go in World.objects.Where(g => g.activeInHierarchy))
                foreach (UI.Graphic g in go.components.OfType<UI.Graphic>())
                {
                    if (!g.enabled || !g.raycastTarget || !(g.transform is RectTransform rt)) continue;
                    Vector3 c = rt.position, s = Vector3.Scale(rt.sizeDelta, rt.lossyScale);
                    if (Math.Abs(p.x - c.x) <= Math.Abs(s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(s.y) / 2) return true;
                }
            return false;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
