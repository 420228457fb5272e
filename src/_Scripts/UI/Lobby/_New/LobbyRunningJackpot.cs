using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Lobby
{
    public class LobbyRunningJackpot : MonoBehaviour
    {
        #region declaration

        [Tooltip("in seconds, to poll the jackpotAmount here")]
        [Range(0.1f, 60)]
        [SerializeField]
        private float pollingInterval = 1;

        [Range(1, 100)]
        [SerializeField]
        private float offsetPercentage = 50;

        [Header("Amount to gain per seconds")]

        [SerializeField]
        private int minDeltaPerSeconds = 5;

        [SerializeField]
        private int maxDeltaPerSeconds = 20;

        [Header("Parameter to tweak")]
        [SerializeField]
        private double jackpotAmount;

        [Header("Variables")]
        [SerializeField]
        private Text jackpotText;

        private float deltaTime;
        private const string textFormat = "###,###,###,##0";
        private double currentAmount;

        #endregion declaration

        #region update
        // Use this for initialization
        void Start()
        {
            // we cheat a little to have different startup amount...
            currentAmount = GetOffSetJackpotAmount();
        }

        // Update is called once per frame
        void Update()
        {
            deltaTime += Time.deltaTime;
            if (deltaTime > pollingInterval)
            {
                deltaTime = 0;
                UpdateJackpotText();
            }
        }
        #endregion update

        private double GetOffSetJackpotAmount()
        {
            return (jackpotAmount * (100 - offsetPercentage)) / 100;
        }

        public void SetJackpotAmount(double jackpotAmount)
        {
            this.jackpotAmount = jackpotAmount;
        }


        private void UpdateJackpotText()
        {
            // offset start growin amount
            double targetJackpotAmountB = GetOffSetJackpotAmount();

            // make sure if the running number isn't lower than the actual on first load + away from server
            if (currentAmount < targetJackpotAmountB)
            {
                currentAmount = targetJackpotAmountB;
            }

            // increment if it is lower than endingJackpot
            if (currentAmount < jackpotAmount)
            {
                currentAmount += Random.Range(minDeltaPerSeconds, maxDeltaPerSeconds);

                // limit the increment to the jackpotAmount
                currentAmount = (currentAmount >= jackpotAmount ? jackpotAmount : currentAmount);
            }
            else
            {
                // reset it back to start
                currentAmount = GetOffSetJackpotAmount();
            }

            jackpotText.text = currentAmount.ToString(textFormat);
        }
    }

}
