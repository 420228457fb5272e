/*
 * Leave-table confirmation popup. Show activates it, and each of the two buttons, wired in Awake,
 * hides it again. Confirm also first asks the scene's Baccarat_DataManager to leave the table,
 * while cancel only hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    using Lobby;
    using Sound;
    public class Baccarat_LobbyLeaveView : MonoBehaviour
    {
        [SerializeField]
        private GameObject confirmButton;
        [SerializeField]
        private GameObject cancelButton;
        [SerializeField]
        private Baccarat_LobbyMainView lobbyMainView;

        private void Awake()
        {
            confirmButton.GetComponent<Button>().onClick.AddListener(QuitSelected);
            cancelButton.GetComponent<Button>().onClick.AddListener(CancelSelected);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The leave request is sent before the popup deactivates itself, so a request that opens
        /// another view still runs while this one is active.
        /// </summary>
        public void QuitSelected()
        {
            FindObjectOfType<Baccarat_DataManager>().OnRequestLeaveTable();
            gameObject.SetActive(false);
        }

        public void CancelSelected()
        {
            gameObject.SetActive(false);
        }
    }
}
