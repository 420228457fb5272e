/*
 * Drives the win-line display for this room's slot machine: it shows every winning line at once,
 * cycles through the lines one at a time, and plays the five-of-a-kind overlay. Two display paths
 * share the symbol sprites in reelsSymbols and the line objects in reelsLine. ShowAllWinLines
 * clears, then highlights all winning lines together and picks one symbol sound. LineSlotAnimation
 * instead shows each line in turn with icons, a payout and a cycling line sound. The line
 * generator found in Awake handles line-number dimming and animation for both paths, and the class
 * also switches its English and Chinese objects when the language changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Also registers itself with LanguageManager, which calls ChangeLanguage on locale changes.
    /// </summary>
    public class Room5500LineManager : LineManagerV3, ILanguageManager
    {

        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        Room5500_WinLineGenerator lineGenerator;
        /// <summary>
        /// Resets both display paths: it runs the base cleanup, then returns every number sprite to
        /// full alpha and hides every line object. reelsLine is indexed by the reelsSymbols loop,
        /// so it must be at least as long as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1);
                }
                
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Puts every pay-line number into its idle look: idle objects shown, win objects hidden.
        /// </summary>
        void ResetLineNumber()
        {
            foreach (GameObject item in payLineIdleObject)
            {
                item.SetActive(true);
            }

            foreach (GameObject item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }

        /// <summary>
        /// The scene must contain a Room5500_WinLineGenerator, because later display calls use
        /// lineGenerator without a null check.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            lineGenerator = FindObjectOfType<Room5500_WinLineGenerator>();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        [SerializeField]
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when there is no of-a-kind total or while a big win is playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            // Every number sprite is dimmed to half alpha first, so the winning lines restored to
            // full alpha below stand out.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }

            // Priority order for choosing the symbol sound: a symbol later in this list outranks
            // one earlier in it.
            List<int> symbolIdList = new List<int>
            {
                104,
                103,
                102,
                101,
                204,
                203,
                202,
                201,
                1,
                801301,
                8031,
                8021
            };

            int maxSymIndexCurrSet = -1;
            int maxSymCurrSet = symbolIdList[0];
            int maxNumberOfSymbolCurrSet = 0;

            // Per line, it restores its glow and collects the hit icons. It also keeps the
            // highest-priority symbol seen so far. With lines whose symbols sit at list index 2
            // and then index 0, the index-2 symbol is kept. Ties go to the later line because of
            // the >= test.
            foreach (var winningLineObj in winningLineList)
            {
                slotIconList.Clear();

                int currentLine = winningLineObj.Line;
                int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[currentLine] != null)
                {
                    Color c = reelsSymbols[currentLine].GetComponent<tk2dSprite>().color;
                    reelsSymbols[currentLine].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1);

                    reelsLine[currentLine].SetActive(true);
                }                

                slotIconList = GetHitSymbolsToAnimate(currentLine, numberOfSymbolWon, winningLineObj.Direction);

                // A symbol missing from the list gives FindIndex -1. That only passes the test
                // while no listed symbol has been seen yet.
                int symIndex = symbolIdList.FindIndex(x => x == winningLineObj.Symbol);
                if (symIndex >= maxSymIndexCurrSet)
                {
                    maxSymIndexCurrSet = symIndex;
                    maxSymCurrSet = winningLineObj.Symbol;

                    // The count only ever grows, so it is the largest count among lines that
                    // passed the priority test.
                    if (winningLineObj.NumberOfSymbol > maxNumberOfSymbolCurrSet) maxNumberOfSymbolCurrSet = winningLineObj.NumberOfSymbol;
                }

                AdditionalIconAnimation(slotIconList, currentLine, true);
            }

            // The line-number animation is stopped and undimmed before the coroutine starts. The
            // coroutine's first DimLine(true) then runs synchronously inside StartCoroutine,
            // before its first yield.
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);
            StartCoroutine(AllWinLineAnimation(winningLineList));

            if (maxSymCurrSet != -1)
            {
                GameAudioManager.GetInstance<Room5500AudioManager>().PlaySymbolSfx(maxSymCurrSet, maxNumberOfSymbolCurrSet);
            }
        }

        /// <summary>
        /// Plays the number animation of each winning line in list order, with a minimal wait
        /// between lines.
        /// </summary>
        IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            lineGenerator.DimLine(true);

            foreach (var winningLineObj in winningLineList)
            {
                yield return new WaitForSeconds(0.001f);
                int currentLine = winningLineObj.Line;
                lineGenerator.PlayLineNumberAnimation(currentLine);
            }
        }

        /// <summary>
        /// Adds the payout text for the line on top of the base line animation.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Shows each winning line in turn. For every line it clears the previous one, highlights
        /// the new line and its hit icons, starts its number animation and plays a line sound. It
        /// then holds for WinlineShowDelay and stops that line's icons. When playOnceOnly is false,
        /// the do-while repeats the whole cycle for as long as the coroutine runs. The callback
        /// fires after every full pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            if (winLines.Count == 0)
            {
            }
            else
            {
                int lineSfxCount = 0;

                do
                {
                    foreach (var winningLineObj in winningLineList)
                    {
                        int currentLine = winningLineObj.Line;
                        int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                        Debug.Log("displaying animation for winline number:" + currentLine + ", matched symbols count:" + numberOfSymbolWon);

                        DisableAllLines();
                        // The short wait lets the cleared state render for a frame before the next
                        // line is drawn.
                        yield return new WaitForSeconds(0.01f);

                        // This must run before AdditionalIconAnimation. It restores icon
                        // positions, otherwise the z offset added below would stack on icons
                        // shared by several lines.
                        StopAllAdditionalIconAnimation();
                        lineGenerator.DimLine(true);
                        ShowCurrentWinLine(currentLine);
                        slotIconList = GetHitSymbolsToAnimateV2(currentLine, numberOfSymbolWon, winningLineObj.Direction);
                        AdditionalIconAnimation(slotIconList, currentLine, false);

                        lineGenerator.PlayLineNumberAnimation(currentLine);

                        // Line sounds cycle through sfxLineWin. With three clips, five lines play
                        // clips 0, 1, 2, 0, 1. An empty array plays nothing, and the counter falls
                        // back to 0.
                        if (lineSfxCount < GameAudioManager.GetInstance<Room5500AudioManager>().sfxLineWin.Length)
                        {
                            GameAudioManager.GetInstance<Room5500AudioManager>().PlayLineWinSfx(lineSfxCount);
                        }
                        lineSfxCount++;
                        if (lineSfxCount >= GameAudioManager.GetInstance<Room5500AudioManager>().sfxLineWin.Length)
                        {
                            lineSfxCount = 0;
                        }

                        AdditionalLineAnimation(lineReference, winningLineObj);
                        yield return new WaitForSeconds(WinlineShowDelay());

                        StopIconOnTheLine(slotIconList);
                    }

                    hasPlayFeaturedIcon = true;

                    if (callback != null)
                        callback();
                } while (!playOnceOnly);
            }
        }

        /// <summary>
        /// Returns the seconds taken by the five-of-a-kind display, or 0 when the of-a-kind total
        /// is not exactly 5 or there is no overlay object.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0;
        }

        /// <summary>
        /// Shows all winning lines in one go and always returns 0 seconds.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" +
                "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisableAllLines();
            DisplayAllWinLine(winningLineList);

            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 0.4f;
        }

        /// <summary>
        /// When the custom option turns the animation off, only its configured wait time is
        /// returned. Otherwise the overlay is shown at unit scale and hidden after 2 seconds. The
        /// returned 2.5 seconds leaves half a second after the hide.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;

            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(2f));
            return 2.5f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Collects the icons of the first numberOfSymbolWon columns of a line, counted from the
        /// left for direction 1 or from the right for -1. With 5 columns, 3 symbols and direction
        /// -1, it starts at 4, ends at 2 and visits columns 4, 3 and 2. Each icon is marked as
        /// winning and starts its idle animation. The cast requires every icon on those cells to be
        /// a Room5500SymbolManager.
        /// </summary>
        protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
        {
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }

            List<SlotIconManager> symbolsToAnimae = new List<SlotIconManager>();
            symbolsToAnimae.Clear();

            int startColumn = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            int endColumn = startColumn + (numberOfSymbolWon - 1) * direction;

            // The loop stops one step past endColumn in the walking direction, so it works for
            // both directions.
            for (int i = startColumn; i != endColumn + direction; i += direction)
            {
                int row = GetRowFromWinningLine(line, i);
                SlotIconManager symbol = reels[i][row].GetComponent<SlotIconManager>();
                symbol.isWinningSymbol = true;
                ((Room5500SymbolManager)symbol).AnimateIdleIcon();
                symbolsToAnimae.Add(symbol);
            }

            return symbolsToAnimae;
        }

        /// <summary>
        /// Lifts each hit icon 0.6 toward the camera on z. The offset is undone only by
        /// StopAllAdditionalIconAnimation, which resets icons to OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            foreach (SlotIconManager item in iconList)
            {
                item.transform.localPosition = item.transform.localPosition + new Vector3(0f, 0f, -0.6f);
            }
        }

        /// <summary>
        /// Undoes the line-number animation and the dimming, then returns every icon in the scene
        /// to its original position and hides any child named WinFrame.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);

            foreach (var iconManager in FindObjectsOfType<SlotIconManager>())
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition;
                var frame = iconManager.transform.Find("WinFrame");
                if (frame != null)
                    frame.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the line objects only. Unlike DisableAllLines, it leaves sprite alpha alone and
        /// skips the base cleanup.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Dims all symbols through the room's spin manager, shows line i and greys its number
        /// sprite. The cast requires the spin manager to be a Room5500SpinManager.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            ((Room5500SpinManager)currentSlotMachine.spinManager).DimAllSym();

            if (reelsLine != null && reelsLine.Length != 0)
            {
                reelsLine[i].SetActive(true);
            }

            if (UseNumberGlow && reelsSymbols != null && reelsSymbols.Length != 0)
            {
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// English objects are active only for the EN locale and Chinese objects only for CN. Any
        /// other locale hides both sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in englishObject)
            {
                item.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (var item in chineseObject)
            {
                item.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
