/*
 * Drives the win-line presentation for one slot room: dimming and restoring reel symbol frames,
 * cycling through each winning line with icon, payout and sound effects, and showing a
 * five-of-a-kind banner. LineSlotAnimation is the main loop; for each line it resets the previous
 * line's state with DisableAllLines and StopAllAdditionalIconAnimation before animating the next.
 * DisplayAllWinLine is the one-shot alternative that highlights every winning line at once. Icon
 * animation here is only a z-offset, which StopAllAdditionalIconAnimation undoes by restoring each
 * icon's OriginalPosition. It also switches English and Chinese objects when the language manager
 * reports a locale change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class Room3600LineManager : LineManagerV3, ILanguageManager
	{
		[Space(10)]
		public GameObject[] englishObject;
		public GameObject[] chineseObject;

		[Space(10)]
		public GameObject[] payLineIdleObject;
		public GameObject[] payLineWinObject;
		public tk2dTextMesh[] payLineNumberText;
		public float fiveOfKindStopTime = 2.0f;

		#region ### ABSTRACT CLASSES ###

		/// <summary>
		/// Restores every symbol frame to full alpha and hides every line object after the base
		/// cleanup; reelsLine is indexed over the same range as reelsSymbols, so it must be at
		/// least as long.
		/// </summary>
		protected override void DisableAllLines()
		{
			OnCleanUp();

			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
				{
					Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
				}
				if (reelsLine[i] != null)
				{
					reelsLine[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Shows every idle pay-line marker and hides every win marker.
		/// </summary>
		private void ResetLineNumber()
		{
			foreach (GameObject item in payLineIdleObject)
				item.SetActive(true);

			foreach (GameObject item in payLineWinObject)
				item.SetActive(false);
		}

		/// <summary>
		/// The banner starts hidden at z 60; registering with LanguageManager lets ChangeLanguage
		/// be called on locale changes.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			LanguageManager.Register(this);

			fiveOfKind.SetActive(false);
			fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
			ResetLineNumber();
		}

		/// <summary>
		/// Skips everything when there is no of-a-kind win or a big win is playing. Otherwise it
		/// dims all frames to alpha 0.5, then for each winning line brings that line's frame back
		/// to alpha 1 and shows its line object (only when UseNumberGlow is set), so the winning
		/// lines stand out against the dimmed rest.
		/// </summary>
		protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
		{
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;
			List<SlotIconManager> iconList = new List<SlotIconManager>();
			Debug.Log("Total Win line count: " + winLines.Count);

			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
				{
					Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
				}
			}

			foreach (WinningLine winningLineObj in winningLineList)
			{
				iconList.Clear();

				int line = winningLineObj.Line;
				SetAllWinLineStatus(line);

				if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null) // reference line with reel symbol frame
				{
					Color color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
					reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
					reelsLine[line].SetActive(true);
				}

				iconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
				AdditionalIconAnimation(iconList, line, true);
			}
		}

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
		{
			Debug.Log("show pay out text");
			base.AdditionalLineAnimation(lineReference, winningLine);

			payout.DisplayPayoutAt(lineReference, winningLine);
		}

		/// <summary>
		/// With playOnceOnly false this loops forever, so the caller must stop the coroutine. Each
		/// line takes 0.5 s of reset plus WinlineShowDelay (2.1 s), so three lines give a 7.8 s
		/// pass. The callback runs after every full pass.
		/// </summary>
		protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = default(ReelsLineManager.CallbackFunction))
		{
			List<SlotIconManager> slotIconList = new List<SlotIconManager>();
			Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

			if (winLines.Count == 0)
			{
				yield break;
			}


			string metadata = "";
			bool isFirstIteration = true;
			while (true)
			{
				foreach (WinningLine winningLineObj in winningLineList)
				{
					int line = winningLineObj.Line;
					int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
					// A line without metadata reuses the metadata of the last line that had some.
					if (winningLineObj.Metadata != null)
					{
						metadata = winningLineObj.Metadata;
					}

					Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
					DisableAllLines();
					StopAllAdditionalIconAnimation();
					yield return new WaitForSeconds(0.5f);
					slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
					AdditionalIconAnimation(slotIconList, line, false);
					int mostFeatureIcon = DetermineWinningIcon(slotIconList);

					// A negative result from DetermineWinningIcon falls back to icon 1 for the
					// paytable event.
					if (mostFeatureIcon < 0)
					{
						mostFeatureIcon = 1;
					}

					ShowCurrentWinLine(line);
					PaytableEvent(winningLineObj, mostFeatureIcon);
					AdditionalLineAnimation(lineReference, winningLineObj);

					// Symbol sounds play only on the first pass. The first icon in the 201–299
					// range wins and stops the scan, so 203 gives sound 2. Icon 1 sets sound 4 but
					// keeps scanning, so a later 2xx icon overrides it.
					if (isFirstIteration)
					{
						int symbolNumber = -1;
						foreach (SlotIconManager slotIcon in slotIconList)
						{
							if (slotIcon.Icon > 200 && slotIcon.Icon < 300)
							{
								symbolNumber = slotIcon.Icon - 201;
								break;
							}
							if (slotIcon.Icon == 1)
							{
								symbolNumber = 4;
							}
						}
						if (symbolNumber != -1)
						{
							GameAudioManager.GetInstance<Room3600AudioManager>().PlaySymbolSfx(symbolNumber);
						}
					}

					yield return new WaitForSeconds(WinlineShowDelay());

					StopIconOnTheLine(slotIconList);
				}

				hasPlayFeaturedIcon = true;
				isFirstIteration = false;

				// invoke callback before going for another iteration
				if (callback != null)
				{
					callback();
				}

				if (!playOnceOnly)
				{
					continue;
				}
				else
				{
					break;
				}
			}
		}

		/// <summary>
		/// Returns how long the caller should wait for the banner, or 0 when the of-a-kind count is
		/// not 5.
		/// </summary>
		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
		{
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
			{
				return FiveOfKindAnimation();
			}
			return 0;
		}

		/// <summary>
		/// Returns 0, so callers do not wait after the all-lines display.
		/// </summary>
		public override float ShowAllWinLines(List<WinningLine> winningLineList)
		{
			Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
			DisplayAllWinLine(winningLineList);
			return 0;
		}

		protected override float WinlineShowDelay()
		{
			return 2.1f;
		}

		/// <summary>
		/// With the default fiveOfKindStopTime, the caller waits 2.5 s. The banner itself hides
		/// after a fixed 2 s, whatever fiveOfKindStopTime is.
		/// </summary>
		protected override float FiveOfKindAnimation()
		{
			fiveOfKind.SetActive(true);
			fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
			StartCoroutine(StopFiveAnimation(2f));
			return fiveOfKindStopTime + 0.5F;
		}

		private IEnumerator StopFiveAnimation(float time)
		{
			yield return new WaitForSeconds(time);
			fiveOfKind.SetActive(false);
		}

		/// <summary>
		/// True only for symbols 1, 2, 5 and 201–204.
		/// </summary>
		bool NoFrameSymbols(int symbol)
		{
			bool noframe = false;
			if (symbol >= 1 && symbol <= 2 || symbol == 5 || symbol >= 201 && symbol <= 204)
			{
				noframe = true;
			}
			else
			{
				noframe = false;
			}
			return noframe;
		}

		/// <summary>
		/// Each call moves the icons another 0.6 toward negative z. Offsets add up until
		/// StopAllAdditionalIconAnimation restores the original positions.
		/// </summary>
		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
		{
			if (currentSlotMachine.spinManager.inBigWin)
			{
				return;
			}
			foreach (SlotIconManager item in iconList)
			{
				item.transform.localPosition += new Vector3(0, 0, -0.6f);
			}
		}

		/// <summary>
		/// Each entry in position is a row counted from the bottom. It is flipped to a reel row
		/// index, so with 3 rows a value of 0 becomes row 2. The method returns true at the first
		/// cell whose Icon is 1.
		/// </summary>
		bool HaveWildInWinningSymbol(int[][] position)
		{
			for (int l = 0; l < position.Length; l++)
			{
				System.Text.StringBuilder strb = new System.Text.StringBuilder();

				for (int i = 0; i < Mathf.Min(position[l].Length, currentSlotMachine.Cols()); i++)
				{
					int value = position[l][i];
					strb.Append(value);

					int rowIndex = currentSlotMachine.Rows() - 1 - value;
					if (reels[i][rowIndex].GetComponent<SymbolManager>().Icon == 1)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Searches the whole scene, so it resets every SlotIconManager, not only the icons on the
		/// current line.
		/// </summary>
		protected override void StopAllAdditionalIconAnimation()
		{
			foreach (SlotIconManager iconManager in FindObjectsOfType<SlotIconManager>())
			{
				iconManager.transform.localPosition = iconManager.OriginalPosition;
				Transform winFrame = iconManager.transform.Find("WinFrame");
				if (winFrame != null) { winFrame.gameObject.SetActive(false); }
				iconManager.StopAnimateIcon();
			}
		}

		/// <summary>
		/// Hides the line objects but leaves symbol frame alpha as it is, unlike DisableAllLines.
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
		}

		/// <summary>
		/// Any locale other than EN or CN hides both sets.
		/// </summary>
		public void ChangeLanguage(LanguageData data)
		{
			foreach (GameObject g in englishObject)
			{
				g.SetActive(data.localeCode == LocaleCode.EN);
			}

			foreach (GameObject g in chineseObject)
			{
				g.SetActive(data.localeCode == LocaleCode.CN);
			}
		}

		#endregion
	}
}
