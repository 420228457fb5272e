/*
 * Fills a profile card's text fields from the values passed in and then shows it; the close button
 * hides it again. Text fields that are not assigned are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    // A seated player's profile card, opened from the seat.
    public class Landscape_ProfileView : MonoBehaviour
    {
        [SerializeField] private GameObject closeButton;
        [SerializeField] private Text displayIdText;
        [SerializeField] private Text nameText;
        [SerializeField] private Text messageText;
        [SerializeField] private Text balanceText;
        [SerializeField] private Text biggestWinText;
        [SerializeField] private Text biggestWinStreakText;
        [SerializeField] private Text winRateText;
        [SerializeField] private Text joinDateText;
        [SerializeField] private Text currencyText;

        private void Awake()
        {
            // The close button is optional here; without it the card can only be closed through
            // Hide.
            if (closeButton != null) closeButton.GetComponent<Button>().onClick.AddListener(Hide);
        }

        /// <summary>
        /// Numbers are turned into text here. The rate keeps at most two decimals and gets a
        /// percent sign, e.g. 50 gives "50%" and 33.333 gives "33.33%". The card is activated only
        /// after every field is set.
        /// </summary>
        public void Show(string displayId, string playerName, string avatarLink, string message, string balance, int biggestWin, int biggestWinStreak, float winRate, string joinDate, string currency)
        {
            SetText(displayIdText, displayId);
            SetText(nameText, playerName);
            SetText(messageText, message);
            SetText(balanceText, balance);
            SetText(biggestWinText, biggestWin.ToString());
            SetText(biggestWinStreakText, biggestWinStreak.ToString());
            SetText(winRateText, winRate.ToString("0.##") + "%");
            SetText(joinDateText, joinDate);
            SetText(currencyText, currency);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Skips unassigned text fields, so a layout can leave out any of them.
        /// </summary>
        private static void SetText(Text text, string value)
        {
            if (text != null) text.text = value;
        }
    }
}
