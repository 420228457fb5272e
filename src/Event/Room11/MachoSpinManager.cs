/*
 * Controls the spin flow of this machine. When a reel stops, OnThisReelStop records it if it has
 * an expandable wild. OnReelStopped expands those columns, waits for spinning to end, then starts
 * ResultPresentation. ResultPresentation sends the round either to the delayed jackpot sequence or
 * to the win display, the count-up and the win-line animation. Both routes end in
 * OnFinishPlayWinLineAnimation. ResetSpinStatus must clear the recorded wild columns before the
 * next spin; otherwise indexes from earlier spins would be expanded again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class MachoSpinManager : ReelSpinManagerV2
    {
        public ExpandableWild expWild;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;
        private int bonusCoinsWin;

        [Header("ExpandableWild")]
        private bool haveExpandableWild;

        [SerializeField]
        protected GameAudioManager gameAudioManager;
        /// <summary>
        /// This value is returned unchanged by BigWinRatio.
        /// </summary>
        private int bigWinRatioGhostPirate = 10;
        /// <summary>
        /// Holds the column index of each reel that OnThisReelStop found to hold an expandable wild
        /// during the current spin.
        /// </summary>
        private List<int> expandableColumnIndexes = new List<int>();

        /// <summary>
        /// ResultPresentation raises the jackpot sequence only when this event has subscribers.
        /// DoJackpotTriggerEvent invokes it after the icon animation.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1100;

        #region UNITY_CALLBACK
        protected override void Awake()
        {
            expWild.Init();
            base.Awake();
        }
        #endregion
        protected override void PlayBGMContinued()
        {
            gameAudioManager.PlayBGMContinued();
        }

        /// <summary>
        /// SpecialEventChecking runs first, so the jackpot test below sees the values for this
        /// spin.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            // The jackpot route needs three things: a subscriber, a jackpotType other than NONE,
            // and a positive jackpotAmount. Otherwise the normal win path runs.
            if (OnTriggerJackpotEventRoom1100 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent();
                DoJackpotTriggerEvent();
            }
            else
            {
                if (totalCoinsWin > 0)
                {
                    // The five-of-a-kind delay is taken before the wins are drawn and is awaited
                    // before the count-up, so the effect can finish first.
                    float fiveOfKindDelay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                    ShowAllWins();
                    DimNotWinningIcon();
                    float clipLength = 0f;
                    if (currentSlotMachine is ICustomAudio)
                    {
                        (currentSlotMachine as ICustomAudio).WinLineSfx(out clipLength);
                    }

                    yield return new WaitForSeconds(fiveOfKindDelay);

                    if (IsBigWin(currentMode, totalCoinsWin))
                    {
                        Debug.Log("BIG WIN");
                        inBigWin = true;
                        slotdata.totalWin = totalCoinsWin;
                        SlotMachineEvent.DoBigWinEvent();
                        currentSlotMachine.ShowBigWin();
                    }
                    else if (slotdata.totalWinOfAKind == 5)
                    {
                        // A five-of-a-kind win that is not a big win counts up with an argument of
                        // 1 second; other wins use UpdateCoinLoop's default.
                        StartCoroutine(UpdateCoinLoop(1f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop());
                    }
                    // Only a manual spin with no respins left and no auto spin plays the win-line
                    // animation, which then calls OnFinishPlayWinLineAnimation. Every other case
                    // finishes at once.
                    if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                    {
                        if (currentMode == SpinManager.Mode.BaseSpin && slotdata.freeSpinTotalCount == 0)
                        {
                            SM_PlayControllerManager.ShowSpinButton(0.3f);
                        }
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        yield break;
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                        yield break;
                    }
                }
                // Reached only when totalCoinsWin is 0 or less.
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override float InstantReelStopTime()
        {
            return 0f;
        }

        protected override void CleanFreeSpinCoinWin()
        {
            // The free-spin coin total is cleared after 0.5 seconds rather than at once.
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

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            // Any win-line coroutine and any result presentation still running are stopped before
            // the base requests a new spin. This keeps the old display from overlapping the new
            // spin.
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override void DoBonusIconAnimation()
        {

        }

        protected override void DoJackpotTriggerEvent()
        {
            // After 1 second, every cell whose icon number starts with the digit 5 (for example 5
            // or 501) is moved to z -0.6 and plays the jackpot sound. It then scales to 1.2, plays
            // "5-Animate" and shrinks back 2.5 seconds later.
            LeanTween.delayedCall(1f, () =>
            {
                DimNotWinningIcon();
                for (int index = 0; index < slotReelsObject.Length; index++)
                {
                    for (int row = 0; row < currentSlotMachine.Rows(); row++)
                    {
                        ReelManager reelManager = slotReelsObject[index].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                            }
                            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).
                                setOnComplete(delegate
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(2.5f, delegate
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
                                    }
                                });
                            });
                        }
                    }
                }
            });

            // The event fires 5.5 seconds after this call, by which time the 1 second, 0.5 second
            // and 2.5 second steps above have run. OnFinishPlayWinLineAnimation is passed along so
            // the subscriber can end the round.
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom1100(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        protected override void DimNotWinningIcon()
        {
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    // The highlighting itself is decided per cell by HighLightWinAndSpecialSymbol.
                    slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).HighLightWinAndSpecialSymbol();
                }
            }
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            // First waits the quick-spin time from GetWaitTimeIfQuickSpin.
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // The free-spin stop button is disabled whenever remainingFreeSpin is 0 or more, so
            // this also covers 0.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }
            yield return StartCoroutine(StopReelAnimation());
            // OnReelStopped is started but not awaited, so this coroutine ends once the reels
            // finish their stop animation.
            StartCoroutine(OnReelStopped(spinType));
        }
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            if (haveExpandableWild)
            {
                // Each column recorded by OnThisReelStop is expanded once for this spin.
                foreach (int index in expandableColumnIndexes)
                    expWild.CheckAndExpand(slotReelsObject[index], index);
            }
            // A base-mode spin with no jackpot and no auto spin clears inSpinning, so the loop
            // below is skipped. In any other case the loop waits frame by frame while inSpinning
            // stays true.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SpinManager.Mode.BaseSpin && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }

            Debug.Log("Executing on reel stopped!!!!!!!!!!!!!!!!!!!!!");
            DispatchUpdateDisplayEvent();

            // The coroutine is kept so that GetSpinInfo can stop it if a new spin starts first.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        public override int BigWinRatio()
        {
            return bigWinRatioGhostPirate;
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            // Records the flag, shows the wild on that column and stores the index for
            // OnReelStopped.
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                haveExpandableWild = true;
                expWild.ShowExpandWild(index);
                expandableColumnIndexes.Add(index);
            }
        }

        public override void ResetSpinStatus()
        {
            haveExpandableWild = false;
            // jackpotType is set to -1 before the base reset runs.
            jackpotType = -1;
            expWild.CancelWildTween();
            expandableColumnIndexes.Clear();
            base.ResetSpinStatus();
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            // Icons are dimmed only when free spins are entered during play, not when they are
            // resumed at login.
            if (!callFromLogin)
            {
                DimNotWinningIcon();
            }
            yield return new WaitForSeconds(0.5f);

            if (audioMixerManager != null)
            {
                audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.freeSpinSlotSfx);
            }

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            // Waits for the result of FreeSpinTimeDelay, then hides the play controls, stops auto
            // spin and shows the free-spin popup.
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }

        protected override float FreeSpinTimeDelay()
        {
            // This is the free-spin clip length minus one second, so a 3.5 second clip gives a 2.5
            // second wait.
            return gameAudioManager.clip.freeSpinSlotSfx.length - 1;
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Jackpot or bonus icons trigger the climax effect only at reel index 1, and only with
            // at least two of them. Free-spin icons trigger it at any reel index of 1 or more,
            // also with at least two. For example, two free-spin icons at reel index 3 return
            // true.
            if (totalJackpotIcon >= 2 && currentReelIndex == 1)
                return true;
            if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
                return true;
            if (totalBonusIcon >= 2 && currentReelIndex == 1)
                return true;
            return false;
        }
    }
}
