/*
 * Shows a paged help panel whose next buttons advance the visible page and whose exit buttons hide
 * it. ShowPaytable activates the panel and resets to the first page. NextContent hides every page
 * and then shows one, cycling only between indices 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex
{
    namespace Fish
    {
        public class Fish_PaytableView : MonoBehaviour
        {
            [SerializeField] GameObject[] content;
            [SerializeField] GameObject[] nextButton;
            [SerializeField] GameObject[] exitButton;
            
            int page;

            /// <summary>
            /// Listeners are wired once here, so each next and exit object needs a Button
            /// component.
            /// </summary>
            void Awake()
            {
                foreach (var nb in nextButton)
                    nb.GetComponent<Button>().onClick.AddListener(NextContent);

                foreach (var eb in exitButton)
                    eb.GetComponent<Button>().onClick.AddListener(HidePaytable);
            }

            public void ShowPaytable()
            {
                gameObject.SetActive(true);

                foreach (var c in content)
                    c.SetActive(false);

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
                // This wraps after index 1, so paging goes 0, 1, 0 and content needs at least two
                // entries.
                if (page > 1)
                    page = 0;

                foreach (var c in content)
                    c.SetActive(false);

                content[page].SetActive(true);
            }
        }
    }
}
