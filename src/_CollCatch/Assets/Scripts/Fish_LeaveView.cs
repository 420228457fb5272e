/*
 * Shows and hides a leave confirmation by switching its own GameObject on and off. Cancel hides
 * it, and confirm cleans up the fish data before calling BackToOneS.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class Fish_LeaveView : MonoBehaviour
    {
        [SerializeField] GameObject confirmButton;
        [SerializeField] GameObject cancelButton;

        private void Awake()
        {
            confirmButton.GetComponent<Button>().onClick.AddListener(ConfirmLeave);
            cancelButton.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void ConfirmLeave()
        {
            // Both objects are looked up in the scene at click time, so each must exist then.
            // CleanUp runs before BackToOneS.
            FindObjectOfType<FishDataManager>().CleanUp();
            FindObjectOfType<GameImpl>().BackToOneS();
        }
    }
} 
