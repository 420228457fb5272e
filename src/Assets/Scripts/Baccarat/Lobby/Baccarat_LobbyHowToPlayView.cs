/*
 * Shows a how-to-play panel and sets the height of its scrollable content from the current
 * localization language; clicking its background or close button hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using WelleNia.Localization;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyHowToPlayView : MonoBehaviour
    {
        //prefab
        [SerializeField] GameObject background;
        [SerializeField] GameObject closeBtn;
        [SerializeField] GameObject content;

        private void Awake()
        {
            // Both listeners are added once in Awake, so they stay in place across later Show and
            // Hide calls.
            background.GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            gameObject.SetActive(true);

            string language = Localization.language;
            // Each Show scrolls the content back to the top and sizes it for the language: 4320
            // units tall for "En" and 4000 for "Cn". Any other language leaves the previous
            // position and size as they were.
            switch (language)
            {
                case "En": //English
                    content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                    content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 4320f);
                    break;
                case "Cn": //Chinese
                    content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                    content.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 4000f);
                    break;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
