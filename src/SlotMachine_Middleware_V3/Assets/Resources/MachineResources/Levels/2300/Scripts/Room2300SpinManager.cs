/*
 * Runs the spin and result cycle for room 2300 on top of ReelSpinManagerV2. After the reels stop,
 * OnReelStopped waits while inSpinning stays true, then ResultPresentation takes one of three
 * paths: a jackpot event, a big win, or an ordinary win display, and most paths end in
 * OnFinishPlayWinLineAnimation. Scatter wins are read from the raw spin JSON before the base
 * parser runs. They stay in scatterSymbol, sCoinWin and numberOfScatterSymbolsInLine until
 * ResetSpinStatus clears them, and sCoinWin decides whether scatter icons are animated and lit.
 * Each new spin request first stops the pending presentation, completion and win-line coroutines.
 * Between free spins the class shows a remaining-spins message, and on a language change it
 * switches that message's text objects.
 */
namespace ValbeTia.SlotMachine
{
    using Controller;
    using Extra;
    using System;
    using System.Collections;
    using UnityEngine;
    using ValbeTia.Utils;
    using Sound;

    public class Room2300SpinManager : ReelSpinManagerV2, ILanguageManager
    {
        private Room2300PlayController playController;
        /// <summary>
        /// Holds the delayed win-line step started in OnBigWinFinish so GetSpinInfo can stop it
        /// when a new spin begins.
        /// </summary>
        private Coroutine completeActionCO = null;
        private bool isBigWin;

        //For Freegame Text Controller
        public AudioClip alertSfx;
        public GameObject freespinMsgParentObj;
        public GameObject freespinMsgNormalObj;
        public GameObject freespinMsgFinalObj;
        public GameObject freespinMsgYouwonText;
        public GameObject[] freespinMsgRemainSpinText;
        /// <summary>
        /// Reset to 0 in Start and returned by DelayForEnableSpinButton, so the spin button is
        /// enabled again without extra delay.
        /// </summary>
        private float delayEnableSpinTime = 0f;
        
        /// <summary>
        /// Kept so InstantReelStopTime can stop an in-progress reel stop.
        /// </summary>
        protected IEnumerator stopReelCo = null;

        public GameObject[] freespinMsgEN;
        public GameObject[] freespinMsgCN;
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;

        /// <summary>
        /// Returned as-is by BigWinRatio.
        /// </summary>
        private int bigwinRatio = 10;

        /// <summary>
        /// Set once the final-spin message has been shown. While it is true, PrepareNextFreeSpin
        /// skips the message, and that same call clears it again.
        /// </summary>
        protected bool checkLastFreeSpin = false;

        /// <summary>
        /// Seconds the all-wins display stays up before it gives way to the win-line animation, or
        /// before ResultPresentation ends on a manual spin.
        /// </summary>
        private float symbolAnimationTime = 2.2f;

        public float freespinRetriggerDelayTime = 1.5f;
        public float freespinMsgDelayTime = 1f;


        /// <summary>
        /// Declared new static, so it hides any inherited member of that name. ResultPresentation
        /// only takes the jackpot path when this has a subscriber.
        /// </summary>
        public new static event JackpotTriggerAction OnTriggerJackpotEventRoom2300;


