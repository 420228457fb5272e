/*
 * Presents slot wins for this room by lighting paylines, dimming and undimming the large per-reel
 * symbols, showing win frames, nudging winning icons forward, playing symbol sounds and showing
 * payout text. DisplayAllWinLine shows every win at once, while the LineSlotAnimation coroutine
 * steps through wins one by one and clears the previous win's lines, icon offsets and frames
 * before each. Both paths find the icons to animate through GetHitSymbolsToAnimate and work out
 * the winning icon the same way. Awake must run before any display call, because it finds the
 * Room5300SpinManager that the frame and large-symbol methods use without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room5300LineManager : LineManagerV3, ILanguageManager
	{
        /// <summary>
        /// Places a win's payout text in one reel column of the row that the payline crosses.
        /// </summary>
        public class PayoutInfoRoom5300 : PayoutInfoV2
        {
            public override void DisplayPayoutAt(int[][] lineReference, WinningLine winningLine, string txtColor = null)
            {
				// A Line of -1 has no entry in lineReference, so nothing is shown.
				if (winningLine.Line == -1) { return; }

                int valueOfLineRef;
				// Wins of three or more symbols use column 2; shorter wins use the last matched
				// column from the start side, e.g. 2 symbols with Direction 1 give column 1, and
				// with Direction -1 or 0 give 5 - 2 = 3.
				if (winningLine.NumberOfSymbol >= 3) {
					valueOfLineRef = 2;
				}
				else {
					valueOfLineRef =  (winningLine.Direction > 0) ? winningLine.NumberOfSymbol - 1 : 5 - winningLine.NumberOfSymbol;
				}
				// The text is picked by column and by the row that lineReference gives for this
				// line at that column; the coin amount is cast to int.
				ShowCoinsWinPayout((int) winningLine.CoinWon, payoutReel[valueOfLineRef].textPayout[lineReference[winningLine.Line][valueOfLineRef]], txtColor);
			}
        }

		/// <summary>
		/// Shown or hidden by ChangeLanguage according to the locale.
		/// </summary>
		[Space(10)]
		public GameObject[] englishObject;
		public GameObject[] chineseObject;

		[Space(10)]
		public GameObject[] payLineIdleObject;
		public GameObject[] payLineWinObject;
		public tk2dTextMesh[] payLineNumberText;
		
		[Space(10)]
		public ReelManagerV3[] reelManagerV3;
		/// <summary>
		/// Loops over this array's Length also index reelManagerV3 and largeSym, so those need at
		/// least as many entries.
		/// </summary>
		public GameObject[] individualReelFrame;
		/// <summary>
		/// Entry k is shown for a directional win of k + 2 symbols, so index 0 belongs to a
		/// two-symbol win.
		/// </summary>
		public GameObject[] groupWinFrame;
		/// <summary>
		/// One large symbol per reel column, dimmed and undimmed by the highlight and frame
		/// methods.
		/// </summary>
		public Room5300LargeSymbol[] largeSym;
		
		/// <summary>
		/// Found once in Awake and then used without null checks.
		/// </summary>
		private Room5300SpinManager spinManager5300;
		private PayoutInfoRoom5300 payout5300;

		/// <summary>
		/// Calls OnCleanUp, then resets every number sprite to full opacity and hides every
		/// payline; reelsLine is indexed up to reelsSymbols.Length, so it must be at least that
		/// long.
		/// </summary>
		protected override void DisableAllLines()
		{
			OnCleanUp();
			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (reelsSymbols.Length != 0 && reelsSymbols[i] != null) {
					Color tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);
				}
				
				if (reelsLine[i] != null) {
					reelsLine[i].SetActive(false);
				}
			}
		}
		
		private void ResetLineNumber() {
			foreach (GameObject obj in payLineIdleObject) {
				obj.SetActive(true);
			}
			
			foreach (GameObject obj in payLineWinObject) {
				obj.SetActive(false);
			}
		}
		
		/// <summary>
		/// Registers for language changes and hides the five-of-a-kind object until
		/// FiveOfKindAnimation shows it.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			LanguageManager.Register(this);
			fiveOfKind.SetActive(false);
			spinManager5300 = FindObjectOfType<Room5300SpinManager>();
			payout5300 = new PayoutInfoRoom5300();
			ResetLineNumber();
		} 		
		
		protected override void DisplayAllWinLine (List<WinningLine> winningLineList) {

			// Nothing is shown when no win-of-a-kind count exists or while the big-win display is
			// running.
			if ((currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0) || currentSlotMachine.spinManager.inBigWin) {
				
				return;
			}
			
			List<SlotIconManager> slotIconList = new List<SlotIconManager>();
			Debug.Log("Total Win line count: "+winLines.Count);
			
			// Dims every number sprite to half alpha so the winning lines, restored to full alpha
			// below, stand out.
			for (int i = 0; i < reelsSymbols.Length; i++) {
				if (reelsSymbols.Length != 0 && reelsSymbols[i] != null) {
					Color tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
				}
			}			
			
			foreach (var item in winningLineList)
			{
				slotIconList.Clear();
				var line = item.Line;
				SetAllWinLineStatus(line);
				if (UseNumberGlow) {
					// Line wins of -1 have no number sprite or payline, so the line >= 0 test
					// keeps them out.
					if (line >= 0 && reelsSymbols.Length != 0 && reelsSymbols[line] != null) {
						Color tempColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
						reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);
						reelsLine[line].SetActive(true);
					}
				}
				slotIconList = GetHitSymbolsToAnimate(line, item.NumberOfSymbol, item.Coordinates, item.Direction);
				int tempWinningIcon = -1;
				// For payline wins the icon is derived from the hit icons; for Line below 0 the
				// WinningLine carries the symbol itself.
				if (item.Line >= 0) {
					tempWinningIcon = DetermineWinningIcon(slotIconList);
				} else {
					tempWinningIcon = item.Symbol;
				}
				HighLightLargeSym(tempWinningIcon, item.NumberOfSymbol, item.Direction);
				
				// In free spins this all-at-once pass highlights large symbols but draws no
				// frames.
				if (!currentSlotMachine.spinManager.enterFreeSpinMode)
				{
					ShowCurrentWinFrame(tempWinningIcon, item.NumberOfSymbol, item.Direction);
				}
				AdditionalIconAnimation(slotIconList, line, true);
			}			
		}
		
		/// <summary>
		/// Shows the payout over the first reel, from the left, that holds icon 405, passing the
		/// coin amount, that reel index and 2; the break keeps it to one reel.
		/// </summary>
		private void DisplayScatterPayOut(WinningLine winningLine) {
			for (int  i = 0; i < currentSlotMachine.Cols(); i++) {
				if (reelManagerV3[i].IsReelContains(405)) {
					payout.DisplayPayoutAt((int)winningLine.CoinWon, i, 2);
					break;
				}
			}
		}
		
		/// <summary>
		/// Raises the single-win-line event before the inherited payout object draws the text.
		/// </summary>
		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{  
            Debug.Log("show pay out text");
            SlotMachineEvent.DoUpdateSingleWinLine(winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
		}

		/// <summary>
		/// With playOnceOnly false the do/while repeats the whole list until the coroutine is
		/// stopped; the callback runs after each full pass.
		/// </summary>
		protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
		{
			List<SlotIconManager> slotIconList = new List<SlotIconManager>();
			Debug.Log ("<color=cyan>Total winlines: </color>"+winLines.Count);
			// The early exit tests the inherited winLines list, not the winningLineList argument.
			if (winLines.Count == 0) { yield break; }

			var isFirstIteration = true;
			do
			{
				foreach (var winningLineObj in winningLineList)
				{
					var line = winningLineObj.Line;
					var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
					
					Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
					// Clears the previous win's lines, icon offsets and frames before this one is
					// drawn.
					DisableAllLines();
					StopAllAdditionalIconAnimation();
						
					// Pauses 0.5 s between wins normally but only 0.01 s in free spins.
					if (!currentSlotMachine.spinManager.enterFreeSpinMode)
					{
						yield return new WaitForSeconds(0.5f);
					}
					else
					{
						yield return new WaitForSeconds(0.01f);
					}
						
					slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, winningLineObj.Coordinates, winningLineObj.Direction);
					AdditionalIconAnimation(slotIconList, line);
					int tempWinningIconPlayLine = -1;
					if (winningLineObj.Line >= 0) {
						tempWinningIconPlayLine = DetermineWinningIcon(slotIconList);
					} else {
						tempWinningIconPlayLine = winningLineObj.Symbol;
					}
					ShowCurrentWinLine(line);
					// The paytable event is raised only for left-to-right wins (Direction 1).
					if (winningLineObj.Direction == 1) {
						PaytableEvent(winningLineObj, tempWinningIconPlayLine);
					}

					if (currentSlotMachine.spinManager.enterFreeSpinMode)
					{

						// In free spins an any-direction win of icon 405 shows its payout over the
						// reel that holds it instead of on a line.
						if ((tempWinningIconPlayLine == 405) && (winningLineObj.Direction == 0))
						{
							DisplayScatterPayOut(winningLineObj);
						}
						else
                        {
							AdditionalLineAnimation(lineReference, winningLineObj);
						}
					}
					else
					{		
						AdditionalLineAnimation(lineReference, winningLineObj);
					}
					ShowCurrentWinFrame(tempWinningIconPlayLine, numberOfSymbolWon, winningLineObj.Direction);
					
					// Sound plays only on the first pass through the list.
					if (isFirstIteration) {
						int tempSfx = -1;
						// An icon from 101 to 199 ends the search with Icon - 101 (e.g. 103 gives
						// 2); otherwise later icons overwrite earlier ones, with 402 to 499 giving
						// 5 outside free spins and 401 giving 3.
						foreach (var icon in slotIconList)
						{
							if ((icon.Icon > 100) && (icon.Icon < 200))
							{
								tempSfx = icon.Icon-101;
								break;
							}
							if (((icon.Icon >= 402) && (icon.Icon < 500)) && (!currentSlotMachine.spinManager.enterFreeSpinMode)) {
								tempSfx = 5;
							}
							if (icon.Icon == 401) {
								tempSfx = 3;
							}
						}
						if (tempSfx != -1)
						{
							GameAudioManager.GetInstance<Room5300AudioManager>().PlaySymbolSfx(tempSfx);
						}
					}
					// Each win stays on screen for WinlineShowDelay, 2 s, before its icons stop.
					yield return new WaitForSeconds(WinlineShowDelay());
					StopIconOnTheLine(slotIconList);
				}
				hasPlayFeaturedIcon = true;
				isFirstIteration = false;
				if (callback != null) {
					callback();
				}
			} while (!playOnceOnly);
		}

		/// <summary>
		/// Ignores the list and triggers only when the spin data reports exactly five of a kind and
		/// the object exists; returns how long the caller should wait.
		/// </summary>
		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) 
		{
			if ((currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5) && (fiveOfKind != null))
			{
				return FiveOfKindAnimation();
			}
			return 0.0f;
		}

		protected override void SetAllWinLineStatus(int line)
		{
			// Line -1 has no payline object to show.
			if (line == -1) { return; }
			if ((reelsLine.Length != 0) && (reelsLine[line] != null))
			{
				reelsLine[line].SetActive(true);
			}
		}
		
		/// <summary>
		/// Shows the payline and sets its number sprite to mid grey at full alpha.
		/// </summary>
		protected override void ShowCurrentWinLine(int i)
		{
			if (i == -1) { return; }
			if (reelsLine != null && reelsLine.Length != 0)
			{
				reelsLine[i].SetActive(true);
			}
			
			if (UseNumberGlow && reelsSymbols != null && reelsSymbols.Length != 0)
			{
				reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
			}
		}
        
        /// <summary>
        /// Outside free spins all large symbols are dimmed first; only icons 403 to 406 are then
        /// undimmed.
        /// </summary>
        protected void HighLightLargeSym(int icon, int numOfKind, int direction)
        {
			if (!currentSlotMachine.spinManager.enterFreeSpinMode)
			{
				DimAllLargeSym();
			}
			if ((icon != 403) && (icon != 404) && (icon != 405) && (icon != 406)) { return; }
			if (currentSlotMachine.spinManager.enterFreeSpinMode)
			{
				var tempMultiplier = spinManager5300.FsMultiplierAmount();
				if (tempMultiplier > 1)
                {
				}
				var tempScatter = spinManager5300.KittenPayAmount();
				if (tempScatter > 0)
                {
				}
			}
			
            // Directional wins undim the first numOfKind large symbols, counting from reel 0.
            if (direction != 0)
            {
				var tempNum = numOfKind;
				for (int i = 0; i < tempNum; i++)
                {
					largeSym[i].DimSymbol(false);
				}
            }
			else
			{
				// In free spins an any-direction 405 win undims every reel that holds 405; other
				// any-direction wins in free spins change nothing more.
				if ((icon == 405) && currentSlotMachine.spinManager.enterFreeSpinMode)
				{
					for (int i = 0; i < individualReelFrame.Length; i++)
                    {
						if (reelManagerV3[i].IsReelContains(icon))
						{
							largeSym[i].DimSymbol(false);
						}
					}
					return;
				}
				if (currentSlotMachine.spinManager.enterFreeSpinMode)
				{
					return;
				}
				var tempNum = numOfKind;
				for (int i = 0; i < tempNum; i++)
				{
					largeSym[i].DimSymbol(false);
				}
			}
        }
		
        /// <summary>
        /// Always dims every large symbol first, then draws the frame that fits the win.
        /// </summary>
        protected void ShowCurrentWinFrame(int icon, int numOfKind, int direction)
        {
			DimAllLargeSym();
			var tempScatter = false;
			var tempMultiplier = false;
			// The multiplier animation check comes before the icon filter, so it can play for
			// directional wins of any icon.
			if (spinManager5300.FsMultiplierAmount() > 1 && direction != 0) {
				tempMultiplier = true;
			}
			if (spinManager5300.KittenPayAmount() > 0 && direction == 0) {
				tempScatter = true;
			}
			if (tempMultiplier) {
				spinManager5300.PlayMultiplierAnimator();
			} 
			
			if ((icon != 403) && (icon != 404) && (icon != 405) && (icon != 406)) 
			{ 
				return; 
			}
			if (currentSlotMachine.spinManager.enterFreeSpinMode)
			{
				if (direction == 0)
				{
					if (icon == 405)
					{
						// Frames each reel that holds 405; only the last reel plays the multiplier
						// animation, and only when its multiplier is above 1.
						for (int i = 0; i < individualReelFrame.Length; i++)
                        {
							if (reelManagerV3[i].IsReelContains(icon))
							{
								individualReelFrame[i].SetActive(true);
								largeSym[i].DimSymbol(false);
								if ((i == individualReelFrame.Length - 1) && (spinManager5300.GetReelMultiplier()[i] > 1)) {
									largeSym[i].PlayMultiplierAnimation();
								}
							}
						}
						if (tempScatter)
						{
							spinManager5300.PlayBonusPayAnimator();
						}
					}
				}
                else
                {
					int tempCount = numOfKind;
					{
						// A three-symbol win shows groupWinFrame[1]; numOfKind must lie between 2
						// and groupWinFrame.Length + 1.
						groupWinFrame[numOfKind - 2].SetActive(true);
						for (int i = 0; i < tempCount; i++)
						{
							largeSym[i].DimSymbol(false);
							// Index 4 is the fifth reel, reached only by a five-symbol win.
							if ((i == 4) && (spinManager5300.GetReelMultiplier()[i] > 1)) {
								largeSym[i].PlayMultiplierAnimation();
							}
						}						
					}
					return;
				}
            }
            else
            {
				// Outside free spins every win among icons 403 to 406 takes this group-frame path,
				// any-direction wins included.
				int tempCount = numOfKind;
				{
					groupWinFrame[numOfKind - 2].SetActive(true);
					for (int i = 0; i < tempCount; i++)
					{
						largeSym[i].DimSymbol(false);
						if ((i == 4) && (spinManager5300.GetReelMultiplier()[i] > 1)) {
							largeSym[i].PlayMultiplierAnimation();
						}
					}						
				}
				return;
			}		
        }
		
		public void DimAllLargeSym(bool isDim = true)
        {
			if (isDim)
			{
				for (int i = 0; i < largeSym.Length; i++)
				{
					largeSym[i].DimSymbol();
				}
			} 
			else
            {
				for (int i = 0; i < largeSym.Length; i++)
				{
					largeSym[i].DimSymbol(false);
				}
			}
        }
		
		/// <summary>
		/// Hides every single-reel and group frame; used by StopAllAdditionalIconAnimation and
		/// ClearLine.
		/// </summary>
		private void ClearWinFrame()
        {
			for (int i = 0; i < individualReelFrame.Length; i++)
			{
				individualReelFrame[i].SetActive(false);
			}
			for (int i = 0; i < groupWinFrame.Length; i++)
			{
				groupWinFrame[i].SetActive(false);
			}
        }
		
		/// <summary>
		/// Marks each hit icon as winning, starts its animation and returns the icons in reel order
		/// of the walk.
		/// </summary>
		protected override List<SlotIconManager> GetHitSymbolsToAnimate(int line, int numberOfSymbolWon, string metadata, int direction = 1) 
		{
			if (direction == -1) { Debug.Log("winning direction from the right"); }
			List<SlotIconManager> iconsToAnimateList = new List<SlotIconManager> () {};
			iconsToAnimateList.Clear();
			// Direction 1 starts at reel 0, any other direction at the last reel; e.g. 5 columns,
			// 3 symbols, Direction -1 runs from reel 4 to reel 2.
			var reelFrom = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
			var reelTo = (reelFrom + (numberOfSymbolWon - 1) * direction);
			Debug.Log(string.Format("WinningLine {3}, from:{0}--{1}, numberOfSymbol: {2}, direction:D {4}", reelFrom, reelTo, numberOfSymbolWon, line, direction));
			if (direction == 0) {
				var tempStr = metadata;
				Debug.Log("any direction coordinates: "+metadata);
				// For Direction 0 the metadata is comma-separated rows, one per reel in order;
				// Convert.ToInt32 throws if an entry is not a number.
				var rows = new List<int>(Array.ConvertAll(tempStr.Split(','), (string s) => { return System.Convert.ToInt32(s); }));

				for (var i = 0; i < rows.Count; i++)
				{
					var row = rows[i];
					// Rows are flipped: with 3 rows a value of 0 becomes row 2, and a value of 3
					// becomes -1 so that reel is skipped.
					row = currentSlotMachine.Rows() - 1 - row;
					if (row == -1) { continue; }
					SlotIconManager tempObj = reels[i][row].GetComponent<SlotIconManager>();
					tempObj.isWinningSymbol = true;
					tempObj.AnimateIcon();
					iconsToAnimateList.Add(tempObj);				
				}
			}
			else
			{
				var i = reelFrom;
				do {
					if (line == -1) { line = 1;}
					int row = GetRowFromWinningLine(line, i);
					SlotIconManager tempObj = reels[i][row].GetComponent<SlotIconManager>();
					tempObj.isWinningSymbol = true;
					tempObj.AnimateIcon();
					iconsToAnimateList.Add(tempObj);
					// Steps one reel per pass and stops once i passes reelTo, e.g. 4, 3, 2 then
					// exit at 1.
					i = i + direction;
				} while (i != (reelTo + direction));
			}
			return iconsToAnimateList;
		}

		/// <summary>
		/// Returns 0 so the caller does not wait after showing all lines.
		/// </summary>
		public override float ShowAllWinLines(List<WinningLine> winningLineList)
		{
			Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
			DisplayAllWinLine(winningLineList);
			return 0.0f;
		}		
		
		protected override float WinlineShowDelay()
        {
			return 2.0f;
		}
		
		/// <summary>
		/// When the custom option turns the animation off, the configured wait is returned;
		/// otherwise the object is shown at unit scale, hidden after 1.5 s, and 2 s is reported.
		/// </summary>
		protected override float FiveOfKindAnimation() {
			if (currentSlotMachine.customOption.noFiveOfKindAnimation)
			{
				return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
			}
            fiveOfKind.SetActive(true);
			fiveOfKind.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			StartCoroutine(StopFiveAnimation(1.5f));
			return 2.0f;
		}
		
        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
			fiveOfKind.SetActive(false);
        }

		/// <summary>
		/// Skipped during the big-win display; icons other than 403 to 406 are pushed 0.6 toward
		/// the camera on z, and StopAllAdditionalIconAnimation restores them.
		/// </summary>
		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			if (currentSlotMachine.spinManager.inBigWin)
				return;
			
			foreach (var icon in iconList) {
				if ((icon.Icon != 403) && (icon.Icon != 404) && (icon.Icon != 405) && (icon.Icon != 406)) {
					icon.transform.localPosition = icon.transform.localPosition + new Vector3(0.0f, 0.0f, -0.6f);
				}
			}	
		}
	
		private bool HaveWildInWinningSymbol(int[][] position)
		{
			for (int i = 0; i < position.Length; i++)
			{
				StringBuilder str = new StringBuilder();
				for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
				{
					int row = position[i][j];
					str.Append(row);
					row = (currentSlotMachine.Rows()-1) - row;
					SymbolManager tempObj = reels[j][row].GetComponent<SymbolManager>();
					if (tempObj.Icon == 01)
					{
						return true;
					}
				}
			}
			return false;
		}
        
        /// <summary>
        /// Finds every SlotIconManager in the scene, restores its original position, hides any
        /// child named WinFrame, stops its animation, then clears all frames.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var icons = GameObject.FindObjectsOfType<SlotIconManager>();
            foreach (var icon in icons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                
				var tempFFrame = icon.transform.Find("WinFrame");
				if (tempFFrame != null)
				{
					tempFFrame.gameObject.SetActive(false);
				}
                
                icon.StopAnimateIcon();
            }
			ClearWinFrame();
        }

		/// <summary>
		/// Hides paylines and frames but leaves number sprite alpha as it is, unlike
		/// DisableAllLines.
		/// </summary>
		public override void ClearLine()
		{
			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (reelsLine[i] != null)
				{
					reelsLine[i].SetActive(false);
				}
			}
			ClearWinFrame();
		}

        /// <summary>
        /// EN shows the English objects, CN the Chinese ones; any other locale hides both sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
			foreach (GameObject obj in englishObject)
			{
				obj.SetActive(data.localeCode == LocaleCode.EN ? true : false);
			}

			foreach (GameObject obj in chineseObject)
			{
				obj.SetActive(data.localeCode == LocaleCode.CN ? true : false);
			}
        }
	}
}
