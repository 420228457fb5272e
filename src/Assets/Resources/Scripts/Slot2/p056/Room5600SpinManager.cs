/*
 * Drives one slot room's spin cycle on top of ReelSpinManagerV3. It reads server and login results
 * into masterSymbolsList, scans that grid for wild blocks of codes 1 and 11 to 14, and places a
 * per-column wild overlay (wildFeatures) over each block; during free spins a second per-column
 * overlay (freeSpinSpecialWilds) is used as well. Reels stop in one of two ways: a climax
 * coroutine when two or more code 2 or code 5 symbols sit on the reels before the last, or an
 * immediate stop of every reel in one pass. An instant-stop path can cancel either one. After the
 * stop, ResultPresentation undims symbols, clears overlays and runs coin counting, big win, win
 * lines and the finish callback in order. Entering free spins from INIT_FREE opens a three-button
 * panel: the picked button shows the server's spin count and the other buttons show the leftover
 * values of 8, 10 and 12 before free spin mode starts.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5600SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Scale that hidden wild overlays return to when shown again; it is read from
        /// wildFeatures[0] in Awake and applied by HideWildFeature to every column.
        /// </summary>
        [UnityEngine.SerializeField]
        private Vector3 defaultWildScale = Vector3.zero;

        /// <summary>
        /// Panel parent for the free spin count selection; Awake centres and hides it,
        /// EnterFreeSpinEffect shows it in INIT_FREE mode and EnterFreeSpinMode hides it again.
        /// </summary>
        public GameObject preFreeSpin;

        /// <summary>
        /// One wild overlay per reel column, indexed by column in FindSymbol, OnThisReelStop and
        /// the presentation loops; it is placed over wild blocks, and at spin start it is moved to
        /// Y 5 and deactivated.
        /// </summary>
        public Room5600SpecialWild[] wildFeatures;
        /// <summary>
        /// Second per-column overlay that is positioned only while enterFreeSpinMode is set;
        /// ReelSpinCompleteAction, ResultPresentation and ExitFreeSpinMode deactivate it by column,
        /// so it needs as many entries as wildFeatures.
        /// </summary>
        public Room5600SpecialWild[] freeSpinSpecialWilds;
        private Sound.Room5600AudioManager room5600audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        public GameObject freeSpinMultiplierTxt;

        /// <summary>
        /// Parent of the particle burst played before the reels stop when a wild is in a free spin
        /// result; it is hidden in Awake and at the start of each spin.
        /// </summary>
        public GameObject wildParticleAppearEffectObj;
        public GameObject[] wildParticleAppearEffectObjList;
        /// <summary>
        /// Read as two entries, the lower and upper bound of the random uniform scale given to each
        /// particle object.
        /// </summary>
        public float[] randomParticleSizeRange;

        /// <summary>
        /// Seconds that PreparingReelStop holds the reels after starting the wild particle burst.
        /// </summary>
        public float wildFoundWaitTime = 3.0f;

        [Header("FrespinSelection")]
        public GameObject freespinSelectionObj;
        /// <summary>
        /// Buttons and text labels are matched by index; ClickFreespinPopUp receives the clicked
        /// index, and the loops walk freespinSelectionBtn while indexing freespinSelectionText, so
        /// both arrays need the same length.
        /// </summary>
        public GameObject[] freespinSelectionBtn;
        public GameObject[] freespinSelectionText;
        /// <summary>
        /// Turned on by ClickFreespinPopUp and off when EnterFreeSpinEffect opens the panel.
        /// </summary>
        public GameObject freespinSelectionBlock;

        /// <summary>
        /// Finds the audio manager and both play controllers by scene search, so they must be
        /// present when this Awake runs. This room's own setup runs before base.Awake.
        /// </summary>
        protected override void Awake()
        {
            room5600audioManager = GameObject.FindObjectOfType<Sound.Room5600AudioManager>();
            playControllerV5 = GameObject.FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = GameObject.FindObjectOfType<FreeSpinControllerV4>();

            // Read before any overlay is hidden, so defaultWildScale keeps the authored scale of
            // the first overlay, which every column is later restored to.
            if (wildFeatures[0] != null)
            {
                // get default wild scale
                defaultWildScale = this.wildFeatures[0].transform.localScale;
            }

            if (preFreeSpin != null)
            {
                preFreeSpin.transform.localPosition = Vector3.zero;
                preFreeSpin.SetActive(false);
            }

            if (wildParticleAppearEffectObj != null)
            {
                wildParticleAppearEffectObj.SetActive(false);
            }

            base.Awake();
        }

        /// <summary>
        /// Handles a click on selection button i. The server has already fixed the real count in
        /// slotdata.freeSpinTotalCount (see ProcessPreFreeSpinData), so the clicked button shows
        /// that value whichever button is picked, and the other buttons get the leftover
        /// candidates. Example: total 10 and a click on button 1 shows 10 on button 1 and leaves
        /// {8, 12} for buttons 0 and 2.
        /// </summary>
        public void ClickFreespinPopUp(int i)
        {
            List<int> FreespinSelection = new List<int>() { 8, 10, 12 };

            room5600audioManager.PlayBonusClickSfx();

            // Removes the real count from the candidates. The values are distinct, so at most one
            // removal happens; if the count is not 8, 10 or 12, all three remain and the other
            // buttons take the first ones in order.
            for (int x = 0; x < FreespinSelection.Count; x++)
            {
                if (FreespinSelection[x] == slotdata.freeSpinTotalCount)
                {
                    FreespinSelection.RemoveAt(x);
                }
            }

            freespinSelectionBlock.SetActive(true);
            freespinSelectionText[i].GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(slotdata.freeSpinTotalCount);
            freespinSelectionText[i].GetComponent<TMP_Text>().color = Color.white;
            freespinSelectionText[i].SetActive(true);
            freespinSelectionBtn[i].GetComponent<Animator>().Play("Selected");
            // The candidate list is handed to the coroutine, which consumes it.
            StartCoroutine(LoopToAllFreespinSelection(i, FreespinSelection));
        }


        /// <summary>
        /// Reveal sequence. After 0.5 s every button except the clicked one gets the next leftover
        /// value, greyed at half alpha. tempList[0] is read and then removed, so values are dealt
        /// out in button order, and the list needs at least as many values as there are unclicked
        /// buttons. After 3 s it sets enterFreeSpinMode and calls DoPreFreeSpin(0), then resets the
        /// panel 0.5 s later.
        /// </summary>
        IEnumerator LoopToAllFreespinSelection(int index, List<int> tempList)
        {
            yield return new WaitForSeconds(0.5f);
            room5600audioManager.PlayPreFreeSpinResult();

            for (int i = 0; i < freespinSelectionBtn.Length; i++)
            {
                if (i != index)
                {
                    freespinSelectionText[i].GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(tempList[0]);
                    freespinSelectionText[i].GetComponent<TMP_Text>().color = Color.grey;
                    // Keeps the grey RGB set just above and only lowers alpha to 0.5.
                    freespinSelectionText[i].GetComponent<TMP_Text>().color = new Color(freespinSelectionText[i].GetComponent<TMP_Text>().color.r, freespinSelectionText[i].GetComponent<TMP_Text>().color.g, freespinSelectionText[i].GetComponent<TMP_Text>().color.b, 0.5f);
                    tempList.RemoveAt(0);
                    freespinSelectionBtn[i].GetComponent<Animator>().Play("Unselected");
                    freespinSelectionText[i].SetActive(true);
                }
            }

            yield return new WaitForSeconds(3.0f);
            // Set before DoPreFreeSpin so the coming spins are treated as free spins by the code
            // that checks this flag, such as ActiveFreeSpinWildAppearAnimation and the particle
            // burst in PreparingReelStop.
            enterFreeSpinMode = true;
            DoPreFreeSpin(0);

            yield return new WaitForSeconds(0.5f);
            ResetPreFreeSpinObjects();
        }

        /// <summary>
        /// Returns every button to Idle and every label to opaque white and hidden, which undoes
        /// both the picked and the greyed states before the next selection.
        /// </summary>
        private void ResetPreFreeSpinObjects()
        {
            for (int i = 0; i < freespinSelectionBtn.Length; i++)
            {
                freespinSelectionBtn[i].GetComponent<Animator>().Play("Idle");
                freespinSelectionText[i].GetComponent<TMP_Text>().color = Color.white;
                // Same pattern as the greyed labels: white RGB, with alpha forced back to 1.
                freespinSelectionText[i].GetComponent<TMP_Text>().color = new Color(freespinSelectionText[i].GetComponent<TMP_Text>().color.r, freespinSelectionText[i].GetComponent<TMP_Text>().color.g, freespinSelectionText[i].GetComponent<TMP_Text>().color.b, 1f);
                freespinSelectionText[i].SetActive(false);
            }
        }

        /// <summary>
        /// Runs after the reels stop. It blocks instant stop and the spin button for the whole
        /// presentation, clears climax dimming and overlays, then routes by outcome: a jackpot ends
        /// here; a win goes through coin counting, an optional big win and win lines; no win waits
        /// 0.3 s before the finish callback. For a big win the finish callback is left to
        /// OnBigWinFinish.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;
            SM_PlayControllerManager.DisableSpinButton();

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // Each icon is cast to Room5600SymbolManager and used without a null check, so
                    // every reel icon is expected to be of that type.
                    var sym = reelManager[i].GetSlotIconManagerOnRow(j) as Room5600SymbolManager;
                    sym.EnableDim(false);

                    // Code 2 icons left looping by DimAllSymForClimax go back to their normal
                    // clip.
                    if (sym.Icon == 2 && sym.GetSpriteAnimator().IsPlaying("2-AnimateLoop"))
                    {
                        sym.GetSpriteAnimator().Play("2-Normal");
                    }
                }

                // wildFeatures is indexed by reel here, so it needs an entry for each reel.
                wildFeatures[i].PlayIdle();
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                freeSpinSpecialWilds[i].DeactivateWildObj();
            }

            // Puts every symbol on its layer at z -0.01; GetSpinInfo and GetFreeSpinInfo set z
            // back to 0.
            ShowSymbol(-0.01f);

            SpecialEventChecking(spinType);

            // A jackpot with a positive amount ends the presentation here, and none of the coin or
            // win-line flow below runs.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
                    // Five-of-a-kind wins get a longer coin count-up: 2.5 s instead of 1.5 s.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop(1.5f));
                    }
                }

                float tempTimeDelay = 0f;
                // Wait time returned by the line manager's five-of-a-kind check. The custom
                // five-of-a-kind sound is triggered before the wait whenever the machine supports
                // custom audio.
                tempTimeDelay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }
                yield return new WaitForSeconds(tempTimeDelay);

                // General Win Sfx V
                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                // During a big win the per-win display and symbol sounds are skipped;
                // OnBigWinFinish shows the wins once the big win closes.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();

                if (isBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                // Manual spin with no respin left and no autospin, so the player drives the next
                // step.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button returns only in normal mode with no free spins awarded.
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    if (!isBigWin)
                    {
                        // Pending free spins, a bonus, or no win lines skip the line cycle and
                        // finish at once. Otherwise it shows all wins for 2 s, then plays each
                        // line and finishes from that animation's callback.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2f);
                            }

                            StopIconAnimate();
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // Auto, free or respin flow: with no win lines it still holds for
                    // symbolAnimationTime so the winning symbols play before moving on.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }
                    if (!isBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
                OnFinishPlayWinLineAnimation();
            }

        }

        /// <summary>
        /// Skipped during a big win. Otherwise each icon highlights itself by its win or special
        /// state, and winning icons get local z -0.6, which sets them apart in depth from the rest
        /// of the grid.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager icon = reelManager[i].GetSlotIconManagerOnRow(j);
                    icon.HighLightWinAndSpecialSymbol();

                    if (icon.isWinningSymbol)
                    {
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// Entry into free spins after a triggering spin. It locks input and clears totalWin, waits
        /// for the reels, then dims non-winning icons and the four large wild types, highlights
        /// free spin symbols and plays their animation. After FreeSpinTimeDelay it hides the
        /// controls and stops autospin. In INIT_FREE it opens the selection panel, whose click
        /// leads to DoPreFreeSpin; in other modes the free spin popup plays straight away.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();
            StopIconAnimate();
            DimNotWinningIcon();
            DimSpecialWild();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            ShowSymbol();

            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                if (preFreeSpin != null)
                {
                    preFreeSpin.SetActive(true);
                }

                // Cleared here; ClickFreespinPopUp turns it on again when a button is picked.
                freespinSelectionBlock.SetActive(false);
                freespinSelectionObj.SetActive(true);
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                room5600audioManager.PlayBonusPanelDownSfx();
                room5600audioManager.PlayPreFreeSpinBgm();
                // Raises a mode change from NORMAL to BONUS while the selection panel is up.
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Hides the toast by scaling it to zero (ExitFreeSpinMode scales it back to 1), switches
        /// the win BGM to the free spin clip, hides the selection panel parent, then runs the base
        /// entry. The casts need currentSlotMachine to be a SlotMachineP057 and audioMixerManager
        /// to be a WinBgmGameAudioManager.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            //hide toastMessage
            (currentSlotMachine as SlotMachineP057).ToastMessageObject().transform.localScale = new Vector3(0f, 0f, 0f);

            // FreeSpin BGM Start V
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            room5600audioManager.PlayBonusPanelUpSfx();
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Undoes the free spin state: zeroes totalCoinsWin and freeType, idles and clears both
        /// overlays per column, restores the toast and coin text, hides the free spin button,
        /// returns to the normal BGM and undims all symbols before the base exit. The loop indexes
        /// freeSpinSpecialWilds up to wildFeatures.Length, so both arrays need the same length.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;

            for (int i = 0; i < wildFeatures.Length; i++)
            {
                wildFeatures[i].PlayIdle();
                freeSpinSpecialWilds[i].DeactivateWildObj();
            }

            // show toastMessage
            (currentSlotMachine as SlotMachineP057).ToastMessageObject().transform.localScale = new Vector3(1f, 1f, 1f);

            // reset coin text size
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            // base FreeSpin BGM Start
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            DimAllSym(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Parses the pre-free-spin response. TotalFreeSpins becomes the count that
        /// ClickFreespinPopUp reveals on the picked button; the current count and freeType are
        /// stored, then the free spin popup plays.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            SimpleJSON.JSONNode jsondata = SimpleJSON.JSON.Parse(response);

            slotdata.freeSpinTotalCount = jsondata["TotalFreeSpins"].AsInt;

            slotdata.freeSpinCurrentCount = jsondata["CurrentFreeSpins"].AsInt;
            freeType = jsondata["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);

        }

        /// <summary>
        /// Called as reel index finishes. It counts how many earlier reels hold a code 5, code 2 or
        /// code 3 symbol; these are reels, not symbols. If this reel holds code 5 (or else code 2),
        /// that count goes up by one, and CheckCanPlaySoundScheme with a target of 3 under R5_135
        /// decides whether to zoom that symbol. A reel holding both codes only counts and zooms
        /// code 5.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int iconBonusCount = 0;
            int iconFreeSpinCount = 0;
            int iconJackpotCount = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    iconBonusCount++;
                }
                if (reelManager[i].IsReelContains(2))
                {
                    iconFreeSpinCount++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    iconJackpotCount++;
                }
            }

            if (this.reelManager[index].IsReelContains(5))
            {
                iconBonusCount += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(index, iconBonusCount, 3, ReelPattern.R5_135))
                {
                    this.reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (this.reelManager[index].IsReelContains(2))
            {
                iconFreeSpinCount += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(index, iconFreeSpinCount, 3, ReelPattern.R5_135))
                {
                    this.reelManager[index].ZoomSymbolOfType(2);
                }
            }

            //this will be special wild need to deactive temporarily V
            freeSpinSpecialWilds[index].DeactivateWildObj();
        }

        /// <summary>
        /// Stops every reel in one pass without yielding; PreparingReelStop uses it when
        /// IsClimaxTime is false. Locked reels are skipped, except that a locked last column clears
        /// inSpinning. For each other reel it adds that reel's bonus, free spin and jackpot symbols
        /// to the running totals, stops the reel and calls OnThisReelStop. shouldPlayWinBgm is
        /// computed after each non-last reel, so it governs the sound handling of the following
        /// reel and the final cleanup.
        /// </summary>
        private void StopReelAnimationV2()
        {
            bool isQuickSpin = IsQuickSpin;
            int climaxPlayIndex = 0;
            bool shouldPlayWinBgm = false;
            bool isFinalReel = false;
            float tempWaitTime;
            float scoreBoardDelayTime = 0.0f;
            // Running totals are reset for this pass; SumSymbolsInThisReel adds to them reel by
            // reel.
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    tempWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                    scoreBoardDelayTime = 0.0f;
                    // shouldPlayWinBgm is false while i is 0, so the short-circuit never reads
                    // slotReelsObject[-1].
                    if (shouldPlayWinBgm && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)  // isSpinning might not accurate as this is not a coroutine.
                    {
                        scoreBoardDelayTime += Time.deltaTime;
                    }

                    // When AudioManager is not available, the climax source fades out over 0.2 s;
                    // when it is available, the game audio manager's SFX are stopped instead.
                    if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                    {
                        if (shouldPlayWinBgm)
                        {
                            if (audioSourceClimaxSfx != null)
                                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }
                    }
                    else if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                    {
                        if (shouldPlayWinBgm)
                        {
                            UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>().StopAudioSourceSFX();
                        }
                    }
                    if (currentSlotMachine is Extra.ICustomEffect && shouldPlayWinBgm)
                    {
                        if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                        {
                            if (shouldPlayWinBgm)
                            {
                                if (audioSourceClimaxSfx != null)
                                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                            }
                        }
                        tempWaitTime += PlayReelClimaxEffect(climaxPlayIndex, i);
                        // Advances the climax sequence index and wraps it at the sequence count,
                        // taken from the mixer if there is one and otherwise from SoundBox.
                        // Example: with 3 sequences the index runs 0, 1, 2, 0.
                        climaxPlayIndex = ++climaxPlayIndex % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                    }
                    isFinalReel = false;
                    if (i == currentSlotMachine.LastCol())
                    {
                        if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                        {
                            if (audioSourceSpinningSfx != null)
                                SoundManager.CrossOut(isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * REEL_WAIT_TIME, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        isFinalReel = true;
                    }
                    StopReelSpinning(i, isFinalReel, true);
                    OnThisReelStop(slotReelsObject[i], i);
                }

                // Fired for every column, locked or not.
                FireFirstReelStopEvent(i);

                if (i != currentSlotMachine.LastCol())
                {
                    shouldPlayWinBgm = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                }
            }

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            // Stops any climax sound still flagged after the last reel, using the same two sound
            // paths as inside the loop.
            if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
            {
                if (shouldPlayWinBgm)
                {
                    if (audioSourceClimaxSfx != null)
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
            }
            else if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
            {
                if (shouldPlayWinBgm)
                {
                    UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>().StopAudioSourceSFX();
                }
            }
        }

        /// <summary>
        /// Called before the reels stop. It clears the total win. If the result holds any wild code
        /// while free spin mode is on, it shows the particle burst with a random scale for each
        /// particle and waits wildFoundWaitTime. After the quick spin delay plus 1 s it picks the
        /// stop path, then starts OnReelStopped.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            ResetTotalWin();

            if (IsSpecialWildFound() && enterFreeSpinMode)
            {
                wildParticleAppearEffectObj.SetActive(true);
                float resultScale = 0f;
                for (int i = 0; i < wildParticleAppearEffectObjList.Length; i++)
                {
                    // Float Random.Range includes both bounds; for example, a range of {0.5, 1.5}
                    // gives each particle a uniform scale somewhere in that span.
                    resultScale = Random.Range(randomParticleSizeRange[0],
                                                                        randomParticleSizeRange[1]);
                    wildParticleAppearEffectObjList[i].transform.localScale = new Vector3(resultScale, resultScale, resultScale);

                }
                room5600audioManager.PlayRandomWildAppear();
                yield return new WaitForSeconds(wildFoundWaitTime);
            }

            float waitDelayPerStop = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitDelayPerStop);
            yield return new WaitForSeconds(1f);

            // Kept in stopReelCo so PrepareInstantStop has a handle to stop. It only runs when
            // IsClimaxTime is true; otherwise StopReelAnimationV2 stops every reel at once and
            // OnReelStopped starts right after.
            this.stopReelCo = StopReelAnimation();
            if(IsClimaxTime())
                yield return StartCoroutine(this.stopReelCo);
            else
                StopReelAnimationV2();
            // The handle lets PrepareInstantStop cancel the post-stop flow.
            this.onReelStoppedCo = StartCoroutine(this.OnReelStopped(spinType));
        }
        // 5600- spesific function start V

        public class SpecialWildItem
        {
            public int rowPos;
            public int rowCount;
            public int symbolCode;
            public int colPos;

            public SpecialWildItem(int rowPos, int rowCount, int symbolCode, int colPos)
            {
                this.rowPos = rowPos;
                this.rowCount = rowCount;
                this.symbolCode = symbolCode;
                this.colPos = colPos;
            }
        }

        /// <summary>
        /// Moves the overlay on local Y only; callers pass 0 to put it back on the reels and 5 to
        /// move it away during a spin.
        /// </summary>
        private void RepositionWildFeature(GameObject wildObject, float posY)
        {
            wildObject.transform.localPosition = new Vector3(wildObject.transform.localPosition.x, posY, wildObject.transform.localPosition.z);
        }

        /// <summary>
        /// Cancels the climax stop, the reel-stopped coroutine and the icon-selection coroutine
        /// before stopping all reels at once, so the two stop paths do not overlap. The explicit
        /// SFX stop is needed only when AudioManager is not available.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null) { StopCoroutine(stopReelCo); }
            if (onReelStoppedCo != null) { StopCoroutine(onReelStoppedCo); }
            if (coProcessSlotSelectedIcon != null) { StopCoroutine(coProcessSlotSelectedIcon); }
            Debug.Log($"<color=orange>Trigger instant stop spinning</color>");

            if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
            { SoundManager.StopSFX(); }
            SM_PlayControllerManager.DisableSpinButton();
            InstantStopReel(spinType);
        }
        /// <summary>
        /// Stops every reel at once, fires the first-reel stop event only for column 0, passes the
        /// last-column flag to each reel, then starts OnReelStopped again. Unlike
        /// StopReelAnimationV2 it does not check whether a reel is locked.
        /// </summary>
        private void InstantStopReel(SpinManager.Type spinType)
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (i == 0)
                {
                    TriggerFirstReelStopEvent();
                }
                bool isLastCol = i == currentSlotMachine.LastCol();
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLastCol, true);
                OnThisReelStop(slotReelsObject[i], i);
            }
            StartCoroutine(OnReelStopped(spinType));
        }
        /// <summary>
        /// Restores the column's overlay to its default scale at once, then moves it to Y 0 through
        /// a 0.05 s delayed call, so the move lands after the base stop handling below has run.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            HideWildFeature(index, false);

            LeanTween.delayedCall(0.05f, () =>
            {
                RepositionWildFeature(wildFeatures[index].gameObject, 0);
            });

            base.OnThisReelStop(slotReelObject, index);
        }

        /// <summary>
        /// Decides whether the next reels get climax treatment. currentReelIndex + 1 reels have
        /// stopped, and the jackpot total and then the free spin total are each checked against a
        /// target of 3 under R5_135. The bonus total is not consulted.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                    totalJackpotIcon,
                    3,
                    ReelPattern.R5_135))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                    totalFreeSpinIcon,
                    3,
                    ReelPattern.R5_135))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs when the big win closes (isShow false) and the spin won coins. It plays the all-win
        /// sound, shows all wins after 0.1 s, then after symbolAnimationTime plays the win lines
        /// unless there are none or autospin is on, ending in OnFinishPlayWinLineAnimation. This
        /// completes the path that ResultPresentation leaves open for big wins.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            // If no win, skip it.
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                this.StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    // The inner handle is kept in completeActionCO.
                    this.completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime,
                        () =>
                        {
                            if (this.slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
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

        /// <summary>
        /// Start of a normal spin. It allows instant stop again, puts symbols back at z 0 and hides
        /// the particle burst. Overlays go idle at once; after 0.25 s (0.75 s on autospin) each one
        /// is moved to Y 5 and deactivated, then RandomSymWhileSpin shows one random header while
        /// the reels run. The base GetSpinInfo starts without waiting for that delay.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            // This will make sure when hit spin it show symbol
            ShowSymbol();
            wildParticleAppearEffectObj.SetActive(false);

            // hide the wild obj V
            float delayHideWild = 0.25f;
            if (IsAutoSpinAvailable())
            {
                delayHideWild = delayHideWild + 0.5f;
            }

            for (int i = 0; i < this.wildFeatures.Length; i++)
            {
                this.wildFeatures[i].PlayIdle();
            }

            LeanTween.delayedCall(this.gameObject, delayHideWild, () =>
            {
                for (int i = 0; i < this.wildFeatures.Length; i++)
                {
                    RepositionWildFeature(wildFeatures[i].gameObject, 5f);
                    wildFeatures[i].DeactivateWildObj();
                }
                RandomSymWhileSpin();
            });

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override float DelayToHitSpin()
        {
            return 0.5f;
        }

        /// <summary>
        /// Free spin version of GetSpinInfo: it applies the same resets, but the overlays are only
        /// set idle, not moved or deactivated, before the base free spin request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            // This will make sure when hit spin it show symbol
            ShowSymbol();
            wildParticleAppearEffectObj.SetActive(false);

            for (int i = 0; i < wildFeatures.Length; i++)
            {
                wildFeatures[i].PlayIdle();
            }

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));

        }

        /// <summary>
        /// Rebuilds the reel grid from the login payload. After reading the free spin type and
        /// sub-feature data, it fills masterSymbolsList per reel from LastSpinResult, falling back
        /// to the initial symbols presenter's JSON. With neither, it returns before any reel or
        /// overlay is touched. After SetLastSpinResult it clears the overlays and runs FindSymbol,
        /// so wild blocks from the last spin are drawn again.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessFreeSpinType(jsonData);
            ProcessSubFeatureData(jsonData);
            LogBeautifiedResultFor(jsonData, "LastSpinResult");

            // reset freeSpin count
            totalFreeSpinIconCount = 0;
            totalBonusCount = 0;

            var decoded = SimpleJSON.JSON.Parse(jsonData);
            if (decoded["LastSpinResult"] == null || decoded["LastSpinResult"].Count == 0)
            {
                Debug.Log("nothing to process for login lastSpinResult");
                var LastSymbolResult = currentSlotMachine.initialSymbolsPresenter.GetLastSpinResultJson();
                Debug.Log("json: " + LastSymbolResult);
                if (!string.IsNullOrEmpty(LastSymbolResult))
                {
                    decoded = SimpleJSON.JSON.Parse(LastSymbolResult);
                    Debug.Log("Oh! we have pre-defined initial symbols on reel to apply!");
                }
                else
                {
                    return;
                }
            }

            int currentReel = 0;

            // Each entry carries its own Reel index, so reels are stored under that key rather
            // than by array order.
            foreach (KeyValuePair<string, SimpleJSON.JSONNode> reel in decoded["LastSpinResult"].AsArray)
            {
                SimpleJSON.JSONNode reelKeyData = reel;

                currentReel = reelKeyData["Reel"].AsInt;

                SimpleJSON.JSONArray symbols = reelKeyData["Symbols"].AsArray;

                List<SpinManager.SymbolData> reelList = new List<SpinManager.SymbolData>();

                for (int i = 0; i < symbols.Count; i++)
                {
                    SpinManager.SymbolData data = new SpinManager.SymbolData();
                    int rawSymbolValue = symbols[i].AsInt;

                    // Counting uses the raw value before PreprocessedSymbolValue: raw 3 adds to
                    // totalBonusCount and raw 2 adds to totalFreeSpinIconCount.
                    if (rawSymbolValue == 3)
                    {
                        totalBonusCount++;
                    }
                    else if (rawSymbolValue == 2)
                    {
                        totalFreeSpinIconCount++;
                    }

                    data.symbol = PreprocessedSymbolValue(rawSymbolValue);

                    reelList.Add(data);
                }
                masterSymbolsList[currentReel] = reelList;
            }
            // Input stays locked when resuming into free or bonus mode.
            if (currentMode == SlotMachineCore.GameMode.FREE)
                SlotMachineEvent.DoInputDisabled(true);
            else if (currentMode == SlotMachineCore.GameMode.BONUS)
                SlotMachineEvent.DoInputDisabled(true);

            Debug.Log($"Setting the last spin result..");
            SetLastSpinResult();

            for (int i = 0; i < this.wildFeatures.Length; i++)
            {
                wildFeatures[i].DeactivateWildObj();
            }

            FindSymbol(this.masterSymbolsList);
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // The free spin type is parsed after the base handling of the spin response.
            base.ProcessServerSpinData(rawJsonData);
            ProcessFreeSpinType(rawJsonData);
        }

        // Show hide symbol
        void ShowSymbol(float posZ = 0)
        {
            // Applies posZ to every icon through SetLayerAndPosition; ResultPresentation passes
            // -0.01 and the spin starts use the default of 0.
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var sym = reelManager[i].GetSlotIconManagerOnRow(j) as Room5600SymbolManager;
                    sym.SetLayerAndPosition(posZ);
                }
            }
        }

        protected override void PrePlayJackpotIcon(SlotIconManager slotIcon)
        {
            // Jackpot icons only need to be undimmed before they play.
            var sym = slotIcon as Room5600SymbolManager;
            sym.EnableDim(false);
        }

        public void DimAllSym(bool isDim = true)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var sym = reelManager[i].GetSlotIconManagerOnRow(j) as Room5600SymbolManager;
                    sym.EnableDim(isDim);
                }
            }
        }

        /// <summary>
        /// Climax highlight over every reel except the last. All those icons are dimmed; code 5
        /// icons are lit and play "5" when at least two are present, and code 2 icons are lit and
        /// loop "2-AnimateLoop" when at least two are present. Example: code 2 on reels 0 and 2
        /// lights both and sets them looping; ResultPresentation later returns them to "2-Normal".
        /// The threshold of 2 matches IsClimaxTime.
        /// </summary>
        public void DimAllSymForClimax()
        {
            // check climax sym V
            int checkBonus = 0;
            int checkFreespin = 0;

            for (int i = 0; i < reelManager.Length - 1; i++)
            {

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var sym = reelManager[i].GetSlotIconManagerOnRow(j) as Room5600SymbolManager;
                    sym.EnableDim(true);

                    // check climax sym V
                    if (sym.Icon == 2)
                    {
                        checkFreespin++;
                    }

                    if (sym.Icon == 5)
                    {
                        checkBonus++;
                    }
                }
            }


            // light up symheader if can climax
            for (int i = 0; i < reelManager.Length - 1; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var sym = reelManager[i].GetSlotIconManagerOnRow(j) as Room5600SymbolManager;
                    sym.EnableDim(true);

                    // then light up symheader if can climax
                    if (sym.Icon == 5 && checkBonus >= 2)
                    {
                        sym.EnableDim(false);
                        sym.GetSpriteAnimator().Play("5");
                    }

                    if (sym.Icon == 2 && checkFreespin >= 2)
                    {
                        sym.EnableDim(false);
                        sym.GetSpriteAnimator().Play("2-AnimateLoop");
                    }
                }
            }
        }

        /// <summary>
        /// Win data is read as ways or as lines, then the spin result is processed; FindSymbol runs
        /// last so it reads masterSymbolsList after the spin result has been handled.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            if (isWaySlot)
            {
                ProcessWinSymbols(jsonData);
            }
            else
            {
                ProcessWinLines(jsonData);
            }
            ProcessSpinResult(jsonData);
            FindSymbol(this.masterSymbolsList);
        }

        // universal function
        private SpecialWildItem ProcessSymbolUniversal(bool[,] markerBool, Dictionary<int, List<SpinManager.SymbolData>> symDictionary,
          int col, int row, int wildColSize, int wildRowSize, int symCode)
        {
            // Local Vars
            int specificRowCount = 0;

            // Get Column Limit For Checking
            int plusCapacity = Mathf.Clamp(col + wildColSize, 0, currentSlotMachine.Cols());

            // Column and row limits are clamped to the grid, so a block near the right or bottom
            // edge is scanned only up to that edge. Example: WILD2 (1×4) starting at row 1 of a
            // 3-row grid scans rows 1 and 2 only.
            int plusRowCapacity = Mathf.Clamp(row + wildRowSize, 0, currentSlotMachine.Rows());

            // Start For Loop
            for (int colIndex = col; colIndex < plusCapacity; colIndex++)
            {
                // Reset for each column, so the returned rowCount is the run length in the last
                // column scanned, not a total.
                specificRowCount = 0;

                // use specific row position V
                for (int rowIndex = row; rowIndex < plusRowCapacity; rowIndex++)
                {
                    // Each column's scan stops at the first cell that is not symCode. Matched
                    // cells are marked so FindSymbol does not start another block from them.
                    // Example: WILD3 (2×2) at column 1, row 0, matching in all four cells, marks
                    // columns 1–2 and rows 0–1 and returns rowCount 2.
                    if (symDictionary[colIndex][rowIndex].symbol != symCode)
                    {
                        break;
                    }
                    else
                    {
                        // Set To Win Color
                        markerBool[colIndex, rowIndex] = true;

                        // Additive
                        specificRowCount++;
                    }
                }
            }
            // End For Loop

            return new SpecialWildItem(row, specificRowCount, symCode, col);
        }

        /// <summary>
        /// Counts cells that FindSymbol skips as already marked; it grows across calls and is not
        /// reset here.
        /// </summary>
        private int tempInd;

        //called in result, mandatory!!!!!!
        private void FindSymbol(Dictionary<int, List<SpinManager.SymbolData>> symDictionary)
        {
            // FindSymbol scans the grid column by column, top to bottom, clearing each column's
            // overlay first. An unclaimed cell is marked, and if it holds a wild code,
            // ProcessSymbolUniversal scans the block size for that code and marks the cells it
            // covers. Sizes in columns by rows are: 1 is 1×1, 11 is 1×4, 12 is 2×2, 13 is 3×3, 14
            // is 4×4. Overlays are activated only after the whole scan, one for each block found.
            bool[,] isMark = new bool[currentSlotMachine.Cols(), currentSlotMachine.Rows()];

            List<SpecialWildItem> specialItems = new List<SpecialWildItem>();

            for (int col = 0; col < currentSlotMachine.Cols(); col++)
            {
                wildFeatures[col].DeactivateWildObj();
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    if (isMark[col, row])
                    {
                        tempInd++;
                        continue;
                    }
                    // mark temporary here V
                    isMark[col, row] = true;

                    // Grab Symbol
                    int symbol = symDictionary[col][row].symbol;
                    SpecialWildItem specialWildItem = new SpecialWildItem(0, 0, 0, 0);

                    // Switch By Symbol
                    switch (symbol)
                    {
                        case (int)Icon.WILD1: //1:
                            specialWildItem = ProcessSymbolUniversal(isMark, symDictionary, col, row, 1, 1, 1);

                            // add it to list V
                            specialItems.Add(specialWildItem);
                            break;

                        case (int)Icon.WILD2: // 11:
                            specialWildItem = ProcessSymbolUniversal(isMark, symDictionary, col, row, 1, 4, 11);

                            // add it to list V
                            specialItems.Add(specialWildItem);
                            break;

                        case (int)Icon.WILD3: // 12:
                            specialWildItem = ProcessSymbolUniversal(isMark, symDictionary, col, row, 2, 2, 12);

                            // add it to list V
                            specialItems.Add(specialWildItem);
                            break;

                        case (int)Icon.WILD4: // 13:
                            specialWildItem = ProcessSymbolUniversal(isMark, symDictionary, col, row, 3, 3, 13);

                            // add it to list V
                            specialItems.Add(specialWildItem);
                            break;

                        case (int)Icon.WILD5: // 14:
                            specialWildItem = ProcessSymbolUniversal(isMark, symDictionary, col, row, 4, 4, 14);

                            // add it to list V
                            specialItems.Add(specialWildItem);
                            break;

                        default:
                            break;
                    }
                }
            }

            // Activation waits for the full scan, so every column's overlay has already been
            // cleared before any block is drawn.
            foreach (var item in specialItems)
            {
                ActiveFreeSpinWildAppearAnimation(item.colPos, item.symbolCode, item.rowCount, item.rowPos);
            }
        }

        /// <summary>
        /// True if any cell of masterSymbolsList holds code 1, 11, 12, 13 or 14. The break only
        /// leaves the inner loop, so the scan goes on, but the result can no longer change.
        /// </summary>
        private bool IsSpecialWildFound()
        {
            bool isSpecialWildFound = false;
            for (int col = 0; col < reelManager.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    if (masterSymbolsList[col][row].symbol == 1
                        || masterSymbolsList[col][row].symbol == 11
                        || masterSymbolsList[col][row].symbol == 12
                        || masterSymbolsList[col][row].symbol == 13
                        || masterSymbolsList[col][row].symbol == 14
                        ) //ikon special wild detection
                    {
                        isSpecialWildFound = true;
                        break;
                    }
                }
            }

            return isSpecialWildFound;
        }

        // cek condition sebelum climax
        private bool IsClimaxTime()
        {
            // Checks the result before the last reel stops by counting code 2 and code 5 symbols
            // over every reel except the last; two or more of either one selects the climax
            // coroutine. Example: one code 2 on reel 0 and another on reel 3 gives true, while one
            // code 2 and one code 5 gives false.
            bool isClimaxTime = false;

            // check climax sym V
            int checkBonus = 0;
            int checkFreespin = 0;

            for (int i = 0; i < reelManager.Length - 1; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if(masterSymbolsList[i][j].symbol == 2)
                    {
                        checkFreespin++;
                    }

                    if (masterSymbolsList[i][j].symbol == 5)
                    {
                        checkBonus++;
                    }
                }

            }

            if(checkFreespin >= 2)
            {
                isClimaxTime = true;
            }

            if (checkBonus >= 2)
            {
                isClimaxTime = true;
            }

            return isClimaxTime;
        }


        /// <summary>
        /// In free spin mode the column's main overlay is hidden at scale zero, and the free-spin
        /// overlay is positioned and plays its appear animation at the block's top row. The main
        /// overlay is repositioned in either mode.
        /// </summary>
        private void ActiveFreeSpinWildAppearAnimation(int col, int symIndex, int rowCount, int rowPos)
        {
            if (enterFreeSpinMode)
            {
                HideWildFeature(col, true);
                freeSpinSpecialWilds[col].RepositionWild(symIndex, rowCount, rowPos);
                // play wild appear anim on freespin panel V
                freeSpinSpecialWilds[col].PlaySymAppear(symIndex, rowPos);

            }
            // runtime effect will play inside wild feature obj V
            wildFeatures[col].RepositionWild(symIndex, rowCount, rowPos);
        }


        /// <summary>
        /// Hiding uses scale zero rather than deactivation, so the overlay keeps its state and
        /// position; showing restores defaultWildScale from Awake.
        /// </summary>
        private void HideWildFeature(int wildCol, bool isHide = false)
        {
            wildFeatures[wildCol].transform.localScale = isHide ? Vector3.zero : defaultWildScale;
        }

        /// <summary>
        /// Shows one header child on a random overlay during a spin. Integer Random.Range excludes
        /// its upper bound, so with five overlays: column 4 gets child 2, column 3 gets child 2 or
        /// 3, column 2 gets child 1 to 3, and columns 0 and 1 get child 0 to 3. The chosen overlay
        /// needs a child at every index it can draw.
        /// </summary>
        private void RandomSymWhileSpin()
        {
            int rand = Random.Range(0, wildFeatures.Length);
            int childRandomSymHeader = 0;

            if (rand == 4)
            {
                childRandomSymHeader = 2;
            }
            else if (rand >= 3)
            {
                childRandomSymHeader = Random.Range(2, 4);
            }
            else if (rand >= 2)
            {
                childRandomSymHeader = Random.Range(1, 4);
            }
            else
            {
                childRandomSymHeader = Random.Range(0, 4);
            }

            wildFeatures[rand].transform.GetChild(childRandomSymHeader).gameObject.SetActive(true);
        }

        /// <summary>
        /// Dims the WILD2 to WILD5 graphics on each column's overlay, reached through the spin
        /// manager of currentSlotMachine, which must be a Room5600SpinManager for the cast; WILD1
        /// is not dimmed.
        /// </summary>
        public void DimSpecialWild()
        {
            for (int i = 0; i < this.currentSlotMachine.Cols(); i++)
            {
                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[i].
                    PlaySymDim((int)Icon.WILD2);
                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[i].
                    PlaySymDim((int)Icon.WILD3);
                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[i].
                    PlaySymDim((int)Icon.WILD4);
                ((Room5600SpinManager)currentSlotMachine.spinManager).wildFeatures[i].
                    PlaySymDim((int)Icon.WILD5);
            }
        }

        // 5600- spesific function end A
    }
}
