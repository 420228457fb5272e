/*
 * Shows a bet-change popup, plays its animation and hides the popup shortly before that animation
 * ends; calls that arrive while it is shown are ignored.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public class Room7400BetChangePopup : MonoBehaviour
    {
        [SerializeField]
        private GameObject popup;

        [SerializeField]
        private Animation animationClip;

        [SerializeField]
        bool isActive = false;

        float duration;

        private void Awake()
        {
            popup.SetActive(false);
            isActive = false;

            if (animationClip != null)
            {
                // Caches the clip length, which ShowPopup falls back on when no Animation is set.
                duration = animationClip.GetClip("BetChange Popup").length;
            }
        }

        public void ShowPopup()
        {
            if (popup != null && !isActive)
            {
                isActive = true;
                popup.SetActive(true);
                if (animationClip != null)
                {
                    animationClip.Play();
                }

                float time = animationClip != null ? animationClip.GetClip("BetChange Popup").length : duration;
                // Hiding is scheduled by method name 0.1 seconds before the end of the clip, e.g.
                // a 1.5-second clip hides after 1.4 seconds.
                Invoke("HidePopup", time - 0.1f);
            }
        }

        private void HidePopup()
        {
            if (popup != null && isActive)
            {
                isActive = false;
                popup.SetActive(false);
            }
        }
    }
}
