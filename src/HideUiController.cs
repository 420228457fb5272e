/*
 * Hides a UI canvas group after a stretch with no presses on a set of event-trigger buttons, and
 * shows it again on the next press. Start adds one shared pointer-down entry and one shared
 * pointer-up entry to every button, so ButtonDown and ButtonUp can count the presses being held.
 * While that count is zero, Update runs an idle timer that fades the group out with LeanTween and
 * then enables topLayer. ButtonDown disables topLayer again when it restores the group.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoDex.Fish10
{
    public class HideUiController : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup uiGroup = null;

        [SerializeField]
        private EventTrigger[] button = null;

        [SerializeField]
        private GameObject topLayer = null;

        [SerializeField]
        private float hideTime = 5f;

        [SerializeField]
        private int numButtonClick = 0;

        private float curTime;

        private void Start()
        {
            numButtonClick = 0;
            curTime = 0f;

            var up = new EventTrigger.Entry();
            up.eventID = EventTriggerType.PointerUp;
            up.callback.AddListener(data => { ButtonUp((PointerEventData)data); });

            var down = new EventTrigger.Entry();
            down.eventID = EventTriggerType.PointerDown;
            down.callback.AddListener(data => { ButtonDown((PointerEventData)data); });

            for (int i = 0; i < button.Length; i++)
            {
                button[i].triggers.Add(down);
                button[i].triggers.Add(up);
            }
        }

        private void Update()
        {
            if (numButtonClick > 0)
                return;

            curTime += Time.deltaTime;
            // The timer resets each time hideTime is reached, whether or not the group is hidden,
            // so the alpha check repeats every hideTime seconds.
            if (curTime >= hideTime)
            {
                curTime = 0;
                // need hide ui
                if (uiGroup.alpha >= 0.9f)
                {
                    LeanTween.value(gameObject, 1f, 0, 0.2f)
                           .setOnUpdate((float value) => {
                               uiGroup.alpha = value;
                           })
                           .setOnComplete(() => {
                               topLayer.SetActive(true);
                           });
                }
            }
        }

        private void ButtonDown(PointerEventData data)
        {
            // Only the first of overlapping presses restores the group: a fully hidden group fades
            // in over 0.2 seconds, and a partly faded one snaps straight to full alpha.
            if (numButtonClick <= 0)
            {
                if (uiGroup.alpha <= 0)
                {
                    LeanTween.value(gameObject, 0f, 1f, 0.2f)
                           .setOnUpdate((float value) => {
                               uiGroup.alpha = value;
                           })
                           .setOnComplete(() => {
                               topLayer.SetActive(false);
                           });
                }
                else if (uiGroup.alpha < 1)
                {
                    uiGroup.alpha = 1;
                    topLayer.SetActive(false);
                }
            }
            // The timer is zeroed here and does not advance while a press is held, so the group
            // hides hideTime seconds after the last release.
            curTime = 0;

            numButtonClick++;
        }

        private void ButtonUp(PointerEventData data)
        {
            numButtonClick--;
        }
    }

}
