/*
 * Drives an error panel whose buttons end the session in one of two ways: Close asks GameImpl to
 * reload the scene, and CloseToLobby asks it to go back through BackToOneS. Awake wires the exit
 * button to Close. ShowBackLobbyMessage replaces that wiring with CloseToLobby before showing the
 * panel. ShowDisconnect shows a separate disconnect message that has its own two buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MinoDex.Fish4 {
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

        private void Awake()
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

        public void ShowBackLobbyMessage(string message = null)
        {
            // Clearing first drops the Close listener added in Awake, so from here on the exit
            // button leads only to the lobby path.
            exitButton.GetComponent<Button>().onClick.RemoveAllListeners();
            exitButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
            gameObject.SetActive(true);
            // A null message leaves whatever text the label already shows.
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void Show(string message = null)
        {
            gameObject.SetActive(true);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void CloseToLobby()
        {
            FindObjectOfType<GameImpl>().BackToOneS();
        }

        public void Close()
        {
            FindObjectOfType<GameImpl>().RequestReloadScene();
        }
    }
}
