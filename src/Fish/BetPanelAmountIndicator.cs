using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    // The bet panel's amount indicator of the player's own gun: shows the bet amount the gun was set to.
    public class BetPanelAmountIndicator : MonoBehaviour
    {
        [SerializeField]
        private Text amountText;

        public void HandleBetAmountUpdated(int betAmount)
        {
            if (amountText != null)
            {
                amountText.text = betAmount.ToString();
            }
        }
    }
}
