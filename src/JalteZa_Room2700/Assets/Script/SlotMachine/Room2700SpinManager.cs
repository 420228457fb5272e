/*
 * Runs the spin cycle for one slot room. It stops the reels one at a time with optional climax
 * delays. It presents the results: expanding full-wild reels, five-of-a-kind, big wins, jackpot
 * icon sequences and bonus entry. It also schedules respins that the server reports. Server JSON
 * first passes through ProcessNextRespinData, so nextRespin and reSpin are set before the base
 * class parses the rest. Control runs PreparingReelStop, then StopReelAnimation, then
 * OnReelStopped, then ResultPresentation, and OnBigWinFinish resumes the win display once the
 * big-win event closes. Reels locked by an expanded wild stay locked across respins through
 * isReelLocked and previousExpandableWild, and ResetSpinStatus clears them only when nextRespin is
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using JetBrains.Annotations;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using Shell.Stucture;
using Integrate;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Registers itself with LanguageManager in Start, so that ChangeLanguage swaps the total-win
    /// sprite when the locale changes.
    /// </summary>
    public class Room2700SpinManager : ReelSpinManagerV2, ILanguageManager
    {
        #region Variables

        /// <summary>
        /// Returned by the BigWinRatio override.
        /// </summary>
        private int room2700BigWinRatio = 10;

        /// <summary>
        /// Holds the StopReelAnimation enumerator so that PrepareInstantStop can stop the
        /// reel-stopping sequence partway through.
        /// </summary>
        protected IEnumerator stopReelCo = null;
        /// <summary>
        /// DelayForReSpinTime adds this to respinWaitTime on every call made while the spin has a
        /// win.
        /// </summary>
        public float expandRespinWaitTime = 3f;
        /// <summary>
        /// Base pause before each unlocked reel stops in StopReelAnimation.
        /// </summary>
        public float reelWaitTime = 0.3f;
        /// <summary>
        /// Subtracted from reelWaitTime during quick spin. With the defaults, reels stop 0.3 - 0.1
        /// = 0.2 seconds apart.
        /// </summary>
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin. PreparingReelStop waits this long before it starts
        /// stopping reels.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Pause after the alert sound and before the big-win display is raised in
        /// ResultPresentation.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        [Space(10)]
        public float wildSymbolAnimateDelay = 1f;
        /// <summary>
        /// Length of the symbol-animation phase. ShowExpandableWild splits it into 0.5 seconds plus
        /// the remainder, and ResultPresentation waits this value plus whiteGlowDuration (2.2 + 0.5
        /// = 2.7 seconds with the defaults).
        /// </summary>
        public float wildSymbolAnimateDuration = 2.2f;
        public float whiteGlowDuration = 0.5f;
        /// <summary>
        /// Extra wait after expansion, used only when the spin has a win and no jackpot.
        /// </summary>
        public float wildExpandedAnimateDuration = 4f;
        /// <summary>
        /// How long winning icons animate before StopIconAnimate runs and the win lines play.
        /// </summary>
        private float symbolAnimationTime = 2f;
        [Space(10)]
        public SM_BaseBonusManager bonusGame;
        public AudioClip bonusTransitionSfx;

        public AudioClip alertSfx;

        [Space(10)]

        public Component.ExpandableWild expWild;
        public GameObject expWildHolder;

        [Space(10)]
        public GameObject totalWinObject;
        public tk2dSprite totalWinImg;
        public EasyFontTextMesh totalWinTxt;
        public AnimationCurve totalWinAnimationCurve;

        [Space(10)]
        public GameObject enterBonusTransition;
        public GameObject respinEffect;

        /// <summary>
        /// Inner delayed action started by OnBigWinFinish. GetSpinInfo stops it, so pending
        /// win-line playback cannot run into the next spin.
        /// </summary>
        private Coroutine completeActionCO = null;
        /// <summary>
        /// Handle to OnReelStopped, kept so that PrepareInstantStop can stop it.
        /// </summary>
        private Coroutine onReelStoppedCo = null;
        /// <summary>
        /// Reset to 2 in GetSpinInfo and set to 3.4 when a respin is restored at login.
        /// DelayForReSpinTime grows it.
        /// </summary>
        private float respinWaitTime = 2f;
        /// <summary>
        /// Stays 0 and is returned by DelayForEnableSpinButton.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Respin count from the server's NextRespin field. When it is non-zero, locked reels
        /// persist, the bet is not deducted and the spin button stays hidden.
        /// </summary>
        private int nextRespin = 0;
        /// <summary>
        /// Raised 5.5 seconds into DoJackpotTriggerEvent. ResultPresentation enters the jackpot
        /// path only when this event has a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2700;
        /// <summary>
        /// LeanTween id of the running total-win count-up, kept so that StopUpdateTotalWin can
        /// cancel it.
        /// </summary>
        private int totalWinLeanTweenId = -1;
        /// <summary>
        /// Tracks whether the room total-win text is shown, so that its counters reset only when it
        /// first becomes visible.
        /// </summary>
        private bool isShowTotalWin = false;
        /// <summary>
        /// newTotalWin is the target of the count-up, and currentTotalWin is its starting value.
        /// Both accumulate across respins.
        /// </summary>
        private double newTotalWin = 0;
        private double currentTotalWin = 0;
        /// <summary>
        /// Set when a reel is entirely wild and was not locked on a previous spin, or when such
        /// reels are restored at login. ResetSpinStatus clears it.
        /// </summary>
        private bool haveExpandableWild = false;
        /// <summary>
        /// Per-reel flag showing that the reel has already expanded during the current respin
        /// chain. It stops the same reel from being treated as a new expansion again.
        /// </summary>
        private bool[] previousExpandableWild;

        private Controller.Room2700PlayController playController;

        private ReelManagerV3[] reelManager;

        #endregion Variables

        #region Methods


        /// <summary>
        /// Calls base.Start first, then sets up the wild holder, the quick-spin toggle and the
        /// per-reel caches that later methods index by reel.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            LanguageManager.Register(this);

            this.expWild.Init();
            this.expWildHolder.transform.localPosition = Vector3.zero;
            this.delayEnableSpinTime = 0f;
            playController = FindObjectOfType<Room2700PlayController>();
            // Quick spin starts off, and the settings toggle is synced to that state.
            // GetWaitTimeIfQuickSpin can later force it on.
            this.IsQuickSpin = false;
            if (this.settingManager != null)
                this.settingManager.UpdateToggleButton(this.IsQuickSpin, this.settingManager.toggleQuickSpinObject);
            if (this.enterBonusTransition != null)
                this.enterBonusTransition.SetActive(false);


            // Caches the ReelManagerV3 of each reel object; the index matches slotReelsObject
            // everywhere else.
            this.reelManager = new ReelManagerV3[this.slotReelsObject.Length];
            for (int i = 0; i < this.reelManager.Length; i++)
                this.reelManager[i] = this.slotReelsObject[i].GetComponent<ReelManagerV3>();

            // One flag per reel, all starting false, meaning no reel has expanded yet.
            this.previousExpandableWild = new bool[this.slotReelsObject.Length];
            for(int i = 0; i < this.previousExpandableWild.Length; i++)
            {
                previousExpandableWild[i] = false;
            }

            // Respin effect
            this.respinEffect.transform.localPosition = Vector3.zero;
            // Kept hidden until GetSpinInfo shows it for 1.8 seconds before a respin that follows
            // an expansion.
            this.respinEffect.SetActive(false);
        }

        /// <summary>
        /// Subscribes to the shared events while enabled; OnDisable removes the same two handlers
        /// so a disabled instance gets no callbacks.
        /// </summary>
        void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Handles the big-win event when isShow is false. Outside free-spin mode with a win, after
        /// 0.1 seconds it shows the wins, and after symbolAnimationTime it plays the win lines. Win
        /// lines are skipped when a reel expanded this spin. In free-spin mode it only shows and
        /// dims the wins.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            // Not Respin
            if (!isShow && this.totalCoinsWin > 0 && !this.enterFreeSpinMode)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)this.currentSlotMachine).AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    if (!this.inBigWin)
                        this.PlayHighSymbolSfx();
                    DimNotWinningIcon();

                    // Wait for animation finish
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();

                        if (this.haveExpandableWild)   // SKIP PlayWinLineAnimation if found expandable wild
                            OnFinishPlayWinLineAnimation();
                        else
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }));

                    // The spin button comes back only when no respin is pending; otherwise the
                    // panel stays disabled until the respin starts.
                    if (this.nextRespin == 0)
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    else
                        this.currentSlotMachine.playController.DoDisablePlayControlPanel(true);
                }));
            }

            if (!isShow && this.enterFreeSpinMode)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)this.currentSlotMachine).AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    if (!this.inBigWin)
                        this.PlayHighSymbolSfx();
                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Scans every cell and plays the wild sound at most once, and only if a winning cell shows
        /// icon 1. The scan continues after the first match, but isPlayed keeps the result true.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            bool isPlayed = false;
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!isPlayed && slotIcon.Icon == 1 && slotIcon.isWinningSymbol)
                    {
                        isPlayed = true;
                    }
                }
            }

            if (isPlayed)
                this.audioMixerManager.WildSymbolAnimationSfx(this.audioMixerManager.clip.wildSlotSfx);
        }

        /// <summary>
        /// Empty override, so the base bonus-icon animation does not run for this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
            //Nothing
        }

        /// <summary>
        /// True only when every row of the reel shows icon 80161; it returns false at the first row
        /// that differs. PreprocessedSymbolValue maps all values above 80000 to 80161, so any of
        /// those counts here.
        /// </summary>
        private bool IsWildReel(int reelIndex)
        {
            for (int i = 0; i < this.currentSlotMachine.Rows(); i++)
            {
                if (this.reelManager[reelIndex].GetSymbol(i).Icon != 80161)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Expands wild reels in three passes and locks each one, so no later pass touches it
        /// again. First pass: reels that expWild already recognises expand immediately. Then, after
        /// wildSymbolAnimateDelay, unlocked reels full of 80161 play their symbol animation. After
        /// wildSymbolAnimateDuration, those reels expand. The expand sound and the glow wait end
        /// the sequence.
        /// </summary>
        private IEnumerator ShowExpandableWild()
        {
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if (!this.reelManager[i].isReelLocked && expWild.IsThisExpandableWildReel(this.slotReelsObject[i], i))
                {
                    this.expWild.CheckAndExpand(this.slotReelsObject[i], i);

                    this.reelManager[i].isReelLocked = true;
                    this.previousExpandableWild[i] = true;
                }
            }

            // The cast requires audioMixerManager to be a Room2700AudioManager; otherwise it
            // throws InvalidCastException.
            this.audioMixerManager.PlaySfx(((Sound.Room2700AudioManager)this.audioMixerManager).wildSeperateSound, null);
            yield return new WaitForSeconds(wildSymbolAnimateDelay);

            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if (!this.reelManager[i].isReelLocked && IsWildReel(i))
                {
                    for (int j = 0; j <= this.currentSlotMachine.Rows(); j++)
                    {
                        this.reelManager[i].GetSymbol(j).GetSpriteAnimator().Play("80161-Animate");
                    }
                }
            }

            // The 0.5 seconds waited here plus the remaining wildSymbolAnimateDuration - 0.5
            // together make up the animation phase.
            yield return new WaitForSeconds(0.5f);
            this.audioMixerManager.PlaySfx(((Sound.Room2700AudioManager)this.audioMixerManager).wildAnimateSound, null);
            yield return new WaitForSeconds(wildSymbolAnimateDuration - 0.5f);

            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if (!this.reelManager[i].isReelLocked && IsWildReel(i))
                {
                    this.expWild.expandableWildReelObject[i].SetActive(true);
                    this.expWild.PlayExpandingWildWin(i);

                    this.reelManager[i].isReelLocked = true;
                    this.previousExpandableWild[i] = true;
                }
            }

            this.audioMixerManager.PlaySfx(((Sound.Room2700AudioManager)this.audioMixerManager).wildExpandSound, null);
            yield return new WaitForSeconds(whiteGlowDuration);
        }

        /// <summary>
        /// Decides the whole result display. It first checks whether a reel newly became fully
        /// wild. If so, it disables the panel, plays the expansion and waits for it. Locked reels
        /// are reset to a still frame. Then it takes the jackpot path, finishes at once on no win,
        /// or runs the big-win or normal-win display.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            bool bigWin = false;

            // A reel counts only if it is fully wild now and was not flagged on an earlier respin.
            // For example, on a respin where reel 2 expanded before and nothing new appears,
            // haveExpandableWild stays false.
            this.haveExpandableWild = false;
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if (this.IsWildReel(i) && !this.previousExpandableWild[i])
                {
                    this.haveExpandableWild = true;
                    break;
                }
            }

            if(this.haveExpandableWild)
                yield return new WaitForSeconds(0.4f);

            // Play Expandable wild till the delay time
            if (this.haveExpandableWild)
            {
                // ShowExpandableWild runs on its own coroutine. The wait below approximates its
                // length so that the win display starts after the expansion.
                this.currentSlotMachine.playController.DoDisablePlayControlPanel(true);
                this.StartCoroutine(this.ShowExpandableWild());
                yield return new WaitForSeconds(wildSymbolAnimateDuration + whiteGlowDuration);

                // The extra expanded-wild animation plays only for a paying spin without a
                // jackpot.
                if (this.jackpotType == (int)JACKPOT_TYPE.NONE && this.totalCoinsWin > 0)
                {
                    this.audioMixerManager.PlaySfx(((Sound.Room2700AudioManager)this.audioMixerManager).expandedWildAnimateSound, null);
                    yield return new WaitForSeconds(wildExpandedAnimateDuration);
                }

                // Switches to the room total-win text. On its first display this spin chain, the
                // counters reset to 0.
                ShowTotalWinObject();
            }
            else
            {
                this.currentSlotMachine.playController.DoDisablePlayControlPanel(false); // For Respin
                this.inRespin = false;
            }

            // Every reel that has expanded in this chain is set back to animation "1", a still
            // frame, before the wins are shown.
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if (this.previousExpandableWild[i])
                {
                    for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                    {
                        this.reelManager[i].GetSymbol(j).GetSpriteAnimator().Play("1");
                    }
                }
            }

            SpecialEventChecking(spinType);
            // The jackpot path needs a subscriber, a jackpot type other than NONE, and a positive
            // jackpot amount. Otherwise the normal win flow runs.
            if (Room2700SpinManager.OnTriggerJackpotEventRoom2700 != null
                && this.jackpotType != (int)JACKPOT_TYPE.NONE
                && this.slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else
            {
                // With no coins won, the spin finishes immediately and skips every win effect.
                if (this.totalCoinsWin <= 0)
                {
                    OnFinishPlayWinLineAnimation();
                    yield break;
                }

                bigWin = IsBigWin(currentMode, totalCoinsWin);
                if (bigWin)
                {
                    // inBigWin also suppresses DimNotWinningIcon and the high-symbol sound until
                    // the big-win display ends.
                    this.inBigWin = true;
                    this.audioMixerManager.PlaySfx(this.alertSfx, null);
                    yield return new WaitForSeconds(this.bigWinHoldTime);
                }
                else
                {
                    // A five-of-a-kind win counts coins over 2.5 seconds instead of the base
                    // default duration.
                    if (slotdata.totalWinOfAKind == 5)
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    else
                        StartCoroutine(UpdateCoinLoop());
                }

                // SHOW FIVE OF KIND
                float fiveOfKindConditionTime = this.reelsLineManager.CheckFiveOfAKind(this.winningSymbolsList);
                if (this.currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)this.currentSlotMachine).FiveOfAKindSfx();
                // The returned time is the length of the five-of-a-kind display; the presentation
                // waits that long plus 0.5 seconds before showing the wins.
                if (fiveOfKindConditionTime > 0)
                {
                    yield return new WaitForSeconds(fiveOfKindConditionTime + 0.5f);
                }

                if (this.currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)this.currentSlotMachine).GeneralWinSfx();

                ShowAllWins();
                if (!this.inBigWin)
                    PlayHighSymbolSfx();
                DimNotWinningIcon();

                if (bigWin)
                {
                    Debug.Log("BIG WIN");
                    // totalWin is copied before the event fires. OnBigWinFinish continues the flow
                    // when the big-win display closes.
                    this.slotdata.totalWin = this.totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    this.currentSlotMachine.ShowBigWin();
                }
                else if (spinType == SpinManager.Type.Spin && this.reSpin <= 0 && !this.IsAutoSpinAvailable() && this.slotdata.bonusAmount == 0)
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL)
                    {
                        if (this.slotdata.freeSpinTotalCount == 0)
                            SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    // Wait for animation finish
                    yield return new WaitForSeconds(this.symbolAnimationTime);

                    StopIconAnimate();
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                    OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Runs the base win display, then plays the win-wild animation on locked reels. haveWin is
        /// never reset between reels, so once any reel has a winning cell, every locked reel from
        /// that reel onward animates.
        /// </summary>
        protected override float ShowAllWins()
        {
            bool haveWin = false;

            float value = base.ShowAllWins();
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (this.reelManager[i].GetSlotIconManagerOnRow(j).isWinningSymbol)
                    {
                        haveWin = true;
                        break;
                    }
                }

                if (this.reelManager[i].isReelLocked)
                {
                    if (haveWin)
                        expWild.PlayWinWildAnimation(i);
                }
            }

            return value;
        }

        /// <summary>
        /// Shows the room total-win text and hides the control panel's one (or the reverse). The
        /// counters reset to 0 only on the transition from hidden to shown, so repeated calls
        /// during a respin chain keep the running total.
        /// </summary>
        void ShowTotalWinObject(bool isShow = true)
        {
            this.totalWinTxt.gameObject.SetActive(isShow);
            SM_PlayControllerManager.Instance.controlPanel.textTotalWin.SetActive(!isShow);

            if (this.isShowTotalWin != isShow)
            {
                this.isShowTotalWin = isShow;

                if (isShow)
                {
                    this.newTotalWin = 0;
                    this.currentTotalWin = 0;
                    this.totalWinTxt.Text = "0";
                }
            }
        }

        /// <summary>
        /// Does nothing while the room total is hidden. Otherwise it moves the previous target to
        /// the start value and adds this spin's totalWin. For example, a target of 500 with a
        /// totalWin of 300 counts 500 up to 800 over loopTime seconds. The format prints grouped
        /// digits, and "0" for zero.
        /// </summary>
        public void UpdateTotalWin(float loopTime)
        {
            if (!this.isShowTotalWin)
                return;

            this.currentTotalWin = this.newTotalWin;
            this.newTotalWin = this.currentTotalWin + this.slotdata.totalWin;

            this.totalWinLeanTweenId = LeanTween.value(this.gameObject, 0f, 1f, loopTime).setOnUpdate((float modifier) => {
                this.totalWinTxt.Text = (this.currentTotalWin + (this.newTotalWin - this.currentTotalWin) * modifier).ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// Cancels the count-up and writes the final target at once, so the text never stops on a
        /// middle value.
        /// </summary>
        public void StopUpdateTotalWin()
        {
            LeanTween.cancel(this.totalWinLeanTweenId);
            this.totalWinTxt.Text = this.newTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// The bet is deducted only when no respin is pending; spins inside a respin chain leave
        /// the balance as it is.
        /// </summary>
        protected override void UpdatePlayerBalanceAfterSpin()
        {
            if (this.nextRespin == 0)
            {
                AdaptiveGameManager.Instance.loginData.coinBalance -= this.slotdata.totalBet;
            }
            else
            {
                AdaptiveGameManager.Instance.loginData.coinBalance =
                    AdaptiveGameManager.Instance.loginData.coinBalance;
            }
        }

        /// <summary>
        /// After 1 second, every cell whose icon number, written in decimal, begins with "5" (such
        /// as 5 or 52) moves to z -0.8. It then grows to 1.2 over 0.5 seconds, plays "5-Animate",
        /// and shrinks back 2.5 seconds later, about 4.5 seconds in total. At 5.5 seconds the
        /// jackpot event is raised with OnFinishPlayWinLineAnimation as its completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                DimNotWinningIcon();
                for (int i = 0; i < this.reelManager.Length; i++)
                {
                    for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            this.audioMixerManager.PlaySfx(((Sound.Room2700AudioManager)this.audioMixerManager).clip.jackpotIconSfx, null);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                });
                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () =>
                                {
                                });
                            });
                        }
                    }
                }

            });

            // The event is invoked directly, so a subscriber must exist by then;
            // ResultPresentation checks this before calling here.
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom2700(this.jackpotType, this.slotdata.jackpotAmount, new Action(this.OnFinishPlayWinLineAnimation));
            });
        }

        /// <summary>
        /// Stops the icon animation of every visible cell on every reel.
        /// </summary>
        private void StopIconAnimate()
        {
            for(int i = 0; i < this.reelManager.Length; i++)
            {
                for(int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    this.reelManager[i].GetSlotIconManagerOnRow(j).StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Syncs the settings toggle to IsQuickSpin and returns the play controller's buttons to
        /// their normal state. Both are skipped when missing.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (null != this.settingManager)
                this.settingManager.UpdateToggleButton(this.IsQuickSpin, this.settingManager.toggleQuickSpinObject);
            if (null != playController)
                playController.NormalStateButton();
        }

        public override int BigWinRatio()
        {
            return room2700BigWinRatio;
        }

        /// <summary>
        /// This method is used primarily to determine whether the spins in a reel have a uniform number value.
        /// In order to do this, the reel cannot contain two non-uniform symbol values.
        /// If colossal symbols are allowed in the reel, you have to make sure that all spins in the reel
        /// contain symbol values of 200 or above.
        /// </summary>
        /// <returns>The colossal value</returns>
        /// <param name="targetReel">Target reel.</param>
        private int ValidateReelForColossal(ReelManager targetReel)
        {
            int colossalValue = -1;

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Values above 800000 have 800000 taken off before comparison; for example, 800250
                // is compared as 250.
                int currentIconResult =
                targetReel.GetQueuedIconResult(i) > 800000 ?
                    targetReel.GetQueuedIconResult(i) - 800000 : targetReel.GetQueuedIconResult(i);

                // Any row below 200 disqualifies the reel. Rows 250, 250, 250 return 250, and rows
                // 250, 260 return -1 at the second row.
                if (currentIconResult < 200)
                    return -1;

                if (colossalValue == -1)
                    colossalValue = currentIconResult;
                else if (colossalValue != currentIconResult)
                    return -1;
            }
            return colossalValue;
        }

        /// <summary>
        /// Instant stop resets the first reel's stats and any custom climax, and returns zero
        /// delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            this.reelManager[0].ResetStats();
            if (this.currentSlotMachine is ICustomEffect)
                ((ICustomEffect)this.currentSlotMachine).ResetCustomReelClimax();

            return 0f;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears the accumulated win and any pending respin before base.ExitFreeSpinMode, so the
        /// next normal spin deducts the bet again.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            this.totalCoinsWin = 0;
            this.nextRespin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Called as each reel finishes spinning. It counts the earlier reels that hold icon 5 (d)
        /// or icon 3 (s), then adds the current reel. For example, if reels 0 and 1 both hold 5 and
        /// reel 2 holds 5, d becomes 3 for index 2. When the current reel holds 5, icon 3 is not
        /// checked for it.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int s = 0, d = 0;  // Single & Double
            for (int i = 0; i < index; i++)   // Get counter before (index)
            {
                if(this.reelManager[i].IsReelContains(5))
                    d++;
                if(this.reelManager[i].IsReelContains(3))
                    s++;
            }

            if (this.reelManager[index].IsReelContains(5))  // Current
            {
                d++;
                if(CommonFunction.CheckCanPlaySoundScheme(index, d, 3, ReelPattern.R5_234))
                    this.reelManager[index].ZoomSymbolOfType(5);
            }
            else if(this.reelManager[index].IsReelContains(3))
            {
                s++;
                if(CommonFunction.CheckCanPlaySoundScheme(index, s, 3, ReelPattern.R5_234))
                    this.reelManager[index].ZoomSymbolOfType(3);
            }
        }

        /// <summary>
        /// Lets expWild react to the stopped reel. If the reel is a new expandable wild, its wild
        /// icons pulse to 1.4 scale over 0.2 seconds and back over the next 0.2 seconds.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            this.expWild.CheckAndActive(slotReelObject, index);

            if (this.expWild.IsThisExpandableWildReel(slotReelObject, index) && !this.previousExpandableWild[index])
            {
                GameObject[] targetSymbol;
                // Reel index 0 to 3 selects icon sets 1 to 4; any other index falls back to the
                // fifth set.
                switch (index)
                {
                    case 3:
                        targetSymbol = this.expWild.expandableWildIconReel4;
                        break;
                    case 2:
                        targetSymbol = this.expWild.expandableWildIconReel3;
                        break;
                    case 1:
                        targetSymbol = this.expWild.expandableWildIconReel2;
                        break;
                    case 0:
                        targetSymbol = this.expWild.expandableWildIconReel1;
                        break;
                    default:
                        targetSymbol = this.expWild.expandableWildIconReel5;
                        break;
                }

                foreach(GameObject obj in targetSymbol)
                {
                    LeanTween.scale(obj, new Vector3(1.4f, 1.4f, 1f), 0.2f);
                }

                LeanTween.delayedCall(this.gameObject, 0.2f, () => {
                    foreach (GameObject obj in targetSymbol)
                    {
                        LeanTween.scale(obj, new Vector3(1f, 1f, 1f), 0.2f);
                    }
                });
            }

            // On a spin with no pending respin, a locked reel's symbols are set back to frame "1".
            if (this.reelManager[index].isReelLocked && this.nextRespin == 0)
            {
                for (int i = 0; i <= this.currentSlotMachine.Rows(); i++)
                {
                    this.reelManager[index].GetSymbol(i).GetSpriteAnimator().Play("1");
                }
            }
        }

        /// <summary>
        /// Waits the quick-spin delay, runs StopReelAnimation to completion, then starts
        /// OnReelStopped and keeps its handle for PrepareInstantStop.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float delayTime = this.GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(delayTime);

            this.stopReelCo = this.StopReelAnimation();
            yield return StartCoroutine(this.stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops this class's reel-stop, post-stop and icon-selection coroutines before the base
        /// instant stop. Without this, they would keep stopping reels or presenting results
        /// alongside the instant stop.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (this.stopReelCo != null)
                StopCoroutine(this.stopReelCo);
            if (this.onReelStoppedCo != null)
                StopCoroutine(this.onReelStoppedCo);
            if (this.coProcessSlotSelectedIcon != null)
                StopCoroutine(this.coProcessSlotSelectedIcon);
            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops the reels left to right. Locked reels are skipped, but if the last column is
        /// locked it still clears inSpinning. Each unlocked reel counts its special icons, waits
        /// through any climax on the nearest earlier unlocked reel, then waits its own delay before
        /// it stops. canDoClimax carries the decision made after one reel over to the next.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            this.totalBonusIcon = this.totalFreeSpinIcon = this.totalJackpotIcon = 0;
            bool isQuickSpin = this.IsQuickSpin;
            bool canDoClimax = false, playClimaxSfx = false;
            float remainingDelayTime = 0f;

            for (int reelIndex = 0; reelIndex < this.currentSlotMachine.Cols(); reelIndex++)
            {
                if (this.reelManager[reelIndex].isReelLocked)
                {
                    if (reelIndex == this.currentSlotMachine.LastCol())
                    {
                        this.inSpinning = false;
                    }
                }
                else
                {
                    // For example, 0.3 - 0.1 gives 0.2 seconds during quick spin, and 0.3
                    // otherwise.
                    float reelWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0f);
                    this.SumSymbolsInThisReel(this.slotReelsObject[reelIndex], ref this.totalBonusIcon, ref this.totalFreeSpinIcon, ref this.totalJackpotIcon);
                    remainingDelayTime = 0f;

                    int i;
                    // Ends with i at the nearest unlocked reel left of this one, or -1 when every
                    // earlier reel is locked.
                    for (i = reelIndex - 1; i >= 0; i--)
                    {
                        if (this.reelManager[i].isReelLocked)
                            continue;
                        else
                            break;
                    }
                    // Time spent waiting for that earlier reel is added to remainingDelayTime and
                    // later taken off this reel's wait, so the total gap stays about the same.
                    while (canDoClimax && i >= 0 && this.reelManager[i].isSpinning)
                    {
                        remainingDelayTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && canDoClimax && this.audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, this.audioSourceClimaxSfx,
                        new SoundManager.SongCallBack(this.audioSourceClimaxSfx.Stop));
                    }
                    else if (AudioManager.IsAvailable && canDoClimax)
                    {
                        // CrossOut method doesn't work. Uninterpreted AudioMixer Exposed Property cause.
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoClimax + " isSlotMachine implements ICustomEffect?: " + (this.currentSlotMachine is ICustomEffect ? "true" : "false"));
                    if (this.currentSlotMachine is ICustomEffect && canDoClimax)
                    {
                        if (!AudioManager.IsAvailable && canDoClimax && this.audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, this.audioSourceClimaxSfx,
                            new SoundManager.SongCallBack(this.audioSourceClimaxSfx.Stop));
                        }
                        // Climax level 2 is used when exactly two reels are locked, or after a
                        // climax sound has already played this spin; otherwise level 1. The
                        // effect's time is added to this reel's wait.
                        reelWaitTime += this.PlayReelClimaxEffect((this.GetLockedReelCounter() == 2? 2 : playClimaxSfx? 2 : 1), reelIndex);
                        playClimaxSfx = true;
                    }

                    yield return new WaitForSeconds(reelWaitTime - remainingDelayTime);

                    bool isRiseEdge = false;
                    // Only the last column fades out the spinning sound (0.1 seconds in quick
                    // spin, otherwise 30% of the clip length) and stops with the rising-edge flag.
                    if (reelIndex == this.currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && this.audioSourceSpinningSfx != null)
                            SoundManager.CrossOut(isQuickSpin ? 0.1f : this.audioSourceSpinningSfx.clip.length * 0.3f, this.audioSourceSpinningSfx,
                            new SoundManager.SongCallBack(this.audioSourceSpinningSfx.Stop));
                        isRiseEdge = true;
                    }

                    this.StopReelSpinning(reelIndex, isRiseEdge, true);

                    this.OnThisReelStop(slotReelsObject[reelIndex], reelIndex);
                }

                this.FireFirstReelStopEvent(reelIndex);

                if (reelIndex != this.currentSlotMachine.LastCol())
                {
                    // Debug only. Show the possibility of current reelIndex (can Climax or not.
                    Debug.Log("canDoReelClimaxEffect: " + (canDoClimax = this.CanDoClimaxEffectCondition(this.totalBonusIcon, this.totalFreeSpinIcon, this.totalJackpotIcon, reelIndex)));
                }
            }

            // Waits out any climax time left from the last processed reel before re-enabling the
            // top buttons and ending the climax audio.
            yield return new WaitForSeconds(remainingDelayTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (this.currentSlotMachine is ICustomEffect)
                ((ICustomEffect)this.currentSlotMachine).ResetCustomReelClimax();

            if (!AudioManager.IsAvailable && canDoClimax && this.audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, this.audioSourceClimaxSfx,
                new SoundManager.SongCallBack(this.audioSourceClimaxSfx.Stop));
            }
            else if (AudioManager.IsAvailable && canDoClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Clears the previous totals. It waits until inSpinning is false, which happens at once in
        /// normal mode without auto spin or a jackpot. It then waits for the last reel to stop,
        /// disables the spin buttons and starts ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        { 
            this.ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            this.audioMixerManager.StopAudioSourceSFX();

            if (this.jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !this.IsAutoSpinAvailable())
                this.inSpinning = false;

            while (this.inSpinning == true)
                yield return true;

            DispatchUpdateDisplayEvent();

            // Polls the last reel each frame, so results never show while it is still moving.
            while (this.reelManager[this.slotReelsObject.Length - 1].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();
            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

            coResultPresentation = StartCoroutine(this.ResultPresentation(spinType));
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Resets respinWaitTime to 2, puts locked reels into idle animation, and cancels the win
        /// sounds, lines and presentation from the previous spin. After a spin that expanded a
        /// wild, it clears highlights and plays the respin effect for 1.8 seconds before the base
        /// request runs.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            this.respinWaitTime = 2f;
            // Idle animation on reels locked by an expanded wild
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if(this.reelManager[i].isReelLocked)
                    this.expWild.AnimateIdleWild(i);
            }
            this.audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            this.reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            this.GetWaitTimeIfQuickSpin();

            if(this.haveExpandableWild)
            {
                // Stop icon animattion
                this.StopIconAnimate();

                // Searches the whole scene, so every SlotIconManager goes back to its original
                // position and loses its WinFrame highlight.
                foreach (SlotIconManager icon in UnityEngine.Object.FindObjectsOfType<SlotIconManager>())
                {
                    icon.transform.localPosition = icon.OriginalPosition;
                    Transform hightLight = icon.transform.Find("WinFrame");
                    if (hightLight != null)
                        hightLight.gameObject.SetActive(false);
                }

                this.respinEffect.SetActive(true);
                this.audioMixerManager.PlaySfx(this.audioMixerManager.clip.retriggerSfx, null);
                yield return new WaitForSeconds(1.8f);
                this.respinEffect.SetActive(false);
            }
                
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Silences the previous win and hides the free-spin button before the base free-spin
        /// request runs.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            this.audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            this.reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            this.GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Forces quick spin on for game ids of 400 or more with auto spin, and for every free-spin
        /// mode spin; it never turns it off. GameId must parse as an integer, or int.Parse throws.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(this.GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                this.IsQuickSpin = true;
                this.UpdateQuickSpinState();
            }

            return this.getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime()
        {
            return this.reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return this.deductReelWaitTime;
        }

        /// <summary>
        /// Does nothing during a big win. Otherwise it highlights each cell and moves winning cells
        /// to local z -1.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (this.inBigWin)
                return;

            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.isWinningSymbol)
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
                }
            }
        }

        /// <summary>
        /// Resets every icon in the scene, then stops each cell's animation and highlights it. Icon
        /// 3 cells move to z -0.8. After 0.5 seconds they grow to 1.2 over 0.5 seconds, and 1.5
        /// seconds after that they shrink back to 1.
        /// </summary>
        private void HighLightBonusSymbol()
        {
            foreach (SlotIconManager icon in UnityEngine.Object.FindObjectsOfType<SlotIconManager>())
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform hightLight = icon.transform.Find("WinFrame");
                if (hightLight != null)
                    hightLight.gameObject.SetActive(false);
            }

            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () => {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5f, () =>
                                {
                                    if (slotIcon != null)
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                });
                            });
                        });
                    }
                }
            }
        }

        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Counts the reels currently locked by an expanded wild.
        /// </summary>
        public int GetLockedReelCounter()
        {
            int counter = 0;
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                if (this.reelManager[i].isReelLocked)
                    counter++;
            }

            return counter;
        }

        /// <summary>
        /// With no locked reels, a climax needs three of the jackpot or bonus icons under the
        /// R5_234 pattern. With any reel locked, a fixed count of 1 against a threshold of 1 is
        /// passed, so the result depends only on reel position and pattern.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (GetLockedReelCounter() == 0)
            {
                if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234))
                    return true;
                if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R5_234))
                    return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, 1, 1, ReelPattern.R5_234))
                return true;

            return false;
        }

        protected override float BonusTimeDelay()
        {
            return 3.5f;
        }

        /// <summary>
        /// Timeline from the start of the call: input is disabled at 0, bonus symbols are
        /// highlighted at 1.5 seconds, and the lines are cancelled and the bonus animation starts
        /// at 2.0. The transition appears at 3.5. At 7.0 (after BonusTimeDelay) the play panel
        /// hides, auto spin stops and the bonus game opens. At 8.5 the transition hides and the
        /// bonus audio starts.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            this.StopIconAnimate();
            yield return new WaitForSeconds(1.5f);

            this.HighLightBonusSymbol();
            yield return new WaitForSeconds(0.5f);

            this.reelsLineManager.CancelWinLineCoroutine();
            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            this.GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

            yield return new WaitForSeconds(1.5f);
            this.enterBonusTransition.SetActive(true);
            this.audioMixerManager.PlaySfx(this.bonusTransitionSfx, null);
            CommonFunction.DelayCall(this,
                5f, () => {
                    this.enterBonusTransition.SetActive(false);
                    this.audioMixerManager.EnterBonus();
                });
            yield return new WaitForSeconds(BonusTimeDelay());

            SM_PlayControllerManager.Show(false);

            this.AutoSpinStopFunction();

            this.enterBonusMode = true;
            Debug.Log("bonus is active!");
            
            this.bonusGame.gameObject.SetActive(true);
            StartCoroutine(this.bonusGame.EnterBonusMode());
        }

        #region INetworkRelated

        /// <summary>
        /// The respin count is read before the base class processes the same data.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            this.ProcessNextRespinData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Any symbol above 80000 collapses to 80161. For example, 80005 becomes 80161, while 80000
        /// itself stays unchanged.
        /// </summary>
        protected override int PreprocessedSymbolValue(int value)
        {
            if (value > 80000)
                return 80161;
            else
                return value;
        }

        /// <summary>
        /// When a login resumes inside a respin chain, every fully wild reel is shown expanded
        /// again, locked and flagged. The respin delay becomes 3.4 seconds and the spin button
        /// stays disabled.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            this.ProcessNextRespinData(jsonData);
            base.ProcessLoginLastResult(jsonData);

            if(this.nextRespin > 0)
            {
                this.respinWaitTime = 3.4f;
                for (int i = 0; i < this.reelManager.Length; i++)
                {
                    if (IsWildReel(i))
                    {
                        this.expWild.expandableWildReelObject[i].SetActive(true);
                        this.expWild.AnimateExpandingWild(this.slotReelsObject[i], i);
                        this.AnimateExpendingWild(i);

                        this.reelManager[i].isReelLocked = true;
                        this.previousExpandableWild[i] = true;
                        this.haveExpandableWild = true;

                        SM_PlayControllerManager.DisableSpinButton();
                    }
                }
            }
            
        }

        /// <summary>
        /// A respin follows exactly when the server reported a positive NextRespin.
        /// </summary>
        protected override bool CheckRespin()
        {
            return this.nextRespin > 0;
        }

        /// <summary>
        /// After 1.5 seconds, cancels every tween on the expWild object, then starts the win-wild
        /// animation for this reel.
        /// </summary>
        public void AnimateExpendingWild(int index)
        {
            CommonFunction.DelayCall(this, 1.5f, () =>
            {
                LeanTween.cancel(this.expWild.gameObject);
                this.expWild.PlayWinWildAnimation(index);
            });
        }

        /// <summary>
        /// Copies NextRespin into both nextRespin and reSpin, so the base respin logic and this
        /// class agree on the count.
        /// </summary>
        private void ProcessNextRespinData(string rawJsonData)
        {
            JSONNode jsonData = JSON.Parse(rawJsonData);
            this.nextRespin = jsonData["NextRespin"].AsInt;
            this.reSpin = this.nextRespin;
        }

        private void ResetNextRespin()
        {
            this.nextRespin = 0;
        }

        /// <summary>
        /// Locks and flags are cleared only when no respin is pending, so expanded reels carry over
        /// into the next respin. jackpotType is reset to -1 before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            this.haveExpandableWild = false;
            if (this.nextRespin == 0)
            {
                for (int i = 0; i < this.reelManager.Length; i++)
                {
                    this.reelManager[i].isReelLocked = false;
                    this.previousExpandableWild[i] = false;
                }
                this.expWild.CancelWildTween();
            }

            this.jackpotType = -1;

            base.ResetSpinStatus();
        }

        /// <summary>
        /// After 0.8 seconds, resets the base display. The room total-win text is hidden only when
        /// no reel is flagged, so it stays visible throughout a respin chain.
        /// </summary>
        protected override IEnumerator CleanPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.8f);
            base.ResetDisplay();

            bool showTotalWin = true;
            foreach(bool isExpandedAble in this.previousExpandableWild)
            {
                if (isExpandedAble)
                {
                    showTotalWin = false;
                    break;
                }
            }

            if (showTotalWin)
                this.ShowTotalWinObject(false);
        }

        /// <summary>
        /// Starts the respin through this class's GetSpinInfo, so the respin effect and cleanup
        /// run, and keeps both spin buttons disabled.
        /// </summary>
        protected override void DoReSpinFunc()
        {
            StartCoroutine(GetSpinInfo(SpinManager.Type.Spin, 0));
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
        }

        /// <summary>
        /// Ignores the argument and uses the server-reported nextRespin.
        /// </summary>
        protected override void SyncReSpinData(int respin)
        {
            this.reSpin = this.nextRespin;
        }

        /// <summary>
        /// Adds expandRespinWaitTime whenever the spin won. With the defaults, 2 + 3 gives 5
        /// seconds, or 3.4 + 3 = 6.4 after a login restore. GetSpinInfo resets the base to 2.
        /// </summary>
        protected override float DelayForReSpinTime()
        {
            if (this.totalCoinsWin > 0)
            {
                this.respinWaitTime += expandRespinWaitTime;
            }
            return this.respinWaitTime;
        }

        public int GetNextRespin()
        {
            return this.nextRespin;
        }

        /// <summary>
        /// The CN locale uses the "TotalWin_CN" sprite; every other locale uses "TotalWin".
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                totalWinImg.SetSprite("TotalWin_CN");
            }
            else
            {
                totalWinImg.SetSprite("TotalWin");
            }
        }

        #endregion INetworkRelated

        #endregion Methods

    }
}
