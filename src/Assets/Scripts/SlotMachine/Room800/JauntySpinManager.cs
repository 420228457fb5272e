/*
 * Extends the base spin flow for one room with an expandable wild during free spins, a scale-pop
 * jackpot sequence that hands off to the OnTriggerJackpotEventRoom800 subscriber, and icon
 * highlighting on free-spin entry. As each reel stops, OnThisReelStop asks the wild helper whether
 * to expand and sets a flag that makes ResultPresentation wait 4 s before showing coins.
 * ResetSpinStatus clears that flag, the jackpot type and any wild tween between spins.
 * ResultPresentation takes exactly one path: the jackpot, a coin win with optional big win and win
 * lines, or straight to OnFinishPlayWinLineAnimation.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    // Handles spin management specific optimized for Jaunty Journey: CAI SHEN DAO
    public class JauntySpinManager : ReelSpinManagerV2
    {
        private int bigWinRatioCaiShenDao = 10;

        /// <summary>
        /// Initialised in Awake before the base class, then asked by OnThisReelStop whether each
        /// stopped reel expands.
        /// </summary>
        public ExpandableWild expWild;
        private bool haveExpandableWild = false;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;

        /// <summary>
        /// The jackpot path runs only when this event has a subscriber, the jackpot type is not
        /// NONE and the jackpot amount is positive; the subscriber receives the type, the amount
        /// and OnFinishPlayWinLineAnimation as its completion callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom800;

        protected override void Awake()
        {
            expWild.Init();
            base.Awake();
        }

        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
        {
            // Stops sound, pending win-line coroutines and the last result presentation before the
            // base spin request, so the previous spin's effects do not overlap the new one.
            SoundManager.StopSFX();
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null) StopCoroutine(coResultPresentation);
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            SpecialEventChecking(spinType);

            Debug.Log("jackpot type: " + jackpotType);
            if (OnTriggerJackpotEventRoom800 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                if (haveExpandableWild)
                {
                    yield return new WaitForSeconds(4f);
                }

                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(totalCoinsWin);
                // A big win does not end the method: it still falls through to the win-line branch
                // below.
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                // Win lines are shown only for a normal spin with no respin and auto spin
                // unavailable, and every other case finishes at once. The spin button returns
                // after 0.3 s only in game mode with no free spins counted.
                if (spinType == Type.Spin && reSpin == 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == GameMode.Game && slotdata.freeSpinTotalCount == 0)
                        SM_PlayControllerManager.ShowSpinButton(0.3f);

                    if (slotdata.winLineCount > 0)
                    {
                        // The five-of-a-kind duration, which is 0 when nothing plays, is how long
                        // the win-line sound is waited on before the line animation starts.
                        float sfxTimeLength = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                        ShowAllWins();
                        DimNotWinningIcon();

                        SM_AudioManager.Instance.WinLineSfx();
                        yield return new WaitForSeconds(sfxTimeLength);
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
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
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Calls DimNotWinIcon on the icon at every reel and row and leaves the per-icon decision
        /// to that method.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[i].GetComponent<ReelManager>();
                    reel.GetSlotIconManagerOnRow(j).DimNotWinIcon();
                }
            }
        }

        /// <summary>
        /// Empty override, so no bonus icon animation plays in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Timeline: input is disabled at once, and free-spin icons are highlighted unless the
        /// effect was resumed from login. At 0.5 s the win sound and free-spin reel animation
        /// start. At 4.5 s the controls hide, auto spin stops, free-spin mode is flagged and the
        /// entry pop-ups show.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            // BGM should also resume to normal for SlotFrozen
            if (currentSlotMachine is SlotMachineFrozen)
                currentAudioCore.RestoreBGMStateAccordingly(true);

            if (!callFromLogin)
            {
                HighLightFreeSpinSymbol();
            }
            yield return new WaitForSeconds(0.5f);
            currentAudioCore.FreeSpinWinSfx();
            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(4f);
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }

        protected override void DoJackpotTriggerEvent()
        {
            // Timeline: at 1 s the jackpot sound plays, icons whose code text starts with "5" come
            // forward and pop to 1.2 scale in 0.5 s, and all others grey to half brightness. The
            // popped icons hold until 4 s, shrink back by 4.5 s and then play "5-Animate". At 5.5
            // s the subscriber takes over.
            LeanTween.delayedCall(1f, () =>
            {
                SoundManager.PlaySFX(SM_AudioManager.Instance.jackpotIconSfx);
                for (var i = 0; i < slotReelsObject.Length; i++)
                {
                    for (var j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var reel = slotReelsObject[i].GetComponent<ReelManager>();
                        var slotIcon = reel.GetSlotIconManagerOnRow(j);

                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.6f);
                            }

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                                .setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                                {
                                    LeanTween.delayedCall(2.5f, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setOnComplete(() =>
                                                {
                                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                                }
                                            ).setEase(LeanTweenType.easeOutElastic);
                                            
                                        }
                                    });
                                });
                        }
                        else
                        {
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom800(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Dims every icon, then restores full white and z = -0.6 only for those whose Icon equals
        /// 2, so the free-spin icons stand out from the rest.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIconManager = reel.GetSlotIconManagerOnRow(j);
                    var isFreeSpin = slotIconManager.Icon.Equals(2);
                    slotIconManager.DimNotWinIcon();

                    if (isFreeSpin)
                    {
                        slotIconManager.transform.localPosition = new Vector3(slotIconManager.transform.localPosition.x,
                            slotIconManager.transform.localPosition.y, -0.6f);
                        slotIconManager.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    }
                }
            }
        }

        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            // Waits the quick-spin-dependent time before disabling buttons, waits for the reel
            // stop animation, then starts OnReelStopped without waiting for it.
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();

            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            // Expandable wilds are only considered during free spins; the reel is skipped when no
            // free spin is counted and the mode is not FreeSpin.
            if (slotdata.freeSpinCurrentCount == 0 && currentMode != GameMode.FreeSpin)
                return;

            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                haveExpandableWild = true;
                expWild.CheckAndExpand(slotReelObject, index);
            }
        }

        public override void ResetSpinStatus()
        {
            // Clears this spin's wild flag and jackpot type and cancels any running wild tween
            // before the base reset runs.
            haveExpandableWild = false;
            jackpotType = -1;
            expWild.CancelWildTween();
            base.ResetSpinStatus();
        }

        protected override void CleanFreeSpinCoinWin()
        {
            // Both this clean-up and ResetDisplay are deferred by 0.5 s.
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Only forwards to the base; no room-specific fields are parsed here.
            base.ProcessServerSpinData(rawJsonData);
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon,
            int currentReelIndex)
        {
            // The jackpot climax needs at least two jackpot icons exactly at reel index 3, and
            // free spin needs two or more at any index from 1; bonus counts are ignored. For
            // example, two jackpot icons at index 2 give false.
            if (totalJackpotIcon >= 2 && currentReelIndex == 3)
                return true;

            if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
                return true;

            return false;
        }

        public override int BigWinRatio()
        {
            return bigWinRatioCaiShenDao;
        }
    }
}
