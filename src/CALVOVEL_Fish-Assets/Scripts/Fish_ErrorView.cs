/*
 * Shows an error panel, with or without its exit button. Pressing the button asks the active
 * GameImpl to reload the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class Fish_ErrorView : MonoBehaviour
    {
        [SerializeField] private GameObject exitButton;
        [SerializeField] private GameObject errorMessage;

        void Awake()
        {
            // Hooked once in Awake, so the button works however often the panel is shown.
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void Show(string message = null)
        {
            gameObject.SetActive(true);

            exitButton.SetActive(true);
            // A null message keeps whatever text the label already had.
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void ShowWithNoButton(string message = null)
        {
            gameObject.SetActive(true);

            // With the button hidden, the panel offers no way to close itself.
            exitButton.SetActive(false);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void Close()
        {
            // FindObjectOfType returns null when no active GameImpl exists, and this call would
            // then throw.
            FindObjectOfType<GameImpl>().RequestReloadScene();
        }
    }
}
