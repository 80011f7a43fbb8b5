// Stand-in for the engine's (Unity's) UI: events, graphics, selectables, the event system and
// event triggers. There is no layout or drawing; the host's pointer reaches a named object through
// EventSystem.Click (a click) or PanelDrag (a swipe), as the engine's input module would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction aCall) { listeners.Add(aCall); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> aCall) { listeners.Add(aCall); }
        public void Invoke(T0 anArgument) { foreach (var l in listeners.ToList()) l(anArgument); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem anEventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem anEventSystem) : base(anEventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>
    /// Only PointerClick entries ever fire in this stub, since it handles clicks alone; Unity's
    /// EventTrigger also implements the enter, exit, down, up, drag and other handlers and invokes
    /// entries of those types.
    /// </summary>
    public class EventTrigger : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            foreach (var e in triggers.Where(t => t.eventID == EventTriggerType.PointerClick).ToList()) e.callback.Invoke(eventData);
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        public void SetSelectedGameObject(GameObject aSelected) { currentSelectedGameObject = aSelected; }

        /// <summary>The host's pointer presses only named UI objects (Click) or the world, never both: a press on the world is not over the UI.</summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int aPointerId) { return false; }

        /// <summary>A pointer click on the object, as the input module gives it: refused when its graphic takes no rays.</summary>
        public static bool Click(GameObject aTarget)
        {
            if (aTarget == null || !aTarget.activeInHierarchy) return false;
            var graphic = aTarget.GetComponent<UI.Graphic>();
            if (graphic != null && !graphic.raycastTarget) return false;
            if (aTarget.GetComponent<UI.Selectable>() != null && current != null) current.SetSelectedGameObject(aTarget);
            var data = new PointerEventData(current) { pointerPress = aTarget };
            foreach (var h in aTarget.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            return true;
        }

        /// <summary>A drag over the object from aFrom to aTo, ending there.</summary>
        public static void Drag(GameObject aTarget, Vector2 aFrom, Vector2 aTo)
        {
            var data = new PointerEventData(current) { pressPosition = aFrom, position = aTo };
            foreach (var h in aTarget.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in aTarget.GetComponents<IDragHandler>()) h.OnDrag(data);
            foreach (var h in aTarget.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Only the flag counts here; Unity's Selectable is also not interactable under a
        /// CanvasGroup that disallows interaction.
        /// </summary>
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// This stub checks interactability alone; Unity's Button also requires the component to be
        /// active and enabled, and EventSystem.Click checks activeInHierarchy but not enabled.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }
}
