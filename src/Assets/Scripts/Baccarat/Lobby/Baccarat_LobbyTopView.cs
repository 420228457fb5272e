/*
 * Fills the lobby's top bar from player info and keeps its balance current; each text is written
 * only when it is assigned, so a view without some of them still works.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Lobby
{
    // The lobby's top bar: the player's name, id, message and balance, and the menu button.
    public class Baccarat_LobbyTopView : MonoBehaviour
    {
        [SerializeField] private Text usernameText;
        [SerializeField] private Text playerIdText;
        [SerializeField] private Text messageText;
        [SerializeField] private Text balanceText;
        [SerializeField] private GameObject menuButton;

        public void InsertInfo(long id, string username, double credit, string avatarLink, string personalMsg, string countryCode, string playerId)
        {
            if (usernameText != null) usernameText.text = username;
            if (playerIdText != null) playerIdText.text = playerId;
            if (messageText != null) messageText.text = personalMsg;
            // The balance goes through UpdateBalance so both paths format it the same way.
            UpdateBalance(credit);
        }

        public void UpdateBalance(double credit)
        {
            // "N2" gives two decimals with group separators in the current culture, e.g. 12345.5
            // becomes 12,345.50 in an English culture.
            if (balanceText != null) balanceText.text = credit.ToString("N2");
        }

        public void CloseMenuAnimation()
        {
            if (menuButton != null) menuButton.GetComponent<Animator>().Play("InGameBackRewindAnimation");
        }
    }
}
