/*
 * Round-stage banners: place bet, no more bets, waiting for next round and shuffling. Each has
 * plain show and hide calls. Reset hides all four, and showing no-more-bets also hides the
 * place-bet and waiting banners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_StageInformView : MonoBehaviour
    {
        [SerializeField]
        private GameObject waitingNextObj;
        [SerializeField]
        private GameObject noMoreBetObj;
        [SerializeField]
        private GameObject placeBetObj;
        [SerializeField]
        private GameObject shufflingObj;

        /// <summary>
        /// The place-bet banner hides itself after two seconds through a LeanTween timer. Nothing
        /// cancels that timer, so a hide from an earlier call still fires two seconds after that
        /// call, even if the banner was shown again in between.
        /// </summary>
        public void ShowPlaceBet()
        {
            placeBetObj.SetActive(true);
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() =>
            {
                placeBetObj.SetActive(false);
            });
        }
        public void HidePlaceBet()
        {
            placeBetObj.SetActive(false);
        }

        public void ShowShuffling()
        {
            shufflingObj.SetActive(true);
        }

        public void HideShuffling()
        {
            shufflingObj.SetActive(false);
        }

        public void ShowNoMoreBet()
        {
            placeBetObj.SetActive(false);
            noMoreBetObj.SetActive(true);
            waitingNextObj.SetActive(false);
        }

        public void HideNoMoreBet()
        {
            noMoreBetObj.SetActive(false);
        }

        public void Reset()
        {
            placeBetObj.SetActive(false);
            shufflingObj.SetActive(false);
            noMoreBetObj.SetActive(false);
            waitingNextObj.SetActive(false);
        }

        public void ShowWaiting()
        {
            waitingNextObj.SetActive(true);
        }

        public void HideWaiting()
        {
            waitingNextObj.SetActive(false);
        }
    }
}
