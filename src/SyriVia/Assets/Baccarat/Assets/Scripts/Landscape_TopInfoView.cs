/*
 * An info panel that closes with its own button and has a "more content" indicator, which is
 * hidden once the scroll view reaches the bottom and shown again when scrolled back up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_TopInfoView : MonoBehaviour
    {
        [SerializeField]
        private GameObject closeButton;
        [SerializeField]
        private GameObject infoScrollView;
        [SerializeField]
        private GameObject moreContent;

        private void Awake()
        {
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);

            infoScrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(delegate (Vector2 value) { OnScrollChanged(value); });
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnScrollChanged(Vector2 value)
        {
            // A ScrollRect's vertical normalized position is 0 at the bottom, so at or past the
            // end the indicator is hidden.
            if (value.y <= 0)
            {
                moreContent.SetActive(false);
            }
            else
            {
                moreContent.SetActive(true);
            }
        }
    }
}
