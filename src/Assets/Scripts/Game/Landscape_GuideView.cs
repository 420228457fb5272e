/*
 * Shows one guide page at a time, moving forward or back within the page list and hiding itself on
 * close; opening always starts on the first page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    // The table guide: pages shown one at a time, next and previous, closed by its button.
    public class Landscape_GuideView : MonoBehaviour
    {
        [SerializeField] private GameObject closeButton;
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject previousButton;
        [SerializeField] private GameObject[] pages = new GameObject[0];

        private int page;

        /// <summary>
        /// The close button must be assigned; next and previous are optional. Their handlers read
        /// page at click time, so they step from the current page.
        /// </summary>
        private void Awake()
        {
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
            if (nextButton != null) nextButton.GetComponent<Button>().onClick.AddListener(() => ShowPage(page + 1));
            if (previousButton != null) previousButton.GetComponent<Button>().onClick.AddListener(() => ShowPage(page - 1));
        }

        public void Show()
        {
            gameObject.SetActive(true);
            ShowPage(0);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void ShowPage(int index)
        {
            if (pages.Length == 0) return;
            // Steps past either end stop there: with 3 pages, next on page 2 asks for 3 and stays
            // on 2, and previous on 0 stays on 0. With no pages nothing changes.
            page = Mathf.Clamp(index, 0, pages.Length - 1);
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].SetActive(i == page);
            }
        }
    }
}
