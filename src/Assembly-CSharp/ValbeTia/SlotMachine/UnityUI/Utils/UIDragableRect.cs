/*
 * Lets the user drag a content RectTransform by pressing and dragging on a viewport. In Awake it
 * adds an EventTrigger to the viewport: pointer-down records the pointer and content positions,
 * each drag event moves the content by the pointer's offset from that press, and pointer-up calls
 * an empty virtual hook. Subclasses can override OnDrag and OnEndDrag, but the drag movement
 * itself is private.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class UIDragableRect : MonoBehaviour
    {
        [SerializeField] bool horizontal = default;
        [SerializeField] bool vertical = default;
        [SerializeField] RectTransform viewPort = default;
        [SerializeField] RectTransform content = default;

        EventTrigger viewPortEventTrigger;

        Vector2 pointerDownPos;
        Vector2 contentDownPos;

        protected virtual void Awake()
        {
            // A new EventTrigger is added on every Awake, so the viewport must not rely on an
            // existing trigger being reused.
            this.viewPortEventTrigger = viewPort.gameObject.AddComponent<EventTrigger>();

            var entry = new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown };
            entry.callback.AddListener((data) => OnDrag((PointerEventData)data));
            this.viewPortEventTrigger.triggers.Add(entry);

            entry = new EventTrigger.Entry() { eventID = EventTriggerType.Drag };
            entry.callback.AddListener((data) => ViewPortDrag((PointerEventData)data));
            this.viewPortEventTrigger.triggers.Add(entry);

            entry = new EventTrigger.Entry() { eventID = EventTriggerType.PointerUp };
            entry.callback.AddListener((data) => OnEndDrag((PointerEventData)data));
            this.viewPortEventTrigger.triggers.Add(entry);
        }

        /// <summary>
        /// Despite its name, this runs on pointer-down and records the anchor positions that every
        /// later drag event is measured from.
        /// </summary>
        protected virtual void OnDrag(PointerEventData eventData)
        {
            this.pointerDownPos = eventData.position;
            this.contentDownPos = this.content.transform.localPosition;
        }

        void ViewPortDrag(PointerEventData eventData)
        {
            var pointerMoveFactor = eventData.position - this.pointerDownPos;
            var targetPos = this.contentDownPos + pointerMoveFactor;
            // A disabled axis is forced to 0, not kept at its current value; for example, a press
            // at content (100,50) and a drag of (30,-20) with only horizontal enabled gives
            // (130,0). The screen-pixel offset is added to the local position unchanged.
            targetPos = new Vector2(this.horizontal ? targetPos.x : 0, this.vertical ? targetPos.y : 0);

            this.content.transform.localPosition = new Vector3(
                targetPos.x,
                targetPos.y,
                this.content.transform.localPosition.z);
        }

        /// <summary>
        /// Hook for subclasses, invoked on pointer-up; the base version does nothing.
        /// </summary>
        protected virtual void OnEndDrag(PointerEventData eventData)
        {

        }
    }
}
