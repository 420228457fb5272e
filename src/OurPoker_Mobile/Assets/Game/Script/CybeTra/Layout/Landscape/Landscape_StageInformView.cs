namespace CybeTra.Game
{
    using CybeTra.Sound;
    using UnityEngine;

    public class Landscape_StageInformView : MonoBehaviour
    {
        [SerializeField]
        private GameObject waitingNextObj;
        [SerializeField]
        private GameObject noMoreBetObj;
        [SerializeField]
        private GameObject placeBetObj;

        /*Show place your bet with sfx*/
        public void ShowPlaceBet(bool sfx) {
            placeBetObj.SetActive(true);
            if (sfx)
            {
                FindObjectOfType<Baccarat_SfxController>().PlaceYourBet();
            }
        }

        /*Hide place bet*/
        public void HidePlaceBet() {
            placeBetObj.SetActive(false);
        }

        /*Show for no more bet*/
        public void ShowNoMoreBet() {
            placeBetObj.SetActive(false);
            noMoreBetObj.SetActive(true);
            waitingNextObj.SetActive(false);
            FindObjectOfType<Baccarat_SfxController>().NoMoreBet();
        }

        /*Hide no more bet*/
        public void HideNoMoreBet() {
            noMoreBetObj.SetActive(false);
        }

        /*Reset all to hide*/
        public void Reset() {
            placeBetObj.SetActive(false);
            noMoreBetObj.SetActive(false);
            waitingNextObj.SetActive(false);
        }

        /*show for waiting result*/
        public void ShowWaiting()
        {
            waitingNextObj.SetActive(true);
        }

        /*hide for waiting result*/
        public void HideWaiting()
        {
            waitingNextObj.SetActive(false);
        }
    }
}
