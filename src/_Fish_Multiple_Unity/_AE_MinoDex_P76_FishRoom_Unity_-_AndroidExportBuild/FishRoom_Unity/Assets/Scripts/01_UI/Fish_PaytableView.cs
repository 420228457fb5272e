/*
 * Shows a paytable panel whose pages are cycled by the next buttons; opening it always starts on
 * page 0, and any exit button hides it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Fish4 {
    public class Fish_PaytableView : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] content;
        [SerializeField]
        private GameObject[] nextButton;
        [SerializeField]
        private GameObject[] exitButton;

        int page;

        private void Awake()
        {
            foreach (GameObject item in nextButton)
            {
                item.GetComponent<Button>().onClick.AddListener(NextContent);
            }
            foreach (GameObject item in exitButton)
            {
                item.GetComponent<Button>().onClick.AddListener(HidePaytable);
            }
        }


        public void ShowPaytable()
        {
            gameObject.SetActive(true);
            foreach (GameObject item in content)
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
            // Pages wrap after index 1, going 0, 1, 0, so only content[0] and content[1] are ever
            // shown.
            if (page > 1)
            {
                page = 0;
            }
            // Every page is hidden first so that only the current one is visible after the switch.
            foreach (GameObject item in content)
            {
                item.SetActive(false);
            }
            content[page].SetActive(true);
        }
    }

}