        protected override void Start()
        {
            LanguageManager.Register(this);

			base.Start();

			// May find nothing. UpdateQuickSpinState checks for null before using it.
			playController = UnityEngine.Object.FindObjectOfType<Room2300PlayController>();

            delayEnableSpinTime = 0f;
            // Quick spin starts off, and the settings toggle is synced to match.
            IsQuickSpin = false;

            if (settingManager != null) {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        /// <summary>
        /// Listens for big-win events only while the component is enabled. OnDisable removes the
        /// handler.
        /// </summary>
        void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        /// <summary>
        /// Runs when the big-win display closes (isShow false). In normal play with a win, it shows
        /// the wins after 0.1s, then after symbolAnimationTime stops the icon animations and starts
        /// the win-line cycle. In free-spin mode it only shows the wins and dims the other icons,
        /// with no win-line cycle and no check on totalCoinsWin.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (isShow == false && totalCoinsWin > 0 && enterFreeSpinMode == false)
            {
                if(currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                       PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }));
                }));
            }
            else if (isShow == false && enterFreeSpinMode)
            {
                if(currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
               StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();


                }));
            }
            
        }
        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            // All three conditions are needed. With no subscriber, no jackpot type or a zero
            // amount, a jackpot spin falls through to the ordinary win checks.
            if (OnTriggerJackpotEventRoom2300 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);

                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                isBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isBigWin)
                {
                    // Setting inBigWin makes DimNotWinningIcon return early while the big win is
                    // shown.
                    inBigWin = true;
                    
                    audioMixerManager.PlaySfx(alertSfx);

                    yield return new WaitForSeconds(1f);  
                }

                // On a five-of-a-kind result the coin count-up starts 2.5s late; otherwise it
                // starts at once.
                if(slotdata.totalWinOfAKind == 5) {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                } else {
                    StartCoroutine(UpdateCoinLoop(0));
                }
                
                // The returned delay covers the five-of-a-kind display. For example, 2s waits 2.5s
                // before the wins are shown, and 0 skips the wait. FiveOfAKindSfx is called in
                // both cases.
                float totalDelay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                // Sound
                if(currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }
                if (totalDelay > 0)
                {               
                    yield return new WaitForSeconds(totalDelay + 0.5f);
                }
                // Sound
                if(currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }
                    
                ShowAllWins();   

                DimNotWinningIcon();
                
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    // totalWin is filled before the event fires. Finishing is left to
                    // OnBigWinFinish, so nothing here calls OnFinishPlayWinLineAnimation.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (spinType == SpinManager.Type.Spin && this.reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // A manual single spin with no respin and no autospin. The spin button comes
                    // back only in normal mode with no free spins pending, and the coroutine then
                    // just waits out the symbol animation.
                    if (this.currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton();
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);
                }
                else {
                    // Autospin, free spin or respin with a win ends the presentation at once.
                    OnFinishPlayWinLineAnimation();
                } 
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override void DoJackpotTriggerEvent()
        {
            // One second in, every icon whose code as text starts with "5" (for example 5 or 51)
            // is raised to z -0.8 and scaled to 1.2 over 0.5s. It then plays "5-Animate" and is
            // scaled back 2.5s later. That sequence ends by 1 + 0.5 + 2.5 + 0.5 = 4.5s.
            LeanTween.delayedCall(1f, () =>
            {
                DimNotWinningIcon();

                for (int reelsCount = 0; reelsCount < slotReelsObject.Length; reelsCount++)
                {
                    for (int rowCounter = 0; rowCounter < currentSlotMachine.Rows(); rowCounter++)
                    {
                        ReelManager r = slotReelsObject[reelsCount].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = r.GetSlotIconManagerOnRow(rowCounter);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }

                                });

                            });
                        }

                    }
                }
            });

            // Fires at 5.5s, after the icon sequence above, and passes
            // OnFinishPlayWinLineAnimation so the subscriber can end the spin.
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom2300(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);

            });
                

            

        }

        /// <summary>
        /// Left empty, so this room runs no bonus icon animation.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {

        }

        /// <summary>
        /// Stops the animation on every icon in every reel and row.
        /// </summary>
        void StopIconAnimate()
        {
            for (int reelsCount = 0; reelsCount < slotReelsObject.Length; reelsCount++)
            {
                for (int rowCounter = 0; rowCounter < currentSlotMachine.Rows(); rowCounter++)
                {
                    ReelManager r = slotReelsObject[reelsCount].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = r.GetSlotIconManagerOnRow(rowCounter);
                    slotIcon.StopAnimateIcon();
                }
            }
        }

        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null) {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if(playController != null) {
                playController.NormalStateButton();
            }
        }

		public override int BigWinRatio()
        {
            return this.bigwinRatio;
        }

		/// <summary>
		/// Stops the pending reel stop and icon selection coroutines. It then resets stats through
		/// reel 0 only; when that is a Room2300ReelManager, its ResetStats clears the static
		/// counters shared by all reels. Returns 0, adding no stop delay.
		/// </summary>
		protected override float InstantReelStopTime()
        {
            if(stopReelCo != null )
            {
                StopCoroutine(stopReelCo);
            }
            
            if(coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

            if(currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect) currentSlotMachine).ResetCustomReelClimax();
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

        public override void ExitFreeSpinMode()
        {
            // The win total and coin text size are reset before the base exit runs.
            this.totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            base.ExitFreeSpinMode();
        }


		/// <summary>
		/// Waits the quick-spin delay, runs the reel stop to completion, then starts OnReelStopped
		/// without waiting for it.
		/// </summary>
		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType){
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

			float delayStopTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(delayStopTime);
            
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
			
			StartCoroutine(OnReelStopped(spinType));
		}

        /// <summary>
        /// Game ids 400 and up with autospin, or free-spin mode, force quick spin on and return
        /// 0.2. For example, id 450 on autospin returns 0.2 and leaves quick spin on. Otherwise a
        /// normal spin waits 0.5 and a quick spin waits 0.2.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if((int.Parse(this.GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;
            }
            else if(!IsQuickSpin)
            {
                return 0.5f;
            }
            else
            {
                return 0.2f;
            }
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
		/// Turns off the spin controls and sound, and clears this spin's shown win.
		/// </summary>
		protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
		{
			if (spinType == SpinManager.Type.Spin)
			{
				SM_PlayControllerManager.DisableSpinButton();
			}

			if(remainingFreeSpin >= 0)
			{
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
			}

            audioMixerManager.StopAudioSourceSFX();

            ResetTotalWin();

            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

			// If jackpotType != (int)JACKPOT_TYPE.NONE, mean this time is special spin then do not need to check remainingFreeSpinTotalCount
			if(jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable()) 
			{
				inSpinning = false;
			}
		
			while(inSpinning)
			{
				yield return true;
			}
		    DispatchUpdateDisplayEvent();
			// Stored so GetSpinInfo and GetFreeSpinInfo can stop a presentation that is still
			// running.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

        /// <summary>
        /// Stops the win-line sound, the delayed win-line step, the win-line coroutine and any
        /// presentation before asking the base for a new spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();
            if(completeActionCO != null)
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
        /// Same cleanup as GetSpinInfo, but also hides the free-spin button. It does not stop
        /// completeActionCO.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            
			if(coResultPresentation != null)
			{
				StopCoroutine(coResultPresentation);
			}
            
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		protected override void DimNotWinningIcon()
        {
            // Skipped during a big win, so the icons keep their look.
            if (inBigWin) 
            {
                return;
            }
            
			for (int reelsCount = 0; reelsCount < slotReelsObject.Length; reelsCount++)
            {
                for (int rowCounter = 0; rowCounter < currentSlotMachine.Rows(); rowCounter++)
                {
                    ReelManager r = slotReelsObject[reelsCount].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = r.GetSlotIconManagerOnRow(rowCounter);
					slotIcon.HighLightWinAndSpecialSymbol();

                    // When a scatter paid coins, scatter icons are set back to full white even if
                    // the highlight step dimmed them.
                    if (slotIcon.Icon == (int)SlotIcon.Scatter && sCoinWin > 0)
                    {
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
                    }

				    if (slotIcon.isWinningSymbol)
				    {
                        // Winning icons move toward the camera by row: row 0 sits at z -0.3 and
                        // row 2 at -0.2.
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.3f + (rowCounter)* 0.05f);
				    }
                }
            }
        }

        /// <summary>
        /// Timed entry into free spins: after 0.5s the scatters are lit and input is disabled;
        /// after another 0.5s the sound and symbol animation play. After FreeSpinTimeDelay the main
        /// controls are hidden, autospin is stopped, enterFreeSpinMode is set and the free-spin
        /// popup opens.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
			yield return new WaitForSeconds(0.5f);
            CheckSpecialSymbolToHighlight((int)SlotIcon.Scatter);

            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(currentSlotMachine.playController.TempPressEffect());
			SlotMachineEvent.DoInputDisabled(true);        

			yield return new WaitForSeconds(0.5f);
            PlayFreeSpinWinSFX();

			GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
	        yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false); 
            AutoSpinStopFunction();
            enterFreeSpinMode = true;

            // show enter freespin effect here
            SlotMachineEvent.DoShowEnterFeaturePopUp((int)EnterFeature.FreeSpin);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

            Debug.Log("freespin is active!");   
        }
        /// <summary>
        /// Resets every icon's animation frame and highlight state, and brings scatters forward to
        /// z -0.8.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int reelsCount = 0; reelsCount < slotReelsObject.Length; reelsCount++)
            {
                for (int rowCounter = 0; rowCounter < currentSlotMachine.Rows(); rowCounter++)
                {
                    ReelManager r = slotReelsObject[reelsCount].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = r.GetSlotIconManagerOnRow(rowCounter);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == (int)SlotIcon.Scatter)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }


        /// <summary>
        /// Passes the 1-based reel number (index 0 is reel 1) to the climax check. It is true when
        /// either the jackpot count or the free-spin count meets the target of 3 under its reel
        /// pattern.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if(CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234))
            {
                return true;
            }

            if(CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
            {
                return true;
            }

            return false;
        }

		public override void ChangeIntoFreeSpin()
		{
            // With a zero delay the panel is shown on the next LeanTween update. Binding the call
            // to this gameObject ties it to this object.
            float delayToSwitchToFreeSpin = 0f;

            if(NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }


            
            LeanTween.delayedCall(this.gameObject, delayToSwitchToFreeSpin, () => {
                if(SM_FreeSpinControllerManager.Instance != null)
                {   
                    SM_FreeSpinControllerManager.Instance.ShowPanel(true);
                }
            });

		}

		protected override void EnableFreeSpinButton()
		{
			
			if (slotdata.freeSpinTotalCount > 0 && currentMode == SlotMachineCore.GameMode.FREE)
			{            
			}
		}

        /// <summary>
        /// On the first icon that matches, it highlights the whole grid once through
        /// HighLightFreeSpinSymbol and stops searching.
        /// </summary>
        private void CheckSpecialSymbolToHighlight(int iconCode)
        {
            for (int reelsCount = 0; reelsCount < slotReelsObject.Length; reelsCount++)
            {
                for (int rowCounter = 0; rowCounter < currentSlotMachine.Rows(); rowCounter++)
                {
                    ReelManager r = slotReelsObject[reelsCount].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = r.GetSlotIconManagerOnRow(rowCounter);
                    if (slotIcon.Icon == iconCode)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }              
                }
            }
        }

		/// <summary>
		/// Shows the retrigger banner. After freespinRetriggerDelayTime (1.5s by default) it hides
		/// the banner and moves on to the next free spin.
		/// </summary>
		protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);

            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime, () =>
            {
                HideExtraFreeSpin();
                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        protected override void PrepareNextFreeSpin()
        {
            // The message shows only while spins remain and the final-spin message hasn't been
            // shown yet.
            if(slotdata.FreeSpinRemains != 0 && checkLastFreeSpin == false)
            {
                freespinMsgParentObj.SetActive(true);
                freespinMsgYouwonText.transform.parent.gameObject.SetActive(false);

                // With one spin left, the final-spin message replaces the count and sets
                // checkLastFreeSpin.
                if(slotdata.FreeSpinRemains == 1)
                {
                    freespinMsgNormalObj.SetActive(false);
                    freespinMsgFinalObj.SetActive(true);
                    checkLastFreeSpin = true;
                }
                else
                {
                    freespinMsgNormalObj.SetActive(true);
                    freespinMsgFinalObj.SetActive(false);                    

                    foreach(GameObject txtObj in freespinMsgRemainSpinText)
                    {
                        if(txtObj.GetComponentInChildren<tk2dTextMesh>() != null)
                        {
                            txtObj.GetComponentInChildren<tk2dTextMesh>().text = slotdata.FreeSpinRemains.ToString();
                        }
                    }             
                }

                if(slotdata.totalWin > 0)
                {
                    freespinMsgYouwonText.transform.parent.gameObject.SetActive(true);
                   
                    if(freespinMsgYouwonText.GetComponentInChildren<tk2dTextMesh>() != null)
                    {
                        // Formats with thousands separators, for example 1234567 as "1,234,567"
                        // and 0 as "0".
                        freespinMsgYouwonText.GetComponentInChildren<tk2dTextMesh>().text = slotdata.totalWin.ToString("###,###,###,##0");
                    }
                }

                // Hides the message after freespinMsgDelayTime (1s by default) and only then lets
                // the base go on, so the next spin waits for the message.
                LeanTween.delayedCall(this.gameObject, freespinMsgDelayTime, () => {
                    freespinMsgParentObj.SetActive(false);
                    base.PrepareNextFreeSpin();
                });
            }
            else
            {
                // No message is shown. The flag is cleared so the next free-spin round can show
                // its final message again.
                base.PrepareNextFreeSpin();
                checkLastFreeSpin = false;
            }
        }

        /// <summary>
        /// When a scatter paid coins, the scatter animation starts before the base shows the other
        /// wins.
        /// </summary>
        protected override float ShowAllWins()
        {
           if(sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }

			return base.ShowAllWins();
        }

        private void DoScatterTriggerEvent()
        {
         
            for (int reelsCount = 0; reelsCount < slotReelsObject.Length; reelsCount++)
            {
                for (int rowCounter = 0; rowCounter < currentSlotMachine.Rows(); rowCounter++)
                {
                    ReelManager r = slotReelsObject[reelsCount].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = r.GetSlotIconManagerOnRow(rowCounter);
                    if (slotIcon.Icon == (int)SlotIcon.Scatter)
                    {

                            // Each scatter is moved to z -1 so it draws above the others. It then
                            // grows to 1.3 and back, ping-ponging twice.
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setLoopPingPong(2);

                        
                    }

                }

            }

        }

        /// <summary>
        /// Only EN and CN are handled; any other locale leaves the free-spin text objects as they
        /// are.
        /// </summary>
        public virtual void ChangeLanguage(LanguageData data)
        {
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    {
                        foreach (GameObject obj in freespinMsgEN)
                        {
                            obj.SetActive(true);
                        }

                        foreach (GameObject obj in freespinMsgCN)
                        {
                            obj.SetActive(false);
                        }
                        break;
                    }
                case LocaleCode.CN:
                    {
                        foreach (GameObject obj in freespinMsgEN)
                        {
                            obj.SetActive(false);
                        }

                        foreach (GameObject obj in freespinMsgCN)
                        {
                            obj.SetActive(true);
                        }
                        break;
                    }
            }
        }


        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Runs before the base parser. It clears winningLineList and adds each scatter coin
            // win to coinsWin.
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        void ProcessWinningScatterData(string rawJsonData)
        {
            SimpleJSON.JSONArray winningScatter = SimpleJSON.JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
            winningLineList.Clear();

            // With several scatter entries, every CoinsWin goes into coinsWin, but the three
            // fields keep only the last entry's values.
            foreach (var item in winningScatter)
            {
                var winning = (SimpleJSON.JSONNode)item;
                scatterSymbol = winning["Symbol"].AsInt;  
                sCoinWin = winning["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winning["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
                                           
            }
            
        }
        void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;                 
        }


        public override void ResetSpinStatus()
        {
            // Sets jackpotType to -1 and clears the scatter fields before the base reset, so the
            // next spin starts with no scatter win.
            jackpotType = -1;           
            ResetWinningScatter();
            base.ResetSpinStatus();
        }
    }
}
