/*
 * Shows at most one notice at a time and hides it after showTime seconds through a named Invoke; a
 * newer notice replaces the older one and restarts the timer.
 */
using UnityEngine;

namespace CybeTra.Game
{
    // The short notices over the bet area: a bet on both sides, too little credit, the table's maximum.
    public class Landscape_PopUpNoticeView : MonoBehaviour
    {
        [SerializeField] private GameObject invalidBetObj;
        [SerializeField] private GameObject insufficientObj;
        [SerializeField] private GameObject maxBetObj;
        [SerializeField] private float showTime = 2f;

        public void ShowInvalidBet()
        {
            Show(invalidBetObj);
        }

        public void ShowInsufficient()
        {
            Show(insufficientObj);
        }

        public void ShowMaxBet()
        {
            Show(maxBetObj);
        }

        /// <summary>
        /// Cancelling first restarts the timer: with showTime 2, a second notice at 1.5 s stays
        /// until 3.5 s instead of vanishing at 2 s.
        /// </summary>
        private void Show(GameObject notice)
        {
            CancelInvoke("HideAll");
            foreach (GameObject obj in new[] { invalidBetObj, insufficientObj, maxBetObj })
            {
                // Only the requested notice stays active; unassigned notices are skipped.
                if (obj != null) obj.SetActive(obj == notice);
            }
            Invoke("HideAll", showTime);
        }

        /// <summary>
        /// Called by name through Invoke, so renaming it breaks the timer.
        /// </summary>
        private void HideAll()
        {
            foreach (GameObject obj in new[] { invalidBetObj, insufficientObj, maxBetObj })
            {
                if (obj != null) obj.SetActive(false);
            }
        }
    }
}
