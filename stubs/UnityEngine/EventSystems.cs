// Stands in for UnityEngine.EventSystems: handler interfaces, PointerEventData, EventTrigger, and an EventSystem whose
// RaycastAll answers what the host points at (EventSystem.PointerTargets, set by the host's drag command).
// EventSystem.current makes an "EventSystem" object in the scene when there is none.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Drag = 5,
        Drop = 6,
        Scroll = 7,
        UpdateSelected = 8,
        Select = 9,
        Deselect = 10,
        Move = 11,
        InitializePotentialDrag = 12,
        BeginDrag = 13,
        EndDrag = 14,
        Submit = 15,
        Cancel = 16,
    }

    /// <summary>
    /// Only pointer down and pointer up reach the entries here. Unity's EventTrigger also handles
    /// enter, exit, click, drag, drop, scroll, select, submit and cancel, so entries for those
    /// EventTriggerType values never fire in this stub.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> triggerList = new List<Entry>();

        public List<Entry> triggers => triggerList;

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggerList.ToArray())
            {
                if (e.eventID == id) e.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem currentSystem;

        /// <summary>ホストが指している物 (手前から順に)。RaycastAll はこれを答える。</summary>
        public static readonly List<GameObject> PointerTargets = new List<GameObject>();

        private GameObject selected;

        public static EventSystem current
        {
            get
            {
                if (Object.IsNull(currentSystem))
                {
                    currentSystem = Object.FindObjectOfType<EventSystem>();
                    if (Object.IsNull(currentSystem))
                        currentSystem = SceneContent.MakeRoot("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
                }
                return currentSystem;
            }
        }

        public GameObject currentSelectedGameObject => Object.IsNull(selected) ? null : selected;

        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;

        /// <summary>
        /// eventData is ignored: the results are the live, active PointerTargets in list order.
        /// Unity instead casts from eventData.position through every raycaster and sorts the hits
        /// by depth.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject g in PointerTargets)
            {
                if (!Object.IsNull(g) && g.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = g });
            }
        }

        internal static void ResetState()
        {
            currentSystem = null;
            PointerTargets.Clear();
        }
    }
}
