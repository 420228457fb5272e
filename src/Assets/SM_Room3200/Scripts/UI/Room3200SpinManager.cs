/*
 * Runs the reel spin cycle for one slot room. It stops the reels one by one, with extra climax
 * delays where the rules allow, reveals mystery symbols, and then presents a jackpot, a big win,
 * an ordinary win or no win, along with free-spin and bonus-game entry. A spin flows from
 * PreparingReelStop through StopReelAnimation into OnReelStopped. OnReelStopped waits until
 * inSpinning is false and then starts ResultPresentation, which ends in
 * OnFinishPlayWinLineAnimation, the big-win popup or the jackpot event. Coroutine handles are kept
 * in fields so that a new spin or an instant stop can cancel whatever the previous spin is still
 * animating. Subscriptions made in OnEnable route big-win popup closing and per-reel stop events
 * back into this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Room-specific spin manager. It overrides timing, presentation and feature-entry hooks of
    /// ReelSpinManagerV2 and leaves the spin request flow to the base class.
    /// </summary>
    public class Room3200SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Icon codes are compared directly with SlotIconManager.Icon and passed to ReelManagerV3
        /// queries. Offset mystery codes match them only after
        /// ShowRealIconBehindMysteryAfterAnimation has rewritten Icon.
        /// </summary>
        private const int FAN_SYMBOL = 5;
        /// <summary>
        /// Advanced modulo the number of climax sequences each time a climax plays, and never
        /// reset, so successive climaxes cycle through the sequences across spins.
        /// </summary>
        private int reelClimaxSequenceIndex;
        private const int BOARD_SYMBOL = 2;
        private const int ANG_POW_SYMBOL = 3;
        private const int HEADER_SYMBOL = 21;
        private const int FIRECRACKER_SYMBOL = 402;

        private PlayControllerManagerV4 playController;
        /// <summary>
        /// Returned as-is by BigWinRatio.
        /// </summary>
        private int room2600BigWinRatio = 10;
        /// <summary>
        /// completeActionCO holds the delayed win-line playback started from OnBigWinFinish, so
        /// GetSpinInfo and GetFreeSpinInfo can stop it. onReelStoppedCo is stopped by
        /// PrepareInstantStop.
        /// </summary>
        private Coroutine completeActionCO, onReelStoppedCo;
        /// <summary>
        /// Set to 0 in Start and returned by DelayForEnableSpinButton; no other code in this class
        /// assigns it.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Seconds the all-wins symbol animation runs before StopIconAnimate and win-line playback,
        /// both after a big-win popup closes and after a plain win.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
        /// <summary>
        /// Base delay before each reel stops. On quick spin deductReelWaitTime is subtracted, so
        /// the defaults give 0.3 - 0.1 = 0.2 s per reel.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float startReelTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin when quick spin is not forced on; it is the pause
        /// before the reels begin stopping.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        public float bigWinOnHoldTime = 2f;
        /// <summary>
        /// Built in Start in the same order as slotReelsObject, so reelManager[i] is reel i;
        /// ReelSpinCompleteAction and HighLightBonusSymbol index it by reel.
        /// </summary>
        private ReelManagerV3[] reelManager;
        /// <summary>
        /// Holds the StopReelAnimation enumerator so that InstantReelStopTime and
        /// PrepareInstantStop can stop the staggered reel stop partway through.
        /// </summary>
        protected IEnumerator stopReelCo;
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        /// <summary>
        /// When greater than 0, DimNotWinningIcon resets firecracker and header sprites to opaque
        /// white.
        /// </summary>
        protected int sCoinWin;
        public AudioClip alertSfx;
        /// <summary>
        /// Raised by DoJackpotTriggerEvent 5.5 s after a jackpot. ResultPresentation takes the
        /// jackpot branch only while this event has a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3200;
        /// <summary>
        /// Returned by InstantReelStopTime on about half of the calls; the other calls return 0.
        /// </summary>
        public float maxTimeInstantStop;

        /// <summary>
        /// Sprites placed on the white layer during a mystery reveal, chosen by the revealed icon
        /// code. spriteBox is the fallback for any other code and is drawn at a larger scale.
        /// </summary>
        [Header("White Layer Sprite")]
        public Sprite spriteBox, sprite101, sprite102, sprite103, sprite104, sprite105, spriteWild;

        /// <summary>
        /// Picker shown by EnableFreespinSelection when free spins are won during play.
        /// ClickFreespinPopUp and LoopToAllFreespinSelection fill in and reset it.
        /// </summary>
        [Header("FrespinSelection")]
        public GameObject freespinSelectionObj;
        /// <summary>
        /// Parallel to freespinSelectionText by button index. LoopToAllFreespinSelection walks this
        /// array's length and indexes the text array with the same index, so both must have the
        /// same size.
        /// </summary>
        public GameObject[] freespinSelectionBtn;
        public GameObject[] freespinSelectionText;
        /// <summary>
        /// Hidden when the picker opens and shown as soon as a choice is clicked.
        /// </summary>
        public GameObject freespinSelectionBlock;

        /// <summary>
        /// Activated at the end of EnterBonusGameEffect, which then runs its EnterBonusMode
        /// coroutine on this component.
        /// </summary>
        [Header("Bonus Game")]
        public SM_BaseBonusManager bonusGame;

        /// <summary>
        /// Quick spin is forced off on every load, and the settings toggle is synced to match. The
        /// ReelManagerV3 cache must be built here before any reel-stop event indexes it.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            playController = FindObjectOfType<PlayControllerManagerV4>();
            IsQuickSpin = false;
            delayEnableSpinTime = 0;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Handlers are added on each enable and removed on each disable, so disabling and
        /// re-enabling the object never leaves a handler subscribed twice.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish; //OnBigWin popups will trigger this function
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }


        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish; //OnBigWin popups will trigger this function
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Called with isShow false when the big-win popup closes, and acts only if coins were won.
        /// After 0.1 s it shows all wins; after symbolAnimationTime more it stops icon animation
        /// and plays win lines, unless there are none or auto spin is running, in which case it
        /// finishes directly.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                // The outer coroutine is not stored, but the inner one is kept in
                // completeActionCO, so the next spin can cancel the pending win-line playback.
                StartCoroutine(OnCompleteAction(0.1f, () => {
                    ShowAllWins();
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
                        StopIconAnimate();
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

                // This runs at once, in parallel with the delayed presentation above, not after
                // it.
                if (!IsAutoSpinAvailable())
                {
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }
            }
        }

        /// <summary>
        /// Scans every cell for icons whose decimal code text starts with "800" and starts the
        /// reveal for each one. It returns a fixed 2 s if any were found and 0 otherwise, and
        /// ResultPresentation waits that long.
        /// </summary>
        private float DoAllMysterySymbolAnimations()
        {
            float waitTime = 0;
            for (int indexReel = 0; indexReel < slotReelsObject.Length; indexReel++)
			{
                for (int indexRow = 0; indexRow < currentSlotMachine.Rows(); indexRow++)
                {
                    SlotIconManager iconManager = slotReelsObject[indexReel].GetComponent<ReelManager>().GetSlotIconManagerOnRow(indexRow);
                    if (iconManager.Icon.ToString().StartsWith("800"))
                    {
                        GameObject actualIcon = iconManager.transform.Find("symbol").gameObject;
                        actualIcon.SetActive(false);
                        GameObject mysteryObj = iconManager.transform.Find("mysterySymbol").gameObject;
                        tk2dSpriteAnimator mysteryAnimator = mysteryObj.GetComponent<tk2dSpriteAnimator>();
						if (audioMixerManager.clip.mysterySymbolSfx != null)
						{
							((Room3200AudioManager)audioMixerManager).MysteryAnimationSfx(audioMixerManager.clip.mysterySymbolSfx);
						}
                        mysteryAnimator.Play("800-Animate");
                        mysteryObj.SetActive(true);
                        // The coroutine reads slotIcon.Icon synchronously up to its first yield,
                        // so it must start before ShowRealIconBehindMysteryAfterAnimation rewrites
                        // Icon below; swapping the two calls would decode an already-decoded code.
                        HideMysteryObjAfterAnimation(mysteryAnimator, actualIcon, iconManager);
                        // The wait is 2 s no matter how many mystery icons there are, because all
                        // reveals run at the same time.
                        waitTime = 2;

                        ShowRealIconBehindMysteryAfterAnimation(iconManager);
                    }
                }
			}
            Debug.Log("time wait for Fan reveal animation: " + waitTime);
            return waitTime;
        }

        /// <summary>
        /// Reveal timeline for one icon. The real symbol and white layer are hidden, then a 0.5 s
        /// wait, then the white layer grows for 0.5 s, the real symbol appears, the white layer
        /// fades over 0.25 s, and after a 0.5 s hold both overlays are hidden. That is about 1.75 s
        /// plus frame waits, against the caller's 2 s.
        /// </summary>
        IEnumerator HideMysteryObjAfterAnimationIEnumerator(tk2dSpriteAnimator mysterySpriteAnimator, GameObject actualSymbol, SlotIconManager slotIcon)
        {
            int MYSTERY_ID_START = 800000;
            // Integer division is applied first, so this subtracts 8000 and 8001 becomes 1. Codes
            // above 800000 subtract the full offset instead, so 800105 becomes 105.
            int actualIconCode = slotIcon.Icon - MYSTERY_ID_START / 100;
            if (slotIcon.Icon > MYSTERY_ID_START)
            {
                actualIconCode = slotIcon.Icon - MYSTERY_ID_START;
            }
            // Revealed codes whose text starts with "20", such as 201, wipe in horizontally: their
            // white layer starts at full height. Both wait branches pause for the same 0.5 s.
            bool isHighSymbol = actualIconCode.ToString().StartsWith("20");
            GameObject whiteLayer = slotIcon.transform.Find("whitelayer").gameObject;
            GameObject mysteryObj = slotIcon.transform.Find("mysterySymbol").gameObject;
            Vector3 defaultWhiteScale = whiteLayer.transform.localScale;

            AnimationCurve slowInSlowOutCurve = CommonFunction.CreateAnimationCurve(0f, 0f); ;

            actualSymbol.SetActive(false);
            whiteLayer.SetActive(false);
            // The lambda captures the variable defaultWhiteScale, not its current value, so when
            // the mystery clip completes it restores the 0.41 or 0.7 scale assigned below rather
            // than the scale read above.
            mysterySpriteAnimator.AnimationCompleted = delegate (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
                arg1.gameObject.SetActive(false);
                whiteLayer.transform.localScale = defaultWhiteScale;
            };
            if (isHighSymbol)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }

            SpriteRenderer sr = whiteLayer.GetComponent<SpriteRenderer>();
            // Listed icon and wild sprites use a 0.41 scale; the spriteBox fallback uses 0.7.
            defaultWhiteScale = new Vector3(0.41f, 0.41f, 1f);
            switch (actualIconCode)
            {
                case 101:
                    sr.sprite = sprite101; break;
                case 102:
                    sr.sprite = sprite102; break;
                case 103:
                    sr.sprite = sprite103; break;
                case 104:
                    sr.sprite = sprite104; break;
                case 105:
                    sr.sprite = sprite105; break;
                case 1:
                    sr.sprite = spriteWild; break;
                default:
                    sr.sprite = spriteBox;
                    defaultWhiteScale = new Vector3(0.7f, 0.7f, 1f);
                    break;
            }
            whiteLayer.SetActive(true);
            // Width starts at zero; high symbols keep full height and others start from a point.
            whiteLayer.transform.localScale = new Vector3(0, isHighSymbol? defaultWhiteScale.y : 0, defaultWhiteScale.z);
            sr.SetAlpha(1f);
            yield return new WaitForEndOfFrame();

            float timer = 0f;
            float transitionTime = 0.5f;
            // The curve is sampled at timer / transitionTime. The last pass can push the ratio
            // past 1, so the assignment after the loop snaps the scale to the exact target.
            while (timer <= transitionTime)
            {
                timer += Time.deltaTime;
                float scaleValueT = slowInSlowOutCurve.Evaluate(timer / transitionTime);
                whiteLayer.transform.localScale = new Vector3(scaleValueT * defaultWhiteScale.x, scaleValueT * defaultWhiteScale.y, defaultWhiteScale.z);
                yield return new WaitForEndOfFrame();
            }
            whiteLayer.transform.localScale = defaultWhiteScale;
            // The real symbol turns on under the fully grown white layer, whose alpha then goes
            // from 1 down by the curve over 0.25 s.
            actualSymbol.SetActive(true);
            timer = 0f;
            transitionTime = 0.25f;
            while (timer <= transitionTime)
            {
                timer += Time.deltaTime;
                float baseScaleValueT = 1f - slowInSlowOutCurve.Evaluate(timer / transitionTime);
                sr.SetAlpha(baseScaleValueT);
                yield return new WaitForEndOfFrame();
            }
            // Both overlays are hidden after the hold, whether or not the AnimationCompleted
            // handler has already hidden the mystery object.
            yield return new WaitForSeconds(0.5f);
            whiteLayer.SetActive(false);
            mysteryObj.SetActive(false);
        }

        private void HideMysteryObjAfterAnimation(tk2dSpriteAnimator mysterySpriteAnimator, GameObject actualSymbol, SlotIconManager slotIcon)
        {
            StartCoroutine(HideMysteryObjAfterAnimationIEnumerator(mysterySpriteAnimator, actualSymbol, slotIcon));
        }

        /// <summary>
        /// Strips either mystery offset from a code. The larger offset is tested first; otherwise
        /// 800105 would lose only 8000 and give 792105. Examples: 800105 gives 105, 8003 gives 3,
        /// and 105 is returned unchanged.
        /// </summary>
        protected override int PreprocessedSymbolValue(int value)
        {
            if (value > 800000)
            {
                return value - 800000;
            }

            if (value > 8000)
            {
                return value - 8000;
            }

            return value;
        }
        /// <summary>
        /// Uses the same decoding as the reveal coroutine. It restarts the icon animator on the
        /// clip named by the real code's digits and writes the real code into Icon, so
        /// HighLightJackpotSymbol and DimNotWinningIcon see the revealed symbol in the same frame.
        /// </summary>
        private void ShowRealIconBehindMysteryAfterAnimation(SlotIconManager slotIcon)
        {
            int MYSTERY_ID_START = 800000;
            int actualIconCode = slotIcon.Icon - MYSTERY_ID_START / 100;
            if (slotIcon.Icon > MYSTERY_ID_START)
            {
                actualIconCode = slotIcon.Icon - MYSTERY_ID_START;
            }
            slotIcon.GetSpriteAnimator().StopAndResetFrame();
            slotIcon.GetSpriteAnimator().Play(actualIconCode.ToString());
            slotIcon.Icon = actualIconCode;
        }        

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Presents the outcome of a stopped spin. It first waits out the mystery reveal, then runs
        /// special-event checks and jackpot highlighting before choosing exactly one branch:
        /// jackpot, big win, ordinary win or no win.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            yield return new WaitForSeconds(DoAllMysterySymbolAnimations());
            SpecialEventChecking(spinType);
            HighLightJackpotSymbol();

            // The jackpot branch needs a subscriber, a jackpot type other than NONE and a positive
            // amount. The rest of the presentation then happens in DoJackpotTriggerEvent and the
            // event callback.
            if (OnTriggerJackpotEventRoom3200 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                yield break;
            }
            else if (totalCoinsWin > 0)
            {
                // For a big win, inBigWin makes DimNotWinningIcon skip dimming, and an alert plays
                // with a 1 s pause. Otherwise the coin count-up starts at once, delayed 2.5 s when
                // totalWinOfAKind is 5.
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(1);
                }else
                {
                    this.StartCoroutine(UpdateCoinLoop(slotdata.totalWinOfAKind == 5 ? 2.5f : 0f));
                }
                // CheckFiveOfAKind returns the time its effect needs; a positive value holds
                // presentation for that time plus 0.5 s. The five-of-a-kind sound is requested
                // either way.
                float time = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }
                if (time > 0)
                {
                    yield return new WaitForSeconds(time + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }
                ShowAllWins();
                DimNotWinningIcon();

                // A big win hands off to the popup, and OnBigWinFinish resumes the presentation
                // when the popup closes.
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                    yield break;
                }
                else if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable() && !IsQuickSpin)
                {
                    // The spin button comes back after 0.3 s only in normal mode with no free
                    // spins awarded.
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);
                    StopIconAnimate();
                    if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable() && !IsQuickSpin)
                    {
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
        /// Moves every FAN_SYMBOL icon to a z of -0.7, beyond the -0.6 that DimNotWinningIcon gives
        /// winning icons, so fans stay layered apart from other winners.
        /// </summary>
        private void HighLightJackpotSymbol()
        {
            float specialDepth = -0.6f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconMang = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIconMang.Icon == FAN_SYMBOL)
                    {
                        specialDepth = -0.7f;
                        slotIconMang.transform.localPosition = new Vector3(slotIconMang.transform.localPosition.x, slotIconMang.transform.localPosition.y, specialDepth);

                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while a big win is showing. Otherwise each cell gets
        /// HighLightWinAndSpecialSymbol, firecracker and header sprites are reset to opaque white
        /// when sCoinWin is positive, and winning icons move to z -0.6.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;

            var winBoardColorHSv = new Color(1, 1, 1, 1);
            float specialDepth = -0.6f;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconMang = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIconMang.HighLightWinAndSpecialSymbol();
                    if (slotIconMang.Icon == FIRECRACKER_SYMBOL || slotIconMang.Icon == HEADER_SYMBOL)
                    {
                        if (sCoinWin > 0)
                        {
                            slotIconMang.GetSymbolObject().GetComponent<tk2dSprite>().color = winBoardColorHSv;
                        }
                    }
                    if (slotIconMang.isWinningSymbol)
                    {
                        slotIconMang.transform.localPosition = new Vector3(slotIconMang.transform.localPosition.x, slotIconMang.transform.localPosition.y, specialDepth);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the free-spin entry with input disabled: highlight, a 0.5 s wait, the sound and
        /// reel animation, then the FreeSpinTimeDelay wait, after which the play controls are
        /// hidden and auto spin stops. A resumed login goes straight to the free-spin popup; a win
        /// during play opens the count picker first.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            HighLightFreeSpinSymbol();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            // Frozen machines restore their background music state before the entry effect.
            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            yield return new WaitForSeconds(0.5f);

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());            
            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            if (callFromLogin)
            {
                DoFreespinEvent();
            }
            else
            {
                EnableFreespinSelection();
            }

            Debug.Log("freespin is active!");
        }
        /// <summary>
        /// Shows the free-spin popup. It is reached directly on the login path and, on the other
        /// path, 3.5 s after a picker choice.
        /// </summary>
        public void DoFreespinEvent()
        {
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

        private void EnableFreespinSelection()
        {
            freespinSelectionBlock.SetActive(false);            
            freespinSelectionObj.SetActive(true);
        }

        /// <summary>
        /// Resets every icon's animation, applies the win highlight, and moves header icons to z
        /// -0.8.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconMang = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIconMang.GetSpriteAnimator().StopAndResetFrame();
                    slotIconMang.HighLightWinAndSpecialSymbol();
                    if (slotIconMang.Icon == HEADER_SYMBOL)
                    {
                        slotIconMang.transform.localPosition = new Vector3(slotIconMang.transform.localPosition.x, slotIconMang.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }        

        /// <summary>
        /// The reel index is passed as a 1-based reel number. Any of the jackpot, free-spin or
        /// bonus counts passing CheckCanDoClimax with threshold 3 and pattern R5_234 is enough to
        /// return true.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Intentionally has no body, so no bonus icon animation plays from this hook; ang pow
        /// symbols are scaled in HighLightBonusSymbol.
        /// </summary>
        protected override void DoBonusIconAnimation(){
            
       }
        /// <summary>
        /// Bonus entry runs with input disabled. The waits of 1.5 + 0.5 + 3.5 + 2.5 s add up to 8 s
        /// before the bonus object is activated, and enterBonusMode is set 2.5 s before that.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            StopIconAnimate();
            yield return new WaitForSeconds(1.5f);

            HighLightBonusSymbol();
            yield return new WaitForSeconds(0.5f);
            // Pending win-line playback is cancelled after the highlight so it cannot draw over
            // the bonus animation.
            reelsLineManager.CancelWinLineCoroutine();

            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);
            yield return new WaitForSeconds(3.5f);

            AutoSpinStopFunction();

            enterBonusMode = true;
            yield return new WaitForSeconds(2.5f);
            SM_PlayControllerManager.Show(false);

            audioMixerManager.EnterBonus();
            Debug.Log("bonus is active!");
            bonusGame.gameObject.SetActive(true);
            StartCoroutine(bonusGame.EnterBonusMode());
        }

        /// <summary>
        /// First returns every SlotIconManager in the scene to its original position and hides its
        /// WinFrame. Then it layers ang pow icons at z -0.8 and pulses them: 0.5 s delay, scale to
        /// 1.2 over 0.5 s, hold 1.5 s, back to 1 over 0.5 s. The 3 s pulse fits inside the 3.5 s
        /// wait that follows in EnterBonusGameEffect.
        /// </summary>
        private void HighLightBonusSymbol()
        {
            //remove win frame and reset all icon
            SlotIconManager[] allSlotIcon = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager iconManager in allSlotIcon)
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition;
                Transform frame = iconManager.transform.Find("WinFrame");
                if (frame != null) {
                    frame.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconMang = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIconMang.GetSpriteAnimator().StopAndResetFrame();
                    slotIconMang.HighLightWinAndSpecialSymbol();
                    if (slotIconMang.Icon == ANG_POW_SYMBOL)
                    {
                        slotIconMang.transform.localPosition = new Vector3(slotIconMang.transform.localPosition.x, 
                            slotIconMang.transform.localPosition.y,
                            -0.8f);
                        LeanTween.delayedCall(slotIconMang.gameObject, 0.5f, () => {
                            LeanTween.scale(slotIconMang.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIconMang.gameObject, 1.5f, () => {
                                    // Unity objects that have been destroyed compare equal to
                                    // null, so the delayed scale-back is skipped if the icon no
                                    // longer exists.
                                    if (slotIconMang != null)
                                    {
                                        LeanTween.scale(slotIconMang.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);                                       
                                    }
                                });
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Button handler for picker slot i. The awarded count is removed from the options 8, 12
        /// and 15, leaving the values the other buttons show. Example: an award of 12 leaves {8,
        /// 15}; the clicked button shows 12, and the other buttons show 8 then 15 in button order.
        /// </summary>
        public void ClickFreespinPopUp(int i)
        {
            List<int> freeSpinOptions = new List<int>() { 8, 12, 15 };
            for (int j = 0; j < freeSpinOptions.Count; j++)
            {
                if (freeSpinOptions[j] == slotdata.freeSpinTotalCount)
                {
                    freeSpinOptions.RemoveAt(j);
                }
            }

            // Shown as soon as a choice is clicked.
            freespinSelectionBlock.SetActive(true);

            // The clicked button shows the awarded count in white and plays its "click" animation.
            freespinSelectionText[i].GetComponent<tk2dTextMesh>().text = slotdata.freeSpinTotalCount.ToString();
            freespinSelectionText[i].GetComponent<tk2dTextMesh>().color = Color.white;
            freespinSelectionBtn[i].GetComponent<Animator>().enabled = true;
            freespinSelectionBtn[i].GetComponent<Animator>().Play("click");

            StartCoroutine(LoopToAllFreespinSelection(i, freeSpinOptions));        
              
        }

        /// <summary>
        /// After 0.5 s, fills each unclicked button from the front of tempList in grey and freezes
        /// its animator, so tempList needs at least one entry per unclicked button. After 3 s it
        /// opens the free-spin popup, hides the picker and restores every button to white with text
        /// hidden, ready for the next pick.
        /// </summary>
        private IEnumerator LoopToAllFreespinSelection(int index, List<int> tempList)
        {
            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < freespinSelectionBtn.Length; i++)
            {                
                if (i != index)
                {
                    freespinSelectionText[i].GetComponent<tk2dTextMesh>().text = tempList[0].ToString();
                    freespinSelectionText[i].GetComponent<tk2dTextMesh>().color = Color.grey;
                    tempList.RemoveAt(0);
                    freespinSelectionBtn[i].GetComponent<Animator>().enabled = false;
                    freespinSelectionBtn[i].GetComponent<Image>().color = Color.grey;                
                    freespinSelectionText[i].SetActive(true);
                }
            }

            yield return new WaitForSeconds(3f);            

            DoFreespinEvent();

            freespinSelectionObj.SetActive(false);

            for (int i = 0; i < freespinSelectionBtn.Length; i++)
            {
                freespinSelectionBtn[i].GetComponent<Animator>().enabled = true;
                freespinSelectionBtn[i].GetComponent<Image>().color = Color.white;
                freespinSelectionText[i].SetActive(false);
            }
        }        

        /// <summary>
        /// Runs as each reel stops, with its 0-based index. It counts how many earlier reels hold
        /// each special symbol. For the current reel only the first matching type, checked in the
        /// order fan, board, ang pow, is counted and zoomed when CheckCanPlaySoundScheme passes
        /// with threshold 3 and R5_234. FAN_SYMBOL reels are tallied in firecrackerCounter and
        /// ANG_POW_SYMBOL reels in fanCounter. Example: fans on reels 0, 1 and 2 give a count of 3
        /// when reel 2 stops.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int fanCounter = 0;
            int firecrackerCounter = 0;
            int BoardCounter = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(FAN_SYMBOL))
                {
                    firecrackerCounter++;
                }
                if (reelManager[i].IsReelContains(BOARD_SYMBOL))
                {
                    BoardCounter++;
                }
                if (reelManager[i].IsReelContains(ANG_POW_SYMBOL))
                {
                    fanCounter++;
                }
            }

            if (reelManager[index].IsReelContains(FAN_SYMBOL))
            {
                firecrackerCounter++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, firecrackerCounter, 3, ReelPattern.R5_234, false))
                {

                    reelManager[index].ZoomSymbolOfType(FAN_SYMBOL);                   
                }
            }
            else if (reelManager[index].IsReelContains(BOARD_SYMBOL))
            {
                BoardCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, BoardCounter, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(BOARD_SYMBOL);
                }
            }
            else if (reelManager[index].IsReelContains(ANG_POW_SYMBOL))
            {
                fanCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, fanCounter, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(ANG_POW_SYMBOL);
                }
            }
        }

        public override int BigWinRatio() 
        {
            return room2600BigWinRatio;
        }

        /// <summary>
        /// Cancels the staggered stop and the selected-icon coroutine, resets the first reel's
        /// stats and any custom climax. Random.Range(0, 2) yields 0 or 1, so it returns
        /// maxTimeInstantStop or 0 with equal chance.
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
            if (UnityEngine.Random.Range(0, 2) != 0)
            {
                return maxTimeInstantStop;
            }
            return 0;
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
        /// The win total and coin text are cleared before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Waits the quick-spin delay, which can also force quick spin on, and then runs
        /// StopReelAnimation to completion through stopReelCo. Only after that does it start
        /// OnReelStopped, stored in onReelStoppedCo so an instant stop can cancel it.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType) 
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitForStopReelForQuickSpin = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitForStopReelForQuickSpin);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);            
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// All three coroutines are stopped before the base instant stop, so neither the staggered
        /// stop nor a queued result presentation runs alongside it.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }
            if (onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }            
            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }
            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops the reels left to right. Each reel waits its delay plus any climax time, and the
        /// climax flag for the next reel is decided after each stop from the running symbol totals.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            // Quick spin is read once, so toggling it during the stop does not change delays
            // partway through.
            bool isQuickSpin = IsQuickSpin;
            int reelIndex = 0;
            bool canDoReelClimaxEffect = false;

            // The totals are reset per spin and accumulated reel by reel, so the climax check
            // after reel k sees the counts of reels 0 to k only.
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            float waitedTime = 0;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                ReelManager mReel = slotReelsObject[reelIndex].GetComponent<ReelManager>();
                // A locked last column is skipped, but it still fires the first-reel-stop event.
                if (!(mReel.isReelLocked && reelIndex == currentSlotMachine.LastCol()))
                {
                    float delayBeforeStopReel = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);

                    SumSymbolsInThisReel(slotReelsObject[reelIndex], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    waitedTime = 0;
                    // On a climax reel, waits for the previous reel to finish spinning. The time
                    // spent is subtracted from the stop delay below, so the total pause stays
                    // about the same. The flag is always false for reel 0, so reelIndex - 1 is
                    // never negative here.
                    while (canDoReelClimaxEffect && slotReelsObject[reelIndex - 1].GetComponent<ReelManagerV3>().isSpinning)
                    {
                        waitedTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect.ToString() + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                    if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                    {
                        if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }
                        // The climax effect adds its duration to this reel's delay. Example with
                        // three sequences: the index goes 0, 1, 2, 0 across successive climaxes.
                        delayBeforeStopReel += PlayReelClimaxEffect(reelClimaxSequenceIndex, reelIndex);
                        reelClimaxSequenceIndex = (reelClimaxSequenceIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                    }

                    yield return new WaitForSeconds(delayBeforeStopReel - waitedTime);

                    // The flag is cleared here and set again for the last column, so the last reel
                    // stops with the flag true. The climax check below is skipped for it, which
                    // leaves the flag true for the audio cleanup after the loop.
                    canDoReelClimaxEffect = false;
                    if (reelIndex == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            // The spinning sound fades over 0.1 s on quick spin and over 30% of
                            // its clip length otherwise.
                            SoundManager.CrossOut(isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        canDoReelClimaxEffect = true;
                    }

                    StopReelSpinning(reelIndex, canDoReelClimaxEffect);

                    OnThisReelStop(slotReelsObject[reelIndex], reelIndex);
                }
                FireFirstReelStopEvent(reelIndex);
                if (reelIndex != currentSlotMachine.LastCol())
                {
                    canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, reelIndex);
                    Debug.Log("canDoReelClimaxEffect: " + canDoReelClimaxEffect);
                }
                ++reelIndex;
            }

            // Waits again for whatever time the last reel spent waiting for its predecessor,
            // before the climax audio is stopped.
            yield return new WaitForSeconds(waitedTime);
            if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // && binds tighter than ||, so this reads (GameId at least 400 and auto spin) or free
            // mode. int.Parse throws a FormatException if GameId is not a number. When the test
            // passes, quick spin is forced on, the UI is synced, and the wait is 0.2 s.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();

                return 0.2f;
            }
            else
            {
                return getQuickSpinWaitTime;
            }
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Disables the spin controls, clears the win display and stops sound effects. Only in
        /// normal mode with no jackpot and no auto spin does it clear inSpinning itself; otherwise
        /// it waits for other code to clear it before starting ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
                SM_PlayControllerManager.DisableSpinButton();

            while (inSpinning)
            {
                // Yielding any value other than a wait instruction resumes on the next frame, so
                // this polls once per frame.
                yield return true;
            }
            DispatchUpdateDisplayEvent();
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Stops the previous spin's win-line sound, the delayed win-line playback and the result
        /// presentation, so none of them carries over into the new spin. It then runs the base
        /// request to completion.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Does the same cleanup for free spins, and also hides the free-spin button before the
        /// base request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// One second after the jackpot, dims non-winning icons and pulses every icon whose code
        /// text starts with "5". Each pulse plays the jackpot sound, scales to 1.2 over 0.5 s,
        /// plays "5-Animate", and after 2.5 s scales back over 0.5 s, ending about 4.5 s in.
        /// Separately, at 5.5 s it raises the jackpot event with OnFinishPlayWinLineAnimation as
        /// the completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () => { 
                DimNotWinningIcon();
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager mReel = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIconMang = mReel.GetSlotIconManagerOnRow(j);
                        if (slotIconMang.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIconMang != null)
                            {
                                slotIconMang.transform.localPosition = new Vector3(slotIconMang.transform.localPosition.x, 
                                                                        slotIconMang.transform.localPosition.y,
                                                                        -0.8f);
                            }
                            // The sound plays once for each matching icon, so several jackpot
                            // icons start overlapping copies.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIconMang.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=> {
                                if (slotIconMang != null)
                                {
                                    slotIconMang.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(2.5f, () => { 
                                    if (slotIconMang != null)
                                    {
                                        LeanTween.scale(slotIconMang.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        }
                    }
                }
            });
            LeanTween.delayedCall(5.5f, () => {
                OnTriggerJackpotEventRoom3200(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            }); 
        }

        /// <summary>
        /// Stops the icon animation on every visible cell of every reel.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconMang = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIconMang.StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Syncs the settings toggle to IsQuickSpin and resets the play controller buttons.
        /// GetWaitTimeIfQuickSpin calls this after forcing quick spin on.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            if (playController != null) {
                playController.NormalStateButton();
            }
        }
    }

}
