/*
 * Simulates a tap on UI buttons at the screen positions of bound world transforms, triggered by
 * releasing a configured key or by calling one of the public Execute methods. Setup must run
 * first: it schedules CaptureDefaultPos after a delay, which records the screen positions and sets
 * the setuped flag, and every Execute exits early until then. With realTimePos the positions are
 * recomputed from the transforms on each call; otherwise the captured ones are reused. The private
 * Execute raycasts at a point and sends a submit event to the first hit that is a raycast-target
 * Selectable.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class TouchInputCaster : MonoBehaviour
    {
        [SerializeField] Camera cam = default;
        [SerializeField] KeyCode keyCode = default;
        [SerializeField] bool realTimePos = false;
        [SerializeField] float defaultPosCaptureDelay = default;
        /// <summary>
        /// The order of this array defines the indices accepted by Execute(int) and the entries of
        /// defaultPoses.
        /// </summary>
        [SerializeField] public Transform[] bindedTransforms = null;

        List<Vector3> defaultPoses;
        bool setuped;

        public void Setup()
        {
            if (this.bindedTransforms == null || this.bindedTransforms.Length == 0)
                return;

            // Invoke calls the method by name after the delay, so renaming CaptureDefaultPos
            // silently stops setup from ever completing.
            this.Invoke("CaptureDefaultPos", this.defaultPosCaptureDelay);
        }

        void CaptureDefaultPos()
        {
            this.defaultPoses = new List<Vector3>();
            for (int i = 0; i < this.bindedTransforms.Length; i++)
                this.defaultPoses.Add(this.cam.WorldToScreenPoint(bindedTransforms[i].position));

            this.setuped = true;
        }

        void Update()
        {
            // Fires on key release, once per press, and goes through the same setuped check as
            // external calls.
            if (Input.GetKeyUp(this.keyCode))
                this.Execute();
        }

        public void Execute()
        {
            if (!this.setuped)
                return;

            if (this.realTimePos)
            {
                // Inactive transforms are skipped here, but the cached branch below has no such
                // check.
                for (int i = 0; i < this.bindedTransforms.Length; i++)
                {
                    if (this.bindedTransforms[i].gameObject.activeInHierarchy)
                        this.Execute(this.cam.WorldToScreenPoint(this.bindedTransforms[i].position));
                }
            }
            else
            {
                // Cached positions are screen points taken at capture time, so they go stale if
                // the bound transforms or the camera move afterwards.
                for (int i = 0; i < this.defaultPoses.Count; i++)
                    this.Execute(this.defaultPoses[i]);
            }
        }

        /// <summary>
        /// The index must lie within bindedTransforms, and within defaultPoses when positions are
        /// cached.
        /// </summary>
        public void Execute(int index)
        {
            if (!this.setuped)
                return;

            if (this.realTimePos)
            {
                if (this.bindedTransforms[index].gameObject.activeInHierarchy)
                    this.Execute(this.cam.WorldToScreenPoint(this.bindedTransforms[index].position));
            }
            else
                this.Execute(this.defaultPoses[index]);
        }

        public void ExecuteRandom()
        {
            if (!this.setuped)
                return;

            // The integer overload of Random.Range excludes the upper bound, so the result always
            // lies from 0 to Length minus 1.
            this.Execute(Random.Range(0, this.bindedTransforms.Length));
        }

        /// <summary>
        /// Two event objects are used: one that carries only the position for the raycast, and one
        /// tied to the current EventSystem that is sent to the submit handler.
        /// </summary>
        void Execute(Vector3 position)
        {
            var pointerEvent = new PointerEventData(EventSystem.current);
            var pointer = new PointerEventData(null);

            pointer.position = position;

            List<RaycastResult> raycastResults = new List<RaycastResult>();

            // Every raycaster in the current EventSystem contributes hits; results are walked in
            // the order RaycastAll returns them.
            EventSystem.current.RaycastAll(pointer, raycastResults);

            for (int i = 0; i < raycastResults.Count; i++)
            {
                var result = raycastResults[i];
                var buttComponent = result.gameObject.GetComponent<Selectable>();
                if (result.gameObject.GetComponent<Graphic>().raycastTarget && buttComponent != null)
                {
                    // The first matching Selectable ends the search either way; a non-interactable
                    // one blocks the tap instead of letting it pass to objects behind it.
                    if (!buttComponent.interactable)
                        break;
                    // Sending submit runs a Button's click handling without a real pointer; an
                    // attached SelectableEventReactor is then told of a pointer-up so its own
                    // reactions fire too.
                    ExecuteEvents.Execute(result.gameObject, pointerEvent, ExecuteEvents.submitHandler);
                    if (result.gameObject.GetComponent<SelectableEventReactor>() != null)
                    {
                        result.gameObject.GetComponent<SelectableEventReactor>().FireEvent(SelectableEventReactor.EventType.OnPointerUp);
                    }
                    break;
                }
            }
        }
    }
}
