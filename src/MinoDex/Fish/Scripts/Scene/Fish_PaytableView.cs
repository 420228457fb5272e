/*
 * Shows a paged paytable panel. Awake hooks every next button to NextContent and every exit button
 * to HidePaytable. ShowPaytable activates the panel on the first page, and NextContent steps
 * through pages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_PaytableView : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] content;
        [SerializeField]
        private GameObject[] nextButton;
        [SerializeField]
        private GameObject[] exitButton;
        private int page = 0;

        private void Awake()
        {
            foreach (var item in nextButton)
            {
                item.GetComponent<Button>().onClick.AddListener(NextContent);
            }
            foreach (var item in exitButton)
            {
                item.GetComponent<Button>().onClick.AddListener(HidePaytable);
            }
        }

        public void ShowPaytable()
        {
            gameObject.SetActive(true);
            // All pages are hidden first so that only one page is active at a time.
            foreach (var item in content)
            {
                item.SetActive(false);
            }
            page = 0;
            content[page].SetActive(true);
        }

        public void HidePaytable()
        {
            gameObject.SetActive(false);
        }

        public void NextContent()
        {
            page++;
            // The page goes 0, 1, 0, so only the first two content entries are ever shown, however
            // long the array is.
            if (page > 1) page = 0;
            foreach (var item in content)
            {
                item.SetActive(false);
            }
            content[page].SetActive(true);
        }
    }
}
