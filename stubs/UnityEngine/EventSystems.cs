// Stand-in for the Unity engine (UnityEngine.EventSystems): EventSystem, pointer event data, the
// pointer handler interfaces, ExecuteEvents (delivery to the handlers of an object, bubbling up the
// hierarchy as Unity does) and EventTrigger. Nothing is raycast from the screen: the host names the
// object it clicks (EventSystem.Click).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current
        {
            get => systems.Count > 0 ? systems[0] : null;
            set { systems.Remove(value); if (value != null) systems.Insert(0, value); }
        }

        public int pixelDragThreshold = 10;

        protected virtual void OnEnable() => systems.Add(this);
        protected virtual void OnDisable() => systems.Remove(this);

        /// <summary>What the host does for a tap on a UI object: the pointer hits the first raycast
        /// target Graphic on the object or below it (none, or a CanvasGroup above that blocks
        /// raycasts: the tap hits nothing and false is returned); pointer down, up and click then go
        /// to the handlers as Unity's input module sends them.</summary>
        public static bool Click(GameObject target)
        {
            GameObject hit = RaycastTarget(target);
            if (hit == null) return false;
            var data = new PointerEventData(current) { position = Input.mousePosition, pressPosition = Input.mousePosition };
            data.pointerEnter = hit;
            data.rawPointerPress = hit;
            GameObject press = ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            data.pointerPress = press;
            // Only down, up and click are sent here, with no pointer enter, exit or drag events
            // and no selection, unlike Unity's input module.
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit))
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
            data.pointerPress = null;
            return true;
        }

        static GameObject RaycastTarget(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return null;
            var graphic = target.GetComponentsInChildren<UI.Graphic>().FirstOrDefault(g => g.isActiveAndEnabled && g.raycastTarget);
            if (graphic == null) return null;
            foreach (CanvasGroup group in graphic.GetComponentsInParent<CanvasGroup>())
                if (group.enabled && !group.blocksRaycasts) return null;
            return graphic.gameObject;
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, unlike Unity, whose BaseEventData keeps it
        /// for currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter, pointerPress, rawPointerPress;
        public Vector2 position, pressPosition;
        public InputButton button;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler =>
            go == null || !go.activeInHierarchy ? Enumerable.Empty<T>()
                : go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>();

        /// <summary>Calls the handlers of the object; an exception is reported and the others still run.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target).ToArray();
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Engine.Report(e); }
            }
            return handlers.Length > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Any();

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// Only pointer down, up and click reach this trigger, so entries of any other EventTriggerType
    /// never run here, unlike Unity, whose EventTrigger handles every listed type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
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
        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    }
}
