/*
 * Wires the bottom bar's emoji and player-list buttons to their panels when the component wakes,
 * and shows the player count through the shared amount formatter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BottomView : MonoBehaviour
    {
        [SerializeField]
        private GameObject emojiButton = null;
        [SerializeField]
        private Landscape_EmojiView emojiView = null;
        [SerializeField]
        private GameObject playerButton = null;
        [SerializeField]
        private Text playerAmountText = null;
        [SerializeField]
        private Landscape_PlayerListManager playerListManager = null;
        private int betValue;

        private void Awake()
        {
            // The handlers are added once in Awake, so each click calls the panel's Show method
            // directly.
            emojiButton.GetComponent<Button>().onClick.AddListener(emojiView.Show);
            playerButton.GetComponent<Button>().onClick.AddListener(playerListManager.Show);
        }

        public void UpdatePlayerAmount(int value)
        {
            playerAmountText.text = AmtDisplayCalculation.SplitAmount((value));
        }
    }
}
