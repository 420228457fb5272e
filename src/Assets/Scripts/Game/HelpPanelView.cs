/*
 * Runs a tabbed, paged help panel. Awake wires the next, previous, exit and tab buttons, shows
 * page 0 of every tab, hides all tab holders and then opens tab 0. contentTracker holds the
 * current page of each tab, so switching tabs keeps each tab's page. Next and previous move the
 * current tab's page by one, and the navigation buttons and page label are refreshed from that
 * index after each change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class HelpPanelView : MonoBehaviour
    {
        [System.Serializable]
        public class TabProperties
        {
            public Button tabButton;
            public GameObject highlightObject;
            public GameObject holder;
            public GameObject[] contents;
            /// <summary>
            /// Set in SetupTabProperties to the tab's array position and used to index
            /// contentTracker.
            /// </summary>
            [HideInInspector]
            public int index;
        }

        [SerializeField]
        private FishSfxController sfxController;
        [SerializeField]
        private Button[] exitButton;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private Text pageNumberText;
        [SerializeField]
        private TabProperties[] tabProperties;

        private TabProperties currentTabProperties;

        /// <summary>
        /// Current page per tab, indexed by TabProperties.index; only OffsetContent changes an
        /// entry after setup.
        /// </summary>
        private int[] contentTracker;

        private void Awake()
        {
            SetupContentNavigateButton();
            SetupTabProperties();

            for(int i = 0; i < exitButton.Length; i++)
            {
                exitButton[i].onClick.AddListener(HidePaytable);
            }
        }

        /// <summary>
        /// Only activates the object; the tab and page shown are whatever was left when the panel
        /// was last hidden.
        /// </summary>
        public void ShowPaytable()
        {
            gameObject.SetActive(true);
        }

        private void HidePaytable()
        {
            sfxController.PlayUIClickOff();
            gameObject.SetActive(false);
        }

        // content navigation Button
        private void SetupContentNavigateButton()
        {
            nextButton.onClick.AddListener(OnNextButtonClicked);
            previousButton.onClick.AddListener(OnPreviousButtonClicked);
        }

        private void OnNextButtonClicked()
        {
            OffsetContent(1);
            sfxController.PlayUIClickOn();
        }

        private void OnPreviousButtonClicked()
        {
            OffsetContent(-1);
            sfxController.PlayUIClickOn();
        }

        /// <summary>
        /// Hides previous on the first page and next on the last, which keeps OffsetContent inside
        /// the contents array; with a single page both are hidden.
        /// </summary>
        private void HandleContentNavigateButtonActivation(int contentIndex)
        {
            if(contentIndex <= 0)
            {
                previousButton.gameObject.SetActive(false);
            }
            else
            {
                previousButton.gameObject.SetActive(true);
            }

            if(contentIndex >= currentTabProperties.contents.Length - 1)
            {
                nextButton.gameObject.SetActive(false);
            }
            else
            {
                nextButton.gameObject.SetActive(true);
            }
        }

        private void SetPageNumber(int targetIndex)
        {
            // The label is one-based: index 2 of 5 pages reads "3 / 5".
            pageNumberText.text = (targetIndex + 1) + " / " + currentTabProperties.contents.Length;
        }

        // help paytable setup
        private void SetupTabProperties()
        {
            contentTracker = new int[tabProperties.Length];

            for(int i = 0; i < tabProperties.Length; i++)
            {
                var target = tabProperties[i];

                // Copy of the loop variable so each lambda captures its own tab index rather than
                // the shared loop counter.
                var targetIndex = i;

                target.tabButton.onClick.AddListener(() =>
                {
                    OnTabClicked(targetIndex);
                });

                for(int j = 0; j < target.contents.Length; j++)
                {
                    target.contents[j].SetActive(j == 0 ? true : false);
                }

                target.holder.SetActive(false);
                target.highlightObject.SetActive(false);

                contentTracker[i] = 0;

                target.index = i;
            }

            // Requires at least one tab; tab 0 starts open.
            currentTabProperties = tabProperties[0];
            SetCurrentTabActivate(true);
        }

        private void OnTabClicked(int tabIndex)
        {
            // Closes the old tab first so only the new tab's holder and highlight stay visible;
            // the old tab's page objects are left as they are for when it is reopened.
            SetCurrentTabActivate(false);

            currentTabProperties = tabProperties[tabIndex];
            SetCurrentTabActivate(true);
            sfxController.PlayUIClickOn();
        }

        private void SetCurrentTabActivate(bool toActive)
        {
            currentTabProperties.holder.SetActive(toActive);
            currentTabProperties.highlightObject.SetActive(toActive);

            // This also runs when deactivating; the activation call that follows overwrites the
            // button state for the new tab.
            HandleContentNavigateButtonActivation(contentTracker[currentTabProperties.index]);

            if(toActive)
            {
                SetPageNumber(contentTracker[currentTabProperties.index]);
            }
        }

        private void OffsetContent(int offsetValue)
        {
            // The hide uses the old index, so it must run before the tracker is updated; for
            // example, moving from page 1 by +1 hides contents[1] and then shows contents[2].
            HideCurrentContent();
            contentTracker[currentTabProperties.index] = contentTracker[currentTabProperties.index] + offsetValue;

            var targetIndex = contentTracker[currentTabProperties.index];
            ActiveContent(targetIndex);

            HandleContentNavigateButtonActivation(targetIndex);
            SetPageNumber(targetIndex);
        }

        private void HideCurrentContent()
        {
            currentTabProperties.contents[contentTracker[currentTabProperties.index]].SetActive(false);
        }

        private void ActiveContent(int targetIndex)
        {
            currentTabProperties.contents[targetIndex].SetActive(true);
        }
    }
}
