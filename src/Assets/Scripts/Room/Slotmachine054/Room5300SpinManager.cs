/*
 * Runs one slot room's spin flow on top of ReelSpinManagerV3. It reads the extra server fields
 * KittenPay, ReelMultiplier and FSMultiplier before handing each response to the base class. It
 * then drives the win presentation, switches the free-spin UI and music on entry and exit, and
 * builds the win list, including scatter wins placed on the grid from SpinResult. kittenPay,
 * fsMultiplier and reelMultiplier are shared with the reel manager through KittenPayAmount and
 * GetReelMultiplier. ResetSpinStatus restores their defaults before each spin. Instant stop is
 * disabled while results are shown and re-enabled when the next spin or free-spin info is
 * requested.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using SimpleJSON;

namespace ValbeTia.SlotMachine
{
	public class Room5300SpinManager : ReelSpinManagerV3
	{

		/// <summary>
		/// Raised at the end of EnterFreeSpinEffect with kittenPay, the total free-spin count and
		/// fsMultiplier.
		/// </summary>
		public delegate void AssignFreeSpinInfo(int scatterBonus, int freespinAmount, int multiplier);
		public static event AssignFreeSpinInfo OnAssignFreeSpinInfo;

        public GameObject preFreeSpin;
		
        /// <summary>
        /// Found by type in Awake. FindObjectOfType returns null when none exists, and the
        /// controllers are dereferenced unguarded in ResultPresentation and GetSpinInfo.
        /// </summary>
        private Room5300AudioManager room5300audioManager;
		private PlayControllerManagerV5 playControllerV5;
		private FreeSpinControllerV4 freeSpinControllerV4;

		[SerializeField]
		private bool isClimax = true;

		[SerializeField]
		private int kittenPay;
		[SerializeField]
		private int fsMultiplier;
		[SerializeField]
		private int[] reelMultiplier;
		[SerializeField]
		private int[] scatterSymbols;

		public GameObject freeSpinMultiplierTxt;
        public GameObject multiplierObject;
        public Animator multiplierAnimator;
        public Animator bonusPayAnimator;

        public GameObject scatterBonusObject;
        public tk2dTextMesh scatterBonusTxt;

		[SerializeField]
		private int direction = -1;

		/// <summary>
		/// The multiplier UI is hidden before base.Awake. It uses the inspector-assigned objects,
		/// and kittenPay and fsMultiplier still hold their serialized values at this point.
		/// </summary>
		protected override void Awake()
        {

            this.room5300audioManager = FindObjectOfType<Room5300AudioManager>();
			this.playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
			this.freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();

			this.SetFreeSpinMultiplier(false);

            this.isClimax = true;

            base.Awake();
        }
		
		protected override void DimNotWinningIcon()
        {
            // No dimming or highlighting happens during a big win. OnBigWinFinish calls this
            // method again afterwards.
            if (this.inBigWin)
            {
                return;
            }

            (this.reelsLineManager as Room5300LineManager).DimAllLargeSym(true);
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconManager = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIconManager.HighLightWinAndSpecialSymbol();
                    if (slotIconManager.isWinningSymbol)
                    {
                        // Large symbols 403 to 406 keep their z. Other winning symbols get z =
                        // -0.6.
                        if (slotIconManager.Icon != 403 && slotIconManager.Icon != 404 && slotIconManager.Icon != 405 && slotIconManager.Icon != 406)
                        {
                            slotIconManager.transform.localPosition = new Vector3(slotIconManager.transform.localPosition.x, slotIconManager.transform.localPosition.y, -0.6f);
                        }
                    }
                }
            }
        }
		
		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Instant stop stays disabled until GetSpinInfo or GetFreeSpinInfo turns it back on.
            playControllerV5.disableInstantStop = true;
			freeSpinControllerV4.disableInstantStop = true;

            this.SpecialEventChecking(spinType);

            // A jackpot with an amount ends the presentation here, without calling
            // OnFinishPlayWinLineAnimation.
            if (this.jackpotType != (int)JACKPOT_TYPE.NONE && this.slotdata.jackpotAmount > 0)
            {
                yield break;
            }

			if (this.totalCoinsWin > 0)
            {
				yield return new WaitForSeconds(0.2f);
                // A big win waits bigWinHoldTime and leaves the later dimming and line animation
                // to OnBigWinFinish. A five-of-a-kind win runs the coin loop with 2.5.
                bool isBigWin = this.IsBigWin(this.currentMode, this.totalCoinsWin);
				if(isBigWin)
                {
                    this.inBigWin = true;
                    yield return new WaitForSeconds(this.bigWinHoldTime);
                }
                else if (this.slotdata.totalWinOfAKind == 5)
                {
                    this.StartCoroutine(this.UpdateCoinLoop(2.5f));
                }
                else
                {
                    this.StartCoroutine(this.UpdateCoinLoop());
                }

                float fiveOfAKindSFXlength = 0.0f;
                fiveOfAKindSFXlength = reelsLineManager.CheckFiveOfAKind(this.winningSymbolsList);
                if (this.currentSlotMachine is ISupportCustomAudioV2)
                    (this.currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();

                if (fiveOfAKindSFXlength > 0)
                {
                    // The wait covers the five-of-a-kind clip plus 0.5 s.
                    yield return new WaitForSeconds(fiveOfAKindSFXlength + 0.5f);
                }

                if (this.currentSlotMachine is ISupportCustomAudioV2 && !this.inBigWin)
                    (this.currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().GeneralWinSfx();

                if (!this.inBigWin)
                {
                    this.DimNotWinningIcon();
                    this.ShowAllWins();
                    this.PlayHighSymbolSfx();
                }
				
				if (isBigWin)
                {
                    this.slotdata.totalWin = this.totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    this.currentSlotMachine.ShowBigWin();
                }

                // This path applies only to a manual regular spin with no respin and no auto spin.
                // Any other spin with lines waits symbolAnimationTime and finishes, except after a
                // big win.
                if (spinType == SpinManager.Type.Spin && this.reSpin <= 0 && !this.IsAutoSpinAvailable())
                {
                    if(this.currentMode == SlotMachineCore.GameMode.NORMAL && this.slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    if (!isBigWin)
                    {
                        // Line animation is skipped when free spins or a bonus were awarded or no
                        // line won. Otherwise it starts after 2 s.
                        if (this.slotdata.freeSpinTotalCount > 0 || this.slotdata.bonusAmount > 0 || this.slotdata.winLineCount == 0)
                        {
                            this.OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (this.slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2f);
                            }
							this.StopIconAnimate();
                            this.PlayWinLineAnimation(this.OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else if (this.slotdata.winLineCount != 0)
                {
                    yield return new WaitForSeconds(this.symbolAnimationTime);
                    if (!isBigWin)
                    {
                        this.OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // With no coin win, the flow goes straight on to the next move.
                this.OnFinishPlayWinLineAnimation();
            }
        }
		
		protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction == null)
            {
                // A null callback returns before any lines are shown, so nothing continues the
                // flow.
                return;
            }

            // The flag passed on is true when free spins were triggered or a bonus was won.
            if ((this.enterFreeSpinMode && this.slotdata.freeSpinTotalCount > 0) || this.slotdata.bonusAmount > 0)
            {
                this.reelsLineManager.ShowWinLinesWithAnimation(this.winningLineList, true, callbackFunction);
            }
            else
            {
                this.reelsLineManager.ShowWinLinesWithAnimation(this.winningLineList, false, callbackFunction);
            }
        }
		
		protected override void OnFinishPlayWinLineAnimation()
        {
            this.EnableFreeSpinButton();
			if (this.jackpotType != (int)JACKPOT_TYPE.NONE && this.slotdata.jackpotAmount > 0)
            {
                this.DispatchUpdateDisplayEvent();
            }
            // Always ends by moving on with the current spin type, after refreshing the display
            // for a jackpot.
            this.PreparedCheckMove(this.currentSpinType);
        }
		
		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);
            this.slotdata.totalWin = 0;

            float timeWaitEnterFreeSpinEffect = REEL_WAIT_TIME;
            // When the first free spin comes after a coin win, the wait is 2 s instead of
            // REEL_WAIT_TIME.
            if (this.slotdata.freeSpinCurrentCount == 1 && this.totalCoinsWin > 0)
            {
                timeWaitEnterFreeSpinEffect = 2f;
            }

            yield return new WaitForSeconds(timeWaitEnterFreeSpinEffect);

            (this.reelsLineManager as Room5300LineManager).DimAllLargeSym(true);

            this.PlayFreeSpinWinSFX();
            this.StopIconAnimate();
            this.HighLightFreeSpinSymbol();
            this.GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(this.FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            this.enterFreeSpinMode = true;
            this.audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            // In INIT_FREE, a selection screen opens and the mode switches from NORMAL to BONUS.
            // In any other mode, the free-spin popup plays.
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                (this.audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);

            }
            else PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);

            if (OnAssignFreeSpinInfo != null)
            {
                OnAssignFreeSpinInfo(kittenPay, slotdata.freeSpinTotalCount, fsMultiplier);
            }
			Debug.Log("freespin is active!");
        }
		
		/// <summary>
		/// The toast is hidden by scaling it to zero. The multiplier UI is shown with the current
		/// fsMultiplier and kittenPay, and large symbols are undimmed before the base entry runs.
		/// </summary>
		public override void EnterFreeSpinMode()
        {
			(currentSlotMachine as SlotMachineP054).ToastMessageObject().transform.localScale = Vector3.zero;
			this.SetFreeSpinMultiplier();
            (this.audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(this.audioMixerManager.clip.freeWinBgm);

			if(preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

			(this.reelsLineManager as Room5300LineManager).DimAllLargeSym(false);

			base.EnterFreeSpinMode();
		}
		
		/// <summary>
		/// Undoes EnterFreeSpinMode: it clears the win total and freeType, hides the multiplier UI,
		/// restores the toast scale and the normal win music, then stops icon animation after the
		/// base exit.
		/// </summary>
		public override void ExitFreeSpinMode()
        {
            this.totalCoinsWin = 0;
			freeType = 0;
			this.SetFreeSpinMultiplier(false);
			(currentSlotMachine as SlotMachineP054).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (this.audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(this.audioMixerManager.clip.normalWinBgm);

            base.ExitFreeSpinMode();

            this.StopIconAnimate();
        }
		
		protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode rootNode = JSON.Parse(response);
            // Reads "TotalFreeSpins", "CurrentFreeSpins" and "FreeType", then shows the free-spin
            // popup.
            this.slotdata.freeSpinTotalCount = rootNode["TotalFreeSpins"].AsInt;
            this.slotdata.freeSpinCurrentCount = rootNode["CurrentFreeSpins"].AsInt;
			this.freeType = rootNode["FreeType"].AsInt;
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }
		
		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            // Counts only visible rows. Symbol 3 counts as bonus and 5 as jackpot, and
            // freespinIconCount is left unchanged.
            for (int i = 0; i < this.currentSlotMachine.Rows(); i++)
            {
                int currentIconResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
                switch (currentIconResult)
                {
                    case 3:
                        bonusIconCount++;
                        break;

                    case 5:
                        jackpotIcon++;
                        break;
                    default:
                        break;
                }
            }
        }
		
		protected override void ReelSpinCompleteAction(int index)
        {
			
            int totalFreeSpinIcons = 0;
            int numberOfBonusIcons = 0;
			int numberJackPotIcons = 0;
            // Counts reels before index that contain each symbol. Only the jackpot count is used:
            // the current reel is added, and when the scheme check passes, its 5 symbols are
            // zoomed.
            for (int i = 0; i < index; i++)
            {
                if (this.reelManager[i].IsReelContains(5))
                {
                    numberJackPotIcons++;
                }
                if (this.reelManager[i].IsReelContains(25))
                {
                    totalFreeSpinIcons++;
                }
                if (this.reelManager[i].IsReelContains(3))
                {
                    numberOfBonusIcons++;
                }
            }
			
			if(reelManager[index].IsReelContains(5))
            {
                numberJackPotIcons++;
				if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(index, numberJackPotIcons, 2, ReelPattern.R5_15))
				{
					reelManager[index].ZoomSymbolOfType(5);
				}
            }
        }
		
		protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
			// A reel stopping without 403, 404, 405 or 2 has its child large symbol deactivated.
			// GetComponentInChildren must find a Room5300LargeSymbol.
			if(!this.reelManager[index].IsReelContains(403) && !this.reelManager[index].IsReelContains(404) && !this.reelManager[index].IsReelContains(405) && !this.reelManager[index].IsReelContains(2))
			{
				slotReelObject.GetComponentInChildren<Room5300LargeSymbol>().DeactivateLargeSym();
			}
		}
		
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // currentReelIndex + 1 is passed, so the first reel counts as 1.
            if(ValbeTia.Utils.CommonFunction.CheckCanDoClimax(currentReelIndex+1, totalJackpotIcon, 2, ReelPattern.R5_15))
            {
                return true;
            }
            if(IsFreeSpinClimax(currentReelIndex))
            {
                return true;
            }
				
			return false;
        }
		
		private bool IsFreeSpinClimax(int currentReelIndex)
        {
            // && binds tighter than ||, so !enterFreeSpinMode applies only to 405. A reel showing
            // 403 or 404 passes even in free spins.
            isClimax &= this.reelManager[currentReelIndex].IsReelContains(403) || this.reelManager[currentReelIndex].IsReelContains(404) || this.reelManager[currentReelIndex].IsReelContains(405) && !this.enterFreeSpinMode;
            // The result is true only from index 3 onward, while every reel checked so far has
            // passed. For example, 403 on reels 0 to 3 gives true at index 3.
            return isClimax && currentReelIndex >= 3;
        }
		
		
		protected override void OnBigWinFinish(bool isShow)
        {
            // Runs only when the big-win display closes and coins were won.
            if (!isShow && this.totalCoinsWin > 0)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                    (this.currentSlotMachine as ICustomAudioV2).AllWinSfx();

                // After 0.1 s, wins are dimmed and shown. After symbolAnimationTime, line
                // animation plays unless no line won or auto spin is active. Otherwise the flow
                // finishes directly.
                StartCoroutine(OnCompleteAction(0.1f, new Action(() =>
                {
                    this.DimNotWinningIcon();
                    this.ShowAllWins();
                    this.completeActionCO = StartCoroutine(OnCompleteAction(this.symbolAnimationTime, new Action(() =>
                   {
                       if (this.slotdata.winLineCount != 0 && !this.IsAutoSpinAvailable())
                       {
                           this.PlayWinLineAnimation(this.OnFinishPlayWinLineAnimation);
                       }
                       else
                       {
                           this.OnFinishPlayWinLineAnimation();
                       }
                   })));
                })));
            }
        }

		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
			// This re-enables instant stop, which ResultPresentation disabled, before the base
			// request.
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
			// Extra fields are parsed before the base processing, so the base flow and
			// presentation see this response's multipliers and kittenPay.
			ProcessExtraServerSpinData(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessFreeSpinType(rawJsonData);
            ProcessExtraServerSpinData(rawJsonData);
			base.ProcessServerSpinData(rawJsonData);
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {

            ProcessSubFeatureData(jsonData);
            ProcessExtraServerSpinData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }

        public override void ResetSpinStatus()
        {
            (this.reelsLineManager as Room5300LineManager).DimAllLargeSym(false);

            multiplierAnimator.Play("Idle");
            bonusPayAnimator.Play("Idle");
			kittenPay = 0;
			// The reset gives five entries, one per reel, each with multiplier 1.
			reelMultiplier = new int[] { 1, 1, 1, 1, 1 };
			// An empty array clears the last scatter symbols, and direction returns to -1.
			scatterSymbols = new int[0];
			direction = -1;
            fsMultiplier = 1;
            this.isClimax = true;
            base.ResetSpinStatus();
			
        }
		
		public void PlayMultiplierAnimator()
        {
            multiplierAnimator.Play("Play");
        }
        public void PlayBonusPayAnimator()
        {
            bonusPayAnimator.Play("Play");
        }
		
		protected override void ProcessWinningScatterData(string rawJsonData)
        {
            JSONNode rootNode = JSON.Parse(rawJsonData);
			
            JSONArray winningScatter = rootNode["WinningScatter"].AsArray;
            // The win list is cleared, but each scatter entry appends its coin win to coinsWin.
            // The scalar fields keep the last entry's values.
            this.winningLineList.Clear();

            foreach (KeyValuePair<string, JSONNode> item in winningScatter)
            {
                JSONNode current = (JSONNode)item;
                scatterSymbols = ValbeTia.Utils.CommonFunction.ReadStringArrayToInt(current["Symbol"]);
				sCoinWin = current["CoinsWin"].AsInt;
				numberOfScatterSymbolsInLine = current["NumberOfSymbol"].AsInt;
				direction = current["Direction"].AsInt;

				coinsWin.Add(sCoinWin);

            }

        }

        private void ProcessExtraServerSpinData(string rawJsonData)
        {
            JSONNode rootNode = JSON.Parse(rawJsonData);
			// Read on every login, spin and free-spin response through the Process overrides.
			kittenPay = rootNode["KittenPay"].AsInt;
			reelMultiplier = ValbeTia.Utils.CommonFunction.ReadStringArrayToInt(rootNode["ReelMultiplier"]);
            fsMultiplier = rootNode["FSMultiplier"].AsInt;
        }

		private void ShowSymbol(float posZ = 0)
        {
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    (reelManager[i].GetSlotIconManagerOnRow(j) as Room5300SymbolManager).SetLayerAndPosition(posZ);
                }
            }
        }
		
		public int[] GetReelMultiplier()
        {
            return this.reelMultiplier;
        }
		
		public override void StartReelAnimation(SpinManager.Type spinType)
        {
			if (spinType == SpinManager.Type.FreeSpin)
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();
            }
            else
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();
            }
			
			if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.HideAllPopUp();
            }

            // Every column is marked spinning and started with the name "reel" plus its 1-based
            // index, so column 0 uses "reel1".
            for (int index = 0; index < currentSlotMachine.Cols(); index++)
            {
                SlotMachineEvent.DoUpdateReelStatus(true, index);
                this.slotReelsObject[index].GetComponent<ReelManager>().StartReelAnimation("reel" + (1 + index));
            }
        }
		
		
        private void SetFreeSpinMultiplier(bool isShow = true)
        {
            multiplierObject.transform.localScale = isShow ? Vector3.one : Vector3.zero;
            scatterBonusObject.transform.localScale = isShow ? Vector3.one : Vector3.zero;
            // The multiplier text reads "x" followed by fsMultiplier, for example "x3".
            freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + fsMultiplier.ToString();
            // Integer division truncates. 9999 shows "9999", 25000 gives 25 and "25k", 999999
            // shows "999k", and 1500000 shows "1M".
            if (kittenPay < 10000)
            {
                scatterBonusTxt.text = kittenPay.ToString();
            }
			else if(kittenPay >= 10000 && kittenPay < 1000000)
            {
                int kitPay = kittenPay / 1000;
                scatterBonusTxt.text = kitPay.ToString() + "k";
            }
			else
            {
                int kitPay = kittenPay / 1000000;
                scatterBonusTxt.text = kitPay.ToString() + "M";
            }


        }

        public int KittenPayAmount()
        {
            return this.kittenPay;
        }

        public int FsMultiplierAmount()
        {
            return this.fsMultiplier;
        }
		
		protected override void ProcessWinLines(string jsonData)
        {
            JSONNode rootNode = JSON.Parse(jsonData);

            JSONArray winningPayLines = rootNode["WinningLines"].AsArray;
			JSONArray winningScatter = rootNode["WinningScatter"].AsArray;

            // The list is rebuilt only when coins were won, so a spin with no win keeps the
            // previous list.
            if (this.totalCoinsWin > 0)
            {
                this.winningLineList.Clear();
                this.totalWinOfAKind = 0;

                foreach (KeyValuePair<string, JSONNode> item in winningPayLines)
                {
                    JSONNode current = (JSONNode)item;

                    int coinWin = current["CoinsWin"].AsInt;
                    int line = current["Line"].AsInt;
                    int numberOfSymbol = current["NumberOfSymbol"].AsInt;
                    int direction = current["Direction"].AsInt;
                    // Any pay-line direction other than -1 becomes 1.
                    if (direction != -1)
                        direction = 1;

                    this.coinsWin.Add(coinWin);
                    this.line.Add(line);
                    this.numberOfSymbol.Add(numberOfSymbol);
                    // totalWinOfAKind keeps the largest symbol count across lines and scatters.
                    // ResultPresentation treats 5 as five of a kind.
                    this.totalWinOfAKind = numberOfSymbol > this.totalWinOfAKind ? numberOfSymbol : this.totalWinOfAKind;
                    this.winningLineList.Add(new WinningLine(line, numberOfSymbol, coinWin, direction));
                }
				
				foreach (KeyValuePair<string, JSONNode> item in winningScatter)
                {
                    JSONNode current = (JSONNode)item;

                    int coinWin = current["CoinsWin"].AsInt;
					int[] symbol = ValbeTia.Utils.CommonFunction.ReadStringArrayToInt(current["Symbol"]);
					int numberOfSymbol = current["NumberOfSymbol"].AsInt;
					int direction = current["Direction"].AsInt;

					// Scatter wins are stored with line -1, and the grid coordinates come from
					// BuildCoordinatesWith instead.
					int line = -1;

                    this.coinsWin.Add(coinWin);
                    this.line.Add(line);
                    this.numberOfSymbol.Add(numberOfSymbol);
                    this.totalWinOfAKind = numberOfSymbol > this.totalWinOfAKind ? numberOfSymbol : this.totalWinOfAKind;
					
					WinningLine winningline =new WinningLine(line, numberOfSymbol, coinWin, direction);
					// A scatter paying on more than one symbol is labelled 406. Otherwise it takes
					// its single symbol.
					winningline.Symbol = symbol.Length > 1 ? 406 : symbol[0];
					// convert winningline
					JSONArray jsonArrayPatterns = rootNode["SpinResult"].AsArray;
					// patterns[i] is column i of "SpinResult", and patterns[i][j] holds its j-th
					// symbol. The grid is rebuilt for each scatter entry.
					int[][] patterns = new int[jsonArrayPatterns.Count][];
					
					for(int i = 0; i < jsonArrayPatterns.Count; ++i)
					{
						JSONArray jsonArraySymbols = jsonArrayPatterns[i]["Symbols"].AsArray;
						patterns[i] = new int[jsonArraySymbols.Count];
						for(int j = 0; j < jsonArraySymbols.Count; ++j)
						{
							patterns[i][j] = jsonArraySymbols[j];
						}
					}
					
					winningline.BuildCoordinatesWith(patterns, symbol);
					
                    this.winningLineList.Add(winningline);
                }
            }
        }
	}
}
