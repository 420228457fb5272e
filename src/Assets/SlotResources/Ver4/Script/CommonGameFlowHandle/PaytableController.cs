/*
 * Drives a paytable panel and its pages. Setup stores the wild symbol ids, resets to page 0,
 * configures the dynamic pay display and hides the object. Show, Hide, Toggle and AttemptHide all
 * go through SetPanelActive, which uses the panelShowed and transiting flags to drop requests made
 * while a transition runs, except that RequestPopoutContent and AttemptHide clear transiting
 * first. Pages in contents are switched by ChangeItem, through a hide/swap/show action list or at
 * once, while RequestPopoutContent opens the panel straight onto the page mapped to a ContentType.
 * Spin and win notifications clear or highlight win indicators on the dynamic pay display and the
 * line indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using static ValbeTia.SlotMachine.UnityUI.Line.WinPresentController;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
    public class PaytableController : MonoBehaviour
    {
        [SerializeField] private UITransitionHandler panelTransitionHandler;
        [SerializeField] private GenericActionListExecutor actionExecutor;
        [SerializeField] private GameObject exitMask;
        [SerializeField] private UITransitionHandler contentTransitionHandler;
        /// <summary>
        /// Pages of the paytable; currentIndex indexes this array, and when
        /// handleContentObjectActivation is set exactly one of them is left active after a page
        /// change.
        /// </summary>
        [SerializeField] private GameObject[] contents;
        /// <summary>
        /// Pairs a ContentType with one of the contents objects by reference; RequestPopoutContent
        /// uses the first entry whose type matches.
        /// </summary>
        [SerializeField] private SpecificContentProperties[] specificContentProperties;
        /// <summary>
        /// Invoked with the page index that RequestPopoutContent opened.
        /// </summary>
        [SerializeField] private IntEvent onSpecificContentPopEvent = new IntEvent();
        [Space]
        [SerializeField] private DynamicPayController dynamicPayHandler;
        [SerializeField] private PaytableLineIndicator payLineIndicator;
        [Space]
        [SerializeField] private JackpotProgressController jackpotProgressController;
        [Space]
        [SerializeField] private GameObject extendedDisableObject;
        [SerializeField] private GameObject extendedPart;
        [Space]
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject previousButton;
        [SerializeField] private GenericUnityEventTriggerHandler stateHandler;
        /// <summary>
        /// Invoked with the page index whenever a page is set, including 0 during Setup.
        /// </summary>
        [Space] [SerializeField] private IntEvent onPageSettedEvent;
        [Space] 
        [SerializeField] private bool handleContentObjectActivation = true;
        /// <summary>
        /// When true, page changes run through the content transition handler as hide, swap, show;
        /// when false the swap happens within the same call.
        /// </summary>
        [SerializeField] private bool useDefaultTransition = true;

        /// <summary>
        /// Write-only; may be null, in which case the win-line and reset calls skip the line
        /// indicator.
        /// </summary>
        public PaytableLineIndicator PayLineIndicator
        {
            set { payLineIndicator = value; }
        }

        private int currentIndex;
        /// <summary>
        /// Holds the requested panel state, set when a transition starts rather than when it
        /// finishes.
        /// </summary>
        private bool panelShowed;
        /// <summary>
        /// While true, AttemptHide does nothing; TempBlockAttemptHide sets it for 0.1 seconds.
        /// </summary>
        private bool blockAttemptHide;
        private int[] wildIds;
        /// <summary>
        /// True while a panel show or hide transition runs; cleared by the transition handler's
        /// completion callback.
        /// </summary>
        private bool transiting;

        private void Awake()
        {
            // The exit mask starts hidden; SetPanelActive switches it on only while the panel is
            // shown.
            exitMask.SetActive(false);
        }

        /// <summary>
        /// Setup every thing to make it playable and presentable in Paytable
        /// </summary>
        /// <param name="linesCount"></param>
        /// <param name="totalBet"></param>
        /// <param name="symbolsSetupProperties"></param>
        public void Setup(int linesCount, long totalBet, DynamicPayController.SymbolSetupProperties[] symbolsSetupProperties, int[] wildIds)
        {
            this.wildIds = wildIds;
            // Resets to the first page and announces page 0 without activating contents[0]; the
            // active page object stays as it is until the next ChangeItem or popout.
            currentIndex = 0;                        
            onPageSettedEvent.Invoke(0);            
            dynamicPayHandler.Setup(linesCount, totalBet, symbolsSetupProperties);           
            // Deactivates the panel directly, without a transition; panelShowed and transiting are
            // not changed here.
            gameObject.SetActive(false);
        }        

        /// <summary>
        /// Change item by "To next"(contents list looped)
        /// </summary>
        /// <param name="toRight"></param>
        public void ChangeItem(bool toRight)
        {
            if (toRight)
            {
                currentIndex++;
            }
            else
            {
                currentIndex--;
            }

            // Wraps at both ends: with 4 pages, moving right from index 3 gives 4, which becomes
            // 0, and moving left from 0 gives -1, which becomes 3.
            if (currentIndex >= contents.Length)
            {
                currentIndex = 0;
            }
            else if (currentIndex < 0)
            {
                currentIndex = contents.Length - 1;
            }
            ChangeItem(currentIndex);
        }

        /// <summary>
        /// Change item by "To index"
        /// </summary>
        /// <param name="targetIndex"></param>
        public void ChangeItem(int targetIndex)
        {
            // The index is not range-checked; it is stored before the transition starts so that
            // SetCurrentItemActive, which runs later in the action list, reads this value.
            currentIndex = targetIndex;

            if (useDefaultTransition)
            {
                // The hide and show steps are paired with contentTransitionHandler.IsInTransiting,
                // and the page swap sits between them so it comes after the hide step and before
                // the show step.
                List<GenericActionListExecutor.ActionProperties> actionList = new List<GenericActionListExecutor.ActionProperties>();
                actionList.Add(new GenericActionListExecutor.ActionProperties(contentTransitionHandler.Hide, contentTransitionHandler.IsInTransiting));
                actionList.Add(new GenericActionListExecutor.ActionProperties(SetCurrentItemActive));
                actionList.Add(new GenericActionListExecutor.ActionProperties(contentTransitionHandler.Show, contentTransitionHandler.IsInTransiting));
                actionExecutor.ExecuteAction(actionList);
            }
            else
            {
                ExecuteSetCurrentItemActive();
            }

            if (stateHandler != null)
            {
                stateHandler.TriggerEvent("ChangeItem");
            }
        }

        /// <summary>
        /// Show up Paytable
        /// </summary>
        public void Show()
        {
            SetPanelActive(true);
        }

        /// <summary>
        /// Toggle Paytable
        /// </summary>
        public void Toggle()
        {
            SetPanelActive(!panelShowed);
        }

        /// <summary>
        /// Hide Paytable
        /// </summary>
        public void Hide()
        {
            SetPanelActive(false);
        }

        /// <summary>
        /// Request popup the content in Paytable
        /// </summary>
        /// <param name="contentTypeKey"></param>
        public void RequestPopoutContent(string contentTypeKey)
        {          
            // Enum.Parse here is case-sensitive and throws for a key that names no ContentType, so
            // the key must match a member name exactly, such as "FreeSpinInfo".
            var contentType = (ContentType)Enum.Parse(typeof(ContentType), contentTypeKey);
            RequestPopoutContent(contentType);
        }

        /// <summary>
        /// Request popup the content in Paytable
        /// </summary>
        /// <param name="contentType"></param>
        public void RequestPopoutContent(ContentType contentType)
        {
            // Finds the first specificContentProperties entry of this type, then the index of its
            // objectReference in contents; the outer loop stops at that first entry even if its
            // object is not in contents, which leaves targetIndex at -1.
            var targetIndex = -1;
            for (var i = 0; i < specificContentProperties.Length; i++)
            {
                if (specificContentProperties[i].contentType == contentType)
                {
                    for (var j = 0; j < contents.Length; j++)
                    {
                        if (specificContentProperties[i].objectReference == contents[j])
                        {
                            targetIndex = j;
                            break;
                        }                        
                    }
                    break;
                }
            }

            // When no page matches, the request does nothing.
            if (targetIndex != -1)
            {                
                if (handleContentObjectActivation)
                {
                    // The page is activated directly, without the content transition that
                    // ChangeItem uses.
                    SetItemActive(targetIndex);
                }               
                currentIndex = targetIndex;                
                // Clearing transiting first lets Show go ahead even while a panel transition is
                // still running.
                transiting = false;
                Show();
                // These come after Show, which turns the page buttons on and the extended part
                // off, so the popout view overrides them with the buttons hidden and the extended
                // part shown.
                nextButton.SetActive(false);
                previousButton.SetActive(false);
                SetExtendedActive(true);
                TempBlockAttemptHide();
                onSpecificContentPopEvent.Invoke(targetIndex);
            }           
        }

        /// <summary>
        /// Clears win highlights on the dynamic pay display and, when one is set, on the line
        /// indicator.
        /// </summary>
        public void ResetDynamicContents()
        {
            dynamicPayHandler.DisableWinIndicators();
            if (payLineIndicator != null)
            {
                payLineIndicator.DeactiveWinIndicator();
            }
        }

        /// <summary>
        /// Attempt hide paytable. If it's setted not allowed to hide will be fail     
        /// </summary>
        public void AttemptHide()
        {
            if (blockAttemptHide)
            {
                return;
            }
            // Clearing transiting keeps this hide from being dropped while a show is still
            // animating.
            transiting = false;
            SetPanelActive(false);
        }       

        /// <summary>
        /// Update new jackpot progress amount
        /// </summary>
        /// <param name="availableBetAmounts"></param>
        /// <param name="lineBet"></param>
        public void UpdateJackpotProgressAmount(long[] availableBetAmounts, int lineBet)
        {
            jackpotProgressController.SetProgressText(availableBetAmounts, lineBet);
        }

        /// <summary>
        /// Receive the change of total bet and update information in Paytable to reflect new total bet amount
        /// </summary>       
        /// <param name="parameters"></param>
        public void ReceivedBetAmountChanged(object[] parameters)
        {
            // Expects parameters[0] to be a boxed long; the unboxing cast throws
            // InvalidCastException for any other type, a boxed int included.
            dynamicPayHandler.Recalculate((long)parameters[0]);                               
        }

        /// <summary>
        /// Received line winning, and highlight related result in paytable
        /// </summary>
        /// <param name="parameters"></param>
        public void ReceivedWinLineUpdated(object[] parameters)
        {
            if (payLineIndicator == null)
            {
                return;
            }

            // parameters[0] holds the win lines and parameters[1] the per-line symbol details;
            // either cast throws if the runtime type differs.
            var winLines = (WinShowPropertiesSet.Properties[])parameters[0];
            var winLineSymbolPropertieses = (WinSymbolProperties[][])parameters[1];

            var symbolAppearPropertieses = new DynamicPayController.SymbolAppearProperties[winLines.Length];
            for (var i = 0; i < winLines.Length; i++)
            {
                int[] winlineSymbolIds;
                // Per-line symbol ids are used only when there is a detail array for every win
                // line; otherwise each line falls back to its single winSymbolId, so 3 win lines
                // with 2 detail arrays use the fallback for all three.
                if (winLineSymbolPropertieses.Length !=0 && winLineSymbolPropertieses.Length == winLines.Length)
                {
                    winlineSymbolIds = TrimWinsymbolPropertiesesToIds(winLineSymbolPropertieses[i]);
                }
                else
                {
                    winlineSymbolIds = new[] { winLines[i].winSymbolId };
                }
                symbolAppearPropertieses[i] = new DynamicPayController.SymbolAppearProperties(winlineSymbolIds, winLines[i].winSymbolCount);
            }
            dynamicPayHandler.DisplayWinIndicator(symbolAppearPropertieses);

            var lineIndexes = new int[winLines.Length];
            for (var i = 0; i < lineIndexes.Length; i++)
            {
                lineIndexes[i] = winLines[i].lineIndex;
            }
            payLineIndicator.ActivateWinLinePattern(lineIndexes);
        }

        /// <summary>
        /// Called to reset items in paytable        
        /// </summary>
        /// <param name="parameters"></param>
        public void ReceivedSpinStarted(object[] parameters)
        {
            dynamicPayHandler.DisableWinIndicators();

            if (payLineIndicator != null)
            {
                payLineIndicator.DeactiveWinIndicator();
            }
        }

        private void SetPanelActive(bool toActive)
        {

            // A show or hide requested while a transition runs is dropped, not queued.
            if (transiting)
            {                
                return;
            }

            // A request for the state already held does nothing.
            if (toActive != panelShowed)
            {
                transiting = true;
                panelShowed = toActive;

                if (toActive)
                {
                    // The object is activated before the show transition starts, whereas on hide
                    // it is deactivated only in the completion callback, after the hide transition
                    // finishes.
                    gameObject.SetActive(true);
                    panelTransitionHandler.Show(() =>
                    {
                        transiting = false;
                    });
                    if (stateHandler != null)
                    {
                        stateHandler.TriggerEvent("Show");
                    }

                    exitMask.SetActive(true);
                    nextButton.SetActive(true);
                    previousButton.SetActive(true);
                    SetExtendedActive(false);
                }
                else
                {
                    panelTransitionHandler.Hide(() =>
                    {
                        transiting = false;
                        gameObject.SetActive(false);
                    });
                    if (stateHandler != null)
                    {
                        stateHandler.TriggerEvent("Hide");
                    }
                }                
                exitMask.SetActive(toActive);
            }
        }

        private void SetItemActive(int index)
        {
            for (var i = 0; i < contents.Length; i++)
            {
                if (i == index)
                {
                    contents[i].SetActive(true);
                }
                else
                {
                    contents[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Coroutine wrapper that lets the page swap sit as a step in the action executor's list;
        /// it swaps the page, then yields one frame.
        /// </summary>
        private IEnumerator SetCurrentItemActive()
        {
            ExecuteSetCurrentItemActive();
            yield return null;
        }

        private void ExecuteSetCurrentItemActive()
        {
            if (handleContentObjectActivation)
            {
                SetItemActive(currentIndex);
            }
            onPageSettedEvent.Invoke(currentIndex);
        }

        private void TempBlockAttemptHide()
        {
            blockAttemptHide = true;
            // Cancelling first restarts the 0.1 second window on repeated popouts, so an earlier
            // pending unblock cannot end the new window early.
            CancelInvoke("UnblockAttempHide");
            // Invoke takes the method name as a string, so renaming UnblockAttempHide breaks this
            // without a compile error.
            Invoke("UnblockAttempHide", 0.1f);            
        }

        private void UnblockAttempHide()
        {
            blockAttemptHide = false;
        }

        /// <summary>
        /// extendedPart and extendedDisableObject are always left in opposite active states.
        /// </summary>
        private void SetExtendedActive(bool toActive)
        {
            extendedPart.SetActive(toActive);
            extendedDisableObject.SetActive(!toActive);
        }

        /// <summary>
        /// Returns the distinct non-wild symbol ids in order of first appearance, or the distinct
        /// wild ids when every symbol is wild; with wild id 0, ids 5, 0, 5, 7 give [5, 7] and 0, 0
        /// gives [0], and empty input gives an empty array.
        /// </summary>
        private int[] TrimWinsymbolPropertiesesToIds(WinSymbolProperties[] winSymbolPropertieses)
        {
            var resultList = new List<int>();
            for (var i = 0; i < winSymbolPropertieses.Length; i++)
            {
                if (!IsWildId(winSymbolPropertieses[i].symbolId) && !resultList.Contains(winSymbolPropertieses[i].symbolId))
                {
                    resultList.Add(winSymbolPropertieses[i].symbolId);
                }
            }

            if (resultList.Count == 0)
            {
                for (var i = 0; i < winSymbolPropertieses.Length; i++)
                {
                    if (!resultList.Contains(winSymbolPropertieses[i].symbolId))
                    {
                        resultList.Add(winSymbolPropertieses[i].symbolId);
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Linear search of the wildIds array given to Setup; it throws if Setup has not yet
        /// supplied that array.
        /// </summary>
        private bool IsWildId(int targetId)
        {
            for (var i = 0; i < wildIds.Length; i++)
            {
                if (wildIds[i] == targetId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inspector-editable pairing of a ContentType with the page object it opens.
        /// </summary>
        [Serializable]
        public class SpecificContentProperties
        {
            public ContentType contentType;
            public GameObject objectReference;
        }

        public enum ContentType
        {
            HighPaySymbolInfo, FreeSpinInfo, JackpotPlayInfo, PayLineInfo, GamingTerm, JackpotProgression,
        }        
    }
}
