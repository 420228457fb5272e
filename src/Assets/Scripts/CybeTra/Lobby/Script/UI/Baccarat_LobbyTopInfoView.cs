/*
 * Information popup with a scrolling text area. Show and Hide play pop-up and button sounds around
 * activating the object. A scroll listener wired in Awake keeps a "more" indicator visible until
 * the view reaches the bottom.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Baccarat_LobbyTopInfoView : MonoBehaviour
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
            infoScrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollChanged);
        }

        public void Show()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayPopUp();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayEmptyBtn();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// ScrollRect's normalized y runs from 1 at the top to 0 at the bottom, and goes below 0
        /// during elastic overscroll. For example, 0.3 keeps the indicator shown, while 0 or -0.05
        /// hides it.
        /// </summary>
        private void OnScrollChanged(Vector2 value)
        {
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
