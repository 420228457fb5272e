/*
 * Runs the reel-stop sequence and the win presentation for one slot room, building on
 * ReelSpinManagerV2. PreparingReelStop waits the quick-spin time and then runs StopReelAnimation,
 * which stops each unlocked column in turn and can lengthen the wait with climax effects.
 * OnReelStopped then waits for the result and for the last reel before it starts
 * ResultPresentation. ResultPresentation first reveals mystery symbols, then either fires the
 * room's jackpot event or plays the colossal symbol, the big-win alert, five-of-a-kind and the win
 * lines for a coin win. When a big-win popup closes, OnBigWinFinish replays the wins. Coroutine
 * handles are kept in fields so that an instant stop or a new spin request can cancel steps that
 * are still running.
 */
using System;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    public class Room2200SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Found in Start and used only by UpdateQuickSpinState, which null-checks it, to reset the
        /// play buttons.
        /// </summary>
        Room2200PlayController playController;
        #region Private Field
        private Room2200AudioManager audioManager;        
        /// <summary>
        /// Seconds that all winning symbols animate together before StopIconAnimate switches to the
        /// line-by-line animation, both in ResultPresentation and after a big win.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
        /// <summary>
        /// Returned by the BigWinRatio override.
        /// </summary>
        private int room2200BigWinRatio = 10;

        /// <summary>
        /// Holds only the inner, delayed step scheduled by OnBigWinFinish, so GetSpinInfo can stop
        /// it and a new spin does not start stale line animations.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// Kept so PrepareInstantStop can cancel a pending result wait.
        /// </summary>
        private Coroutine onReelStoppedCo;
        /// <summary>
        /// Set to 0 in Start and returned by DelayForEnableSpinButton; nothing in this class
        /// changes it afterwards.
        /// </summary>
        private float delayEnableSpinTime;
        #endregion

        #region Protected Field
        /// <summary>
        /// Stored as an IEnumerator rather than a Coroutine, and PrepareInstantStop passes that
        /// same enumerator to StopCoroutine.
        /// </summary>
        protected IEnumerator stopReelCo;
        #endregion

        #region Public Field
        [Space(10f)]
        public AudioClip alertSfx;
        /// <summary>
        /// Plays one merged symbol across three to five matching columns (see
        /// CheckAndPlayColossalSymbol).
        /// </summary>
        public Room2200ColossalReel colossalReel;

        /// <summary>
        /// The mystery reveal flashes one of these sprites in the white layer. The sprite is chosen
        /// by the revealed icon code, and spriteBox covers every code without its own sprite.
        /// </summary>
        [Header("White Layer Sprite")]
        public Sprite spriteBox;
        public Sprite sprite101;
        public Sprite sprite102;
        public Sprite sprite103;
        public Sprite sprite104;
        public Sprite sprite105;
        public Sprite spriteWild;

        /// <summary>
        /// Static, so every subscriber across instances gets the call. ResultPresentation takes the
        /// jackpot path only when at least one handler is attached, and DoJackpotTriggerEvent
        /// raises it 5.5 seconds after it starts.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom2200;
        #endregion

        #region Unity Monobehavior Overriding
        /// <summary>
        /// Quick spin is forced off at start, and the settings toggle is synced so the UI matches.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0;

            playController = FindObjectOfType<Room2200PlayController>();
            audioManager = FindObjectOfType<Room2200AudioManager>();
            IsQuickSpin = false;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable ties big-win callbacks to the
        /// enabled state, so a disabled manager ignores them.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Acts only when the popup closes (isShow false). With coins won and no free-spin entry,
        /// it shows all wins after 0.1 s and switches to line animations after symbolAnimationTime
        /// more. When entering free spins, the coin total is not checked and it only shows and
        /// dims, with no line animation. isShow true does nothing.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            //play animation behind Box symbol and display lines
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                // all symbol win sfx
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }


                // OnCompleteAction receives a 0.1 second delay and the action to run; this outer
                // coroutine is not stored, so only the inner step can be cancelled.
                StartCoroutine(OnCompleteAction(0.1f,
                    () =>
                    {
                        ShowAllWins();
                        if (!inBigWin)
                        {
                            PlayHighSymbolSfx();
                        }
                        DimNotWinningIcon();

                        // Stored so GetSpinInfo can stop it if the player spins before the line
                        // animation starts.
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime,
                                            () =>
                                            {
                                                StopIconAnimate();
                                                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                                            }));
                    })
                );
            }
            //enter free spin mode
            else if (!isShow && enterFreeSpinMode)
            {


                // all symbol win sfx
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }



                StartCoroutine(OnCompleteAction(0.1f,
                    () =>
                    {
                        ShowAllWins();
                        if (!inBigWin)
                        {
                            PlayHighSymbolSfx();
                        }
                        DimNotWinningIcon();
                    })
                );
            }


        }

        /// <summary>
        /// Checks every cell and treats any icon whose decimal text starts with "800" as a mystery
        /// symbol. For each one it hides the static symbol, plays the mystery clip and its sound,
        /// and starts the reveal. It returns 2 seconds if any mystery symbol was found and 0
        /// otherwise; the wait does not grow with the count.
        /// </summary>
        private float DoAllMysterySymbolAnimations()
        {
            float t = 0;
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager slot = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    // Example: icon 800203 becomes the text "800203", which matches; icon 203 does
                    // not.
                    if (slot.Icon.ToString().StartsWith("800"))
                    {
                        GameObject actualSymbol = slot.transform.Find("symbol").gameObject;
                        actualSymbol.SetActive(false);

                        GameObject go = slot.transform.Find("mysterySymbol").gameObject;
                        var stp = go.GetComponent<tk2dSpriteAnimator>();
                        if (audioMixerManager.clip.mysterySymbolSfx != null)
                        {
                            audioManager.MysteryAnimationSfx(audioMixerManager.clip.mysterySymbolSfx);
                        }
                        stp.Play("800-Animate");
                        go.SetActive(true);
                        // This must run before ShowRealIconBehindMysteryAfterAnimation.
                        // StartCoroutine runs the reveal up to its first yield at once, so it
                        // reads the still-encoded Icon. If the order were swapped, it would see
                        // 203 and compute 203 - 8000 = -7797.
                        HideMysteryObjAfterAnimation(stp, actualSymbol, slot);

                        t = 2f;

                        // Overwrites slot.Icon with the real code right away, so later win checks,
                        // dimming and highlights see the real symbol.
                        ShowRealIconBehindMysteryAfterAnimation(slot);
                    }
                }
            }
            Debug.Log("time wait for Fan reveal animation: " + t);
            return t;
        }

        /// <summary>
        /// Reveal timeline for one cell. The real symbol and white layer are hidden at once. After
        /// 1.25 s the white layer takes the sprite for the real icon and grows over 0.5 s. Then the
        /// real symbol appears and the layer fades out over 0.25 s, so the whole reveal ends about
        /// 2 s in, matching the wait returned by DoAllMysterySymbolAnimations.
        /// </summary>
        private IEnumerator HideMysteryObjAfterAnimationIEnumerator(tk2dSpriteAnimator mysterySpriteAnimator, GameObject actualSymbol, SlotIconManager slotIcon)
        {
            int mysteryId = 800000;
            // By default 8000 is subtracted, but codes above 800000 lose 800000 instead. Example:
            // 800203 gives 203 and 800101 gives 101.
            int actualIconCode = slotIcon.Icon - 8000;

            if (slotIcon.Icon > mysteryId)
                actualIconCode = slotIcon.Icon - mysteryId;

            // High symbols are codes whose text begins with "20"; 203 qualifies, 101 does not.
            bool isHighSymbol = actualIconCode.ToString().StartsWith("20");
            GameObject whiteLayer = slotIcon.transform.Find("whitelayer").gameObject;
            Vector3 defaultWhiteScale = whiteLayer.transform.localScale;

            AnimationCurve slowInSlowOutCurve = CommonFunction.CreateAnimationCurve(0.0f, 0.0f);

            actualSymbol.SetActive(false);
            whiteLayer.SetActive(false);
            // Assignment replaces any handler already set on this animator. When the mystery clip
            // ends, its object is hidden and the white layer scale is restored.
            mysterySpriteAnimator.AnimationCompleted = delegate (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
            {
                arg1.gameObject.SetActive(false);
                whiteLayer.transform.localScale = defaultWhiteScale;
            };

            yield return new WaitForSeconds(1.25f);

            SpriteRenderer sr = whiteLayer.GetComponent<SpriteRenderer>();
            // 101 to 105 and 1 (wild) have their own sprites; all other codes, including the 20x
            // high symbols, use spriteBox.
            switch (actualIconCode)
            {
                case 101:
                    sr.sprite = sprite101;
                    break;
                case 102:
                    sr.sprite = sprite102;
                    break;
                case 103:
                    sr.sprite = sprite103;
                    break;
                case 104:
                    sr.sprite = sprite104;
                    break;
                case 105:
                    sr.sprite = sprite105;
                    break;
                case 1:
                    sr.sprite = spriteWild;
                    break;
                default:
                    sr.sprite = spriteBox;
                    break;
            }

            whiteLayer.SetActive(true);
            // Starts with zero width. High symbols keep full height, so they open sideways; other
            // symbols also start at zero height and grow from a point.
            whiteLayer.transform.localScale = new Vector3(0, isHighSymbol ? defaultWhiteScale.y : 0, defaultWhiteScale.z);
            CommonFunction.SetAlpha(sr, 1);
            float timer = 0.0f;
            float transitionTime = 0.5f;

            yield return new WaitForEndOfFrame();

            // The loop ends only once timer passes transitionTime, so the last fraction can exceed
            // 1. The explicit reset to the default scale after the loop guarantees the exact final
            // size.
            while (timer <= transitionTime)
            {
                timer += Time.deltaTime;
                float animPos = slowInSlowOutCurve.Evaluate(timer / transitionTime);
                whiteLayer.transform.localScale = new Vector3(
                   animPos * defaultWhiteScale.x,
                    (isHighSymbol ? 1 : animPos) * defaultWhiteScale.y,
                    defaultWhiteScale.z);
                yield return new WaitForEndOfFrame();
            }
            whiteLayer.transform.localScale = defaultWhiteScale;
            actualSymbol.SetActive(true);

            // Second phase: alpha goes from 1 to 0 over 0.25 s along the same curve, then the
            // layer is hidden.
            timer = 0.0f;
            transitionTime = 0.25f;
            while (timer <= transitionTime)
            {
                timer += Time.deltaTime;
                float animPos = slowInSlowOutCurve.Evaluate(timer / transitionTime);

                CommonFunction.SetAlpha(sr, 1 - animPos);
                yield return new WaitForEndOfFrame();
            }
            whiteLayer.SetActive(false);
        }

        private void HideMysteryObjAfterAnimation(tk2dSpriteAnimator mysterySpriteAnimator, GameObject actualSymbol, SlotIconManager slotIcon)
        {
            StartCoroutine(HideMysteryObjAfterAnimationIEnumerator(mysterySpriteAnimator, actualSymbol, slotIcon));
        }

        /// <summary>
        /// Strips the mystery offset from a symbol code. The 800000 check must come first, or
        /// 800203 would pass the 8000 test and become 792203. Examples: 800203 gives 203, 8101
        /// gives 101, and 205 stays 205.
        /// </summary>
        protected override int PreprocessedSymbolValue(int value)
        {
            if (value > 800000)
                return value - 800000;
            else if (value > 8000)
                return value - 8000;
            else
                return value;
        }

        /// <summary>
        /// Uses the same decoding as the reveal coroutine. It restarts the cell's animator on the
        /// clip named by the real code (for example "203"), then stores that code as the cell's
        /// Icon.
        /// </summary>
        private void ShowRealIconBehindMysteryAfterAnimation(SlotIconManager slotIcon)
        {
            int mysteryId = 800000;
            int actualIconCode = slotIcon.Icon - 8000;

            if (slotIcon.Icon > mysteryId)
                actualIconCode = slotIcon.Icon - mysteryId;

            slotIcon.GetSpriteAnimator().StopAndResetFrame();
            slotIcon.GetSpriteAnimator().Play(actualIconCode.ToString());
            slotIcon.Icon = actualIconCode;
        }

        /// <summary>
        /// Scans every cell for a winning icon 201 and a winning wild (1). Each sound plays at most
        /// once per call, however many cells match.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            bool playedHighPay1 = false;
            bool playedWild = false;
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager slot = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    if (!playedHighPay1 && (slot.Icon == 201 && slot.isWinningSymbol))
                    {
                        playedHighPay1 = true;
                    }

                    if (!playedWild && (slot.Icon == 1 && slot.isWinningSymbol))
                    {
                        playedWild = true;
                    }
                }
            }
            if (playedHighPay1)
            {
                playedHighPay1 = false;
                audioMixerManager.HighPay1AnimationSfx();
            }
            if (playedWild)
            {                
                playedWild = false;
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        #endregion

        #region Protected Method
        /// <summary>
        /// Result presentation - Calculate result - Big win effect - Play line animation
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Do the mystery symbol animation first
            // Calculate holded time that need to wait
            float t = DoAllMysterySymbolAnimations();
            // The whole mystery reveal is awaited first, so jackpot, colossal and win handling
            // work on revealed icons.
            yield return new WaitForSeconds(t);

            SpecialEventChecking(spinType);

            // Check should do Jackpotwin or not
            if (OnTriggerJackpotEventRoom2200 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                // The jackpot path needs a subscriber, a jackpot type other than NONE and a
                // positive amount. It takes precedence over any coin win, and line animations are
                // then left to the callback passed to the event.
                SlotMachineEvent.DoJackpotEvent(true);      //show jackpot overlay

                DoJackpotTriggerEvent();                    //calls the delays then plays the jackpot pop up window to display level type <mini, minor, major, grand>
            }
            else if (totalCoinsWin > 0)
            {
                // The wait is the colossal animation time plus 0.3 s; with no colossal symbol it
                // is only 0.3 s.
                yield return new WaitForSeconds(CheckAndPlayColossalSymbol() + 0.3f);

                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isBigWin)
                {
                    // While inBigWin is set, DimNotWinningIcon returns early and the high-symbol
                    // sound is skipped.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    // On a win that is not big, the coin count-up starts 2.5 s late for five of a
                    // kind and at once otherwise.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop(0));
                    }
                }

                // CheckFiveOfAKind returns a duration; when it is positive the coroutine waits
                // that long plus 0.5 s. The five-of-a-kind sound call is not tied to that result.
                float fiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                // five of a kind sfx
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }

                if (fiveOfAKindTime > 0)
                {
                    yield return new WaitForSeconds(fiveOfAKindTime + 0.5f);
                }

                // All of a kind sfx
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }

                ShowAllWins();
                if (!inBigWin)
                {
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();

                // After a big win, no line animation starts here; OnBigWinFinish continues once
                // the popup closes.
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;              //needs to revert in order for the BigWin to display correct multipler win 
                    SlotMachineEvent.DoBigWinEvent(true);           //call slot manager to display the BigWin
                    currentSlotMachine.ShowBigWin();                //calls the delays then plays the big win pop up window to display level type <MinorB, MajorB, MegaB, SuperB, EpicB, Jackpot>
                }

                // Only a manual spin with no respin and no autospin plays the timed line
                // animation. In the main game with no free spins pending, the spin button is shown
                // after 0.3 s. All other cases call OnFinishPlayWinLineAnimation at once.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == ScriptableObjectGameSpin.Mode.MainGame)
                    {
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            SM_PlayControllerManager.ShowSpinButton(0.3f);
                        }
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);
                    if (!isBigWin)
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No jackpot and no coins: the presentation ends immediately.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// currentSlotMachine must be a SlotRoom2200Shanghai, or the cast throws. Timeline: after 1
        /// s the light effect plays, and every icon whose code starts with "5" comes forward and
        /// scales to 1.2 over 0.5 s. It then plays "5-Animate" and scales back after 2.5 s, ending
        /// by about 4.5 s. The event fires at 5.5 s.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1, delegate ()
            {
                ((SlotRoom2200Shanghai)currentSlotMachine).PlayTriggleLightEffect();
                DimNotWinningIcon();
                for (int col = 0; col < slotReelsObject.Length; col++)
                {
                    for (int row = 0; row < currentSlotMachine.Rows(); row++)
                    {
                        ReelManager rm = slotReelsObject[col].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(row);

                        // Matches any code whose decimal text begins with 5, for example 5 or 501.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                // A z of -0.8 keeps the popping icon in front of its neighbours.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, delegate ()
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        }
                    }
                }
            });
            LeanTween.delayedCall(5.5f, delegate ()
            {
                OnTriggerJackpotEventRoom2200(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Force stop all animating symbol
        /// </summary>
        private void StopIconAnimate()
        {
            // Stops the icon animation on every cell of every reel.
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Call update quickspin toggle object.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            // Called by GetWaitTimeIfQuickSpin whenever it forces quick spin, so the toggle and
            // play buttons follow that change.
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (playController != null)
            {
                playController.NormalStateButton();
            }
        }


        /// <summary>
        /// Returns the room's fixed ratio of 10.
        /// </summary>
        public override int BigWinRatio()
        {
            return room2200BigWinRatio;
        }
        #endregion


        #region Climax
        /// <summary>
        /// Returns the shared code when every row of the queued result holds the same code of 200
        /// or more; otherwise it returns -1. Only the 800000 offset is removed before comparing.
        /// Example: rows 800203, 203, 203 give 203. Rows 203, 101, 203 stop at 101 and give -1.
        /// </summary>
        private int ValidateReelForColossal(ReelManager targetReel)
        {
            int colossal = -1;
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                var symbolValue = (targetReel.GetQueuedIconResult(row) > 800000) ?
                    targetReel.GetQueuedIconResult(row) - 800000 :
                    targetReel.GetQueuedIconResult(row);
                if (symbolValue < 200)
                {
                    return -1;
                }
                else if (colossal == -1)
                {
                    colossal = symbolValue;
                }
                else if (colossal != symbolValue)
                {
                    return -1;
                }
            }
            return colossal;
        }

        /// <summary>
        /// Colossal symbols need column 2 to qualify and at least three of a kind. leftPatten
        /// counts matching columns touching column 2 on the left (0 to 2), and rightPatten does the
        /// same on the right. A run of 3 or more columns picks a pattern ID. Runs 0-2, 1-3 and 2-4
        /// give 3, 4 and 5; runs 0-3 and 1-4 give 1 and 2; all five columns give 0. The fixed
        /// indexes 0 to 4 require at least five columns.
        /// </summary>
        private float CheckAndPlayColossalSymbol()
        {
            int[] colossalReels = new int[currentSlotMachine.Cols()];
            for (int i = 0; i < slotReelsObject.Length; ++i)
            {
                colossalReels[i] = ValidateReelForColossal(slotReelsObject[i].GetComponent<ReelManager>());
            }

            // Colossal have to appear at least in Col2 to proceed to check
            if (colossalReels[2] == -1)
            {
                return 0;
            }

            if (slotdata.totalWinOfAKind >= 3)
            {
                // Adjacency matters: if column 1 differs from column 2, leftPatten is 0 even when
                // column 0 matches.
                int leftPatten = (colossalReels[1] == colossalReels[2]) ?
                    (colossalReels[0] == colossalReels[2]) ? 2 : 1
                    : 0;
                int rightPatten = (colossalReels[3] == colossalReels[2]) ?
                    (colossalReels[4] == colossalReels[2]) ? 2 : 1
                    : 0;
                int totalWinOfAKind = 2 - leftPatten;
                int totalWins = 1 + leftPatten + rightPatten;

                if (totalWins >= 3)
                {
                    colossalReel.PlayColossalSymbol(
                        colossalReels[2], 
                        (Room2200ColossalReel.ColossalPattern)((totalWins == 3) ? 3 : 5 - totalWins) + totalWinOfAKind); // For better visual to covert winOfAKind to pattern ID

                    // The animation length is returned so ResultPresentation waits for it.
                    return colossalReel.GetTotalAnimationTion();
                }
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Resets the first reel's stats and any custom climax, and returns 0 so an instant stop
        /// adds no extra wait.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            this.slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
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
        /// totalCoinsWin is cleared and the coin text and free-spin button are reset before the
        /// base class leaves free-spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            // hide coin size smaller => return default size
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// OnReelStopped starts only after the whole stop animation has finished. stopReelCo and
        /// onReelStoppedCo are stored so PrepareInstantStop can cancel either stage.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            float wt = GetWaitTimeIfQuickSpin();

            //wait to show spinning reels before stop

            yield return new WaitForSeconds(wt);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops the stop animation, the result wait and the selected-icon process before the base
        /// instant stop takes over.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if(stopReelCo != null)
                StopCoroutine(stopReelCo);

            if(onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);

            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops columns from left to right. A locked reel is skipped, but if it is the last
        /// column, inSpinning is cleared. After each column except the last, the running counts of
        /// bonus, free-spin and jackpot icons decide whether the next reel gets a climax effect.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool quickSpin = IsQuickSpin;
            bool onWildReelManagerV2HoldReel = false;
            int reelClimaxCount = 0;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            float reelStopDelayTime;

            bool doReelClimax = false;
            float totalStopTime = 0;
            for (int col = 0; col < currentSlotMachine.Cols(); col++)
            {
                if (slotReelsObject[col].GetComponent<ReelManager>().isReelLocked)
                {
                    if(col == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    // Each reel waits REEL_WAIT_TIME, or 0.15 s less in quick spin.
                    reelStopDelayTime = ReelWaitTime() - (quickSpin ? DeductQuickSpinReelWaitTime() : 0);
                    SumSymbolsInThisReel(slotReelsObject[col], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    totalStopTime = 0;
                    // doReelClimax is false for column 0, so col - 1 is never read below zero. The
                    // previous reel must carry ReelManagerV3.
                    while ( doReelClimax && slotReelsObject[col - 1].GetComponent<ReelManagerV3>().isSpinning)
                    {
                        // delay one more frame to make sure that reel stopping animation effect works 
                        totalStopTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && doReelClimax && (audioSourceClimaxSfx != null))
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
                    }
                    else if (AudioManager.IsAvailable && doReelClimax)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }


                    Debug.Log("<color>Climax!:</color> can DoClimax:" + doReelClimax.ToString() + " isSlotMachine implements ICustomEffect?: " +
                        ((currentSlotMachine is ICustomEffect) ? "true" : "false"));
                    if ((currentSlotMachine is ICustomEffect) && doReelClimax)
                    {
                        if (!AudioManager.IsAvailable && (audioSourceClimaxSfx != null))
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
                        }
                        reelStopDelayTime += PlayReelClimaxEffect(reelClimaxCount, col);
                        // Cycles through the climax sequences; with three sequences the index runs
                        // 0, 1, 2, 0.
                        reelClimaxCount = (reelClimaxCount + 1) % ((audioMixerManager != null) ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                    }

                    // Time already spent waiting for the previous reel is subtracted, so the gap
                    // between stops stays at reelStopDelayTime.
                    yield return new WaitForSeconds(reelStopDelayTime - totalStopTime);


                    onWildReelManagerV2HoldReel = false;
                    // On the last column the hold flag is set and the spinning sound fades out
                    // over 0.1 s in quick spin or over 30% of its clip length otherwise.
                    if (col == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            SoundManager.CrossOut(quickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f, audioSourceSpinningSfx, new SoundManager.SongCallBack(audioSourceSpinningSfx.Stop));
                        }
                        onWildReelManagerV2HoldReel = true;
                    }
                    StopReelSpinning(col, onWildReelManagerV2HoldReel, true);
                    OnThisReelStop(slotReelsObject[col], col);
                }

                // Called for every column, locked ones included.
                FireFirstReelStopEvent(col);

                if (col != currentSlotMachine.LastCol())
                {
                    doReelClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, col);
                    UnityEngine.Debug.Log("canDoReelClimaxEffect: " + doReelClimax);
                }
            }

            // Waits once more for the last value of totalStopTime, which is 0 unless a climax
            // delayed the last reel.
            yield return new WaitForSeconds(totalStopTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && doReelClimax && (audioSourceClimaxSfx != null))
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
            }
            else if (AudioManager.IsAvailable && doReelClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// In the main game with no jackpot and no autospin, inSpinning is cleared at once.
        /// Otherwise the coroutine waits until it is cleared elsewhere.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == ScriptableObjectGameSpin.Mode.MainGame && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning) { yield return true; } //wait until result has receieved

            DispatchUpdateDisplayEvent();

            // Presentation waits until the last reel has fully stopped.
            while (slotReelsObject[slotReelsObject.Length - 1].GetComponent<ReelManagerV3>().isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // Zero remaining free spins also disables the stop button.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }
            // Stored in coResultPresentation so the next GetSpinInfo or GetFreeSpinInfo can stop
            // it.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before the base request, leftovers from the previous result are stopped: win-line sound,
        /// the delayed line step, win-line coroutines and the result presentation.
        /// GetWaitTimeIfQuickSpin is called only for its side effect of forcing quick spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// The same cleanup runs first, and the base call is skipped while a spin is still in
        /// progress.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            GetWaitTimeIfQuickSpin();
            if (inSpinning)
                yield break;

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the test is (GameId ≥ 400 and autospin) or
        /// free-spin mode. int.Parse always runs and throws if GameId is not numeric. A forced
        /// quick spin returns 0.2 s; otherwise the result is 0.2 s or 0.5 s depending on
        /// IsQuickSpin.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == ScriptableObjectGameSpin.Mode.FreeSpin)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;
            }
            return IsQuickSpin ? 0.2f : 0.5f;
        }
        #region Cached

        protected override float ReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }

        /// <summary>
        /// Subtracted from each reel's wait in quick spin.
        /// </summary>
        protected override float DeductQuickSpinReelWaitTime()
        {
            return 0.15f;
        }

        #endregion

        #region attachScriptToReelSpinManager       
        /// <summary>
        /// Skipped during a big win. Every cell is highlighted, and winning cells move forward to z
        /// = -0.3 + row × 0.05, so rows 0, 1 and 2 sit at -0.3, -0.25 and -0.2.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager slot = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    slot.HighLightWinAndSpecialSymbol();
                    if (slot.isWinningSymbol)
                    {
                        slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, -0.3f + (row * 0.05f));
                    }
                }
            }
        }

        /// <summary>
        /// Fixed 5 second delay for free spins.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 5f;
        }

        /// <summary>
        /// This method has no yield, so the highlight and the delayed light effect start when it is
        /// called, not when the returned base coroutine starts.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            HighLightFreeSpinSymbol();
            LeanTween.delayedCall(gameObject, 0.5f, delegate ()
            {
                ((SlotRoom2200Shanghai)currentSlotMachine).PlayTriggleLightEffect();
            });
            return base.EnterFreeSpinEffect(callFromLogin);
        }

        /// <summary>
        /// Every cell's animation is reset and highlighted. Icon 2 cells come forward to z -0.8 and
        /// pop: 0.5 s delay, scale to 1.2 over 0.5 s, hold 2.5 s, then scale back over 0.5 s,
        /// ending about 4 s in.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager rm = slotReelsObject[col].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(row);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                        LeanTween.delayedCall(slotIcon.gameObject, .5f, delegate ()
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, delegate ()
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        });
                    }
                }
            }
        }
        #endregion
        #region Climax
        /// <summary>
        /// Passes the number of reels stopped so far (index plus one) and the threshold 3. Jackpot
        /// icons are tested against R5_123 first, then free-spin icons against R5_234. Either match
        /// enables the climax on the next reel.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_234))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
