/*
 * Jackpot panel that shows one category at a time behind tabs and pages through its winner list
 * with next and previous buttons. The page size equals the number of winner row handlers assigned
 * in the inspector. Each page copies its slice of the current category's winners into those rows,
 * filling in names, amounts, dates, crown and slot thumbnail, and hides any unused rows. The first
 * populate selects the first tab and the Grand category. Later populates reload the current
 * category from the latest data and keep the page index, clamped to the new page count.
 */
using DrataVik.Slot;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class HorizontalJackpotPanelController : JackpotPanelController
    {
        [Serializable]
        public class AssetReferences
        {
            [Serializable]
            public class CrownSprite
            {
                public JackpotCategory jackpotType;
                public Sprite sprite;
            }

            [Serializable]
            public class SlotSprites
            {
                public string slotId;
                public Sprite sprite;
            }

            [SerializeField]
            private CrownSprite[] crownSprites;
            [SerializeField]
            private SlotSprites[] slotSprites;

            /// <summary>
            /// Linear search that returns the first matching sprite, or null when no entry has that
            /// category; GetSlotSprites works the same way on slot ids.
            /// </summary>
            public Sprite GetCrownSprites(JackpotCategory jackpotType)
            {
                for (int i = 0; i < crownSprites.Length; i++)
                {
                    if (crownSprites[i].jackpotType == jackpotType)
                        return crownSprites[i].sprite;
                }
                return null;
            }

            public Sprite GetSlotSprites(string slotId)
            {
                for (int i = 0; i < slotSprites.Length; i++)
                {
                    if (slotSprites[i].slotId == slotId)
                        return slotSprites[i].sprite;
                }
                return null;
            }
        }

        public class JackpotCategoryProperties
        {
            public JackpotCategory jackpotType;
            public GenericPropertiesSetter propertiesHandler;
        }

        [SerializeField]
        private JackpotCategoryProperties[] jackpotCategoryPropertieses;
        [SerializeField]
        private AssetReferences assetReferences;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button previousButton;
        [SerializeField]
        private SingleActiveToggleGroup tabToggleGroup;

        [SerializeField]
        private GenericPropertiesSetter[] winnerPropertiesHandlers;

        private int maxWinnerShowPerPage;
        private JackpotData.TypeData currentShowingData;
        private int currentShowedPageIndex;
        private int currentMaxPage;
        private bool firstSet;

        protected override void Awake()
        {
            base.Awake();
            // One page holds as many winners as there are row handlers.
            maxWinnerShowPerPage = winnerPropertiesHandlers.Length;
            currentShowedPageIndex = 0;
            firstSet = true;
            nextButton.onClick.AddListener(OnNextButtonClicked);
            previousButton.onClick.AddListener(OnPreviousButtonClicked);

            tabToggleGroup.RegisterCallback(OnToggleGroupItemSelected);
        }

        public void OnNextButtonClicked()
        {
            SetPage(currentShowedPageIndex + 1);
        }

        public void OnPreviousButtonClicked()
        {
            SetPage(currentShowedPageIndex - 1);
        }

        public void OnToggleGroupItemSelected(int index)
        {
            // The tab index is cast directly to the category, so tab order must follow the enum's
            // values.
            SetCategory((JackpotCategory)index);
        }

        protected override void ExecutePopulateJackpotData()
        {
            if (firstSet)
            {
                tabToggleGroup.ManualSetActive(0);
                SetCategory(JackpotCategory.Grand);
                firstSet = false;
                return;
            }
            // Refreshes the same category; at this point currentShowingData still holds the entry
            // from the previous data.
            currentShowingData = latestJackpotData.GetData(currentShowingData.type);
            currentMaxPage = Mathf.CeilToInt((float)currentShowingData.winnerData.Count / maxWinnerShowPerPage);
            // Example: on page 2 of a category that now has 6 winners with 5 rows, currentMaxPage
            // is 2 and the page is clamped to 1; Max keeps the upper bound at 0 when there are no
            // winners.
            SetPage(Mathf.Clamp(currentShowedPageIndex, 0, Mathf.Max(0, currentMaxPage - 1)));
        }

        private void SetCategory(JackpotCategory categoryIdentifier)
        {
            currentShowingData = latestJackpotData.GetData(categoryIdentifier);
            currentShowedPageIndex = 0;
            currentMaxPage = Mathf.CeilToInt((float)currentShowingData.winnerData.Count / maxWinnerShowPerPage);
            SetPage(currentShowedPageIndex);
            // TabSwitched is also reported on the first populate, which goes through here.
            ReportState("TabSwitched");
        }

        private void SetPage(int index)
        {
            Debug.Log("Set jackpot panel to page : " + index);
            currentShowedPageIndex = index;
            // Example with 7 winners and 5 rows: page 0 covers indices 0 to 4. Page 1 starts at 5
            // with end 9, which is past the list, so end becomes 5 + (7 % 5 - 1) = 6 and two rows
            // are shown.
            int startIndex = index * maxWinnerShowPerPage;
            int endIndex = startIndex + (maxWinnerShowPerPage - 1);
            if (endIndex >= currentShowingData.winnerData.Count)
            {
                endIndex = startIndex + (currentShowingData.winnerData.Count % maxWinnerShowPerPage - 1);
            }
            JackpotWinnerData[] jackpotWinnerDatas = new JackpotWinnerData[endIndex - startIndex + 1];

            for (int i = 0; i < jackpotWinnerDatas.Length; i++)
            {
                jackpotWinnerDatas[i] = currentShowingData.winnerData[startIndex + i];
            }
            SetupWinnerPageContent(currentShowingData.type, jackpotWinnerDatas);

            // Previous is disabled on the first page and next on the last page, currentMaxPage -
            // 1.
            if (index == 0)
            {
                previousButton.interactable = false;
            }
            else
            {
                previousButton.interactable = true;
            }

            if (index == currentMaxPage - 1)
            {
                nextButton.interactable = false;
            }
            else
            {
                nextButton.interactable = true;
            }
        }

        private void SetupWinnerPageContent(JackpotCategory category, JackpotWinnerData[] winnerDatas)
        {
            for (int i = 0; i < winnerPropertiesHandlers.Length; i++)
            {
                GenericPropertiesSetter handler = winnerPropertiesHandlers[i];
                if (i < winnerDatas.Length)
                {
                    handler.gameObject.SetActive(true);
                    JackpotWinnerData winnerData = winnerDatas[i];
                    // The crown depends on the category and is the same for every row; a category
                    // or slot with no sprite entry passes null.
                    handler.SetProperties("Crown", assetReferences.GetCrownSprites(category));
                    handler.SetProperties("Username", winnerData.playerName);
                    handler.SetProperties("Thumbnail", assetReferences.GetSlotSprites(winnerData.slotId));
                    handler.SetProperties("Amount", winnerData.amount);
                    handler.SetProperties("Date", winnerData.date);
                    handler.SetProperties("Time", winnerData.time);
                    // After the Thumbnail property is set from the sprite table, the row's
                    // GrabThumbnailUtility is also asked to fetch an image for the slot id.
                    handler.GetPropertiesObject("Thumbnail").GetComponent<GrabThumbnailUtility>().GrabImageFor(winnerDatas[i].slotId, 0, false, 0, null);
                }
                else
                {
                    // Rows beyond the page's winner count are hidden, so a short last page shows
                    // fewer rows.
                    handler.gameObject.SetActive(false);
                }
            }
        }
    }
}
