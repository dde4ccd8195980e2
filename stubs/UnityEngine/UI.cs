// Stand-in for Unity's UI, EventSystems and Events (not Unity's code): plain state that the start
// program reads back with `show`; the pointer is the start program's tap. Only the members src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        Color _color = Color.white;
        public virtual Color color { get => _color; set => _color = value; }
    }

    public class Image : Graphic
    {
        Material _material;
        public float fillAmount { get; set; } = 1f;
        public Sprite sprite { get; set; }
        public virtual Material material { get => _material ??= new Material(); set => _material = value; }
    }

    public class RawImage : Graphic { }

    public class Text : Graphic
    {
        string _text = "";
        public int fontSize { get; set; } = 14;
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class InputField : MonoBehaviour
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Slider : Behaviour
    {
        float _value;
        internal float minValue = 0f;
        public float maxValue { get; set; } = 1f;
        public virtual float value
        {
            get => _value;
            // The value is clamped as in Unity, but no onValueChanged event is raised here, unlike
            // Unity.
            set => _value = Math.Max(minValue, Math.Min(maxValue, value));
        }
    }

    public class Shadow : Behaviour { public Color effectColor { get; set; } = Color.black; }
    public class Outline : Shadow { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button { get; internal set; }
        public RaycastResult pointerCurrentRaycast { get; internal set; }
        internal Vector2 position, delta;
    }

    // the UI object under the pointer is the one the start program tapped
    public class EventSystem : Behaviour
    {
        internal static GameObject pointerTarget;
        static EventSystem instance;
        public static EventSystem current
        {
            get
            {
                // With no EventSystem yet, this stub makes one that survives scene loads, unlike
                // Unity, where current is null.
                if (instance == null)
                {
                    var go = new GameObject("EventSystem");
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<EventSystem>();
                }
                return instance;
            }
        }
        public bool IsPointerOverGameObject() => pointerTarget != null;
        /// <summary>
        /// The pointer id is ignored here, unlike Unity, which asks about that one pointer or
        /// touch.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pointerTarget != null;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // The list is not cleared first here, unlike Unity, which clears it before adding
            // hits.
            if (pointerTarget != null) raycastResults.Add(new RaycastResult { gameObject = pointerTarget });
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<ISubmitHandler> submitHandler => (h, e) => h.OnSubmit(e);
        internal static EventFunction<IDragHandler> dragHandler => (h, e) => h.OnDrag((PointerEventData)e);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            bool any = false;
            if (target == null || !target.activeInHierarchy) return false;
            foreach (var c in target.components.ToArray())
                if (c is T h && !c.destroyed && (!(c is Behaviour b) || b.enabled))
                {
                    try { functor(h, eventData); }
                    catch (Exception ex) { Engine.LogException(ex, c as MonoBehaviour, typeof(T).Name); }
                    any = true;
                }
            return any;
        }
    }
}

namespace UnityEngine.Events
{
    // an inspector-wired event: the scene table wires no listeners to it
    public class UnityEvent
    {
        /// <summary>
        /// Nothing runs here, unlike Unity, which calls the event's persistent and added listeners.
        /// </summary>
        public void Invoke() { }
    }
}
