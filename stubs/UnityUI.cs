// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): plain data holders, Button.onClick listeners, and the pointer-over-UI
// flag that the host sets for a press it sends to UI.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call wired in the scene: a method of a script on the target object, with an optional argument.</summary>
    internal class PersistentCall
    {
        public GameObject target;
        public string method, arg;
        internal static Action<PersistentCall> invoke;
    }

    public class UnityEventBase
    {
        /// <summary>Calls wired in the scene; RemoveAllListeners leaves them, as in Unity.</summary>
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<UnityAction> runtime = new List<UnityAction>();
        public void RemoveAllListeners() { runtime.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void RemoveListener(UnityAction call) { runtime.Remove(call); }
        public void Invoke()
        {
            foreach (var a in persistent.ToArray()) PersistentCall.invoke(a);
            foreach (var a in runtime.ToArray()) a();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get { return _text; } set { _text = value ?? ""; } }
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public void SetNativeSize() { }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem _current;
        public static EventSystem current
        {
            get { if (_current == null) _current = new EventSystem(); return _current; }
            set { _current = value; }
        }
        /// <summary>True only while the host delivers a press to a UI element.</summary>
        public bool IsPointerOverGameObject() { return StandIn.Engine.pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return StandIn.Engine.pointerOverUI; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
