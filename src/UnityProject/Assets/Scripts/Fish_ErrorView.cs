/*
 * Error panel: Show activates it and, when given a message, writes it into the Text on
 * errorMessage; the exit button, wired in Awake, calls Close, which asks the first GameImpl found
 * to reload the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class Fish_ErrorView : MonoBehaviour
    {

        [SerializeField]
        GameObject exitButton;
        [SerializeField]
        GameObject errorMessage;

        void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void Show(string message = null)
        {
            this.gameObject.SetActive(true);
            // A null message keeps whatever text the panel already shows.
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
