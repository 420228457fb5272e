/*
 * Keeps a running integer total in a UI Text, stored only as the displayed string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ProgressiveIntUITextHelper : MonoBehaviour
    {
        [SerializeField]
        private Text textComponent;

        private void Awake()
        {
            if(textComponent == null)
            {
                // Falls back to a Text on the same object.
                textComponent = this.gameObject.GetComponent<Text>();
            }
        }

        public void Reset()
        {
            textComponent.text = "0";
        }

        public void Increase(int amount)
        {
            int value = 0;

            // The current text must parse as a plain integer; for example "12" with amount 5
            // becomes "17", while text that does not parse logs an error and stays unchanged.
            if (!int.TryParse(textComponent.text, out value))
            {
                Debug.LogError("Detected unconvertable value!");
                return;
            }

            textComponent.text = (value + amount).ToString();
        }
    }
}
