/*
 * Shows error and disconnect messages. Awake binds the exit button to reload the scene, and
 * ShowExit rebinds it to return to the lobby instead. ShowDisconnect shows the disconnect message
 * and binds its buttons to reload or to leave for the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class Fish_ErrorView : MonoBehaviour
    {
        [SerializeField]
        private GameObject exitButton;
        [SerializeField]
        private GameObject errorMessage;
        [SerializeField]
        private GameObject disconnectMessage;
        [SerializeField]
        private GameObject disconnectButton;
        [SerializeField]
        private GameObject closeButton;

        void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void CloseMessage()
        {
            disconnectMessage.SetActive(false);
        }

        public void ShowDisconnect()
        {
            disconnectMessage.SetActive(true);
            disconnectButton.GetComponent<Button>().onClick.AddListener(Close);
            closeButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
        }

        public void Show(string message = null)
        {
            gameObject.SetActive(true);
            // A null message keeps whatever text the panel already shows.
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void ShowExit(string message = null)
        {
            gameObject.SetActive(true);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
            // Removes the listener Awake added (runtime listeners only), so exit now goes only to
            // the lobby, without a scene reload.
            exitButton.GetComponent<Button>().onClick.RemoveAllListeners();
            exitButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
        }

        public void Close()
        {
            FindObjectOfType<GameImpl>().RequestReloadScene();
        }

        public void CloseToLobby()
        {
            FindObjectOfType<GameImpl>().BackToOneS();
        }
    }
}
