/*
 * Fades a canvas group out after a stretch with no held buttons and brings it back on the next
 * press. Start adds pointer-down and pointer-up entries to each listed EventTrigger. Those
 * handlers keep a count of held presses, which Update reads, and each press resets the idle timer.
 * The top layer is shown when a fade-out finishes and hidden again when the group returns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using LitJson;

namespace MinoDex.Fish9
{
    public class HideUiController : MonoBehaviour
    {
        [SerializeField] private CanvasGroup uiGroup;
        [SerializeField] private EventTrigger[] button;

        [SerializeField] private GameObject topLayer;

        /// <summary>
        /// Count of presses currently held; the idle timer only advances while this is zero or
        /// below.
        /// </summary>
        [SerializeField] private int numButtonClick;

        [SerializeField] private float hideTime = 5.0f;
        private float curTime;

        private void Start ()
        {
            numButtonClick = 0;
            curTime = 0.0f;

            EventTrigger.Entry PointerUpEvent = new EventTrigger.Entry ();
            PointerUpEvent.eventID = EventTriggerType.PointerUp;
            PointerUpEvent.callback.AddListener ((data) => {
                ButtonUp ((PointerEventData)data);
            });

            EventTrigger.Entry PointerDownEvent = new EventTrigger.Entry ();
            PointerDownEvent.eventID = EventTriggerType.PointerDown;
            PointerDownEvent.callback.AddListener ((data) => {
                ButtonDown ((PointerEventData)data);
            });

            for (int i = 0; i < button.Length; i++) {
                // The same two entries are shared by every button, so a press on any of them
                // counts.
                button [i].triggers.Add (PointerDownEvent);
                button [i].triggers.Add (PointerUpEvent);
            }
        }

        void Update ()
        {
            if (numButtonClick <= 0) {
                curTime += Time.deltaTime;
                if (curTime >= hideTime) {
                    curTime = 0.0f;

                    // The fade-out only starts when the group is nearly opaque, so a timer
                    // expiring while hidden just restarts the count.
                    if (uiGroup.alpha >= 0.9f) {
                        LeanTween.value (gameObject, 1, 0, 0.2f).setOnUpdate ((float value) => {
                            uiGroup.alpha = value;
                        }).setOnComplete (() => {
                            topLayer.SetActive (true);
                        });
                    }
                }
            }
        }

        void ButtonDown(PointerEventData data)
        {
            // From fully hidden the group tweens back over 0.2 seconds, while a partly faded group
            // snaps to full alpha at once; neither happens while another press is held.
            if (numButtonClick <= 0 && uiGroup.alpha <= 0.0) {
                LeanTween.value (gameObject, 0, 1, 0.2f).setOnUpdate ((float value) => {
                    uiGroup.alpha = value;
                }).setOnComplete (() => {
                    topLayer.SetActive (false);
                });
            } else if (numButtonClick <= 0 && uiGroup.alpha < 1.0f) {
                uiGroup.alpha = 1.0f;
                topLayer.SetActive (false);
            }

            curTime = 0.0f;
            numButtonClick++;
        }

        void ButtonUp(PointerEventData data)
        {
            numButtonClick--;
        }
    }
}
