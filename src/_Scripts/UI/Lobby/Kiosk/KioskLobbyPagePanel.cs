using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Lobby
{
    /// <summary>
    /// The kiosk lobby's page of category buttons: the icon of the category the lobby filters by stands highlighted.
    /// </summary>
    public class KioskLobbyPagePanel : MonoBehaviour
    {
        [SerializeField]
        private Button[] categoryButtons;
        [SerializeField]
        private GameObject[] highlightedIcons;

        public void SetButtonIconHighlighted(Button button)
        {
            for (int i = 0; i < categoryButtons.Length; i++)
            {
                highlightedIcons[i].SetActive(categoryButtons[i] == button);
            }
        }
    }
}
