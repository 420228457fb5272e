/*
 * Plays the dealer's animator states by name: each public method picks one fixed state for the
 * deal or an outcome and passes it to one shared helper.
 */
using UnityEngine;

namespace CybeTra.Game
{
    // The dealer at the landscape table: her animation for the deal and for each outcome.
    public class Landscape_DealerView : MonoBehaviour
    {
        [SerializeField] private Animator dealerAnimator;

        /// <summary>
        /// Uses the serialized animator if set, otherwise one on this object; with neither, the
        /// call does nothing. Each state name must exist in that animator's controller.
        /// </summary>
        private void Play(string state)
        {
            Animator animator = dealerAnimator != null ? dealerAnimator : GetComponent<Animator>();
            if (animator != null)
            {
                animator.Play(state);
            }
        }

        public void ShowSurprise() { Play("DealerSurprise"); }

        public void ShowBankerWin() { Play("DealerBankerWin"); }

        public void ShowThreeCardsBankerWin() { Play("DealerThreeCardsBankerWin"); }

        public void ShowPlayerWin() { Play("DealerPlayerWin"); }

        public void ShowThreeCardsPlayerWin() { Play("DealerThreeCardsPlayerWin"); }

        public void ShowTieWin() { Play("DealerTieWin"); }
    }
}
