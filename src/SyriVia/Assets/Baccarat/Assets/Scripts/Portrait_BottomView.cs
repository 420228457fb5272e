/*
 * Shows the player's running bet total and last win in two text labels, and opens the emoji panel
 * from its button. Callers add and remove amounts as bets change, and ResetBetValue sets both
 * labels back to zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_BottomView : MonoBehaviour
    {
        [SerializeField]
        private GameObject winObject;

        [SerializeField]
        private GameObject betObject;

        [SerializeField]
        private GameObject emojiButton;

        [SerializeField]
        private Portrait_EmojiView emojiView;

        private int betValue;

        private void Awake()
        {
            emojiButton.GetComponent<Button>().onClick.AddListener(OnClickEmoji);
        }

        private void OnClickEmoji()
        {
            emojiView.Show();
        }

        public void AddBetInfo(int amount)
        {
            // The total is kept in this field rather than read back from the label: adding 500 and
            // then 1000 shows 1500, and removing 500 after that shows 1000.
            betValue += amount;

            betObject.GetComponent<Text>().text = betValue.ToString();
        }

        public void RemoveBetInfo(int amount)
        {
            betValue -= amount;

            betObject.GetComponent<Text>().text = betValue.ToString();
        }

        public void ResetBetValue()
        {
            betValue = 0;
            betObject.GetComponent<Text>().text = betValue.ToString();
            winObject.GetComponent<Text>().text = "0";
        }

        public void InsertWinInfo(double amount)
        {
            // Overwrites the win label only; the bet total is left as it is.
            winObject.GetComponent<Text>().text = amount.ToString();
        }
    }
}
