/*
 * Hides a UI group after a period with no presses on any of the listed EventTriggers, then shows
 * topLayer. Start adds the same PointerDown and PointerUp entries to every trigger, so all buttons
 * feed one shared press counter. Update runs an idle timer only while no press is held; when it
 * reaches hideTime and the group is nearly opaque, it fades the alpha to 0 and activates topLayer.
 * A press brings the group back and deactivates topLayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace MinoDex.BranoNex
{
    public class HideUiController : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup uiGroup;
		
		[SerializeField]
		private EventTrigger[] button;

        [SerializeField]
        private GameObject topLayer;

        [SerializeField]
        private float hideTime = 5.0f;
        /// <summary>
        /// Number of pointers currently held on the triggers; the idle timer is paused while it is
        /// above zero.
        /// </summary>
        [SerializeField]
        private int numButtonClick;

        private float curTime;
        void Start() 
        {
            numButtonClick = 0;
            curTime = 0.0f;

            EventTrigger.Entry entryUp = new EventTrigger.Entry();  
            entryUp.eventID = EventTriggerType.PointerUp;
            entryUp.callback.AddListener((data) => { ButtonUp((PointerEventData)data); });

            EventTrigger.Entry entryDown = new EventTrigger.Entry();  
            entryDown.eventID = EventTriggerType.PointerDown;
            entryDown.callback.AddListener((data) => { ButtonDown((PointerEventData)data); });

            // The same two entry objects go on every trigger, so a press on any button counts.
            for(int i = 0; i < button.Length; ++i)
            {
                button[i].triggers.Add(entryDown);
                button[i].triggers.Add(entryUp);
            }            
        }

        void Update() 
        {
            if(numButtonClick <= 0)
            {
                curTime += Time.deltaTime;

                if(curTime >= hideTime)
                {                  
                    curTime = 0.0f;
                    // With the default hideTime of 5, after 5 idle seconds at alpha 1 this starts
                    // a 0.2-second fade. A group already fading or hidden is skipped, but the
                    // timer still resets.
                    if(uiGroup.alpha >= 0.9f)
                    {
                        LeanTween
                            .value(gameObject, 1f, 0f, 0.2f)
                            .setOnUpdate((float value)=> {uiGroup.alpha = value;})
                            .setOnComplete(()=>{topLayer.SetActive(true);});
                    }                   
                }
            }
        }

        private void ButtonDown(PointerEventData data)
        {
            // A fully hidden group fades back in over 0.2 seconds; a partly faded one snaps
            // straight to 1.
            if(numButtonClick <= 0 && uiGroup.alpha <= 0)
            {
                LeanTween
                    .value(gameObject, 0f, 1f, 0.2f)
                    .setOnUpdate((float value)=> {uiGroup.alpha = value;})
                    .setOnComplete(()=>{topLayer.SetActive(false);});
            }

            else if(numButtonClick <= 0 && uiGroup.alpha < 1)
            {
                uiGroup.alpha = 1;
                topLayer.SetActive(false);
            }

            curTime = 0.0f;

            ++numButtonClick;
        }

        private void ButtonUp(PointerEventData data)
        {
            // Each release matches an earlier press, returning the count toward zero so the timer
            // can resume.
            --numButtonClick;
        }
    }
}
