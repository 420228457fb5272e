/*
 * Presents winning paylines for one slot room on top of LineManagerV3. It dims reel symbols,
 * highlights the symbols and line number of each win, shows payouts, plays symbol and line sounds,
 * and runs the five-of-a-kind banner. ShowAllWinLines shows every win at once. LineSlotAnimation
 * cycles through wins one at a time, and DisableAllLines and StopAllAdditionalIconAnimation reset
 * state between lines. Line-number animation goes through a WinLineGenerator found in the scene at
 * Awake, and a language change switches the English and Chinese objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room5400LineManager : LineManagerV3, ILanguageManager
	{
		[Space(10)] public GameObject[] englishObject;
		public GameObject[] chineseObject;

		/// <summary>
		/// Every idle marker is shown and every win marker hidden by ResetLineNumber at Awake;
		/// nothing else in this class toggles them.
		/// </summary>
		[Space(10)] public GameObject[] payLineIdleObject;
		public GameObject[] payLineWinObject;
		public tk2dTextMesh[] payLineNumberText;

		/// <summary>
		/// Looked up once in Awake with FindObjectOfType, so a WinLineGenerator must already be in
		/// the scene; every line-number animation start and stop goes through it.
		/// </summary>
		private WinLineGenerator lineGenerator;

		
		protected override void DisableAllLines()
		{
			// Restores every reel symbol to full alpha and hides every line overlay, undoing the
			// 0.5 dim from DisplayAllWinLine. reelsLine is read with the same index k, so it must
			// be at least as long as reelsSymbols.
			OnCleanUp();
			for (int k = 0; k < this.reelsSymbols.Length; k++)
			{
				if (this.reelsSymbols.Length != 0 && this.reelsSymbols[k] != null)
				{
					Color color = this.reelsSymbols[k].GetComponent<tk2dSprite>().color;
					this.reelsSymbols[k].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
				}
				if (this.reelsLine[k] != null)
				{
					this.reelsLine[k].SetActive(false);
				}
			}
		}

		private void ResetLineNumber()
		{
			foreach (var obj in this.payLineIdleObject) {
				obj.SetActive(true);
			}

			foreach (var obj in this.payLineWinObject) {
				obj.SetActive(false);
			}
		}

		protected override void Awake()
		{
			base.Awake();

			lineGenerator = GameObject.FindObjectOfType<WinLineGenerator>();

			LanguageManager.Register(this);

			fiveOfKind.SetActive(false);
			ResetLineNumber();
		}

		protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
		{
			// Nothing is shown when no of-a-kind win was counted, or while a big win is on screen.
			if (this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind != 0)
			{
				if (this.currentSlotMachine.spinManager.inBigWin)
				{
					return;
				}
				List<SlotIconManager> iconList = new List<SlotIconManager>();
				Debug.Log("Total Win line count: " + winLines.Count);
				// First dim every symbol to half alpha; the loop below restores full alpha only
				// for the symbols of winning lines.
				for (int k = 0; k < this.reelsSymbols.Length; k++)
				{
					if (this.reelsSymbols.Length != 0 && this.reelsSymbols[k] != null)
					{
						Color color = this.reelsSymbols[k].GetComponent<tk2dSprite>().color;
						this.reelsSymbols[k].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
					}
				
				}
				// Ranks symbols for the sound: a symbol later in this list outranks an earlier
				// one, and an unlisted symbol gets index -1, which passes only while nothing
				// ranked has been seen. Because the test is >=, a later line of equal rank also
				// takes over. Example: symbols 104 (index 0) then 201 (index 7) leave _maxValue at
				// 201. _maxSymbolCount keeps the largest count among lines that passed the test,
				// not only the chosen symbol's.
				List<int> _order = new List<int> {104, 103, 102, 101, 204, 203, 202, 201, 1};
				int _maxOrderValue = -1;
				int _maxValue = _order[0];
				int _maxSymbolCount = 0;
				foreach (WinningLine winningLineObj in winningLineList)
				{
					iconList.Clear();
					int lineIndex = winningLineObj.Line;
					// reelsSymbols and reelsLine are indexed by line number here, so each needs
					// one entry per payline.
					if (this.UseNumberGlow && this.reelsSymbols.Length != 0 && this.reelsSymbols[lineIndex] != null)
					{
						Color symbolColor = this.reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color;
						this.reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, 1f);
						this.reelsLine[lineIndex].SetActive(true);
					}
					iconList = GetHitSymbolsToAnimate(lineIndex, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
					var _index = _order.FindIndex(x => x == winningLineObj.Symbol);
					if (_index >= _maxOrderValue)
					{
						_maxOrderValue = _index;
						_maxValue = winningLineObj.Symbol;
						var symbolCount = winningLineObj.NumberOfSymbol;
						if (symbolCount > _maxSymbolCount)
						{
							_maxSymbolCount = symbolCount;
						}
					}
					AdditionalIconAnimation(iconList, lineIndex, true);
				}

				// Stops any running line-number animation before the coroutine starts one for
				// every winning line.
				lineGenerator.StopLineNumberAnimation();
				StartCoroutine(AllWinLineAnimation(winningLineList));
				if (_maxValue != -1)
				{
					GameAudioManager.GetInstance<Room5400AudioManager>().PlaySymbolSfx(_maxValue, _maxSymbolCount);
				}
			}
			
		}

		private IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
		{
			foreach (WinningLine winningLineObj in winningLineList)
			{
				// Each wait lasts at least one frame, so the line numbers start on successive
				// frames instead of all in one frame.
				yield return new WaitForSeconds(0.001f);
				int lnNum = winningLineObj.Line;
				lineGenerator.PlayLineNumberAnimation(lnNum);
			}
		}

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{
			Debug.Log("show pay out text");
			base.AdditionalLineAnimation(lineReference, winningLine);
			payout.DisplayPayoutAt(lineReference, winningLine, null);
			
		}

		/// <summary>
		/// For each winning line in turn, clears the previous highlight, dims all icons, animates
		/// and raises the hit icons, then shows the line number, line and payout, plays the line
		/// sound and holds for WinlineShowDelay (0.3 s). The callback runs after each full pass.
		/// When playOnceOnly is false the passes repeat until the coroutine is stopped from
		/// outside. The early exit tests the winLines field, not winningLineList.
		/// </summary>
		protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
		{
			List<SlotIconManager> slotIconList = new List<SlotIconManager>();
			Debug.Log("<color=cyan>Total winlines: </color>" + winLines .Count);
			if (winLines.Count == 0)
			{
				yield break;
			}
			do
			{
				foreach (WinningLine winningLineObj in winningLineList)
				{
					int line = winningLineObj.Line;
					int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
					Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    DisableAllLines();

                    yield return new WaitForSeconds(0.01f);

                    StopAllAdditionalIconAnimation();
					// Dimming every icon before GetHitSymbolsToAnimateV2 switches the hit icons to
					// idle animation is what makes only the hit icons stand out.
					PlayDimSymbol();
					slotIconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

					lineGenerator.PlayLineNumberAnimation(line);
					
					ShowCurrentWinLine(line);
					GameAudioManager.GetInstance<Room5400AudioManager>().PlayLineWinSfx();
					AdditionalLineAnimation(lineReference, winningLineObj);
					yield return new WaitForSeconds(this.WinlineShowDelay());
					this.StopIconOnTheLine(slotIconList);
				}
				this.hasPlayFeaturedIcon = true;
				
				if (callback != null)
				{
					callback();
				}
			}while (!playOnceOnly);
		}

		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{

			// Returns how long the caller should wait: the banner time when five of a kind was hit
			// and a banner is assigned, otherwise 0.
			if (this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && this.fiveOfKind != null)
			{
				return this.FiveOfKindAnimation();
			}
			return 0f;
		}

		public override float ShowAllWinLines(List<WinningLine> winningLineList)
		{
			Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
			this.DisableAllLines();
			this.DisplayAllWinLine(winningLineList);
			return 0f;
		}

		protected override float WinlineShowDelay()
		{
			return 0.3f;
		}

		protected override float FiveOfKindAnimation()
		{
			if (this.currentSlotMachine.customOption.noFiveOfKindAnimation)
			{
				return this.currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
			}

			this.fiveOfKind.SetActive(true);
			this.fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
			StartCoroutine(StopFiveAnimation(2f));
			// The banner hides after 2 s, but 2.5 s is returned, leaving 0.5 s after it
			// disappears.
			return 2.5f;
		}

		IEnumerator StopFiveAnimation(float time)
		{
			yield return new WaitForSeconds(time);
			fiveOfKind.SetActive(false);
		}

		protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
		{
			if (direction == -1)
			{
				Debug.Log("winning direction from the right");
			}

		
			List<SlotIconManager> list = new List<SlotIconManager>();
			list.Clear();
			// Walks numberOfSymbolWon reels from the left (direction 1) or from the right
			// (direction -1). Example with 5 columns, direction -1 and 3 symbols: start 4, end 2,
			// so reels 4, 3 and 2 are visited. Expects direction 1 or -1, at least one symbol, and
			// every icon to be a Room5400SymbolManager.
			var start = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
			var end = start + ((numberOfSymbolWon - 1) * direction);
			var i = start;
			do
			{
				int row = this.GetRowFromWinningLine(line, i);
				SlotIconManager component = this.reels[i][row].GetComponent<SlotIconManager>();
				component.isWinningSymbol = true;
				((Room5400SymbolManager) component).AnimateIdleIcon ();
				list.Add(component);
				i += direction;
			}while (i != end + direction);
			return list;
		}

		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			if (currentSlotMachine.spinManager.inBigWin)
			{
				return;
			}
			
			foreach (SlotIconManager slotIconManager in iconList)
			{
				// Each call moves the icon another -0.6 on z, and the offsets add up until
				// StopAllAdditionalIconAnimation puts icons back at OriginalPosition.
				slotIconManager.transform.localPosition = slotIconManager.transform.localPosition + new Vector3(0f, 0f, -0.6f);
			}
		}

		private void PlayDimSymbol()
		{
			// Every SlotIconManager in the scene is dimmed, and each must be a
			// Room5400SymbolManager for the cast.
			foreach (SlotIconManager obj in GameObject.FindObjectsOfType<SlotIconManager>())
			{
				((Room5400SymbolManager)obj).AnimateDimIcon();
			}
			
		}

		protected override void StopAllAdditionalIconAnimation()
		{
			lineGenerator.StopLineNumberAnimation();
			// Returns every icon in the scene to OriginalPosition and hides its child named
			// WinFrame when one exists.
			foreach(SlotIconManager obj in GameObject.FindObjectsOfType<SlotIconManager>())
			{
				obj.transform.localPosition = obj.OriginalPosition;

				Transform winFrameTransform = obj.transform.Find("WinFrame");
				if (winFrameTransform != null)
				{
					winFrameTransform.gameObject.SetActive(false);	
				}
			}
		}
		
		public override void ClearLine ()
		{
			// Hides line overlays only; unlike DisableAllLines it leaves symbol alpha alone and
			// does not call OnCleanUp.
			for (int k = 0; k < this.reelsSymbols.Length; k++)
			{
				if (this.reelsLine[k] != null)
				{
					this.reelsLine[k].SetActive(false);
				}
			}
		}

		/// <summary>
		/// English objects show only for EN and Chinese objects only for CN, so any other locale
		/// hides both sets.
		/// </summary>
		public void ChangeLanguage (LanguageData data)
		{
            foreach (GameObject child in englishObject)
            {
                child.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (GameObject child in chineseObject)
            {
                child.SetActive(data.localeCode == LocaleCode.CN);
            }
		}
	}
}
