/*
 * Fades a canvas group out after hideTime seconds with no pointer held on any watched button, and
 * brings it back on the next press. Start adds press and release handlers to each EventTrigger.
 * The handlers count held pointers and reset the idle timer, which Update advances only while that
 * count is zero or less. topLayer is switched on once the fade-out ends and off when the group is
 * shown again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoDex.MicroFish
{
    public class HideUiController : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup uiGroup;
        [SerializeField]
        private EventTrigger[] button;

        [SerializeField]
        private float hideTime = 5.0f;
        [SerializeField]
        private GameObject topLayer;
        [SerializeField]
        private int numButtonClick;

        private float curTime = 0;

        void Start()
        {
            numButtonClick = 0;
            curTime = 0.0f;

            EventTrigger.Entry buttonUpEntry = new EventTrigger.Entry()
            {
                eventID = EventTriggerType.PointerUp
            };
            // The same two Entry objects are added to every trigger.
            buttonUpEntry.callback.AddListener((data) => { ButtonUp((PointerEventData)data); });

            EventTrigger.Entry buttonDownEntry = new EventTrigger.Entry()
            {
                eventID = EventTriggerType.PointerDown
            };
            buttonDownEntry.callback.AddListener((data) => { ButtonDown((PointerEventData)data); });

            for(int i=0;i<button.Length;i++)
            {
                button[i].triggers.Add(buttonDownEntry);
                button[i].triggers.Add(buttonUpEntry);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (numButtonClick <= 0)
            {
                curTime += Time.deltaTime;

                // Resetting here means visibility is checked again only after another full
                // hideTime of idling.
                if(curTime >= hideTime)
                {
                    curTime = 0;

                    // A group already below 0.9, such as one that is hidden or mid-fade, starts no
                    // new tween.
                    if(uiGroup.alpha >= 0.9f)
                    {
                        LeanTween.value(gameObject, 1.0f, 0.0f, 0.2f).setOnUpdate((float value) => {
                            uiGroup.alpha = value;
                        }).setOnComplete(() => {
                            topLayer.SetActive(true);
                        });
                    }
                }
            }
        }


        void ButtonDown(PointerEventData data)
        {
            // A fully hidden group fades back in over 0.2 seconds, while a partly visible one
            // snaps straight to full alpha.
            if (numButtonClick <= 0 && uiGroup.alpha <= 0.0f)
            {
                LeanTween.value(gameObject, 0.0f, 1.0f, 0.2f).setOnUpdate((float value) => {
                    uiGroup.alpha = value;
                }).setOnComplete(() => {
                    topLayer.SetActive(false);
                });
            }
            else if(numButtonClick <= 0 && uiGroup.alpha < 1.0f)
            {
                uiGroup.alpha = 1.0f;
                topLayer.SetActive(false);
            }

            curTime = 0;
            numButtonClick++;
        }

        void ButtonUp(PointerEventData data)
        {
            // When the last pointer is released, Update resumes counting from the zero set on the
            // press.
            numButtonClick--;
        }
    }
}
