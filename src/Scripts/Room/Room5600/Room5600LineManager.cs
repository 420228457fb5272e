/*
 * Shows this room's winning pay lines and reacts to its special symbols 11 to 14 and symbol 1.
 * Winning lines are shown either all together, with every line-number sprite faded to half alpha
 * except the winning ones, or one after another in a loop, waiting two seconds per line. Before
 * each line in the loop, the previous line's highlights, raised icons and dimming are undone. When
 * a special symbol animates, its reel number picks which wild feature on Room5600SpinManager plays
 * its trigger. The same spin manager supplies the dimming calls and the win-of-a-kind count that
 * decides five-of-a-kind and whether all lines are shown. Language changes toggle the English and
 * Chinese objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using System.Linq;
using ValbeTia.SlotMachine.Sound;
using System;

namespace ValbeTia.SlotMachine
{
    public class Room5600LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;

        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Reset to zero at the start of every LineSlotAnimation.
        /// </summary>
        [SerializeField] int count11, count12, count13, count14;
        /// <summary>
        /// Number of the last special icon (11 to 14) animated by PlayCurrentSymbolAnimation;
        /// StopAllAdditionalIconAnimation sets it back to 0.
        /// </summary>
        int specialWild;

        protected override void DisableAllLines()
        {
            OnCleanUp();

            // The loop runs to reelsSymbols.Length but also indexes reelsLine, so reelsLine must
            // be at least that long.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color lastColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    // Restores full alpha that DisplayAllWinLine lowered to 0.5, keeping the
                    // sprite's RGB.
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(lastColor.r, lastColor.g, lastColor.b, 1.0f);
                }
                if (reelsLine[i] != null) reelsLine[i].SetActive(false);
            }
        }

        /// <summary>
        /// Returns every pay-line number to its idle look: all idle objects on, all win objects
        /// off.
        /// </summary>
        void ResetLineNumber()
        {
            foreach (GameObject idle in payLineIdleObject)
            {
                idle.SetActive(true);
            }

            foreach (GameObject win in payLineWinObject)
            {
                win.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);

            // The five-of-a-kind banner starts hidden and is only shown by FiveOfKindAnimation.
            fiveOfKind.SetActive(false);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when no win of a kind is recorded or a big win is in progress.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            // First fades every line-number sprite to half alpha; the loop below brings only the
            // winning lines back to full alpha.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color lastColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(lastColor.r, lastColor.g, lastColor.b, 0.5f);
                }
            }

            Room5600SpinManager roomSpinManager = (Room5600SpinManager)currentSlotMachine.spinManager;
            roomSpinManager.DimSpecialWild();

            foreach (var l in winningLineList)
            {
                slotIconList.Clear();

                int currLine = l.Line;

                SetAllWinLineStatus(currLine);

                // reelsSymbols and reelsLine are indexed by the line number here, so a line's
                // number sprite and line object share that index.
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[currLine] != null)
                {
                    Color lastColor = reelsSymbols[currLine].GetComponent<tk2dSprite>().color;
                    reelsSymbols[currLine].GetComponent<tk2dSprite>().color = new Color(lastColor.r, lastColor.g, lastColor.b, 1.0f);
                    reelsLine[currLine].SetActive(true);
                }

                // isDisplayingAll is passed as true, but the override below only raises the icons
                // either way.
                slotIconList = GetHitSymbolsToAnimate(currLine, l.NumberOfSymbol, 1);
                AdditionalIconAnimation(slotIconList, currLine, true);
            }
        }

        /// <summary>
        /// Returns the first icon that is not symbol 1 or a special symbol 11 to 14; for icons 11,
        /// 1, 5, 5, 7 it returns 5, and -1 if every icon is one of those.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager icon in slotIcons)
            {
                if (icon.Icon != 1 && icon.Icon != 11 && icon.Icon != 12 && icon.Icon != 13 && icon.Icon != 14)
                    return icon.Icon;
            }

            return -1;
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // The payout text for this line is drawn after the base line animation has run.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Coroutine that cycles through the winning lines: each line is cleaned up, shown, has its
        /// icons animated and paytable event fired, then stays for WinlineShowDelay seconds. After
        /// each full pass it sets hasPlayFeaturedIcon, plays no more symbol sounds and calls the
        /// callback. It repeats until stopped from outside unless playOnceOnly is true.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The check uses the winLines field, not the winningLineList argument.
            if (winLines.Count == 0) yield break;

            string metadata = "";

            bool isFirstIteration = true;

            count11 = 0;
            count12 = 0;
            count13 = 0;
            count14 = 0;

            do
            {
                foreach (var l in winningLineList)
                {
                    int currLine, matchedSymbols;

                    currLine = l.Line;
                    matchedSymbols = l.NumberOfSymbol;

                    // A line with null Metadata reuses the metadata of the last earlier line that
                    // had some.
                    if (l.Metadata != null)
                        metadata = l.Metadata;

                    Debug.Log("displaying animation for winline number:" + currLine + ", matched symbols count:" + matchedSymbols);

                    // Clears the previous line's highlights, raised icons and special-wild dimming
                    // before this line is drawn.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    Room5600SpinManager roomSpinManager = (Room5600SpinManager)currentSlotMachine.spinManager;
                    roomSpinManager.DimSpecialWild();

                    ShowCurrentWinLine(currLine);

                    slotIconList = GetHitSymbolsToAnimate(currLine, matchedSymbols, metadata, 1);
                    AdditionalIconAnimation(slotIconList, currLine);

                    int winningIcon = DetermineWinningIcon(slotIconList);
                    // A line made only of symbol 1 and special symbols reports icon 1 to the
                    // paytable.
                    if (winningIcon == -1) winningIcon = 1;

                    PaytableEvent(l, winningIcon);

                    AdditionalLineAnimation(lineReference, l);

                    // The symbol sound plays only on the first pass through the lines.
                    if (isFirstIteration)
                    {
                        int index = -1;

                        foreach (var slot in slotIconList)
                        {
                            // Symbol 1 anywhere on the line picks sound 0 and ends the scan;
                            // otherwise the last special symbol seen wins, so icons 13, 5, 11 give
                            // index 1.
                            if (slot.Icon == 1)
                            {
                                index = 0;
                                break;
                            }
                            else
                            {
                                if (slot.Icon == 11)
                                {
                                    index = 1;
                                }
                                else if (slot.Icon == 12)
                                {
                                    index = 2;
                                }
                                else if (slot.Icon == 13)
                                {
                                    index = 3;
                                }
                                else if (slot.Icon == 14)
                                {
                                    index = 4;
                                }
                            }
                        }

                        if (index != -1)
                            GameAudioManager.GetInstance<Room5600AudioManager>().PlaySymbolSfx(index);
                    }

                    // Each line stays on screen for two seconds, the value from WinlineShowDelay.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }

            } while (!playOnceOnly);
        }

        /// <summary>
        /// Picks the reel whose wild feature plays the trigger for a special symbol found on
        /// reelIndex. Symbol 11 always uses its own reel. For 12, 13 and 14, a reel whose feature
        /// object is active uses itself; if not, the trigger moves left to a reel whose feature
        /// started the wild. For 12, reel 3 maps to reel 2. For 13 and 14, reel 2 maps to 0, reel 3
        /// to 0 and reel 4 to 1. A reelIndex outside 0 to 4 leaves the target at reel 0.
        /// </summary>
        void PlaySpecialWild(int specialWild, int reelIndex)
        {
            int reelToPlaySymTrigger = 0;
            if (specialWild == 11)
            {
                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].PlaySymTrigger(specialWild);
            }
            else if (specialWild == 12)
            {
                switch (reelIndex)
                {
                    case 0:
                        reelToPlaySymTrigger = reelIndex;
                        break;
                    case 1:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = 0;
                        }
                        break;
                    case 2:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            // Symbol 12 steps back one reel, so reel 2 maps to 1 and reel 4 to 3.
                            reelToPlaySymTrigger = reelIndex - 1;
                        }
                        break;
                    case 3:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = reelIndex - 1;
                        }
                        break;
                    case 4:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = reelIndex - 1;
                        }
                        break;
                }

                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelToPlaySymTrigger].PlaySymTrigger(specialWild);
            }
            else if (specialWild == 13)
            {
                switch (reelIndex)
                {
                    case 0:
                        reelToPlaySymTrigger = reelIndex;
                        break;
                    case 1:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = 0;
                        }
                        break;
                    case 2:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            // Symbol 13 steps back two reels from reel 2, which gives reel 0.
                            reelToPlaySymTrigger = reelIndex - 2;
                        }
                        break;
                    case 3:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            // From reels 3 and 4, symbol 13 steps back three reels, giving reels 0
                            // and 1.
                            reelToPlaySymTrigger = reelIndex - 3;
                        }
                        break;
                    case 4:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = reelIndex - 3;
                        }
                        break;
                }

                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelToPlaySymTrigger].PlaySymTrigger(specialWild);
            }
            else if (specialWild == 14)
            {
                switch (reelIndex)
                {
                    case 0:
                        reelToPlaySymTrigger = reelIndex;
                        break;
                    case 1:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = 0;
                        }
                        break;
                    case 2:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            // Symbol 14 uses the same fallback as symbol 13: reel 2 maps to 0,
                            // reel 3 to 0 and reel 4 to 1.
                            reelToPlaySymTrigger = reelIndex - 2;
                        }
                        break;
                    case 3:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = reelIndex - 3;
                        }
                        break;
                    case 4:
                        if (((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelIndex].IsObjectActive())
                        {
                            reelToPlaySymTrigger = reelIndex;
                        }
                        else
                        {
                            reelToPlaySymTrigger = reelIndex - 3;
                        }
                        break;
                }
                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[reelToPlaySymTrigger].PlaySymTrigger(specialWild);
            }
        }

        protected override void ShowCurrentWinLine(int i)
        {
            ((Room5600SpinManager)currentSlotMachine.spinManager).DimAllSym(true);

            if (reelsLine != null && reelsLine.Length != 0)
            {
                // The line object for line i is shown only when the reelsLine array has entries.
                reelsLine[i].SetActive(true);
            }

            if (UseNumberGlow && reelsSymbols != null && reelsSymbols.Length != 0)
            {
                // The three-argument Color constructor sets alpha to 1, so the line number turns
                // grey but fully opaque.
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        protected override void PlayCurrentSymbolAnimation(SlotIconManager tempIcon)
        {
            tempIcon.isWinningSymbol = true;
            tempIcon.AnimateIcon();

            // For special symbols the reel number comes from the parent ReelManagerV3, and the
            // symbol is recorded in specialWild before its trigger plays.
            if (tempIcon.Icon == 11 || tempIcon.Icon == 12 || tempIcon.Icon == 13 || tempIcon.Icon == 14)
            {
                int reelIndex = tempIcon.transform.GetComponentInParent<ReelManagerV3>().reelNumber;
                specialWild = tempIcon.Icon;
                PlaySpecialWild(specialWild, reelIndex);
            }
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Only an exact count of 5 plays the banner; any other count returns the default wait
            // of 2.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 2f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n" +
                "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);

            // Returns 0, so showing all lines adds no wait for the caller.
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // When this option is set, the banner is skipped and the configured wait time is
            // returned instead.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            // The banner hides after 1.5 seconds, while the 2 returned below leaves half a second
            // before the caller goes on.
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin) return;
            foreach (var icon in iconList)
            {
                // The offset adds up: two calls without a reset move an icon by -1.2 on z, until
                // StopAllAdditionalIconAnimation restores OriginalPosition.
                icon.transform.localPosition += new Vector3(0f, 0f, -0.6f);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // FindObjectsOfType returns only active objects, so inactive icons keep whatever
            // position they have.
            List<SlotIconManager> slotIcons = new List<SlotIconManager>(FindObjectsOfType<SlotIconManager>());
            foreach (var icon in slotIcons)
            {
                icon.transform.localPosition = icon.OriginalPosition;

                Transform winFrame = icon.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }

            specialWild = 0;
        }

        public override void ClearLine()
        {
            // Only hides the line objects; unlike DisableAllLines it does not restore alpha or
            // call OnCleanUp.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null) reelsLine[i].SetActive(false);
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (GameObject gameObject in englishObject)
            {
                // Only EN shows the English objects and only CN shows the Chinese ones; any other
                // locale hides both sets.
                gameObject.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (GameObject gameObject in chineseObject)
            {
                gameObject.SetActive(data.localeCode == LocaleCode.CN);
            }
        }

    }
}
