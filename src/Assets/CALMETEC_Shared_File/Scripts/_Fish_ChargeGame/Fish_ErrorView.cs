/*
 * Shows an error panel with an optional message; its exit button asks GameImpl to reload the scene
 * instead of only hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_ErrorView : MonoBehaviour
    {
        [SerializeField]
        private GameObject exitButton;
        [SerializeField]
        private GameObject errorMessage;

        private void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void Show(string message = null)
        {
            gameObject.SetActive(true);
            // A null message keeps whatever text is already shown.
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void Close()
        {
            FindObjectOfType<GameImpl>().RequestReloadScene();
        }
    }
}
