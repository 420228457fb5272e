/*
 * Draws the winning paylines on a slot grid and animates the symbols that form each win. Awake
 * builds a column-by-row grid of symbol objects from the ReelManager of each reel that
 * ReelSpinManager holds, and caches the line table that maps a line and column to a row.
 * ShowWinLinesWithAnimation starts a coroutine that shows one winning line at a time. For each
 * line it clears the previous highlight, animates the hit symbols, raises OnWinLine and the
 * paytable and line events, waits, and stops the icons, repeating the whole list unless
 * playOnceOnly is set. ShowAllWinLines lights every line at once and may play the five-of-a-kind
 * tween. ResetLineChecking stops the coroutine and clears the shared win lists; the empty virtual
 * hooks exist for subclasses to override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ValbeTia.SlotMachine{
    public class ReelsLineManager : MonoBehaviour{
        /// <summary>
        /// reelsLine holds one line graphic per payline, indexed by line number; ShowLine and
        /// ShowCurrentWinLine index it without a null check on the entry.
        /// </summary>
        [Header("Variables")]
        public GameObject[] reelsLine;
        /// <summary>
        /// Line number sprites, indexed like reelsLine; DisableAllLines reads reelsSymbols[i] for
        /// every index of reelsLine when this array is non-empty, so it must then be at least as
        /// long as reelsLine.
        /// </summary>
        public GameObject[] reelsSymbols;
        /// <summary>
        /// Hidden at scale zero in Awake and scaled up only by FiveOfKindAnimation.
        /// </summary>
        public GameObject fiveOfKind;

        public delegate void CallbackFunction();

        /// <summary>
        /// Raised with isShowing true, the first non-wild icon code, the match count and the row at
        /// column index 2 when a line is shown, and with false and zeros when it is hidden or on
        /// reset.
        /// </summary>
        public delegate void OnWinLineHandler(bool isShowing, int winIconCode, int winOfKind, int iconPos);
        public static event OnWinLineHandler OnWinLine;

        /// <summary>
        /// ResetWinInfo walks winLines by index and writes coinsWin at the same index, so coinsWin
        /// must hold at least as many entries as winLines.
        /// </summary>
        protected List<int> coinsWin = new List<int>();
        protected List<int> winLines = new List<int>();
        protected List<int> numberOfSymbol = new List<int>();
        protected Coroutine coWinLinesAnimation;
        /// <summary>
        /// Set after the first full pass of LineSlotAnimation, so the showing form of OnWinLine
        /// fires only on that pass; ResetLineChecking clears it.
        /// </summary>
        protected bool hasPlayFeaturedIcon = false;

        protected SlotMachineCore currentSlotMachine;
        protected ReelSpinManager reelSpinManager;
        /// <summary>
        /// lineReference[line][col] gives the row of the symbol that line passes through in that
        /// column.
        /// </summary>
        protected int[][] lineReference;

        protected GameObject[] reelsOne;
        protected GameObject[] reelsTwo;
        protected GameObject[] reelsThree;
        protected GameObject[] reelsFour;
        protected GameObject[] reelsFive;

        /// <summary>
        /// reels[col][row] holds the symbol GameObjects copied from each reel's ReelManager.
        /// </summary>
        protected GameObject[][] reels;

        [Header("Properties")]
        [Tooltip("Highlight / show effect on the target winning line number")]
        public bool UseNumberGlow = true;

        public List<int> CoinsWin
        {
            get
            {
                return coinsWin;
            }
        }

        public List<int> WinLines
        {
            get
            {
                return winLines;
            }
        }

        public List<int> NumberOfSymbol
        {
            get
            {
                return numberOfSymbol;
            }
        }

        /// <summary>
        /// Needs SlotMachineCore and ReelSpinManager on the same GameObject, and
        /// reelSpinManager.slotReelsObject must have at least Cols() entries.
        /// </summary>
        protected virtual void Awake() {
            if (fiveOfKind != null)
                fiveOfKind.transform.localScale = Vector3.zero;

            currentSlotMachine = GetComponent<SlotMachineCore>();
            reelSpinManager = GetComponent<ReelSpinManager>();
            lineReference = currentSlotMachine.LineDefinition();
            reels = new GameObject[currentSlotMachine.Cols()][];

            for (int i = 0; i < currentSlotMachine.Cols(); i++) {
                // This Rows()-sized array is replaced inside LinkReelManagerRowsData, so each
                // column's length follows its ReelManager's slotReels length.
                reels[i] = new GameObject[currentSlotMachine.Rows()];
                LinkReelManagerRowsData(i, ref reels[i]);
            }
        }

        /// <summary>
        /// target is passed by ref because the method assigns a new array to it; without ref,
        /// reels[reel] would keep the Rows()-sized array of nulls.
        /// </summary>
        protected void LinkReelManagerRowsData(int reel, ref GameObject[] target) {
            int size = reelSpinManager.slotReelsObject[reel].GetComponent<ReelManager>().slotReels.Length;
            target = new GameObject[size];
            reelSpinManager.slotReelsObject[reel].GetComponent<ReelManager>().slotReels.CopyTo(target, 0);
        }

        /// <summary>
        /// Zeroes entries in place and keeps the list lengths; ResetLineChecking is the call that
        /// empties the lists.
        /// </summary>
        public virtual void ResetWinInfo() {
            for (int i = 0; i < winLines.Count; i++) {
                winLines[i] = 0;
                coinsWin[i] = 0;
            }
        }

        /// <summary>
        /// Returns the first non-wild icon: for WILD, WILD, 7 it returns 7; for an empty list or an
        /// all-wild list it returns -1.
        /// </summary>
        protected virtual int DetermineWinningIcon(List<SlotIconManager> slotIcons) {
            foreach (SlotIconManager icon in slotIcons)
                if (icon.Icon != (int)SlotIconEnumManager.IconCode.WILD)
                    return icon.Icon;
            return -1;
        }

        /// <summary>
        /// Returns the WILD code if any icon in the list is wild, otherwise -1.
        /// </summary>
        protected virtual int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager icon in slotIcons)
                if (icon.Icon == (int)SlotIconEnumManager.IconCode.WILD)
                    return icon.Icon;
            return -1;
        }

        protected virtual void AdditionalLineAnimation(int[][] lineReference, Model.WinningLine winningLine) {
            Controller.SlotMachineEvent.DoUpdateSingleWinLine(winningLine);
        }

        /// <summary>
        /// The list is copied so the caller can change its own list while the coroutine's foreach
        /// runs; changing a List during foreach throws InvalidOperationException.
        /// </summary>
        public void ShowWinLinesWithAnimation(List<Model.WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null) {
            List<Model.WinningLine> tempWinningLineList = new List<Model.WinningLine>(winningLineList);
            // The handle is stored so CancelWinLineCoroutine and ResetLineChecking can stop the
            // coroutine.
            coWinLinesAnimation = StartCoroutine(LineSlotAnimation(tempWinningLineList, playOnceOnly, callback));
        }

        public void CancelWinLineCoroutine() {
            if (coWinLinesAnimation != null) StopCoroutine(coWinLinesAnimation);
        }

        protected virtual List<SlotIconManager> GetHitSymbolsToAnimate(int line, int numberOfSymbolWon, int direction = 1) {
            if (direction == -1)
                Debug.Log("winning direction from the right");

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            slotIconList.Clear();
            // Walks the line from the left reel for direction 1 and from the right reel for -1;
            // with 5 columns and 3 matches, direction 1 visits 0,1,2 and direction -1 visits
            // 4,3,2.
            int start = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            int end = start + (numberOfSymbolWon - 1) * direction;
            int i = start;
            // The do-while visits start before it tests, so numberOfSymbolWon is expected to be at
            // least 1.
            do {
                int row = GetRowFromWinningLine(line, i);
                SlotIconManager tempIcon = reels[i][row].GetComponent<SlotIconManager>();

                PlayCurrentSymbolAnimation(tempIcon);
                AssignLineForSymbolWinFrameColor(line, tempIcon);

                slotIconList.Add(tempIcon);
                i += direction;
            } while (i != end + direction);
            return slotIconList;
        }

        /// <summary>
        /// Direction 0 marks a scatter win: the metadata is a comma list with one row per reel, and
        /// -1 means no symbol on that reel; "1,-1,2" animates reel 0 row 1 and reel 2 row 2,
        /// ignoring the line table.
        /// </summary>
        protected virtual List<SlotIconManager> GetHitSymbolsToAnimate(int line, int numberOfSymbolWon, string metadata, int direction = 1) {
            if (direction == -1)
                Debug.Log("winning direction from the right");

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            slotIconList.Clear();
            // Here start and end are used only by the walk in the else branch; in the scatter case
            // they are only logged.
            int start = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            int end = start + (numberOfSymbolWon - 1) * direction;
            Debug.Log("Winning Symbols On Line, from :" + start + " -- " + end + ", number of symbol won: " + numberOfSymbolWon);
            if (direction == 0) {
                List<int> scatterMatchedCol;
                // Convert.ToInt32 throws FormatException on an entry that is not a number.
                scatterMatchedCol = new List<int>(Array.ConvertAll(metadata.Split(','), s => Convert.ToInt32(s)));

                for (int i = 0; i < scatterMatchedCol.Count; i++) {
                    if (scatterMatchedCol[i] != -1) {
                        int row = scatterMatchedCol[i];
                        SlotIconManager tempIcon = reels[i][row].GetComponent<SlotIconManager>();

                        PlayCurrentSymbolAnimation(tempIcon);
                        AssignLineForSymbolWinFrameColor(line, tempIcon);

                        slotIconList.Add(tempIcon);
                    }
                }
            } else {
                int i = start;
                do {
                    int row = GetRowFromWinningLine(line, i);
                    SlotIconManager tempIcon = reels[i][row].GetComponent<SlotIconManager>();

                    PlayCurrentSymbolAnimation(tempIcon);
                    AssignLineForSymbolWinFrameColor(line, tempIcon);

                    slotIconList.Add(tempIcon);
                    i += direction;
                } while (i != end + direction);
            }

            return slotIconList;
        }

        protected virtual void AssignLineForSymbolWinFrameColor(int line, SlotIconManager tempIcon) {

        }

        /// <summary>
        /// Marking the icon as winning keeps it bright when DimNotWinIcon or
        /// HighLightWinAndSpecialSymbol runs later.
        /// </summary>
        protected virtual void PlayCurrentSymbolAnimation(SlotIconManager tempIcon) {
            tempIcon.isWinningSymbol = true;
            tempIcon.AnimateIcon();
        }

        protected virtual int GetRowFromWinningLine(int line, int col) {
            return lineReference[line][col];
        }

        /// <summary>
        /// The metadata argument is ignored here; subclasses can override this overload to use it.
        /// </summary>
        protected virtual int GetRowFromWinningLine(int line, int col, string metadata) {
            return lineReference[line][col];
        }

        /// <summary>
        /// Loops over the whole list once per pass and holds each line on screen for
        /// WinlineShowDelay seconds after a 0.5 second gap.
        /// </summary>
        protected virtual IEnumerator LineSlotAnimation(List<Model.WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null) {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // Exits when winLines is empty, even if winningLineList holds entries, so winLines
            // must be filled before the call.
            if (winLines.Count == 0)
                yield break;
            // This is declared outside the loop, so a line whose Metadata is null reuses the
            // metadata of the previous line.
            string metadata = "";
            do {
                foreach (Model.WinningLine winningLineObj in winningLineList) {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null)
                        metadata = winningLineObj.Metadata;

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    // The previous line and its extra icon animations are cleared before the gap,
                    // so only one line is lit at a time.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    yield return new WaitForSeconds(0.5f);
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    int winIconCode = DetermineWinningIcon(slotIconList);
                    if (OnWinLine != null && !hasPlayFeaturedIcon) {
                        // lineReference[line][2] is the row the line passes through at column
                        // index 2.
                        OnWinLine(true, winIconCode, numberOfSymbolWon, lineReference[line][2]);
                    }

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The base delay is 3 seconds; with a 0.5 second gap, each line takes 3.5
                    // seconds in all.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    if (OnWinLine != null) {
                        OnWinLine(false, 0, numberOfSymbolWon, 0);
                    }

                    // The icons are stopped after the hide event so the next line starts from idle
                    // frames.
                    StopIconOnTheLine(slotIconList);
                }
                hasPlayFeaturedIcon = true;

                // The callback runs after every pass, not only the first, because the loop repeats
                // until playOnceOnly or until the coroutine is stopped.
                if (callback != null)
                    callback();
            } while (!playOnceOnly);
        }

        protected virtual void PaytableEvent(Model.WinningLine line, int iconCode) {
            Controller.SlotMachineEvent.DoUpdateWinLinePayTableIndicator(line, iconCode);
        }

        protected virtual float WinlineShowDelay() {
            return 3f;
        }

        /// <summary>
        /// Gives the same 3 seconds as the parameterless overload; a subclass can override it to
        /// vary the time by symbol code.
        /// </summary>
        protected virtual float WinlineShowDelay(int winSymbolCode) {
            return 3f;
        }

        /// <summary>
        /// Lights only the line graphic; DisplayAllWinLine tints the line number separately.
        /// </summary>
        protected virtual void SetAllWinLineStatus(int line) {
            if (reelsLine.Length != 0 && reelsLine[line] != null) {
                reelsLine[line].SetActive(true);
            }
        }

        protected virtual void StopIconOnTheLine(List<SlotIconManager> slotSymbolsList) {
            foreach (SlotIconManager icon in slotSymbolsList)
                icon.StopAnimateIcon();
            Debug.Log("Successfully stop " + slotSymbolsList.Count + " icons animation");
        }

        /// <summary>
        /// Returns how long the caller should wait: 2 seconds when totalWinOfAKind is 5 and
        /// fiveOfKind is set, otherwise 0.
        /// </summary>
        public virtual float ShowAllWinLines(List<Model.WinningLine> winningLineList) {
            float coPlaytime = 0;
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            
            //display 5 of a kind animation  if player landed on five of a kind
            if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
                coPlaytime = FiveOfKindAnimation();
            } else {
                coPlaytime = 0;
            }
            DisplayAllWinLine(winningLineList);
            return coPlaytime;
        }

        public enum SpecialIconAnimation {
            None = 0,
            FreeSpin,
            Bonus,
            Wild,
        }

        /// <summary>
        /// Reads the first Rows() entries of the array; each icon tries three special animations,
        /// and each one plays only for its own icon codes.
        /// </summary>
        public void AnimateSpecialIcon(GameObject[] reelGroupIcons) {
            for (int i = 0; i < currentSlotMachine.Rows(); i++) {
                SlotIconManager icon = reelGroupIcons[i].GetComponent<SlotIconManager>();
                icon.AnimateBonusIcon();
                icon.AnimateFreeSpinIcon();
                icon.AnimateFreeSpinWildIcon();
            }
        }

        public void AnimationSpecialIconsForAllReels() {
            for (int i = 0; i < currentSlotMachine.Cols(); i++) {
                AnimateSpecialIcon(reels[i]);
            }
        }

        protected virtual void ShowCurrentWinLine(int i) {
            if (reelsLine != null && reelsLine.Length != 0) {
                reelsLine[i].SetActive(true);
            }
            // A 0.5 grey tint marks the number of the current line; DisableAllLines restores
            // white.
            if (UseNumberGlow && reelsSymbols != null && reelsSymbols.Length != 0) {
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// The coroutine is stopped first so it cannot re-light a line after DisableAllLines runs.
        /// </summary>
        public virtual void ResetLineChecking() {
            if (coWinLinesAnimation != null)
                StopCoroutine(coWinLinesAnimation);

            // A hide event with zeros is sent so listeners drop any win display still shown.
            if (OnWinLine != null) {
                OnWinLine(false, 0, 0, 0);
            }

            hasPlayFeaturedIcon = false;
            winLines.Clear();
            coinsWin.Clear();
            numberOfSymbol.Clear();

            DisableAllLines();
            StopAllAdditionalIconAnimation();
        }

        /// <summary>
        /// Every symbol object needs a child named "iconFrame"; Transform.Find returns null
        /// otherwise, and the call on it throws.
        /// </summary>
        public virtual void ResetWinningSymbols() {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    reels[i][j].transform.Find("iconFrame").gameObject.SetActive(false);
        }

        protected virtual void DisableAllLines() {
            for (int i = 0; i < reelsLine.Length; i++) {
                if (reelsLine[i] != null)
                    reelsLine[i].SetActive(false);
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1);
            }
        }

        public void ShowLine(long LineNumber) {
            DisableAllLines();
            for (int i = 0; i < LineNumber; i++) {
                reelsLine[i].SetActive(true);
                if (UseNumberGlow)
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Scales the banner in over 0.5 seconds with a spring ease, then either plays its sprite
        /// animation and hides it when that finishes, or hides it at once if it has no animator.
        /// </summary>
        protected virtual float FiveOfKindAnimation() {
            LeanTween.scale(fiveOfKind, Vector3.one, 0.5f).setEase(LeanTweenType.easeSpring).setOnComplete(() => {
                if (fiveOfKind.GetComponent<tk2dSpriteAnimator>() != null) {
                    fiveOfKind.GetComponent<tk2dSpriteAnimator>().Play();
                    fiveOfKind.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = (arg1, arg2) => {
                        fiveOfKind.transform.localScale = Vector3.zero;
                        fiveOfKind.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
                        // The completion callback clears itself so it fires once per play.
                        fiveOfKind.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
                    };
                } else { //if show an static display on five of kind
                    fiveOfKind.transform.localScale = Vector3.zero;
                }
            });
            // The fixed 2 seconds returned here does not depend on the length of the tween or the
            // animation.
            return 2f;
        }

        protected virtual void StopAllAdditionalIconAnimation() {

        }

        /// <summary>
        /// The base versions of these symbol-based methods do nothing and report zero time;
        /// subclasses override them.
        /// </summary>
        public virtual float CheckFiveOfAKind(List<Model.WinningSymbol> winningSymbolList) {
            return 0f;
        }

        public virtual float ShowWinningSymbols(List<Model.WinningSymbol> winningSymbolList) {
            return 0f;
        }

        public virtual IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<Model.WinningSymbol> winningSymbolList) {
            yield return null;
        }

        protected virtual void AdditionalIconAnimation(List<SlotIconManager> iconsOnLine, int line, bool isDisplayingAll = false) {

        }

        /// <summary>
        /// Runs over the length of reelsSymbols but indexes reelsLine, so reelsLine must be at
        /// least as long as reelsSymbols.
        /// </summary>
        public virtual void ClearLine() {
            for (int i = 0; i != reelsSymbols.Length; i++) {
                if (reelsLine[i] != null)
                    reelsLine[i].SetActive(false);
            }
        }

        /// <summary>
        /// Lights every winning line at once with no waits, and passes isDisplayingAll as true so
        /// the hook can tell this case from the one-by-one display.
        /// </summary>
        protected virtual void DisplayAllWinLine(List<Model.WinningLine> winningLineList) {
            // A spin with totalWinOfAKind of 0 shows nothing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
                return;

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            foreach (Model.WinningLine line in winningLineList) {
                slotIconList.Clear();
                int lineNumber = line.Line;
                string metadata = "";

                if(line.Metadata != null)
                    metadata = line.Metadata;
                SetAllWinLineStatus(lineNumber);

                if (reelsSymbols.Length != 0 && reelsSymbols[lineNumber] != null && UseNumberGlow)
                    reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
                slotIconList = GetHitSymbolsToAnimate(lineNumber, line.NumberOfSymbol, metadata, line.Direction);
                AdditionalIconAnimation(slotIconList, lineNumber, true);
            }
        }
    }
}
