/*
 * Runs the reel-stop and result flow on top of ReelSpinManagerV2. GetSpinInfo stops any running
 * win-line and result coroutines before a new spin. PreparingReelStop disables the spin controls,
 * stops the reels and starts OnReelStopped, which waits until inSpinning is false and then starts
 * ResultPresentation. ResultPresentation takes either a jackpot path, which hands off to
 * DoJackpotTriggerEvent and a static event, or a win path that highlights symbols, animates
 * scatters and counts coins. The scatter fields are filled from the server JSON before the base
 * parsing runs, and ResetSpinStatus clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;
using ValbeTia.SlotMachine.Controller;
using System.Collections;
using ValbeTia.SlotMachine.Sound;

#region $CMP2, $CPM2
namespace ValbeTia.SlotMachine
{
    public class NamiSpinManager : ReelSpinManagerV2
	{
		/// <summary>
		/// scatterSymbol and numberOfScatterSymbolsInLine hold the values of the last
		/// WinningScatter entry parsed, and ResetWinningScatter sets them back to 0.
		/// </summary>
		protected int scatterSymbol;
		protected int numberOfScatterSymbolsInLine;
		protected int sCoinWin;
		/// <summary>
		/// BigWinRatio returns this value unchanged, and nothing in this class writes it.
		/// </summary>
		private int bigWinRatioTank = 10;
		public GameObject alertBackground;

		/// <summary>
		/// ResultPresentation takes the jackpot path only if this has a subscriber. It is raised
		/// 5.5 s into the jackpot sequence with the jackpot type, the amount and
		/// OnFinishPlayWinLineAnimation as the callback that resumes the normal flow.
		/// </summary>
		public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom1300;

		#region override public Methods

		protected override void Start()
		{
			// alertBackground must be assigned, or hiding it here throws.
			base.Start(); // !IMPORTANT : Do Not Delete ------------------------------------------------ //
			alertBackground.SetActive(false);
		}

		/// <summary>
		/// The jackpot and win branches are exclusive, but the big-win check and the spin-button
		/// and win-line handling after them run for every non-jackpot result, including no win.
		/// </summary>
		protected override IEnumerator ResultPresentation(Type spinType = Type.Spin)
		{
			SpecialEventChecking(spinType);

			// Jackpot Event
			if (OnTriggerJackpotEventRoom1300 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
			{
				// Send Message For Stopping BGM
				SlotMachineEvent.DoJackpotEvent(true);

				// yield break skips coin counting and win-line replay, so the flow continues only
				// when the jackpot event calls back OnFinishPlayWinLineAnimation.
				DoJackpotTriggerEvent();

				yield break;
			}

			// Win Event
			else if (totalCoinsWin > 0)
			{
				// Show Five Of a Kind Animation If Appearing;
				float fiveOfKindAniTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

				ShowAllWins();

				DimNotWinningIcon();

				float winLineDuration = 0;

				// Play Win Line Sound
				if (currentSlotMachine is ICustomAudio)
				{
					((ICustomAudio)currentSlotMachine).WinLineSfx(out winLineDuration);
				}

				// At least two scatter symbols are needed. The count is the last WinningScatter
				// entry's NumberOfSymbol, so with several entries only the final one decides.
				if (numberOfScatterSymbolsInLine >= 2)
				{
					DoScatterTriggerEvent();
				}
				Debug.Log("numberOfScatterSymbolsInLine : " + numberOfScatterSymbolsInLine);

				CheckWildIconAvailability();

				// The wait is 0 when no five-of-a-kind animation played, so coin counting starts
				// at once.
				yield return new WaitForSeconds(fiveOfKindAniTime);
			}

			if (IsBigWin(this.currentMode, totalCoinsWin))
			{
				Debug.Log("BIG WIN");
				inBigWin = true;

				slotdata.totalWin = totalCoinsWin;

				// Send Message For BigWin Event
				SlotMachineEvent.DoBigWinEvent();

				currentSlotMachine.ShowBigWin();
			}
			else
			{
				// A five-of-a-kind result calls UpdateCoinLoop with argument 1 instead of the
				// default.
				if (slotdata.totalWinOfAKind == 5)
					StartCoroutine(UpdateCoinLoop(1));
				else
					StartCoroutine(UpdateCoinLoop());
			}

			// Only a manual spin with no respin pending and no auto-spin replays the win lines,
			// after a 2-second pause. Every other case calls OnFinishPlayWinLineAnimation
			// directly, so the next step is not held up.
			if (spinType == Type.Spin && reSpin == 0 && !IsAutoSpinAvailable())
			{
				// The spin button comes back only in normal mode with no free spins counted.
				if (currentMode == Mode.NORMAL && slotdata.freeSpinTotalCount == 0)
				{
					SM_PlayControllerManager.ShowSpinButton(0.3f);
				}
				if (slotdata.winLineCount != 0)
				{
					yield return new WaitForSeconds(2);
					PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
				}
				else OnFinishPlayWinLineAnimation();
			}
			else
			{
				OnFinishPlayWinLineAnimation();
			}
		}

		/// <summary>
		/// Checks every reel and row. For each icon whose ID string starts with "4", it moves the
		/// icon to z -1 so it draws in front, plays its "4-Animate" clip and a sound, and sets its
		/// symbol tint to full white. The sound fires once per matching icon.
		/// </summary>
		private void DoScatterTriggerEvent()
		{
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager currentSlotIconManager =
								slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

					if (currentSlotIconManager.Icon.ToString().StartsWith("4"))
					{
						currentSlotIconManager.transform.localPosition = new Vector3(
							currentSlotIconManager.transform.localPosition.x,
							currentSlotIconManager.transform.localPosition.y,
							-1.0f
						);
						currentSlotIconManager.GetSpriteAnimator().Play("4-Animate");
						audioMixerManager.ScatterSymbolAnimationSfx(audioMixerManager.clip.freeSpinSlotSfx);
						currentSlotIconManager.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
					}
				}
			}
		}

		private void CheckWildIconAvailability()
		{
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager currentSlotIconManager =
								slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					int tempID = currentSlotIconManager.Icon;
					if (currentSlotIconManager.isWinningSymbol)
					{
						if (tempID == 1) // The current icon is a Wild
						{
							if (currentSlotIconManager != null)
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Leaves the highlight-or-dim decision to each icon's HighLightWinAndSpecialSymbol, for
		/// every reel and row.
		/// </summary>
		protected override void DimNotWinningIcon()
		{
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager currentSlotIconManager =
								slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					currentSlotIconManager.HighLightWinAndSpecialSymbol();
				}
			}
		}

		/// <summary>
		/// Puts each icon's "frame" child back at z -0.05. It assumes every icon has a child named
		/// "frame", since Transform.Find returns null otherwise and the chained access throws.
		/// </summary>
		private void ResetSymbolFramePos()
		{
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager currentSlotIconManager =
								slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

					currentSlotIconManager.transform.Find("frame")
							.transform.localPosition = new Vector3(
								currentSlotIconManager.transform.Find("frame")
								.transform.localPosition.x,
								currentSlotIconManager.transform.Find("frame")
								.transform.localPosition.y,
								-0.05f
							);
				}
			}
		}

		/// <summary>
		/// A zero delay makes an instant reel stop happen immediately.
		/// </summary>
		protected override float InstantReelStopTime()
		{
			return 0f;
		}

		/// <summary>
		/// val runs from 1 to 10 over 10 s and is folded into [0, 2), and alpha is |a − 1| × 0.5.
		/// So val 1 gives 0, val 2 gives 0.5, val 2.5 gives 0.25 and val 3 gives 0 again, making
		/// the alert pulse between 0 and 0.5 every two units.
		/// </summary>
		private void AlertColorTween()
		{
			SpriteRenderer tempRenderer = alertBackground.GetComponent<SpriteRenderer>();
			LeanTween.value(alertBackground, 1f, 10f, 10f)
						.setOnUpdate( (float val) =>
						{
							float alpha = val;
							while (alpha >= 2)
							{
								alpha -= 2;
							}
							tempRenderer.color = new Color(1f, 1f, 1f, Mathf.Abs(alpha - 1f) * 0.5f);
						});
						
		}

		/// <summary>
		/// After 1 s it shows the pulsing alert and plays a sound. Icons whose ID string starts
		/// with "5" move to z -0.6, scale to 1.2 with an elastic ease, then play "5-Animate" and
		/// shrink back 2.5 s later. Every other icon's symbol is greyed to 0.5.
		/// </summary>
		protected override void DoJackpotTriggerEvent()
		{
			LeanTween.delayedCall(1, () =>
			{
				AlertColorTween();
				alertBackground.SetActive(true);
				audioMixerManager.EnvironmentSfx(audioMixerManager.clip.enterJackpotSfx);
				for (int i = 0; i < slotReelsObject.Length; i++)
				{
					for (int j = 0; j < currentSlotMachine.Rows(); j++)
					{
						ReelManager tempReelManager = slotReelsObject[i].GetComponent<ReelManager>();
						SlotIconManager slotIcon = tempReelManager.GetSlotIconManagerOnRow(j);
				
						if (slotIcon.Icon.ToString().StartsWith("5"))
						{
							if(slotIcon != null)
							{
								slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x ,
								slotIcon.transform.localPosition.y, -0.6f);
							}
							LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).
									setOnComplete(() =>
											{
													if (slotIcon != null)
														{
															slotIcon.GetSpriteAnimator().Play("5-Animate");
															audioMixerManager.JackpotSymbolAnimationSfx(audioMixerManager.clip.jackpotIconSfx);
														}
														LeanTween.delayedCall(2.5f, () =>
														{
																if (slotIcon != null)
																{
																	LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1f), 0.5f);
																}
														});
											});	
						}
						else
						{
							slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
						}
					}
				}
			});

			// Both timers are measured from the call. Icons settle by about 1 + 0.5 + 2.5 + 0.5 =
			// 4.5 s, so the event at 5.5 s fires after the symbols are back to scale.
			LeanTween.delayedCall(5f + 0.5f, () =>
			{
				Debug.Log("in jackpot room 1300!!!!");
				// Send a message to the InGameUI Manager to activate the jackpot animation
				OnTriggerJackpotEventRoom1300(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
				alertBackground.SetActive(false);
			});
		}

		/// <summary>
		/// Waits the quick-spin delay, then disables the controls before stopping the reels, so no
		/// input lands while the reels stop.
		/// </summary>
		protected override IEnumerator PreparingReelStop(Type spinType)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

			if (spinType == Type.Spin)
				SM_PlayControllerManager.DisableSpinButton();

			// A remainingFreeSpin of 0 also disables the free-spin stop button; only negative
			// values skip it.
			if (remainingFreeSpin >= 0)
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

			yield return StartCoroutine(StopReelAnimation());

			// OnReelStopped is started but not awaited, so this coroutine ends right after the
			// reels stop.
			StartCoroutine(OnReelStopped(spinType));
		}

		// Overriden for Win Line
		protected override IEnumerator OnReelStopped(Type spinType = Type.Spin)
		{
			// Totals and free-spin coin wins are cleared before the new result is dispatched and
			// presented.
			ResetTotalWin();

			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

			// Since JackPot winning sound does not stop despite the spin already done (spammed or the game logic was too fast), wait for it to finish.
			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == Mode.NORMAL && !IsAutoSpinAvailable())
				inSpinning = false;

			// Yields one frame per pass while inSpinning is true, which holds back result
			// presentation.
			while (inSpinning)
			{
				yield return true;
			}

			// Parse result and dispatch control to update win display

			DispatchUpdateDisplayEvent();

			// The handle is kept so GetSpinInfo can stop this presentation if a new spin starts
			// first.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

		protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
		{
			// The win-line loop and any running presentation are stopped before the base fetches
			// the next spin, so the old results do not keep animating over the new ones.
			reelsLineManager.CancelWinLineCoroutine();

			if (coResultPresentation != null)
			{
				StopCoroutine(coResultPresentation);
			}

			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		public override void ResetDisplay()
		{
			// base.ResetDisplay runs 0.5 s after this call rather than at once.
			LeanTween.delayedCall(0.5f, () =>
			{
				base.ResetDisplay();
			});
		}

		public override void ResetSpinStatus()
		{
			// jackpotType is set to -1 and the frames and scatter fields are reset before the base
			// reset runs.
			jackpotType = -1;
			ResetSymbolFramePos();
			ResetWinningScatter();
			base.ResetSpinStatus();
		}

		private void ResetWinningScatter()
		{
			scatterSymbol = 0;
			sCoinWin = 0;
			numberOfScatterSymbolsInLine = 0;
		}

		public override void ProcessServerSpinData(string rawJsonData)
		{
			// Scatter parsing runs first, so its clearing of winningLineList happens before the
			// base processes the same JSON.
			ProcessWinningScatterData(rawJsonData);
			base.ProcessServerSpinData(rawJsonData);
		}

		/// <summary>
		/// Reads the "WinningScatter" array. Every entry's CoinsWin is appended to coinsWin, while
		/// the three scalar fields keep only the last entry's values.
		/// </summary>
		void ProcessWinningScatterData(string rawJsonData)
		{
			JSONArray jsonWinningScatters;
			jsonWinningScatters = JSON.Parse(rawJsonData)["WinningScatter"].AsArray;

			winningLineList.Clear();
			foreach (KeyValuePair<string, JSONNode> node in jsonWinningScatters)
			{
				JSONNode rowNode = (JSONNode)node;

				scatterSymbol = rowNode["Symbol"].AsInt;
				sCoinWin = rowNode["CoinsWin"].AsInt;
				numberOfScatterSymbolsInLine = rowNode["NumberOfSymbol"].AsInt;
				coinsWin.Add(sCoinWin);
			}
		}

		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			// The climax effect needs at least two jackpot icons at reel index 3; the bonus and
			// free-spin counts are ignored.
			if ((totalJackpotIcon >= 2) && (currentReelIndex == 3))
				return true;
			else
				return false;
		}

		public override int BigWinRatio()
		{
			return bigWinRatioTank;
		}

		#endregion
	}
}
#endregion
