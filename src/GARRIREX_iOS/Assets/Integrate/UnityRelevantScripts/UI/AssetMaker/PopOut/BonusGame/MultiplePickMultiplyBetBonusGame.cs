/*
 * Runs a pick-style bonus round that reveals a win decided elsewhere. The pre-active setup reads
 * the bonus win and the total bet, finds which configured multiplier and how many flip items
 * reproduce that win exactly, and builds an ordered list of results. Each click takes the next
 * entry of that list rather than a result tied to the clicked item, so list order is reveal order.
 * When the planned number of clicks is reached, the unclicked items are revealed from the rest of
 * the list. After configured delays, either a result popout or the completion call follows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.BonusGame
{
    public class MultiplePickMultiplyBetBonusGame : BonusGamePopOutPanel
    {
        /// <summary>
        /// One inspector entry per multiplier. Its array position is the propIndex used throughout,
        /// eventKey is the key sent to an item that shows this multiplier, and triggerEvent fires
        /// when such an item is clicked.
        /// </summary>
        [Serializable]
        public class MultiplierProperties
        {
            public float multiplier;
            public string eventKey;

            public UnityEvent triggerEvent;
        }

        /// <summary>
        /// One candidate way to reach the win: propIndex is the multiplier slot and flipCount the
        /// number of flip items. The total multiplier is the slot's multiplier times 2 × flipCount,
        /// or times 1 when flipCount is 0.
        /// </summary>
        public class MultiplierFlipProperties
        {
            public int propIndex;
            public int flipCount;

            public MultiplierFlipProperties(int propIndex, int flipCount)
            {
                this.propIndex = propIndex;
                this.flipCount = flipCount;
            }
        }
        
        /// <summary>
        /// One planned reveal. propIndex is -1 for a flip entry (isFlip true); otherwise it indexes
        /// multiplierProperties.
        /// </summary>
        public class ResultProperties
        {
            public int propIndex;
            public bool isFlip;

            public ResultProperties(int propIndex, bool isFlip)
            {
                this.propIndex = propIndex;
                this.isFlip = isFlip;
            }
        }

        #region CONFIGS
        // CONFIGS =========================================================
        [SerializeField] SelectableEventReactor[] items = null;

        [SerializeField] MultiplierProperties[] multiplierProperties = null;

        [SerializeField] int targetPickCount;   // the amount pickable if no flip item has gotten
        /// <summary>
        /// Together with maxPickCount, bounds the random number of clicks added to flipCount. The
        /// sum is expected to be at least flipCount + targetPickCount so that the middle section
        /// built in AssembleResultProperties has zero or more entries.
        /// </summary>
        [SerializeField] int minPickCount;

        [SerializeField] int maxPickCount;
        /// <summary>
        /// Upper limit on flips for a candidate, and also the number of flip entries in the whole
        /// list. Flips that are not clicked go into the filling block for the reveal.
        /// </summary>
        [SerializeField] int maxMultiplierFlipCount;

        [Header("Delays")]
        [SerializeField] float delayBeforeRevealUnselected;
        [SerializeField] float delayBeforeShowResult;
        [SerializeField] float delayBeforeEnd;

        [Header("Result Popout")]
        [SerializeField] bool showResult;
        [SerializeField] GenericUnityEventTriggerHandler resultPopOut;
        [SerializeField] Text[] totalWinTexts;
        [SerializeField] Text totalBetText;
        [SerializeField] Text multiplierWinText;

        [SerializeField] Button continueButton;

        [Header("General Events")]
        [SerializeField] UnityEvent onMultiplierFlipped = null;

        [SerializeField] StringEvent winAmountEvent;

        #endregion  // CONFIGS


        #region VARIABLES
        // VARIABLES =========================================================
        List<ResultProperties> presentProperties;
        /// <summary>
        /// Planned number of clicks. presentProperties entries from this position on are only shown
        /// while revealing unclicked items.
        /// </summary>
        int totalCountToClick;

        int itemClickedCount;
        /// <summary>
        /// Items already clicked this round, so the reveal step can skip them.
        /// </summary>
        List<SelectableEventReactor> clickedItems;

        #endregion  // VARIABLES

        #region OVERRIDE_METHODS

        //===========================

        protected override void ExecuteSetup(object[] parameters)
        {
            // Item listeners, the continue listener and the clicked-item list are created here.
            // ExecutePreActiveSetup only clears and refills the round state.
            base.ExecuteSetup(parameters);

            for(int i = 0; i < items.Length; i++)
            {
                items[i].RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnItemClicked);
            }

            clickedItems = new List<SelectableEventReactor>();

            if(continueButton != null)
                continueButton.onClick.AddListener(OnResultContinueButtonClicked);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);


            clickedItems.Clear();

            long win = GetBonusWinAmount();
            long totalBet = GetTotalBetAmount();
            var availableFlipProperties = GetFlipPropertieses(win, totalBet);

            // With no candidate the round is not built: presentProperties, the click count and
            // item interactability keep their earlier values, and the win text event is not sent.
            if(availableFlipProperties.Count == 0)
            {
                Debug.LogError(string.Format("Cannot find matched properties on {0}", gameObject.name));
                return;
            }

            MultiplierFlipProperties targetFlipProperties = availableFlipProperties[randomer.Next(0, availableFlipProperties.Count)];
            showingFlipProperties = targetFlipProperties;

            // Example: flipCount 1 plus 4 from randomer gives 5 clicks, one of them a flip and the
            // last one the target.
            totalCountToClick = targetFlipProperties.flipCount + randomer.Next(minPickCount, maxPickCount);

            // randomize item actions
            // randomize all except first one
            presentProperties = AssembleResultProperties(totalCountToClick, targetFlipProperties);

            for(int i = 0; i < items.Length; i++)
            {
                items[i].interactable = true;
            }

            itemClickedCount = 0;

            // The win is passed on as a string with group separators; the trailing 0 in the
            // pattern makes a zero win show as "0".
            winAmountEvent.Invoke(win.ToString("###,###,###,##0"));
        }

        void OnItemClicked(SelectableEventReactor selectable, object[] parameters)
        {
            selectable.interactable = false;
            // Results follow click order: the nth click takes the nth planned entry, whichever
            // item was clicked.
            var properties = presentProperties[itemClickedCount];

            int index = properties.propIndex;
            if(selectable.GetComponent<GenericUnityEventTriggerHandler>() != null)
            {
                selectable.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("Selected");
                // The ternary keeps multiplierProperties from being indexed with -1 on a flip
                // entry.
                selectable.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(presentProperties[itemClickedCount].isFlip ? "Flip" : multiplierProperties[index].eventKey);
            }

            // A flip entry has index -1, so it fires the shared flipped event instead of a
            // multiplier's own event.
            if(index != -1)
                multiplierProperties[index].triggerEvent.Invoke();
            else
                onMultiplierFlipped.Invoke();

            clickedItems.Add(selectable);

            itemClickedCount++;

            // Once the planned count is reached, all items are locked so no further click reads
            // past the clicked section before the reveal.
            if(itemClickedCount >= totalCountToClick)
            {
                for(int i = 0; i < items.Length; i++)
                {
                    items[i].interactable = false;
                }

                CommonFunction.DelayCall(this, delayBeforeRevealUnselected, RevealRemainingItems);
            }
        }


        void RevealRemainingItems()
        {
            for(int i = 0; i < items.Length; i++)
            {
                if(clickedItems.Contains(items[i]) == false)
                {
                    // itemClickedCount keeps counting past the clicked section, so each unclicked
                    // item, in array order, takes the next filling entry.
                    ResultProperties rProp = presentProperties[itemClickedCount];
                    if(items[i].GetComponent<GenericUnityEventTriggerHandler>() != null)
                    {
                        items[i].GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("RevealUnselect:" + (rProp.isFlip ? "Flip" : multiplierProperties[rProp.propIndex].eventKey));
                    }
                    itemClickedCount++;
                }
            }

            // showResult chooses between the popout, which waits for the continue button, and
            // ending the round directly.
            if(showResult)
            {
                CommonFunction.DelayCall(this, delayBeforeShowResult, ShowResult);
            } else
            {
                CommonFunction.DelayCall(this, delayBeforeEnd, BonusGameCompleted);
            }
        }

        #endregion  // OVERRIDE_METHODS


        /// <summary>
        /// Builds the ordered result list in three parts. First comes a shuffled block of the
        /// flips, targetPickCount − 1 target entries and random non-target entries. Then a single
        /// target entry follows, so the last click always completes the target set. Last is a
        /// shuffled filling block used for unclicked items. Example: targetPickCount 3, flipCount 1
        /// and totalCountToClick 5 give 1 flip, 2 targets and 1 non-target shuffled, then the
        /// target as the 5th click.
        /// </summary>
        List<ResultProperties> AssembleResultProperties(int totalCountToClick, MultiplierFlipProperties targetFlipProp)
        {
            List<ResultProperties> rVal = new List<ResultProperties>();
            // Approach
            // 1. Choose a multiplier and number of flip as the target(win amount).
            // 2. Make no one multiplier count as much as the count of target multiplier index.
            Dictionary<int, int> multiplierCounter = new Dictionary<int, int>();

            // 3. the multiplier that is not target should be created with max 3 count and those text will be rolled as flip at the end.
            for(int i = 0; i < multiplierProperties.Length; i++)
            {
                if(i != targetFlipProp.propIndex)
                {
                    // Only non-target slots are counted. The counts cap them below the target and
                    // tell how many of each the filling block still needs.
                    multiplierCounter.Add(i, 0);
                }
            }

            // For first one
            for(int i = 0; i < targetFlipProp.flipCount; i++)
            {
                // one flip property
                rVal.Add(new ResultProperties(-1, true));
            }

            //choose the dupplicates of target index proeprties
            for(int i = 0; i < targetPickCount - 1; i++)
            {
                rVal.Add(new ResultProperties(targetFlipProp.propIndex, false));
            }

            // the props on this stage are the target result

            int normalCount = totalCountToClick - targetFlipProp.flipCount - targetPickCount;

            // For middle ones
            // excluded target property index
            List<int> excludedIndex = new List<int>() { targetFlipProp.propIndex };

            // 3.
            for(int i = 0; i < normalCount; i++)
            {
                // The target slot, and any slot already at targetPickCount − 1, are excluded, so
                // no non-target reaches the target's count among clicked entries.
                int index = CommonFunction.RandomExclude(0, multiplierProperties.Length, excludedIndex);

                rVal.Add(new ResultProperties(index, false));

                multiplierCounter[index]++;

                // avoid the count of target index exceds
                if(multiplierCounter[index] >= (targetPickCount - 1))
                {
                    excludedIndex.Add(index);
                }
            }

            // The shuffle happens before the final target is appended, so the completing target
            // entry stays last.
            rVal = (List<ResultProperties>)CommonFunction.Shuffle(rVal, this.randomer);

            // add target as last non-target property index
            rVal.Add(new ResultProperties(targetFlipProp.propIndex, false));


            // Fill reminging multiplier properties
            List<ResultProperties> fillingProps = new List<ResultProperties>();
            foreach(var pair in multiplierCounter)
            {
                // Tops each non-target slot up to targetPickCount entries across the whole list.
                // With targetPickCount 3, a slot that has one clicked entry gets 2 more.
                int fillCount = targetPickCount - pair.Value;
                for(int i = 0; i < fillCount; i++)
                {
                    fillingProps.Add(new ResultProperties(pair.Key, false));
                }
            }
            // For last ones

            for(int i = 0; i < maxMultiplierFlipCount - targetFlipProp.flipCount; i++)
            {
                fillingProps.Add(new ResultProperties(-1, true));
            }

            // Unused flips bring the list's flip entries up to maxMultiplierFlipCount. The filling
            // block is shuffled so unclicked items reveal in random order.
            fillingProps = (List<ResultProperties>)CommonFunction.Shuffle(fillingProps, this.randomer);

            rVal.AddRange(fillingProps);

            return rVal;
        }


        /// <summary>
        /// Tests every multiplier slot. The ratio win / (bet × multiplier) must be whole; a ratio
        /// of 1 needs no flips, and any other ratio is halved into flipCount, which must be whole
        /// and at most maxMultiplierFlipCount. With bet 100 and multiplier 5: win 500 gives
        /// flipCount 0, win 2000 gives ratio 4 and flipCount 2, and win 1500 gives 1.5, which is
        /// rejected.
        /// </summary>
        List<MultiplierFlipProperties> GetFlipPropertieses(long winAmount, long totalBet)
        {
            List<MultiplierFlipProperties> flipPropertiesList = new List<MultiplierFlipProperties>();

            // Get amount of win from bet
            for(int i = 0; i < multiplierProperties.Length; i++)
            {
                // check remained number of bet and multiplier
                if(winAmount % (totalBet * (double)multiplierProperties[i].multiplier) == 0)
                {
                    double flipCount = 0;
                    double remainingFilp = winAmount / (totalBet * (double)multiplierProperties[i].multiplier);
                    if(remainingFilp != 1)
                    {
                        flipCount = remainingFilp / 2;// halfed because it is counted as minimum of 2 times of multiplier
                    }

                    // remaining bet can be filled
                    if(flipCount % 1 == 0 && flipCount <= maxMultiplierFlipCount)
                    {
                        flipPropertiesList.Add(new MultiplierFlipProperties(i, (int)flipCount));
                    }
                }
            }

            return flipPropertiesList;
        }


        void OnResultContinueButtonClicked()
        {
            resultPopOut.TriggerEventWithKey("Hide");

            // Uses the same delay before completion as the path without the popout.
            CommonFunction.DelayCall(this, delayBeforeEnd, BonusGameCompleted);
        }


        void ShowResult()
        {
            for(int i = 0; i < totalWinTexts.Length; i++)
                totalWinTexts[i].text = GetBonusWinAmount().ToString("###,###,###,##0");

            totalBetText.text = GetTotalBetAmount().ToString("###,###,###,##0");

            // Rebuilds the multiplier the same way GetFlipPropertieses split it: multiplier 5 with
            // flipCount 2 shows 20, which is the win over the bet.
            float wins = multiplierProperties[showingFlipProperties.propIndex].multiplier * (showingFlipProperties.flipCount == 0 ? 1 : 2 * showingFlipProperties.flipCount);
            // A zero multiplier is displayed as 1.
            if(wins == 0)
                wins = 1;
            multiplierWinText.text = wins.ToString();

            resultPopOut.TriggerEventWithKey("Show");
        }

        /// <summary>
        /// The candidate chosen in the pre-active setup, kept for ShowResult.
        /// </summary>
        MultiplierFlipProperties showingFlipProperties;
    }
}
