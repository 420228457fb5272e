/*
 * Drives result presentation and free-spin transitions for a reel game and works with
 * SlotMachineP059, which it casts currentSlotMachine to when it hides or restores the toast. After
 * the spin result arrives, ResultPresentation sequences the win display: the big-win hold or coin
 * loop, the five-of-a-kind wait, scatter highlights, the win-line cycle, and finally
 * OnFinishPlayWinLineAnimation. Scatter results are parsed into two parallel lists, and
 * PlayScatterWin reads them to light reels from the left edge, from the right edge, or across the
 * whole grid. Entering and leaving free spins swaps the win BGM and the toast scale. Each new spin
 * re-enables instant stop and resets the symbol depth that the presentation shifted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5800SpinManager : ReelSpinManagerV3
    {
        public GameObject preFreeSpin;
        Room5800AudioManager room5800audioManager;
        private PlayControllerManagerV5 playControllerV5;
        public GameObject freeSpinMultiplierTxt;
        public GameObject multiplierGlowObject;

        /// <summary>
        /// Filled by ProcessWinningScatterData with one symbol id and one direction for each
        /// scatter entry, in response order.
        /// </summary>
        public List<int> scatterWinningSymbolList;
        public List<int> scatterDirectionList;


        protected override void Awake()
        {
            // Both references are found by type before base.Awake runs. playControllerV5 is used
            // on every spin, so a PlayControllerManagerV5 must exist in the scene.
            room5800audioManager = FindObjectOfType<Room5800AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            base.Awake();
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType = SpinManager.Type.Spin)
        {
            // Instant stop stays blocked during presentation. GetSpinInfo and GetFreeSpinInfo turn
            // it back on.
            playControllerV5.disableInstantStop = true;
            audioMixerManager.StopASInSpinBgm();
            // Moves every symbol to z -0.01 for the presentation. ShowSymbol() at the next spin
            // moves them back to 0.
            ShowSymbol(-0.01f);
            SpecialEventChecking(spinType);
            
            // A jackpot result with a positive amount ends the presentation here, so none of the
            // win steps below run for it.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) yield break;

            if (totalCoinsWin > 0)
            {
                // Waits 0.2 s before the big-win check.
                yield return new WaitForSeconds(2.0f / 10.0f);
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    inBigWin = true;
                    
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
                    // A five-of-a-kind result gets a 2.5 s coin loop (1.25 × 2) instead of the
                    // default length.
                    if (slotdata.totalWinOfAKind == 5) StartCoroutine(UpdateCoinLoop(1.25f * 2.0f));
                    else StartCoroutine(UpdateCoinLoop());
                }
                
                float fiveOfAkindTime = 0f;
                // A positive time is waited out plus 0.5 s, and zero skips the wait. The
                // five-of-a-kind sfx is still requested on every win whenever the machine supports
                // custom audio.
                fiveOfAkindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                
                if (currentSlotMachine is ISupportCustomAudioV2) ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                
                if (fiveOfAkindTime > 0)
                {
                    yield return new WaitForSeconds(fiveOfAkindTime + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin) ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();

                // Normal wins show lines, scatters and high-symbol sfx here. For big wins,
                // OnBigWinFinish does this after the big-win display closes.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayScatterWin();
                    PlayHighSymbolSfx();
                }
                
                DimNotWinningIcon();
                
                if (isBigWin)
                {
                    // Copies the total into slotdata, because ShowBigWin reads slotdata.totalWin.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                
                // A manual spin with no respin left and no pending autospin.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL &&
                        slotdata.freeSpinTotalCount == 0) SM_PlayControllerManager.ShowSpinButton(0.3f);
                    if (!isBigWin)
                    {
                        // Free spins, a bonus, or a win without lines finish at once. Otherwise,
                        // after 2 s the line animation plays and calls
                        // OnFinishPlayWinLineAnimation itself.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 ||
                            slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0) yield return new WaitForSeconds(2.0f);
                            StopIconAnimate();
                            PlayWinLineAnimation(
                                OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // Covers free spins, respins and pending autospin. A win without lines gets
                    // its scatter highlight and is held for symbolAnimationTime. Big wins finish
                    // through OnBigWinFinish instead.
                    if (slotdata.winLineCount == 0) {
                        PlayScatterWin();
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }
                    if (!isBigWin) OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // When no coins are won, presentation finishes at once.
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override void ProcessWinningScatterData(string rawJsonData)
        {
            // Reads the "WinningScatter" array, where each entry carries Symbol, Direction,
            // CoinsWin and NumberOfSymbol.
            var jsonClass = JSON.Parse(rawJsonData);
            var MegaWinPresent = jsonClass["WinningScatter"].AsArray;
            winningLineList.Clear();
            scatterWinningSymbolList.Clear();
            scatterDirectionList.Clear();
            foreach (KeyValuePair<string, JSONNode> item in MegaWinPresent)
            {
                JSONNode wl = (JSONNode) item;
                scatterWinningSymbolList.Add(wl["Symbol"].AsInt);
                scatterDirectionList.Add(wl["Direction"].AsInt);
                // sCoinWin and numberOfScatterSymbolsInLine keep only the last entry's values.
                // Each entry's CoinsWin is appended to coinsWin, which is not cleared in this
                // method.
                sCoinWin = wl["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = wl["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        private void PlayScatterWin()
        {
            // Nothing is lit unless the last parsed scatter entry won coins.
            if (sCoinWin > 0)
            {
                // With two or more entries, every reel and row is scanned. An icon matches if it
                // equals the first entry's symbol or is icon 1.
                if (scatterWinningSymbolList.Count > 1)
                {
                    for (var i = 0; i < reelManager.Length; i++)
                    {
                        for (var j = 0; j < currentSlotMachine.Rows(); j++)
                        {
                            SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                            if (slotIconManager.Icon == scatterWinningSymbolList[0] || slotIconManager.Icon == 1)
                            {
                                // The cast requires each matching icon manager to be a
                                // Room5800SymbolManager.
                                Room5800SymbolManager symbol =
                                    (Room5800SymbolManager) slotIconManager;
                                symbol.isWinningSymbol = true;
                                symbol.SetIconColorToWhite();
                                slotIconManager.AnimateIcon();
                                symbol.GetFrame().SetActive(true);
                            }
                        }
                    }
                }
                else
                {
                    // With one entry, numberOfScatterSymbolsInLine reels are lit from one edge.
                    // For example, with five reels and a count of 3, "from the left" covers reels
                    // 0 to 2 and "from the right" covers reels 4, 3 and 2.
                    if (IsFromLeft())
                    {
                        for (var i = 0; i < numberOfScatterSymbolsInLine; i++)
                        {
                            for (var j = 0; j < currentSlotMachine.Rows(); j++)
                            {
                                SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                                if (slotIconManager.Icon == scatterWinningSymbolList[0] || slotIconManager.Icon == 1)
                                {
                                    Room5800SymbolManager symbol =
                                        (Room5800SymbolManager) slotIconManager;
                                    symbol.isWinningSymbol = true;
                                    symbol.SetIconColorToWhite();
                                    slotIconManager.AnimateIcon();
                                    symbol.GetFrame().SetActive(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (var i = reelManager.Length - 1;
                            i >= reelManager.Length - numberOfScatterSymbolsInLine;
                            i--)
                        {
                            for (var j = 0; j < currentSlotMachine.Rows(); j++)
                            {
                                SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                                if (slotIconManager.Icon == scatterWinningSymbolList[0] || slotIconManager.Icon == 1)
                                {
                                    Room5800SymbolManager symbol =
                                        (Room5800SymbolManager) slotIconManager;
                                    symbol.isWinningSymbol = true;
                                    symbol.SetIconColorToWhite();
                                    slotIconManager.AnimateIcon();
                                    symbol.GetFrame().SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool IsFromLeft()
        {
            bool result = false;
            // Only a single entry with direction 1 counts as from the left. An empty list, or a
            // single entry with any other direction, gives false.
            if (scatterDirectionList.Count == 1)
            {
                result = scatterDirectionList[0] == 1 ? true : false;
            }

            return result;
        }

        protected override
            IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Locks input and clears the total, then waits REEL_WAIT_TIME and plays the free-spin
            // sfx and symbol animations. After FreeSpinTimeDelay it hides the controls and stops
            // autospin, then shows the feature popup.
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            ShowSymbol(0);
            // From bonus mode it plays the free-spin selection, fades the BGM and raises the mode
            // update with NORMAL and BONUS. Any other mode gets the plain free-spin popup.
            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Shrinks the toast to zero scale and switches the win BGM to the free-spin clip before
        /// the base entry runs. ExitFreeSpinMode restores scale 1 and the normal clip.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP059)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            base.EnterFreeSpinMode();
        }

        public override void ExitFreeSpinMode()
        {
            // Clears the accumulated win and freeType before the base exit runs.
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP059)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        protected override void ProcessPreFreeSpinData(string response)
        {
            string rawJsonData = response;
            var jsonClass = JSON.Parse(rawJsonData);

            // Restores the total and current free-spin counts and the free type from the response,
            // then shows the free-spin popup.
            slotdata.freeSpinTotalCount = jsonClass["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = jsonClass["CurrentFreeSpins"].AsInt;

            freeType = jsonClass["FreeType"].AsInt;
            
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount,
            ref int freespinIconCount, ref int jackpotIcon)
        {
            // Counts are added onto the ref totals, so they build up reel by reel. Icon 5 adds to
            // the jackpot count, 3 to the bonus count and 25 to the free-spin count, and every
            // other icon is skipped.
            for (int j = 0; j < currentSlotMachine.Rows(); ++j)
            {
                int icon;
                icon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);

                switch (icon)
                {
                    case 5:
                        jackpotIcon++;
                        break;
                    case 3:
                        bonusIconCount++;
                        break;
                    case 25:
                        freespinIconCount++;
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// The body is empty and does not call the base, so nothing runs here when a reel finishes.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon,
            int totalJackpotIcon, int currentReelIndex)
        {
            // Only the jackpot icon count decides the climax, and the bonus and free-spin counts
            // are ignored. The reel position is passed one-based, together with the fixed value 3
            // and the R5_135 pattern.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3,
                ReelPattern.R5_135))
            {
                return true;
            }

            return false;
        }

        protected override void OnBigWinFinish(bool isShow)
        {
            // Runs only when the big-win display is closing and coins were won.
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2) ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

                // After 0.1 s it shows all wins and dims the rest. After a further
                // symbolAnimationTime it plays the win-line cycle when lines exist and no autospin
                // is pending, and otherwise it finishes directly. completeActionCO holds the inner
                // coroutine.
                StartCoroutine(OnCompleteAction(2.0f / 20.0f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon(); 
                    
                completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                {
                    if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                    {
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }));

                }));
            }
        }


        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin,
            float delay = 0.0f)
        {
            // Re-enables instant stop, resets the audio mixer and returns symbols to z 0 before
            // the base spin request runs.
            playControllerV5.disableInstantStop = false;
            audioMixerManager.EnterDefault();
            ShowSymbol();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            // Same preparation as a normal spin, except that the audio mixer is not reset.
            playControllerV5.disableInstantStop = false;
            ShowSymbol();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Calls SetLayerAndPosition on every symbol of every reel with the given z.
        /// </summary>
        private void ShowSymbol(float posZ = 0f)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    Room5800SymbolManager symbol =
                        (Room5800SymbolManager) reelManager[i].GetSlotIconManagerOnRow(j);
                    symbol.SetLayerAndPosition(posZ);
                }
            }
        }
    }
}
