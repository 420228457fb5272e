/*
 * Drives the win presentation for this room's reels. The coroutine loops over the winning lines
 * and, for each one, clears the previous line, picks the hit icons and resolves which icon won. It
 * then shows the line, fires the paytable event, places the payout text and waits a delay that
 * depends on whether a wild was hit. Single-line metadata also carries over between lines, so a
 * line without metadata reuses the last one seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// 1) For Ways machine
    /// 2) Typically payline will be line symbols from leftmost to right
    /// 3) Payline Article http://www.casinoslotstrategy.com/what-is-a-payline
    /// </summary>
    public class Room2800LineManager : LineManagerV3
    {
        private Vector3 defaultLinePos1;
        private Vector3 defaultLinePos2;

        public GameObject[] paylineObj;
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Counts each priority icon, with a wild (8201) adding one to every entry. Returns the
        /// first icon in priority order whose count is exactly 3. For example, [70102, 8201, 70102]
        /// gives 70102 a count of 3 and 70101 a count of 1, so it returns 70102. Three wilds return
        /// 70101. Any icon that is not in the priority list throws KeyNotFoundException.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            int iceDragonGod = 70000;
            int[] IcePriority = new int[] { 70101, 70102, 70103, 8201, 201, 202 };
            Dictionary<string, int> iconCountDictionary = new Dictionary<string, int>();

            for (int i = 0; i < IcePriority.Length; i++)
            {
                iconCountDictionary.Add(IcePriority[i].ToString(), 0);
            }

            for (int i = 0; i < slotIcons.Count; i++)
            {
                if (slotIcons[i].Icon == 8201)
                {
                    // If its wild replace it with the highest icon possible for 5 scatter
                    for (int j = 0; j < IcePriority.Length; j++)
                    {
                        iconCountDictionary[IcePriority[j].ToString()]++;
                    }
                }
                else
                {
                    iconCountDictionary[slotIcons[i].Icon.ToString()]++;
                }
            }

            // The scan follows the array order, so a higher-priority icon wins a tie. A count of 4
            // or more never matches here.
            for (int i = 0; i < iconCountDictionary.Count; i++)
            {
                int value;
                if (iconCountDictionary.TryGetValue(IcePriority[i].ToString(), out value) && value == 3)
                {
                    return IcePriority[i];
                }
            }

            // No icon reached exactly 3: a three-icon hit falls back to 70000, and any other size
            // falls back to 8201.
            if (slotIcons.Count == 3)
            {
                return iceDragonGod;
            }

            return 8201;
        }

        /// <summary>
        /// A single wild anywhere in the hit raises the hold time from 1.2 to 2.2 seconds.
        /// </summary>
        protected float WinLineDelay(List<SlotIconManager> slotIcons)
        {
            float delay = 1.2f; // default delay
            for (int i = 0; i < slotIcons.Count; i++)
            {
                if (slotIcons[i].Icon == 8201)
                {
                    delay = 2.2f;
                }
            }

            return delay;
        }

        /// <summary>
        /// Metadata is a comma list of integers with at least two entries. The payout column is 1
        /// if entry 1 is set, else 0 if entry 0 is set, else 2, where -1 means unset. For example,
        /// "-1,4" gives column 1, while "3,-1" gives column 0.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            int position = 0;
            int row = 0;
            if (winningLine.Metadata == null)
            {
                base.AdditionalLineAnimation(lineReference, winningLine);
                return;
            }
            List<int> metadataValue =
                new List<int>(Array.ConvertAll(winningLine.Metadata.Split(','), s => Convert.ToInt32(s)));
            if (metadataValue[1] != -1) //lineReference is in reversed order, 0 is the smallest row position
            {
                position = 1;
            }
            else if (metadataValue[0] != -1)
            {
                position = 0;
            }
            else
            {
                position = 2;
            }

            // The row comes from the line's reference at that column, so the payout text sits on
            // the winning symbol.
            row = lineReference[winningLine.Line][position];

            base.AdditionalLineAnimation(lineReference, winningLine);

            // The payout is placed after the base animation has run.
            payout.DisplayPayoutAt((int)winningLine.CoinWon, position, row);
        }

        #region CommandExecuted

        /// <summary>
        /// Shows every line at once and returns zero, so the caller adds no wait.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            UnityEngine.Debug.Log("Show All Win Lines ONLY" +
                                  $"\n<color=lime><b>Total Win of a Kind: {currentSlotMachine.spinManager.slotdata.totalWinOfAKind}</b></color>");

            DisplayAllWinLine(winningLineList);

            return 0f;
        }

        /// <summary>
        /// Hides the five-of-a-kind object after the given delay. It does nothing if that object
        /// was never assigned.
        /// </summary>
        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            if (fiveOfKind != null) fiveOfKind.SetActive(false);
        }

        protected override int GetRowFromWinningLine(int line, int col)
        {
            // This room's rows are offset by one from the base layout.
            return base.GetRowFromWinningLine(line, col) + 1;
        }


        /// <summary>
        /// Left empty so that hit icons get no extra animation in this room.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line,
            bool isDisplayingAll = false)
        {
        }

        /// <summary>
        /// Left empty to match the empty icon animation above.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false,
            ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            UnityEngine.Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The guard checks the stored winLines field rather than the list passed in.
            if (winLines.Count == 0)
                yield break;

            // Declared outside both loops, so a line with null metadata reuses the previous line's
            // value.
            String metadata = "";

            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    UnityEngine.Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" +
                                          numberOfSymbolWon);

                    // Each line starts from a clean slate, with the previous line hidden and its
                    // icon animations stopped.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    yield return new WaitForSeconds(0.5f);

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);

                    int icon = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);

                    PaytableEvent(winningLineObj, icon);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // Each line takes 0.5 seconds plus this delay, for example 1.7 seconds, or 2.7
                    // seconds when a wild is hit.
                    yield return new WaitForSeconds(WinLineDelay(slotIconList));

                    StopIconOnTheLine(slotIconList);
                }

                // A full pass is done, so the featured icon counts as played and the callback
                // fires once per pass.
                hasPlayFeaturedIcon = true;

                if (callback != null)
                    callback();
            } while (!playOnceOnly);
        }

        #endregion
    }
}
