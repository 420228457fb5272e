/*
 * Shows a bet success or bet failure popup that closes from its button or by itself after 3
 * seconds. Both Show methods restart one shared timer that Update counts down. When the timer
 * expires, Update calls both Hide methods; each one stops the timer, hides its panel and tells
 * gameMainview it may run the next bet check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BetStatusView : MonoBehaviour
    {
        #region Properties
        [Header("Bet Success Content")]
        [SerializeField]
        private GameObject successContent;
        [SerializeField]
        private GameObject successBtn;
        [Header("Bet Failed Content")]
        [SerializeField]
        private GameObject failedContent;
        [SerializeField]
        private GameObject failedBtn;

        [SerializeField]
        private Landscape_GameMainView gameMainview;
        /// <summary>
        /// Shared by both popups, so showing one while the other is open restarts the single
        /// 3-second timer.
        /// </summary>
        private bool countDownCondition;
        private float countDownCount = 3f;

        #endregion

        #region Function
        private void Awake()
        {
            successBtn.GetComponent<Button>().onClick.AddListener(HideSuccessBet);
            failedBtn.GetComponent<Button>().onClick.AddListener(HideFailedBet);
        }

        private void Update()
        {
            if(countDownCondition == true)
            {
                countDownCount -= Time.deltaTime;
                if(countDownCount < 0)
                {
                    countDownCondition = false;
                    HideSuccessBet();
                    // Both hide calls run here, so AllowNextBetChecking is called twice on expiry.
                    HideFailedBet();
                }                
            }
        }

        public void ShowSuccessBet()
        {
            successContent.SetActive(true);
            countDownCount = 3.0f;
            countDownCondition = true;
        }

        public void ShowFailedBet()
        {
            failedContent.SetActive(true);
            countDownCount = 3.0f;
            countDownCondition = true;
        }

        public void HideSuccessBet()
        {
            // Clearing the flag stops the timer when a button closes the popup early.
            countDownCondition = false;
            successContent.SetActive(false);
            gameMainview.AllowNextBetChecking();
        }

        public void HideFailedBet()
        {
            countDownCondition = false;
            failedContent.SetActive(false);
            gameMainview.AllowNextBetChecking();
        }
        #endregion
    }
}
