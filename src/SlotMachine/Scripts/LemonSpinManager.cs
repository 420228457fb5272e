/*
 * Customizes the base reel spin flow for one slot machine with expandable wilds and a locked wild
 * column. Expandable wilds are recorded as each reel stops and expanded once all reels have
 * stopped. Column index 2 is shown as a wild reel and locked when free spins begin, and it is
 * unlocked when they end. OnReelStopped waits for inSpinning to clear, then starts
 * ResultPresentation, which hands a jackpot to the static room event, plays win highlights and
 * coin counting, or goes straight to OnFinishPlayWinLineAnimation. Per-spin state is cleared in
 * ResetSpinStatus, and GetSpinInfo stops any unfinished presentation before the base class fetches
 * the next spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using System;

namespace ValbeTia.SlotMachine
{
    public class LemonSpinManager : ReelSpinManagerV2
    {


        /// <summary>
        /// Set by OnThisReelStop when a stopped reel qualifies for expansion. OnReelStopped expands
        /// columns only while this is true, and ResetSpinStatus clears it for the next spin.
        /// </summary>
        [Header("ExpandableWild")]
        private bool haveExpandableWild = false;
        public ExpandableWild expWild;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;
        /// <summary>
        /// Handles the locked wild column. It is given column 2 to show, animate and check the
        /// locked reel, and any reel index when StopReelSpinning picks stop sounds.
        /// </summary>
        public StickyWild lockedIconManager;

        [Header("Custom Properties")]
        public float delayFreeSpinStartTime;
        public GameObject startButtonBlocker;
        private bool isInFreeSpin = false;
        /// <summary>
        /// LeanTween id of the delayed call that hides the blocker, kept so OnDisable can cancel
        /// it.
        /// </summary>
        private int enterFreeSpinTween;
        /// <summary>
        /// Filled in the order reels stop by OnThisReelStop and emptied in ResetSpinStatus.
        /// </summary>
        private List<int> expandableColumnIndexes = new List<int>(); //a list that contain the index of the column that contain the expandable wild
        private int bigWinRatioCaiShenDao = 10;

        /// <summary>
        /// Raised by DoJackpotTriggerEvent 5.5 s after a jackpot, with the jackpot type, the amount
        /// and OnFinishPlayWinLineAnimation as the completion callback. ResultPresentation takes
        /// the jackpot path only when a handler is attached.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom1000;

        /// <summary>
        /// Both wild helpers are initialized before base.Awake runs.
        /// </summary>
        protected override void Awake()
        {
            expWild.Init();
            lockedIconManager.Init();
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            // The blocker starts hidden; only EnterFreeSpinMode shows it.
            startButtonBlocker.SetActive(false);
            StartCoroutine(SpecialSfxTimeCountDown());
        }
        /// <summary>
        /// Cancels the pending blocker-hide call so it cannot fire after the component is disabled.
        /// </summary>
        void OnDisable()
        {
            LeanTween.cancel(enterFreeSpinTween);
        }
        /// <summary>
        /// Plays a random environment voice-over only in normal mode, waits 180 seconds, then
        /// starts a new copy of itself, so the check repeats every three minutes.
        /// </summary>
        IEnumerator SpecialSfxTimeCountDown()
        {
            if (currentMode == SpinManager.GameMode.Normal)
            {
                // The int overload of Random.Range excludes its upper bound, so the index stays
                // within 0 to Length - 1.
                audioMixerManager.EnvironmentSfx(audioMixerManager.clip.environmentVoiceOvers[UnityEngine.Random.Range(0, audioMixerManager.clip.environmentVoiceOvers.Length)]);
            }
            yield return new WaitForSeconds(180f);
            StartCoroutine(SpecialSfxTimeCountDown());
        }

        /// <summary>
        /// SpecialEventChecking and TransformStickWildSymbol run first on every path. A jackpot
        /// needs a listener, a jackpotType other than NONE and a positive jackpotAmount. Otherwise
        /// a positive totalCoinsWin plays the win presentation, and with no win the method goes
        /// directly to OnFinishPlayWinLineAnimation.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            TransformStickWildSymbol();

            if (OnTriggerJackpotEventRoom1000 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                //this will trigger to show the jackpot popup
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // The five-of-a-kind check returns how long the line animation runs; the coroutine
                // waits that long before the big win or coin counting starts.
                float endofWinLineAnimationTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins();
                DimNotWinningIcon(); //Dim the not winning symbol
                float pass;
                // Only machines implementing ICustomAudio play a win line sound here.
                if (currentSlotMachine is ICustomAudio)
                {
                    ((ICustomAudio)currentSlotMachine).WinLineSfx(out pass);
                }
                yield return new WaitForSeconds(endofWinLineAnimationTime);

                //if big win triggered
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    // A big win sets inBigWin and stores the total in slotdata before raising the
                    // event; no coin loop is started on this path.
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;

                    ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(1f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop());
                }

                // The line animation plays only for a Spin with no respins left and auto spin
                // unavailable; any other case skips directly to OnFinishPlayWinLineAnimation.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button comes back early only in normal mode with freeSpinTotalCount
                    // at zero.
                    if (currentMode == SpinManager.GameMode.Normal && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(.3f);
                    }
                    // With win lines present it waits 2 s before starting the line animation.
                    if (slotdata.winLineCount > 0)
                    {
                        yield return new WaitForSeconds(2f);
                    }
                    //Show Win Lines Animation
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

        /// <summary>
        /// Visits every reel and row and hands the per-icon choice to HighLightWinAndSpecialSymbol
        /// instead of dimming here.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    //Show the player the winning
                   slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).HighLightWinAndSpecialSymbol();
                }
            }
        }
        /// <summary>
        /// Moves the frame child of winning icons with code 801301 to local z -1, keeping x and y.
        /// ResetSymbolFramePos returns every frame to z 0.
        /// </summary>
        private void HighlightExpandableWild()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    Debug.Log("slotIcon.isWinningSymbol: " + slotIcon.isWinningSymbol + "\nslotIcon.Icon: " + slotIcon.Icon);
                    if(slotIcon.isWinningSymbol == true && slotIcon.Icon == 801301)
                    {
                        Debug.Log("why u dont work!");
                        slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x, slotIcon.transform.Find("frame").transform.localPosition.y, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Called from ResetSpinStatus so frame depth changes do not carry into the next spin.
        /// </summary>
        private void ResetSymbolFramePos()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x, slotIcon.transform.Find("frame").transform.localPosition.y, 0);
                }
            }
        }


        /// <summary>
        /// Left empty, so no bonus icon animation plays for this machine.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {

        }

        protected override float InstantReelStopTime()
        {
            return 0;
        }

        /// <summary>
        /// Entering normal mode only reapplies the column-2 wild frames.
        /// </summary>
        protected override void EnterNormalMode()
        {
            TransformStickWildSymbol();
        }

        /// <summary>
        /// Disables input, then highlights free-spin icons on a fresh trigger, or only restores
        /// wild frames when resumed from login. Sound and reel animation start at 0.5 s, the play
        /// controls hide at 4.5 s (0.5 + 4), and EnterFreespinMode runs at 6.5 s.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            if (!callFromLogin)
            {
                //Pop Up Inform
                HighLightFreeSpinSymbol();
            }
            else
            {
                TransformStickWildSymbol();
            }
            yield return new WaitForSeconds(.5f);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(4);
            SM_PlayControllerManager.Show(false);
            yield return new WaitForSeconds(2f);
            EnterFreespinMode();
        }

        /// <summary>
        /// Hides controls, stops auto spin, sets enterFreeSpinMode and shows the free spin popup.
        /// This is separate from the public EnterFreeSpinMode override, which handles the blocker
        /// and the locked column.
        /// </summary>
        private void EnterFreespinMode()
        {
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }
        /// <summary>
        /// After 1 s, each icon whose code text starts with "5" is raised to z -0.6, scaled to 1.2
        /// over 0.5 s, played as "5-Animate" and scaled back 2.5 s later. All other icons get their
        /// symbol sprite tinted to half brightness.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                //Show Jackpot Win Mini Animation of the Jp 1000 Symbol
                audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                        //check & select the jackpot symbols
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            //adjust position
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                            }

                            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                                //do high light animation frames
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f);
                                    }
                                });
                            });

                        }
                        else
                        {
                            //will play the Deafult light no win effect
                           slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(.5f, .5f, .5f, 1);
                        }
                    }
                }
            });

            // The 5.5 s delay falls after the highlight, which ends at about 4.5 s (1 + 0.5 + 2.5
            // + 0.5).
            LeanTween.delayedCall(5.5f, () =>
            {
                //trigger the event
                   Debug.Log("in jackpot room 1000!!!!");
                OnTriggerJackpotEventRoom1000(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Dims every icon, then lifts icons with code 2 to z -0.6 and restores their full colour.
        /// Each one pops to scale 1.2, plays "2-Animate" and eases back to scale 1 after 2.5 s.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    bool isFreeSpin = slotIcon.Icon.Equals(2);
                    slotIcon.DimNotWinIcon();
                    if (isFreeSpin)
                    {
                        //Show the player the winning
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                            //do high light animation frames
                            slotIcon.GetSpriteAnimator().Play("2-Animate");
                            LeanTween.delayedCall(2.5f, () =>
                            {
                                LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setOnComplete(()=> {
                                }).setEase(LeanTweenType.easeOutElastic);
                            });
                        });
                      // Full white tint is set after DimNotWinIcon so these symbols keep their
                      // colour among the dimmed ones.
                      slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    }
                }
            }
        }


        /// <summary>
        /// Waits the quick-spin delay, then disables the spin button for a Spin and the free-spin
        /// stop button when remainingFreeSpin is zero or more. It waits for StopReelAnimation to
        /// finish before starting OnReelStopped.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }
            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Shows the start button blocker for delayFreeSpinStartTime seconds and runs the base
        /// entry. It then shows the wild reel on column 2 and marks that reel locked.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            Debug.Log("the blocker is here!");
            startButtonBlocker.SetActive(true);
            enterFreeSpinTween = LeanTween.delayedCall(delayFreeSpinStartTime, () =>
              {
                  Debug.Log("the blocker is gone!");
                  startButtonBlocker.SetActive(false);
              }).id;
            base.EnterFreeSpinMode();
            lockedIconManager.ShowWildReel(2); //hardcode for centre column symbol bcuz the starting time also requre centre reel
            slotReelsObject[2].GetComponent<ReelManager>().isReelLocked = true;
            // isInFreeSpin gates the sticky wild animation in OnReelStopped.
            isInFreeSpin = true;
        }
        public override void ExitFreeSpinMode()
        {
            //to fix the banker gong free spin win issue
            totalCoinsWin = 0;

            // Clears the win total and free-spin flag, drops the locked column and all reel locks,
            // and restores wild frames before base.ExitFreeSpinMode runs.
            isInFreeSpin = false;

            lockedIconManager.ResetWildReel();
            UnlockedAllIconsAndReels();
            TransformStickWildSymbol();
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// to transform the first wild symbol seen
        /// </summary>
        private void TransformStickWildSymbol()
        {
            // Only reel index 2 is acted on. Each icon there with code 61 gets an animation chosen
            // by row: "611" for row 2, "1" for row 1 and "613" for any other row, so rows 0 and 3
            // would both get "613".
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                    if (i == 2 && slotIcon.Icon == 61 )
                    {
                        if (j == 2)
                        {
                            slotIcon.GetSpriteAnimator().Play("611");
                        }
                        else if (j.Equals(1))
                        {
                            slotIcon.GetSpriteAnimator().Play("1");
                        }
                        else
                        {
                            slotIcon.GetSpriteAnimator().Play("613");
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Expands the recorded wild columns, and clears inSpinning for a normal, non-jackpot spin
        /// without auto spin. During free spins it plays the sticky wild animation on column 2. It
        /// then waits for inSpinning to be false before updating the display and starting
        /// ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();

            if (haveExpandableWild)
            {
                foreach (int index in expandableColumnIndexes)
                {
                    expWild.CheckAndExpand(slotReelsObject[index], index);
                }
            }
           
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SpinManager.GameMode.Normal)
            {
                if (!IsAutoSpinAvailable())
                {
                    inSpinning = false;
                }
            }

            if (isInFreeSpin && (slotdata.freeSpinCurrentCount != 0 || currentMode == SpinManager.GameMode.FreeSpin))
            {
                lockedIconManager.CheckAndPlayStickyWildAnimation(2);
            }
            // Yields one frame per pass; after a jackpot, in free spin, or with auto spin
            // available, inSpinning must be cleared elsewhere before presentation can start.
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            // The handle is kept so GetSpinInfo can stop an unfinished presentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }


        /// <summary>
        /// Runs as each reel stops. A qualifying reel shows its expanding wild at once, and its
        /// index is queued for CheckAndExpand in OnReelStopped.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                haveExpandableWild = true;
                expWild.ShowExpandWild(index);
                expandableColumnIndexes.Add(index);
            }
        }


        /// <summary>
        /// Cancels running win lines and any unfinished result presentation so they cannot continue
        /// into the new spin's data.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Defers the base reset by 0.5 s.
        /// </summary>
        public override void ResetDisplay()
        {
            LeanTween.delayedCall(.5f, ()=> 
            {
                base.ResetDisplay();
            });
         }


        /// <summary>
        /// When column 2 is fully locked, audio switches to the free spin or default set based on
        /// currentMode. Every symbol is then unlocked and every reel's isReelLocked is cleared.
        /// </summary>
        private void UnlockedAllIconsAndReels()
        {
            if(lockedIconManager.isReelWithAllLockedSymbols(2)) //if the coloumn is the lcoked column
            {
                if(currentMode == SpinManager.GameMode.FreeSpin)
                {
                    audioMixerManager.EnterFreeSpin();
                }
                else
                {
                    audioMixerManager.EnterDefault();
                }
            }
            lockedIconManager.UnlockedAllSymbol();
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().isReelLocked = false;
            }
        }

        /// <summary>
        /// Clears the expandable wild flag and columns, cancels the wild tween, sets jackpotType to
        /// -1 and resets frame depths before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            haveExpandableWild = false;
            jackpotType = -1;
            expWild.CancelWildTween();
            expandableColumnIndexes.Clear();
            ResetSymbolFramePos();
            base.ResetSpinStatus();
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// In free spin, or while freeSpinCurrentCount is nonzero, a reel whose symbols are all
        /// locked stops silently and every other reel plays its stop sound, whatever the caller
        /// passed. In normal play the flag passes through unchanged.
        /// </summary>
        protected override void StopReelSpinning(int reelIndex, bool isLast, bool playStopReelSfx)
        {
            if (slotdata.freeSpinCurrentCount != 0 || currentMode == SpinManager.GameMode.FreeSpin)
            {
                if (lockedIconManager.isReelWithAllLockedSymbols(reelIndex))
                { 
                    playStopReelSfx = false;
                }
                else
                { 
                    playStopReelSfx = true;
                }
            }
            base.StopReelSpinning(reelIndex, isLast, playStopReelSfx);
        }

        /// <summary>
        /// True for at least two jackpot icons when currentReelIndex is exactly 3, or for at least
        /// two free spin icons at any index from 1. For example, 2 jackpot icons at index 4 with 1
        /// free spin icon gives false.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            bool check = false;

            if (totalJackpotIcon >= 2 && currentReelIndex == 3)
            {
                check = true;
            }
            else if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
            {
                check = true;
            }

            return check;
        }
        public override int BigWinRatio()
        {
            return bigWinRatioCaiShenDao;
        }
    }
}
