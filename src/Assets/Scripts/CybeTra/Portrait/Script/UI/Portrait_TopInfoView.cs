/*
 * Information popup that Show activates and that its close button, wired in Awake, deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_TopInfoView : MonoBehaviour
    {
        [SerializeField]
        private GameObject closeButton;

        private void Awake()
        {
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
