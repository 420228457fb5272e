/*
 * Fades a UI canvas group out after a stretch with no button presses, and fades it back in when
 * one of the watched buttons is pressed. A top layer object is shown while the UI is hidden and
 * hidden again once it is visible. Start wires pointer down and pointer up handlers into every
 * EventTrigger in the array. Those handlers keep a count of held presses, and Update reads that
 * count to decide whether the idle timer runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class HideUiController : MonoBehaviour {

        [SerializeField]
        private CanvasGroup uiGroup;

        [SerializeField]
        private EventTrigger[] button;

        [SerializeField]
        private GameObject topLayer;

        /// <summary>
        /// Count of pointer presses currently held on the watched buttons. Down adds one and up
        /// subtracts one, and the idle timer only advances while this is zero or below.
        /// </summary>
        [SerializeField]
        private int numButtonClick;

        private float curTime;

        [SerializeField]
        private float hideTime = 5f;
		
		void Start () {
            numButtonClick = 0;
            curTime = 0;
            // The same two entry objects are added to every trigger, so one listener pair serves
            // all the buttons.
            EventTrigger.Entry e = new EventTrigger.Entry();
            e.eventID = EventTriggerType.PointerUp;
            e.callback.AddListener((data) => {
                ButtonUp((PointerEventData)data);
            });

            EventTrigger.Entry e2 = new EventTrigger.Entry();
            e2.eventID = EventTriggerType.PointerDown;
            e2.callback.AddListener((data) => {
                ButtonDown((PointerEventData)data);
            });

            for (int i = 0; i < button.Length; i++) {
                button[i].triggers.Add(e2);
                button[i].triggers.Add(e);
            }
		}
		
		void Update () {
            if (numButtonClick <= 0) {
                curTime += Time.deltaTime;
                if (curTime >= hideTime) {
                    // The timer resets whether or not a fade starts, so a UI below 0.9 alpha is
                    // only checked again after another full hideTime.
                    curTime = 0;
                    if (uiGroup.alpha >= 0.9f) {
                        LeanTween.value(gameObject, 1f, 0f, 0.2f).setOnUpdate((float value) => { uiGroup.alpha = value; }).setOnComplete(() => {
                            topLayer.SetActive(true);
                        });
                    }
                }
            }
		}
		
		
		
		private void ButtonDown(PointerEventData data)
		{
            // A fully hidden UI fades in over 0.2 seconds, and the top layer is turned off only
            // when that fade ends. A partly visible UI is snapped to full alpha at once.
            if (numButtonClick <= 0 && uiGroup.alpha <= 0)
            {
                LeanTween.value(gameObject, 0f, 1f, 0.2f).setOnUpdate((float value) => { uiGroup.alpha = value; }).setOnComplete(() => {
                    topLayer.SetActive(false);
                });
            }
            else if (numButtonClick <= 0 && uiGroup.alpha < 1)
            {
                uiGroup.alpha = 1f;
                topLayer.SetActive(false);
            }
            // Any press restarts the idle countdown, even while another button is already held.
            curTime = 0;
            numButtonClick++;
        }

        private void ButtonUp(PointerEventData data)
        {
            numButtonClick--;
        }
    }
}
