/*
 * Drives the spin cycle for one slot machine room: it waits out a dragon wild effect or a short
 * delay, stops the reels one at a time, and then presents the result. PreparingReelStop runs
 * StopReelAnimation and then OnReelStopped, which starts ResultPresentation. ResultPresentation
 * picks one of three paths: the jackpot sequence, the win presentation with an optional big win,
 * or no win. When the big win popup closes, OnBigWinFinish replays the win highlights. GetSpinInfo
 * and GetFreeSpinInfo stop any presentation coroutines still running before a new spin starts.
 * Quick spin state, the dragonWild grid and the coroutine handles are shared across these calls.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using System;

namespace ValbeTia.SlotMachine
{
	public class Room2000SpinManager : ReelSpinManagerV2
	{
		/// <summary>
		/// Explicit empty constructor; Unity components are normally built by the engine, so setup
		/// happens in Start.
		/// </summary>
		public Room2000SpinManager(){}

		[Header("Room 2000 Customization")]
		public Room2000DragonEffect dragonEffect;
		/// <summary>
		/// Found once in Start and used by UpdateQuickSpinState; it stays null if the scene has no
		/// PlayControllerManagerV4.
		/// </summary>
		PlayControllerManagerV4 playController;
		public GameObject[] normalSpinPillar;
		public GameObject[] freeSpinPillar;

		/// <summary>
		/// Returned unchanged by BigWinRatio.
		/// </summary>
		int room2000BigWinRatio = 10;
		/// <summary>
		/// Seconds that winning symbols animate before StopIconAnimate and the win line animation
		/// take over, used both in ResultPresentation and after a big win closes.
		/// </summary>
		float symbolAnimationTime = 2.20f;

		public AudioClip alertSfx;
		/// <summary>
		/// Holds only the inner 2.2 s step started in OnBigWinFinish, so GetSpinInfo and
		/// GetFreeSpinInfo can stop it when a new spin begins.
		/// </summary>
		Coroutine completeActionCO;

		/// <summary>
		/// Cols by Rows grid filled by PlayDragonWildEffect and passed to the dragon effect; true
		/// marks a cell showing the dragon wild icon code.
		/// </summary>
		bool[][] dragonWild;

		/// <summary>
		/// Only ever set to 0 in Start, so DelayForEnableSpinButton returns 0 unless something
		/// outside this class changes it.
		/// </summary>
		float delayEnableSpinTime;

		/// <summary>
		/// Set in PreparingReelStop so InstantReelStopTime can cancel the running reel-stop
		/// sequence.
		/// </summary>
		protected IEnumerator stopReelCo;

		[HideInInspector]
		public float dragonWildDuration = 15.5f;

        /// <summary>
        /// Subscribes while enabled and unsubscribes in OnDisable, so the big win handler only runs
        /// while this component is active.
        /// </summary>
        private void OnEnable()
        {
			SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

		private void OnDisable()
		{
			SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
		}

		protected override void Start()
		{
            base.Start();

            // Because this is 0, DelayForEnableSpinButton adds no delay before the spin button is
            // re-enabled.
            delayEnableSpinTime = 0;

            playController = FindObjectOfType<PlayControllerManagerV4>();

            // Quick spin starts off on every load, and the settings toggle is synced to match.
            IsQuickSpin = false;

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            // Allocated once with the machine's size so PlayDragonWildEffect can overwrite every
            // cell on each spin without reallocating.
            dragonWild = new bool[currentSlotMachine.Cols()][];

            for (int i = 0; i < dragonWild.Length; i++)
            {
                dragonWild[i] = new bool[currentSlotMachine.Rows()];
            }

            if (dragonEffect == null)
            {
                dragonEffect = Room2000DragonEffect.GetInstance();
            }

            // Passing true keeps each pillar's world position while moving it under the mode's
            // background, so it is shown and hidden with that background.
            for (int i = 0; i < normalSpinPillar.Length; i++)
            {
                normalSpinPillar[i].transform.SetParent(normalBackground.transform, true);
            }


            for (int i = 0; i < freeSpinPillar.Length; i++)
            {
                freeSpinPillar[i].transform.SetParent(freeSpinBackground.transform, true);
            }


            // Reads the duration from the singleton rather than the dragonEffect field, so it
            // works even when the field was assigned in the Inspector.
            dragonWildDuration = Room2000DragonEffect.GetInstance().GetWildDragonAnimationTime();
		}

		/// <summary>
		/// Runs when the big win popup is shown or hidden; it acts only on hide (isShow false).
		/// With coins won outside free spin it replays the highlights and win lines; when entering
		/// free spin it only replays the highlights.
		/// </summary>
		void OnBigWinFinish(bool isShow)
		{
			if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
			{
				if (currentSlotMachine is ICustomAudioV2)
				{
					((ICustomAudioV2)currentSlotMachine).AllWinSfx();
				}

				// The outer step gets a 0.1 s delay and its handle is not kept; only the nested
				// step is stored in completeActionCO.
				StartCoroutine(OnCompleteAction(0.1f, () => {

					ShowAllWins();

                    // The high-symbol sounds are skipped while inBigWin is set, so they do not
                    // overlap the big win audio.
                    if (!inBigWin) {
                        PlayHighSymbolSfx();
                    }

                    DimNotWinningIcon();

                    // After symbolAnimationTime (2.2 s) the symbol animations stop and the win
                    // lines cycle, which matches the non-big-win path in ResultPresentation.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
                            StopIconAnimate();

                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
					}));
				}));
			}
			else if (!isShow && enterFreeSpinMode)
			{
				if (currentSlotMachine is ICustomAudioV2)
				{
					((ICustomAudioV2)currentSlotMachine).AllWinSfx();
				}
				StartCoroutine(OnCompleteAction(0.1f, () => {
					ShowAllWins();

                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }

					DimNotWinningIcon();
                }));
			}
		}

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Scans every visible icon and plays each of the two sounds at most once, however many
        /// winning icons match: HighPay1AnimationSfx for a winning icon with code 201 and the wild
        /// sound for a winning icon with code 1.
        /// </summary>
        void PlayHighSymbolSfx() {
            bool cardHighSfxPlayed = false;
            bool wildHighSfxPlayed = false;
            

            for (int col = 0; col < slotReelsObject.Length; col++) {
                for (int row = 0; row < currentSlotMachine.Rows(); row++) {
                    SlotIconManager icon = slotReelsObject[col].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);

                    if (!cardHighSfxPlayed) {

                        if (icon.Icon == 201 && icon.isWinningSymbol) {
                            cardHighSfxPlayed = true;
                        }
                    }

                    if (!wildHighSfxPlayed) {
                        
                        if (icon.Icon == 1 && icon.isWinningSymbol) {
                            wildHighSfxPlayed = true;
                        }
                    }

                }
            }

            if (cardHighSfxPlayed) {
                cardHighSfxPlayed = false;
                audioMixerManager.HighPay1AnimationSfx();
            }

            if (wildHighSfxPlayed) {
                wildHighSfxPlayed = false;
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Presents the settled reels. The jackpot branch needs a subscriber on
        /// OnTriggerJackpotEventRoom2000, a jackpot type and a positive amount. Otherwise any win
        /// is shown with sounds and highlights, and the flow ends in OnFinishPlayWinLineAnimation
        /// directly, after the win lines, or through the jackpot callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			SpecialEventChecking(spinType);

			//Playing jackpot animation
			if (OnTriggerJackpotEventRoom2000 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
			{
				SlotMachineEvent.DoJackpotEvent(true);
				DoJackpotTriggerEvent();
			}
            //Playing 5 symbol animation
			else if(totalCoinsWin > 0)
            {
				// isBigWin is evaluated once and reused below both for the opening alert and for
				// firing the big win event after the highlights.
				bool isBigWin = IsBigWin(currentMode, totalCoinsWin);

				if (isBigWin)
				{
					inBigWin = true;
					audioMixerManager.PlaySfx(alertSfx);
					yield return new WaitForSeconds(1.0f);
				}


				// A five-of-a-kind result passes 2.5 to UpdateCoinLoop; other wins use its default
				// argument.
				if (slotdata.totalWinOfAKind == 5)
				{
					StartCoroutine(UpdateCoinLoop(2.5f));
				}
				else
				{
					StartCoroutine(UpdateCoinLoop());
				}

				// A returned duration of 0 or less means no five-of-a-kind highlight is playing,
				// so no extra wait is added; otherwise the wait is the duration plus 0.5 s.
				float highlightDuration = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }

                if (highlightDuration > 0)
				{
					yield return new WaitForSeconds(highlightDuration + 0.5f);
				}

                if (currentSlotMachine is ICustomAudioV2)
				{
					((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
				}

                //Show win lines
				ShowAllWins();

                //Play WildSymbolAnimationSfx depends  on the card or wild symbol on screen.
				if (!inBigWin) {
                    
                    PlayHighSymbolSfx();
                }

                //Dim not winning icon
                DimNotWinningIcon();

				if (isBigWin)
				{
					Debug.Log("BIG WIN");

					// The big win display reads totalWin from slotdata, so the value is copied
					// there before the event fires.
					slotdata.totalWin = totalCoinsWin;

					SlotMachineEvent.DoBigWinEvent(true);

					currentSlotMachine.ShowBigWin();
				}

				// Only a manual single spin with no respins left and no auto spin cycles the win
				// lines here. Auto spins, respins and free spins jump to
				// OnFinishPlayWinLineAnimation so the next spin is not held up.
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
					// The spin button is shown 0.3 s later only in normal mode with no pending
					// free spins.
					if (currentMode == SpinManager.Mode.Normal && slotdata.freeSpinTotalCount == 0)
                    {
						SM_PlayControllerManager.ShowSpinButton(0.3f);
					}

					yield return new WaitForSeconds(symbolAnimationTime);

                    StopIconAnimate();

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
		/// Fires the all-win-line update event first, then returns the duration reported by the
		/// line manager for showing every line in winningLineList.
		/// </summary>
		protected override float ShowAllWins()
		{
			SlotMachineEvent.DoUpdateAllWinLine();

			return reelsLineManager.ShowAllWinLines(winningLineList);
		}

        /// <summary>
        /// Two timers run from the same moment. At 1 s every icon whose code's decimal text starts
        /// with "5" is raised to z -0.8, pulsed to 1.2 scale and animated. At 5.5 s the jackpot
        /// subscribers are invoked with OnFinishPlayWinLineAnimation as the completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
		{
            LeanTween.delayedCall(1, () => {
                // bring jackpot and bonus icon to front
                DimNotWinningIcon();

                for (int col = 0; col < slotReelsObject.Length; col++)
                {
                    for (int row = 0; row < currentSlotMachine.Rows(); row++)
                    {
                        ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();

                        SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(row);

                        // The match is made on the text of the icon code, so any code whose first
                        // digit is 5 qualifies; for example, 5 and 512 both match.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if(slotIcon != null) {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            // The sound is played once for each matching icon, not once per
                            // jackpot.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=> {

                                if (slotIcon != null) {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");

                                    ((Slot2000SymbolManager)slotIcon).growLight.SetActive(true);
                                    LeanTween.delayedCall(4, () =>
                                    {
                                        ((Slot2000SymbolManager)slotIcon).growLight.SetActive(false);
                                    });
                                }

                                // The 2.5 s scale-back timer starts when the grow tween completes,
                                // so each icon returns to scale 1 about 3 s after its pulse began.
                                LeanTween.delayedCall(2.5f, ()=> {
                                    if (slotIcon != null) {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, () => {
                OnTriggerJackpotEventRoom2000(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
		}

		/// <summary>
		/// Stops the animation on every visible icon across all columns and rows.
		/// </summary>
		void StopIconAnimate()
		{
			//Stop Others Animation
			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
					ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();

					SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(row);

					slotIcon.StopAnimateIcon();
				}
			}
		}
       
        /// <summary>
        /// Called when GetWaitTimeIfQuickSpin forces quick spin on, so the settings toggle and the
        /// play controller buttons reflect the new state.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (playController != null)
            {
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
			return room2000BigWinRatio;
        }

	    /// <summary>
	    /// Cancels the running reel-stop sequence and the selected-icon coroutine, resets the first
	    /// reel's stats and clears any climax effect, then reports 0 seconds of extra stop time.
	    /// </summary>
	    protected override float InstantReelStopTime()
        {
			if (stopReelCo != null)
            {
				StopCoroutine(stopReelCo);
			}
			
			if(coProcessSlotSelectedIcon != null)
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
	        // Win totals are cleared before the base exit runs, so the win left over from free
	        // spin does not carry into normal play.
	        totalCoinsWin = 0;
	        currentSlotMachine.playController.ResetCoinTxtSize();

			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

			base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Starts the dragon effect check with a 1 s delay. If dragons appear, the spin and stop
        /// buttons are disabled and the whole effect time is waited out; otherwise the quick-spin
        /// wait is used. The reels are then stopped through stopReelCo, and result handling begins
        /// in OnReelStopped.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			
			float dragonWildDelay = 1.0f;

			float playWildDragonTime = PlayDragonWildEffect(dragonWildDelay);

			if(playWildDragonTime > 0)
            {
				if (spinType == SpinManager.Type.Spin) 
				{
					SM_PlayControllerManager.DisableSpinButton();
				}

				// remainingFreeSpin of 0 or more still disables the free spin stop button; only
				// negative values skip it.
				if (remainingFreeSpin >= 0)
				{
					SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
				}

                yield return new WaitForSeconds(playWildDragonTime);
            }
            else
            {
				yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
			}

			stopReelCo = StopReelAnimation();

			yield return StartCoroutine(stopReelCo);

			StartCoroutine(OnReelStopped(spinType));
		}

        /// <summary>
        /// Forces quick spin and returns 0.2 s during free spin, or when the parsed GameId is 400
        /// or higher and auto spin is available. Otherwise it returns 0.2 s with quick spin on and
        /// 0.5 s with it off. GameId must parse as an integer or int.Parse throws.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SpinManager.Mode.FreeSpin)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();

                return 0.2f;
            }
            else
            {
                if(IsQuickSpin == false)
                {
                    return 0.5f;
                }
                else
                {
                    return 0.2f;
                }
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
        /// Stops the reels left to right. Each reel waits ReelWaitTime, shortened by 0.15 s if
        /// quick spin was on when the sequence started, plus any climax time. Time already spent
        /// waiting for the previous reel to settle is subtracted. Player-locked reels are skipped.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
		{
			// Can't quick spin during current feature!
			bool isQuickSpinBeforeFeature = IsQuickSpin;

			int reelClimaxCount = 0;
			bool canDoClimax = false;
			float timer = 0;

			totalBonusIcon = 0;
			totalJackpotIcon = 0;
			totalFreeSpinIcon = 0;

			for (int col = 0; col < currentSlotMachine.Cols(); col++)
			{
				// Check whether stop button had been pushed by the player
				if (slotReelsObject[col].GetComponent<ReelManager>().isReelLocked)
				{
					// A locked last reel still ends the spinning state, because the normal stop
					// path below never runs for it.
					if (col == currentSlotMachine.LastCol())
					{
						inSpinning = false;
					}

					Debug.Log("Reel is locked?! ==> " + col);

					continue;
				}

				float reelWaitTime = ReelWaitTime() - (isQuickSpinBeforeFeature ? DeductQuickSpinReelWaitTime() : 0);

				// The icon totals are summed before this reel stops and keep growing across reels,
				// so CanDoClimaxEffectCondition sees counts from reel 0 up to the current column.
				SumSymbolsInThisReel(slotReelsObject[col], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

				timer = 0;

				// canDoClimax is only set after an earlier column has been processed, so col - 1
				// is at least 0 here. The loop measures how long the previous reel takes to
				// settle.
				while (canDoClimax && slotReelsObject[col - 1].GetComponent<ReelManagerV3>().isSpinning)
				{
                    timer += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                // To stop reel climax sound at the few "pause" in spinning!
                if (!AudioManager.IsAvailable && (canDoClimax && audioSourceClimaxSfx != null))
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && (canDoClimax))
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoClimax.ToString() + " isSlotMachine implements ICustomEffect?: " + ((currentSlotMachine is ICustomEffect) ? "true" : "false"));

                //Climax effect!
                if (currentSlotMachine is ICustomEffect && canDoClimax)
				{
					//Stop reel climax sound when the reel had stop completely.
                    // To stop climax sound if next reel finish spinning before climax sfx ended!
                    if (!AudioManager.IsAvailable && (canDoClimax && audioSourceClimaxSfx != null))
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }

                    reelWaitTime += PlayReelClimaxEffect(reelClimaxCount, col);
					// The index wraps over the climax sequence list; for example, with 3 sequences
					// the climax reels use 0, 1, 2 and then 0 again. It falls back to SoundBox
					// when audioMixerManager is null.
					reelClimaxCount = ++reelClimaxCount % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
				}

				// For example, a 0.6 s wait after 0.2 s spent waiting for the previous reel leaves
				// 0.4 s before this reel stops.
				yield return new WaitForSeconds(reelWaitTime - timer);

				bool shouldEnableSpinButton = false;

				if (col == currentSlotMachine.LastCol())
                {
					// Ensure reel spinning sound had completely stopped!
                    if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                    {
                        if(IsQuickSpin == true)
                        {
                            SoundManager.CrossOut(0.1f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        else
                        {
                            // In normal speed the spinning sound fades over 30% of its clip
                            // length; in quick spin it fades over 0.1 s.
                            SoundManager.CrossOut(audioSourceSpinningSfx.clip.length * 0.30f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
						
                    }

                    shouldEnableSpinButton = true;
				}

				StopReelSpinning(col, shouldEnableSpinButton);
				
				OnThisReelStop(slotReelsObject[col], col);

				FireFirstReelStopEvent(col);

                if (col != currentSlotMachine.LastCol())
				{
					// Evaluated only for columns before the last one, so the condition's
					// currentReelIndex + 1 lookup stays inside the reel array.
					canDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, col);
                    Debug.Log("canDoReelClimaxEffect: " + canDoClimax);
                }
			}

			// Waits once more for the last timer value measured in the loop before the setting and
			// help buttons return.
			yield return new WaitForSeconds(timer);

			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

			if (currentSlotMachine is ICustomEffect)
			{
				((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
			}

			if (!AudioManager.IsAvailable && (canDoClimax && audioSourceClimaxSfx != null))
			{
				SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
			}
			else if (AudioManager.IsAvailable && (canDoClimax))
			{
				FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
			}
		}

		/// <summary>
		/// Records in dragonWild which cells will land on the icon code commented as the dragon
		/// wild, reading the queued results with the row order reversed. With 3 rows, row 0 reads
		/// queued index 2. Returns 0 when none appear; otherwise it returns delay +
		/// dragonWildDuration + REEL_WAIT_TIME and schedules the effect after delay.
		/// </summary>
		float PlayDragonWildEffect(float delay = 0)
        {
			bool dragonWildIconAppear = false;

			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();

				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
					if (reel.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - row) == 8021) //dragon wild icon
					{
						dragonWild[col][row] = true;
						dragonWildIconAppear = true;
					}
					else
					{
						dragonWild[col][row] = false;
					}					
				}
			}


			if (dragonWildIconAppear)
			{
				LeanTween.delayedCall(delay, () => {
					dragonEffect.PlayWildEffect(dragonWild);
				});

				return delay + dragonWildDuration + REEL_WAIT_TIME;
			}
			else
            {
				return 0;
			}
		}

		/// <summary>
		/// Disables input, clears the previous win, and then waits for the spinning state to end
		/// before dispatching the display update and starting ResultPresentation. The presentation
		/// waits for the last reel to finish its motion.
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

			// Only a normal-mode spin with no jackpot and no auto spin clears inSpinning here; in
			// other cases the loop below waits for it to be cleared elsewhere.
			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SpinManager.Mode.Normal && !IsAutoSpinAvailable())
			{
				inSpinning = false;
			}

			while (inSpinning)
			{
                // Yielding a plain value resumes the coroutine on the next frame, so this polls
                // once per frame.
                yield return true;
			}

			DispatchUpdateDisplayEvent();

			while (slotReelsObject[slotReelsObject.Length - 1].GetComponent<ReelManagerV3>().isSpinning)
			{
				yield return new WaitForEndOfFrame();
			}

			// The handle is kept so GetSpinInfo and GetFreeSpinInfo can stop a presentation still
			// in progress.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

		/// <summary>
		/// Silences the win sounds and stops every coroutine and animation from the previous result
		/// before the base class requests the next spin, so the old presentation cannot overlap the
		/// new spin.
		/// </summary>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
		{
			audioMixerManager.StopWinLineSFX();
			audioMixerManager.StopHighPay1AnimationSfx();

			if (completeActionCO != null)
			{
				StopCoroutine(completeActionCO);
			}

			reelsLineManager.CancelWinLineCoroutine();
			StopWinLineAnimation();

			if (coResultPresentation != null) 
			{
				StopCoroutine(coResultPresentation);
			}

			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			audioMixerManager.StopHighPay1AnimationSfx();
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

			// While reels are still spinning, the cleanup above still runs, but the base free spin
			// request is skipped.
			if (inSpinning)
			{
				yield break;
			}

			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		/// <summary>
		/// Applies the highlight state to every visible icon and moves winning ones to z -0.6;
		/// non-winning icons keep their z.
		/// </summary>
		protected override void DimNotWinningIcon()
		{
			float zPosWin = -0.6f;

			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
					ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();
					SlotIconManager icon = reel.GetSlotIconManagerOnRow(row);

					icon.HighLightWinAndSpecialSymbol();
					
					if (icon.isWinningSymbol)
                    {
						icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, zPosWin);
					}
 				}
			}
		}

		
		/// <summary>
		/// Stops at the first icon with the given code, so HighLightFreeSpinSymbol runs at most
		/// once and does not run at all when no such icon is visible.
		/// </summary>
		void CheckSpecialSymbolToHighlight(int iconCode)
        {
			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
					ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();
					SlotIconManager icon = reel.GetSlotIconManagerOnRow(row);

					if(icon.Icon == iconCode)
                    {
						HighLightFreeSpinSymbol();
						return;
                    }
				}
			}
		}

		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
			// Highlights icon code 2 before the base free spin entry effect plays.
			CheckSpecialSymbolToHighlight(2);

            return base.EnterFreeSpinEffect(callFromLogin);
        }

		/// <summary>
		/// Resets each icon's sprite animation frame and highlight state, then moves icons with
		/// code 2 to z -0.8, further toward negative z than the -0.6 used for winning icons.
		/// </summary>
		void HighLightFreeSpinSymbol()
		{
			for (int col = 0; col < slotReelsObject.Length; col++)
			{
				for (int row = 0; row < currentSlotMachine.Rows(); row++)
				{
					ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();
					SlotIconManager icon = reel.GetSlotIconManagerOnRow(row);

					icon.GetSpriteAnimator().StopAndResetFrame();
					icon.HighLightWinAndSpecialSymbol();

					if (icon.Icon == 2)
                    {
						icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.8f);
					}
				}
			}
		}

        /// <summary>
        /// A climax needs the next reel to be spinning still. It then triggers on 2 or more jackpot
        /// icons only when reel index 1 has just stopped, or on 2 or more free spin icons at reel
        /// index 1 or later. For example, free spin icons on reels 0 and 1 give true after reel 1
        /// stops. The bonus icon count is not used.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (slotReelsObject[currentReelIndex + 1].GetComponent<ReelManagerV3>().isSpinning)
			{
				if (totalJackpotIcon >= 2 && currentReelIndex == 1)
				{
					return true;
				}
				else if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Static, so subscribers receive jackpot triggers from any instance; ResultPresentation
        /// takes the jackpot path only when at least one handler is attached.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom2000;
    }
}
