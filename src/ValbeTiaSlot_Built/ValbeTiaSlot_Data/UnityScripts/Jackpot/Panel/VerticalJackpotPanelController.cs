/*
 * Jackpot panel that lists winners for every category at once, each category in its own group of
 * row nodes inside a snapping scroll view with four pages, indices 0 to 3. Next and previous
 * buttons snap the scroll rect by index. The scroll rect's page callback then sets the button
 * states and stores the page index, so dragging and button clicks keep the same index. On
 * populate, each category entry in the latest data fills the node group registered for it.
 */
using DrataVik.Slot;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class VerticalJackpotPanelController : JackpotPanelController
    {
        [System.Serializable]
        public class JackpotWinnersNodeReference
        {
            public JackpotCategory jackpotType;
            public GenericPropertiesSetter[] nodePropertiesSetters;
        }

        [SerializeField]
        private JackpotWinnersNodeReference[] jackpotWinnersNodeReferences;
        [SerializeField]
        private SnappableScrollRect scrollRect;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button previousButton;

        private int pageIndex;

        protected override void Awake()
        {
            base.Awake();
            // PageSetted is the only method that updates the buttons, so their state follows the
            // page the scroll rect reports.
            scrollRect.SetupCallBacks(PageSetted);
            nextButton.onClick.AddListener(OnNextButtonClicked);
            previousButton.onClick.AddListener(OnPreviousButtonClicked);
        }

        private void Start()
        {
            SetPage(0);
        }

        public void OnNextButtonClicked()
        {
            SetPage(pageIndex + 1);
        }

        public void OnPreviousButtonClicked()
        {
            SetPage(pageIndex - 1);
        }

        private void PageSetted(int pageIndex)
        {
            if (pageIndex == 0)
            {
                SetButtonInteractable(previousButton, false);
                SetButtonInteractable(nextButton, true);
            }
            else if (pageIndex == 3)
            {
                SetButtonInteractable(previousButton, true);
                SetButtonInteractable(nextButton, false);
            }
            else
            {
                SetButtonInteractable(nextButton, true);
                SetButtonInteractable(previousButton, true);
            }
            this.pageIndex = pageIndex;
        }

        private void SetPage(int index)
        {
            pageIndex = index;
            // Clamped to pages 0 to 3 before snapping; TabSwitched is reported even when clamping
            // leaves the page unchanged.
            if (pageIndex < 0) 
            {
                pageIndex = 0;
            }
            else if (pageIndex > 3)
            {
                pageIndex = 3;
            }
            scrollRect.SnapContentHolderByPosIndex(pageIndex);

            ReportState("TabSwitched");
        }

        private void SetButtonInteractable(Button button, bool interactable)
        {
            button.interactable = interactable;
            // Also turns off raycasts on the button's graphic, so a disabled button stops
            // receiving pointer hits.
            button.targetGraphic.raycastTarget = interactable;
        }

        public void SetCategoryProperties(JackpotCategory targetCategory, JackpotWinnerData[] datas)
        {
            for (int i = 0; i < jackpotWinnersNodeReferences.Length; i++)
            {
                // Every node group for the category is filled, not just the first; rows beyond the
                // data count are hidden, and data beyond the number of rows is not shown.
                if (jackpotWinnersNodeReferences[i].jackpotType == targetCategory)
                {
                    GenericPropertiesSetter[] winnerPropertiesSetter = jackpotWinnersNodeReferences[i].nodePropertiesSetters;
                    for (int j = 0; j < winnerPropertiesSetter.Length; j++) 
                    {
                        GenericPropertiesSetter propSetter = winnerPropertiesSetter[j];
                        if (j < datas.Length)
                        {
                            JackpotWinnerData data = datas[j];
                            propSetter.SetProperties("Username", data.playerName);
                            propSetter.SetProperties("Amount", data.amount);
                            propSetter.SetProperties("Date", data.date);
                            propSetter.SetProperties("Time", data.time);
                            propSetter.GetPropertiesObject("Thumbnail").GetComponent<GrabThumbnailUtility>().GrabImageFor(datas[j].slotId, 0, false, 0, null);
                            propSetter.gameObject.SetActive(true);
                        }
                        else
                        {
                            propSetter.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        protected override void ExecutePopulateJackpotData()
        {
            for (int i = 0; i < latestJackpotData.typeDatas.Length; i++)
            {
                // The position in typeDatas is cast to the category, so entry i must hold the data
                // for category value i.
                SetCategoryProperties((JackpotCategory)i, latestJackpotData.typeDatas[i].winnerData.ToArray());
            }
        }
    }
}
