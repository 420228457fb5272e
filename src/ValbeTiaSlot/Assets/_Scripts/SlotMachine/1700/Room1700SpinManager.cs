/*
 * Runs one room's spin cycle on top of ReelSpinManagerV2. Server JSON is split into win symbols
 * and spin result. Reels stop through PreparingReelStop and then OnReelStopped, which waits for
 * inSpinning to clear before starting ResultPresentation. ResultPresentation takes one of three
 * paths: a timed jackpot sequence, a win display followed by a big win or coin count-up, or a
 * straight call to OnFinishPlayWinLineAnimation. Coroutine handles are kept in fields so that
 * GetSpinInfo, GetFreeSpinInfo and InstantReelStopTime can stop work still running from the
 * previous spin. Entering free spins highlights icons, plays the transition and then hands off to
 * the free-spin popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using SimpleJSON;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room1700SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Coroutine handle of the looping win-symbol sequence started in ResultPresentation;
        /// GetSpinInfo stops it together with winingSymbolCo, so the sequence can be halted through
        /// either reference.
        /// </summary>
        Coroutine winSymCoroutine;

        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;

        /// <summary>
        /// Enumerator of the win-symbol sequence. Awake builds it so GetSpinInfo has a non-null
        /// value before any win, and ResultPresentation replaces it each time it restarts the
        /// sequence.
        /// </summary>
        protected IEnumerator winingSymbolCo;

        /// <summary>
        /// Returned unchanged by DelayForEnableSpinButton; Awake sets it to 0 and nothing else in
        /// this class changes it.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Set by PreparingReelStop while it waits on StopReelAnimation, so InstantReelStopTime can
        /// stop that animation part way through.
        /// </summary>
        protected IEnumerator stopReelCo;

        #region customization
        [Header("Room1700 Customization")]
        public GameObject enterJackpotEffect;
        public SlotGameToast toastObject;
        #endregion

        /// <summary>
        /// Returned by BigWinRatio for this room.
        /// </summary>
        private int bigWinRatioRoom1700 = 10;
        /// <summary>
        /// ResultPresentation sets this to 0 on the first winning spin, and nothing in this class
        /// sets it back.
        /// </summary>
        public float spinWaitTime = 0.6f;

        /// <summary>
        /// Runs the base setup first, then hides and recentres the jackpot effect so its first
        /// activation starts from the local origin.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            delayEnableSpinTime = 0f;
            enterJackpotEffect.SetActive(false);
            enterJackpotEffect.transform.localPosition = Vector3.zero;
            winingSymbolCo = reelsLineManager.ShowWinningSymbolsBySequence(3f, winningSymbolsList);
        }

        /// <summary>
        /// Both steps parse the same raw JSON string: winning symbols first, then the general spin
        /// result.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            ProcessWinSymbols(jsonData);
            ProcessSpinResult(jsonData);
        }

        #region Scatter Effect
        /// <summary>
        /// Calls HighLightWinAndSpecialSymbol on every icon in the grid, column by column. Icons
        /// with id 2 are also moved to z -0.8 so that they layer apart from the others.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {

                    SlotIconManager iconManager = slotReelsObject[colIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
                    iconManager.HighLightWinAndSpecialSymbol();
                    if (iconManager.Icon == 2)
                    {
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x,
                                                                          iconManager.transform.localPosition.y,
                                                                          -0.8f);
                    }

                }
            }
        }


        /// <summary>
        /// Scans the grid until it finds the first icon with id 2. It then highlights the whole
        /// grid once and returns, so the grid is highlighted at most once. If no such icon exists,
        /// nothing changes.
        /// </summary>
        private void CheckFreeSpinSymbolToHighlight()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    if (slotReelsObject[colIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex).Icon == 2)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }
        #endregion

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }


        /// <summary>
        /// Timeline: input is disabled and icons are highlighted, then after 0.5 s the sound and
        /// reel animation play. After FreeSpinTimeDelay the toasts close and the transition
        /// animation starts. After another 3 s the controller is hidden, auto spin stops and the
        /// free-spin popup opens. The popup manager instance must be a Room1700PopUp; otherwise the
        /// `as` cast gives null before popUpAnimation is read.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin = false)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            CheckFreeSpinSymbolToHighlight();
            yield return new WaitForSeconds(0.5f);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            toastObject.DisableToastObjs();
            var go = (PopUpManager.GetInstance() as Room1700PopUp).popUpAnimation;

            if(go != null) {
                go.SetActive(true);
                // 52/60 s is about 0.87 s after the transition object is activated.
                LeanTween.delayedCall(52F / 60F, () =>
                {
                    audioMixerManager.EnvironmentSfx(audioMixerManager.clip.FreeSpinTransitionSfx, false);
                });
            }
            yield return new WaitForSeconds(3f);
            SM_PlayControllerManager.Show(false);
            // Auto spin is stopped before enterFreeSpinMode is set, so no further automatic spin
            // starts during the handoff to the popup.
            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }

        #region spin result presentation
        /// <summary>
        /// ResultPresentation takes the jackpot path only while this event has a subscriber.
        /// DoJackpotTriggerEvent invokes it 7 s later, passing OnFinishPlayWinLineAnimation as the
        /// continuation.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1700;
        /// <summary>
        /// Three paths. (1) Jackpot: a subscriber exists, jackpotType is not NONE and the amount is
        /// positive. (2) Any coin win: show the wins, wait, then show a big win or count up coins,
        /// and on a plain manual spin loop the winning symbols. (3) Otherwise finish at once. Every
        /// path other than the looping one ends in OnFinishPlayWinLineAnimation, either directly or
        /// through the jackpot callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            if (OnTriggerJackpotEventRoom1700 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else
            {
                if (totalCoinsWin > 0)
                {
                    spinWaitTime = 0f;

                    bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                    if (isItBigWin)
                    {
                        inBigWin = true;
                    }

                    // waitTime from CheckFiveOfAKind sets both pauses below. For example, with
                    // waitTime 2 the big win or count-up starts 1.5 s after the wins are shown,
                    // and the win-symbol loop starts 1.5 s after that.
                    float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                    ShowAllWins();
                    DimNotWinningIcon();

                    float clipWinLineSFXIndex = 0;

                    if (currentSlotMachine is ICustomAudio)
                    {
                        ((ICustomAudio)currentSlotMachine).WinLineSfx(out clipWinLineSFXIndex);
                    }

                    yield return new WaitForSeconds(waitTime - 0.5f);

                    if (isItBigWin)
                    {
                        Debug.Log("BIG WIN");
                        slotdata.totalWin = totalCoinsWin;
                        SlotMachineEvent.DoBigWinEvent(true);
                        currentSlotMachine.ShowBigWin();
                    }
                    else
                    {
                        // A five-of-a-kind win delays the coin count-up by 1 s; any other non-big
                        // win counts up immediately.
                        if (slotdata.totalWinOfAKind == 5)
                        {
                            StartCoroutine(UpdateCoinLoop(1.0f));
                        }
                        else
                        {
                            StartCoroutine(UpdateCoinLoop(0f));
                        }
                    }

                    // Only a manual spin with no respin left and no auto spin reaches the looping
                    // display. Free-spin, respin and auto-spin results finish straight away so the
                    // next spin can follow.
                    if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                    {
                        if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                        {
                            // The spin button comes back only in normal mode with no free spins
                            // awarded.
                            SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                        }

                        // If free spins were awarded, the flow finishes instead of looping, so the
                        // free-spin entry can proceed.
                        if (slotdata.freeSpinTotalCount > 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            yield return new WaitForSeconds(waitTime - 0.5f);
                            // Both the new enumerator and its Coroutine are stored, so GetSpinInfo
                            // can stop the loop through either one.
                            winSymCoroutine = StartCoroutine(winingSymbolCo = reelsLineManager.ShowWinningSymbolsBySequence(3f, winningSymbolsList));
                        }
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }

            }
        }

        /// <summary>
        /// Returns ShowWinningSymbols' duration; ResultPresentation calls this without using the
        /// returned value.
        /// </summary>
        protected override float ShowAllWins()
        {
            Debug.Log("Show All Winning Symbols");
            return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
        }

        /// <summary>
        /// Timeline. At 1 s, icons whose id text starts with "5" (for example 5 or 512) move to z
        /// -0.6, scale to 1.2 with an elastic ease, play "5-Animate" with a sound, and scale back
        /// to 1 after another 2.5 s. All other icons are tinted half grey. At 4.5 s the enter
        /// effect restarts, with its sound 32/60 s later. At 7 s the jackpot event fires.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1.0f, () =>
            {
                for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
                {
                    for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                    {
                        ReelManager reelManager = slotReelsObject[colIndex].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rowIndex);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {

                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                                                               slotIcon.transform.localPosition.y,
                                                                               -0.6f);
                            }

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                               .setEase(LeanTweenType.easeOutElastic)
                               .setOnComplete(() =>
                               {
                                   // These closures run after delays, so the icon is checked again
                                   // before it is used.
                                   if (slotIcon != null)
                                   {
                                       slotIcon.GetSpriteAnimator().Play("5-Animate");
                                       audioMixerManager.JackpotSymbolAnimationSfx(audioMixerManager.clip.jackpotIconSfx);
                                   }
                                   LeanTween.delayedCall(2.5f, () =>
                                   {
                                       if (slotIcon != null)
                                       {
                                           LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
                                       }
                                   });
                               });
                        }
                        else
                        {
                            // A 0.5 grey tint on the "symbol" child makes the icons that did not
                            // match stand back from the jackpot icons.
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        }
                    }
                }
            });

            LeanTween.delayedCall(4.5f, () =>
            {
                LeanTween.delayedCall(32.0F / 60.0F, () =>
                {
                    audioMixerManager.EnvironmentSfx(audioMixerManager.clip.enterJackpotSfx, false);
                });
                // Deactivating first makes the activation start afresh even if the effect was left
                // active by an earlier jackpot.
                enterJackpotEffect.SetActive(false);
                enterJackpotEffect.SetActive(true);
            });
            LeanTween.delayedCall(7f, () =>
            {
                Debug.Log("in jackpot room 1700!!!!");
                // Passes OnFinishPlayWinLineAnimation as the callback, so the normal end-of-spin
                // flow resumes only when the subscriber calls it.
                OnTriggerJackpotEventRoom1700(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        private void DoScatterTriggerEvent()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager iconManager = slotReelsObject[colIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
                    if (iconManager.Icon.ToString().StartsWith("4"))
                    {
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x,
                                                                          iconManager.transform.localPosition.y,
                                                                          -1.0f);

                        iconManager.GetSpriteAnimator().Play("4-Animate");
                        audioMixerManager.ScatterSymbolAnimationSfx(audioMixerManager.clip.freeSpinSlotSfx);
                        iconManager.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the stop-animation and selected-icon coroutines, resets the first reel's counters
        /// and any custom climax effect, then returns 0 so no extra wait is added.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }
            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            return 0;
        }

        /// <summary>
        /// Goes through CleanPlayControllerCoin, which calls base.ResetDisplay after 0.7 s. Calling
        /// ResetDisplay there instead would re-enter this override.
        /// </summary>
        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// The win total and coin text size are reset and the free-spin button is hidden before the
        /// base exit logic runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }
        #endregion

        #region overide spin function
        /// <summary>
        /// Waits the quick-spin delay, runs the stop animation to completion, then starts
        /// OnReelStopped without waiting for it.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            // Before we stop the reel.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // && binds tighter than ||, so the condition is (game id ≥ 400 and auto spin) or free
            // mode. Either case forces quick spin on, for example game "1700" during auto spin.
            // GameId must parse as an integer, or int.Parse throws.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;
            }
            return (IsQuickSpin) ? 0.2f : 0.5f;
        }

        protected override float ReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return 0.15f;
        }

        /// <summary>
        /// Only a normal-mode spin with no jackpot and no auto spin clears inSpinning here. In
        /// every other case the loop below yields each frame until other code clears it, and only
        /// then are the display update and the result presentation started.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            // The condition also holds at 0, so the free-spin stop button is disabled on the last
            // free spin and on the spin that follows it.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            // Looping is turned off before the audio source is stopped.
            audioMixerManager.baseAudio.asSfx.loop = false;

            audioMixerManager.StopAudioSourceSFX();
            ResetTotalWin();
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }
            DispatchUpdateDisplayEvent();
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Before the base request it stops the win-line sound, the win-line coroutine, both
        /// handles of the win-symbol loop and any running presentation, so that nothing from the
        /// previous result keeps animating over the new spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            audioMixerManager.StopWinLineSFX();
            reelsLineManager.CancelWinLineCoroutine();
            if (winingSymbolCo != null)
            {
                StopCoroutine(winingSymbolCo);
            }
            if (winSymCoroutine != null)
            {
                StopCoroutine(winSymCoroutine);
            }
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            // A free-spin request made while reels are still spinning is dropped after the button
            // is hidden and the running presentation is cancelled.
            if (inSpinning) yield break;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
        }

        private void ProcessWinningScatterData(string rawJsonData)
        {
            var node = SimpleJSON.JSON.Parse(rawJsonData);
            var winningScatterData = node["WinningScatter"].AsArray;

            winningLineList.Clear();

            foreach (KeyValuePair<string, SimpleJSON.JSONNode> kvp in winningScatterData)
            {
                var winningScatter = kvp.Value;
                scatterSymbol = winningScatter["Symbol"].AsInt;
                sCoinWin = winningScatter["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningScatter["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        /// <summary>
        /// Sets jackpotType to -1 and moves icon frames back to depth 0 before the base reset runs.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetSymbolFramePos();

            base.ResetSpinStatus();
        }

        /// <summary>
        /// Sets the z of each icon's "frame" child to 0 and keeps its x and y. Every icon needs a
        /// child named "frame", or Find returns null.
        /// </summary>
        void ResetSymbolFramePos()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager icon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    icon.transform.Find("frame").transform.localPosition = new Vector3(icon.transform.Find("frame").transform.localPosition.x, icon.transform.Find("frame").transform.localPosition.y, 0);
                }
            }
        }

        private void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }
        #endregion

        void StopIconAnimate()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager iconManager = slotReelsObject[colIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);
                    iconManager.StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Calls HighLightWinAndSpecialSymbol on every grid icon. This is the same pass as
        /// HighLightFreeSpinSymbol, without the depth change.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager iconManager = slotReelsObject[colIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowIndex);

                    iconManager.HighLightWinAndSpecialSymbol();
                }
            }
        }

        /// <summary>
        /// Requires the reel after currentReelIndex to exist and to still be spinning. Two or more
        /// jackpot icons count only at reel index 1; two or more free-spin icons count at index 1
        /// or later. For example, 2 jackpot icons after reel 1 with reel 2 still spinning gives
        /// true, but the same count at reel 2 gives false.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (slotReelsObject[currentReelIndex + 1].GetComponent<ReelManagerV3>().isSpinning)
            {
                if (totalJackpotIcon >= 2 && currentReelIndex == 1)
                {
                    return true;
                }
                if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
                {
                    return true;
                }
            }
            return false;
        }

        public override int BigWinRatio()
        {
            return bigWinRatioRoom1700;
        }

        /// <summary>
        /// The 0.7 s delay keeps the coin display visible briefly before the base reset clears it.
        /// </summary>
        protected override IEnumerator CleanPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.7f);
            base.ResetDisplay();
        }

        /// <summary>
        /// Same 0.7 s delay before the free-spin controller clears its coin win.
        /// </summary>
        protected override IEnumerator CleanFreeSpinPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.7f);
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
        }
    }
}
