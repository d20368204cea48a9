// Stand-in for UnityEngine.EventSystems (Unity engine): EventSystem, pointer event data, handler interfaces, ExecuteEvents
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        // The pointer is over UI: an active graphic that takes raycasts, under a Canvas, holds Input.mousePosition in its rect
        // (the canvas is screen space: its world units are pixels).
        public bool IsPointerOverGameObject()
        {
            // Unity answers this from the raycast results that the event system's raycasters
            // produce for the current pointer, whereas this stub scans every live object, so a
            // canvas with no GraphicRaycaster still reports the pointer as over UI here.
            foreach (var go in Engine.LiveObjects())
                foreach (var c in go.m_Components)
                    if (c is UI.Graphic g && g.enabled && g.raycastTarget && go.activeInHierarchy && g.rectTransform != null
                        && go.GetComponentInParent<Canvas>() != null && Holds(g.rectTransform, Input.mousePosition)) return true;
            return false;
        }

        static bool Holds(RectTransform rect, Vector3 screenPoint)
        {
            var p = rect.InverseTransformPoint(screenPoint);
            return p.x >= -rect.pivot.x * rect.sizeDelta.x && p.x <= (1f - rect.pivot.x) * rect.sizeDelta.x
                && p.y >= -rect.pivot.y * rect.sizeDelta.y && p.y <= (1f - rect.pivot.y) * rect.sizeDelta.y;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

        // Calls functor on every active, enabled component of target that implements T; true if any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = new List<T>();
            foreach (var c in target.m_Components)
                if (c is T h && !Object.IsNull(c) && (!(c is Behaviour b) || b.enabled)) handlers.Add(h);
            // Unity wraps each handler call in a try/catch and logs the exception, so later
            // handlers still run, whereas here an exception from one handler skips the rest and
            // reaches the caller.
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }
    }
}
