/*
 * Runs the reel spins for a slot room that has sticky symbols, respins and a jackpot. Spin,
 * free-spin and login JSON are parsed for the jackpot type, the jackpot amount and NextRespin
 * before the base handling runs. On login, the last spin result is rebuilt into masterSymbolsList
 * and pushed to the reels. As each reel stops, icons whose id starts with "6" are locked through
 * lockedIconManager. OnReelStopped plays thunder effects when lockedIconManager reports its locked
 * state, then starts ResultPresentation, which goes to the jackpot event, to the win lines, or
 * straight to OnFinishPlayWinLineAnimation. nextRespin decides whether locks are cleared before
 * the next spin and whether CheckNextMove spins again by itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Integrate;
using Shell.Stucture;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class GodzillaReelSpinManager : ReelSpinManager
	{
		/// <summary>
		/// Takes the jackpot type, the amount won and a callback to run when the jackpot
		/// presentation ends; ResultPresentation passes OnFinishPlayWinLineAnimation as that
		/// callback.
		/// </summary>
		public delegate void JackpotAction(int _jackpotType, long jackpotWinAmount, Action onFinishedAction = null);

		/// <summary>
		/// Static, so it is shared by every instance; ResultPresentation takes the jackpot path
		/// only when something has subscribed.
		/// </summary>
		public static event JackpotAction OnJackpotEvent;

		private SpinManager spinManager;

		private long jackpotAmount;

		/// <summary>
		/// Starts at -1 and is compared with JACKPOT_TYPE.NONE before any jackpot handling.
		/// </summary>
		private int jackpotType = -1;

		/// <summary>
		/// Taken from the server's NextRespin. While it is above zero a respin is pending and
		/// UnlockedAllIconsAndReels keeps the icon locks.
		/// </summary>
		private int nextRespin;

		private int bigWinRatioForZeus = 15;

		/// <summary>
		/// Parsed with ColorUtility each time a shock animation is tinted.
		/// </summary>
		private string tintLockedIconColor = "#FFF5CCFF";

		public Room500LockedIcon lockedIconManager;

		public GameObject lockedFadeBG;

		public GameObject zeusMascott;

		protected override void Awake()
		{
			// Sets the mascot's alpha to 0 so PlayZeusAnimation can fade it in.
			zeusMascott.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			base.Awake();
		}

		protected override void ProcessServerLoginData(string rawJsonData)
		{
			base.ProcessServerLoginData(rawJsonData);
			// Runs after the base login handling and reads NextRespin and LastSpinResult from the
			// same JSON.
			ProcessLoginLastResult(rawJsonData);
		}

		public bool IsHotHotReSpin()
		{
			// True while the server reports a pending respin or lockedIconManager reports its
			// locked state.
			return nextRespin > 0 || lockedIconManager.isReelWithAllLockedSymbols();
		}

		public override void ProcessServerFreeSpinData(string rawJsonData)
		{
			JSONNode spinData = JSON.Parse(rawJsonData);
			nextRespin = spinData["NextRespin"].AsInt;
			base.ProcessServerFreeSpinData(rawJsonData);
		}

		public override void ProcessServerSpinData(string rawJsonData)
		{
			((SlotMachineGodzilla)currentSlotMachine).ClearFeaturedIconDictionary();
			JSONNode spinData = JSON.Parse(rawJsonData);
			jackpotAmount = 0L;
			// Type and amount are also copied into slotdata, because later checks read
			// slotdata.jackpotAmount. The amount is parsed as a double and truncated, so 1234.9
			// becomes 1234.
			jackpotType = spinData["Jackpot"]["Type"].AsInt;
			jackpotAmount = (long)spinData["Jackpot"]["Amount"].AsDouble;
			nextRespin = spinData["NextRespin"].AsInt;
			slotdata.jackpotType = jackpotType;
			slotdata.jackpotAmount = jackpotAmount;
			base.ProcessServerSpinData(rawJsonData);
		}

		private void ProcessLoginLastResult(string jsonData)
		{
			LogBeautifiedResultFor(jsonData, "LastSpinResult");
			JSONNode loginData = JSON.Parse(jsonData);
			// With no entries or an empty array, the method returns before it changes nextRespin
			// or the reels.
			if (loginData["LastSpinResult"] == null || loginData["LastSpinResult"].Count == 0)
			{
				Debug.Log("nothing to process for login lastSpinResult");
				return;
			}
			int reelIndex = 0;
			nextRespin = loginData["NextRespin"].AsInt;
			// Each entry names its own reel through "Reel", so masterSymbolsList is filled by that
			// index and not by position; reels missing from the data keep their old symbol lists.
			foreach (KeyValuePair<string, JSONNode> item in loginData["LastSpinResult"].AsArray)
			{
				JSONNode reelData = item.Value;
				reelIndex = reelData["Reel"].AsInt;
				JSONArray symbols = reelData["Symbols"].AsArray;
				List<SpinManager.SymbolData> symbolList = new List<SpinManager.SymbolData>();
				for (int i = 0; i < symbols.Count; i++)
				{
					SpinManager.SymbolData symbolData = new SpinManager.SymbolData();
					int symbol = symbols[i].AsInt;
					// Each symbol with id 3 adds to totalBonusCount.
					if (symbol == 3)
					{
						totalBonusCount++;
					}
					symbolData.symbol = symbol;
					symbolList.Add(symbolData);
				}
				masterSymbolsList[reelIndex] = symbolList;
			}
			Debug.Log("Setting the last spin result..");
			SetLastSpinResult();
		}

		private IEnumerator PlayZeusAnimation()
		{
			// Fades the mascot to full alpha, holds for 3 seconds from the start of the fade,
			// fades it back out, then turns the hot-hot respin event off.
			if (lockedIconManager.isReelWithAllLockedSymbols())
			{
				((SlotRoom500UltimateZeus)currentSlotMachine).PlayZeusAppearSfx();
				lockedFadeBG.SetActive(true);
				SpriteUtility su = new SpriteUtility();
				su.SetTransparency(zeusMascott.GetComponent<SpriteRenderer>(), 1f, 0.5f);
				yield return new WaitForSeconds(3f);
				lockedFadeBG.SetActive(false);
				su.SetTransparency(zeusMascott.GetComponent<SpriteRenderer>(), 0f, 0.5f);
				SlotMachineEvent.DoOnHotHotReSpinEvent(false);
			}
		}

		private void PlayScatterShockAniamtion()
		{
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				List<SlotIconManager> list = new List<SlotIconManager>();
				Vector3 lastIconPosition = Vector3.zero;
				// Collects the reel's icons with id "2". lastIconPosition staying at Vector3.zero
				// is used as the sign that the reel had none.
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIconManagerOnRow = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					if (slotIconManagerOnRow.Icon.ToString().Equals("2"))
					{
						list.Add(slotIconManagerOnRow);
						lastIconPosition = slotIconManagerOnRow.gameObject.transform.localPosition;
					}
				}
				if (!(lastIconPosition != Vector3.zero))
				{
					continue;
				}
				foreach (SlotIconManager item in list)
				{
					GameObject shockAnimation = item.gameObject.transform.Find("FreeSpinShockAnimation").gameObject;
					ColorUtility.TryParseHtmlString(tintLockedIconColor, out var color);
					shockAnimation.GetComponent<tk2dSprite>().color = color;
					shockAnimation.SetActive(value: true);
					shockAnimation.GetComponent<tk2dSpriteAnimator>().Play();
				}
			}
		}

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			currentSpinType = spinType;
			if (spinType == SpinManager.Type.FreeSpin)
			{
				SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
			}
			// Input stays disabled while free spins remain.
			if (slotdata.freeSpinTotalCount > 0)
			{
				SlotMachineEvent.DoInputDisabled(true);
			}
			if (totalFreeSpinIcon >= 3)
			{
				PlayScatterShockAniamtion();
			}
			// The jackpot path needs a subscriber, a type other than NONE and an amount above
			// zero. OnFinishPlayWinLineAnimation then runs only through the subscriber's callback.
			if (GodzillaReelSpinManager.OnJackpotEvent != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
			{
				SlotMachineEvent.DoJackpotEvent(true);
				SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[3], true);
				Handheld.Vibrate();
				GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Jackpot);
				yield return new WaitForSeconds(2.5f);
				SoundManager.StopSFX();
				SM_AudioManager.Instance.JackpotIconSfx();
				GodzillaReelSpinManager.OnJackpotEvent(jackpotType, jackpotAmount, OnFinishPlayWinLineAnimation);
			}
			else if (totalCoinsWin > 0)
			{
				// The Zeus animation finishes before the win lines are shown.
				yield return StartCoroutine(PlayZeusAnimation());
				float winLineTime = reelsLineManager.ShowAllWinLines(winningLineList);
				SM_AudioManager.Instance.WinLineSfx();
				SlotMachineEvent.DoWinning(slotdata);
				UnlockedAllIconsAndReels();
				yield return new WaitForSeconds(TotalWaitTimeForWinLine(winLineTime));
				if (IsBigWin(currentMode, totalCoinsWin))
				{
					Debug.Log("BIG WIN");
					inBigWin = true;
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}
				// The win-line animation plays only after a plain spin with no respin left and no
				// autospin; otherwise the finish step runs at once so the next move can start.
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton(0.3f);
					}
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

		protected override void StopReelSpinning(int reelIndex, bool isLast, bool playStopReelSfx)
		{
			if (lockedIconManager.isReelWithAllLockedSymbols(reelIndex))
			{
				// A reel that is fully locked stops without the stop sound.
				playStopReelSfx = false;
			}
			else
			{
				playStopReelSfx = true;
			}
			base.StopReelSpinning(reelIndex, isLast, playStopReelSfx);
		}

		protected override void CleanFreeSpinCoinWin()
		{
			// The free-spin coin win is cleared after a 0.5 second delay.
			LeanTween.delayedCall(0.5f, (Action)delegate
			{
				SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
			});
		}

		public override void ResetDisplay()
		{
			// The base reset is deferred by 0.5 seconds.
			LeanTween.delayedCall(0.5f, (Action)delegate
			{
				base.ResetDisplay();
			});
		}

		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			Debug.Log("totalJackpotIcon at virtual function: " + totalJackpotIcon + " total freespin icon: " + totalFreeSpinIcon);
			// While lockedIconManager reports its locked state, the climax effect applies exactly
			// when the next reel is not fully locked; for example, reel 2 followed by an unlocked
			// reel 3 gives true.
			if (lockedIconManager.isReelWithAllLockedSymbols())
			{
				int nextReelIndex = currentReelIndex + 1;
				return !lockedIconManager.isReelWithAllLockedSymbols(nextReelIndex);
			}
			// Otherwise two jackpot icons at reel index 3, or two free-spin icons at reel index 1,
			// trigger the effect.
			if (totalJackpotIcon >= 2 && currentReelIndex == 3)
			{
				return true;
			}
			if (totalFreeSpinIcon >= 2 && currentReelIndex == 1)
			{
				return true;
			}
			return false;
		}

		public override int BigWinRatio()
		{
			return bigWinRatioForZeus;
		}

		private void SetLastSpinResult()
		{
			List<int> list = new List<int>();
			// masterSymbolsList is indexed [column][row], and the loop flattens it row by row.
			// With 3 rows and 5 columns, entries 0 to 4 are row 0 across reels 0 to 4, then row 1
			// follows.
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				for (int j = 0; j < currentSlotMachine.Cols(); j++)
				{
					list.Add(masterSymbolsList[j][i].symbol);
				}
			}
			SetIconSymbols(list);
			for (int k = 0; k < currentSlotMachine.Cols(); k++)
			{
				// Each reel then applies the icons queued for it by SetIconSymbols.
				slotReelsObject[k].GetComponent<ReelManager>().SetAllIconsFromTheQueue();
			}
		}

		private float TotalWaitTimeForWinLine(float time)
		{
			// Outside FREE mode the wait is the machine's win-line wait plus the win-line time; in
			// FREE mode it is a flat second.
			if (currentMode != SlotMachineCore.GameMode.FREE)
			{
				return currentSlotMachine.WinlineWaitTime(currentMode, slotdata.multiplier) + time;
			}
			return 1f;
		}

		public override void DispatchUpdateDisplayEvent()
		{
			SlotData slotData = slotdata.CopyFromDataManager(AdaptiveGameManager.Instance);
			long totalWin = slotData.totalWin; // the data filled is slotdata itself: the jackpot comes out of the win shown only
			if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
			{
				// With a total of 5000 and a jackpot of 3000, the display shows 2000.
				slotData.totalWin = slotData.totalWin - jackpotAmount;
			}
			SlotMachineEvent.DoUpdateDisplay(slotData);
			// Restores the total after the event has been dispatched.
			slotData.totalWin = totalWin;
		}

		protected override void OnFinishPlayWinLineAnimation()
		{
			base.OnFinishPlayWinLineAnimation();
			if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) // after the jackpot's animation, the win shown holds it, as FrozenReelSpinManager's does
			{
				// Calls the base dispatch, which skips the subtraction done in this class's
				// override.
				base.DispatchUpdateDisplayEvent();
			}
		}

		protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
		{
			// Resets the total win, then yields every frame until inSpinning is false.
			ResetTotalWin();
			while (inSpinning)
			{
				yield return true;
			}
			DispatchUpdateDisplayEvent();
			// In the locked state, thunder plays on each reel that holds "6" icons; the music
			// stops and the method waits 3 seconds.
			if (lockedIconManager.isReelWithAllLockedSymbols())
			{
				lockedFadeBG.SetActive(true);
				SoundManager.PlaySFX(((SlotRoom500UltimateZeus)currentSlotMachine).lightningBlastSfx);
				for (int i = 0; i < slotReelsObject.Length; i++)
				{
					List<SlotIconManager> list = new List<SlotIconManager>();
					Vector3 lastIconPosition = Vector3.zero;
					for (int j = 0; j < currentSlotMachine.Rows(); j++)
					{
						SlotIconManager slotIconManagerOnRow = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
						if (slotIconManagerOnRow.Icon.ToString().StartsWith("6"))
						{
							list.Add(slotIconManagerOnRow);
							lastIconPosition = slotIconManagerOnRow.gameObject.transform.localPosition;
						}
					}
					// The thunder is placed at the last matching icon found, which is the one on
					// the highest row index.
					if (lastIconPosition != Vector3.zero)
					{
						PlayThunderAnimation(list, lastIconPosition, i);
					}
				}
				SoundManager.StopMusic();
				yield return new WaitForSeconds(3f);
			}
			// The fade background is hidden on both paths, and ResultPresentation is started
			// without being awaited.
			lockedFadeBG.SetActive(false);
			StartCoroutine(ResultPresentation(spinType));
		}

		private void PlayThunderAnimation(List<SlotIconManager> slotIconMgrList, Vector3 lastLockedIconPosition, int column)
		{
			// Uses one thunder effect per column, taken from the machine's thunderEffect array.
			GameObject thunderEffect = ((SlotRoom500UltimateZeus)currentSlotMachine).thunderEffect[column];
			thunderEffect.SetActive(value: true);
			thunderEffect.transform.localPosition = lastLockedIconPosition;
			tk2dSpriteAnimator thunderAnimator = thunderEffect.GetComponent<tk2dSpriteAnimator>();
			thunderAnimator.AnimationCompleted = null;
			// Assigning the handler replaces any from an earlier spin, so only this reel's icons
			// get the shock animation when the thunder ends.
			thunderAnimator.AnimationCompleted = delegate
			{
				foreach (SlotIconManager slotIconMgr in slotIconMgrList)
				{
					GameObject shockAnimation = slotIconMgr.gameObject.transform.Find("FreeSpinShockAnimation").gameObject;
					ColorUtility.TryParseHtmlString(tintLockedIconColor, out var color);
					shockAnimation.GetComponent<tk2dSprite>().color = color;
					shockAnimation.SetActive(value: true);
					shockAnimation.GetComponent<tk2dSpriteAnimator>().Play();
				}
			};
			thunderAnimator.Play();
		}

		protected override void OnThisReelStop(GameObject slotReelObject, int reelIndex)
		{
			// Starts at -1 and grows by one for each "6" icon, so it ends at the count minus one
			// and indexes stickyIconSfx; two sticky icons give index 1.
			int stickySfxIndex = -1;
			ReelManager reelManager = slotReelObject.GetComponent<ReelManager>();
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				int icon = reelManager.GetSlotIconManagerOnRow(i).Icon;
				if (icon.ToString().StartsWith("6"))
				{
					lockedIconManager.LockIcon(reelIndex, i, icon);
					stickySfxIndex++;
				}
			}
			if (stickySfxIndex >= 0 && !lockedIconManager.isReelWithAllLockedSymbols(reelIndex))
			{
				SoundManager.PlaySFX(((SlotRoom500UltimateZeus)currentSlotMachine).stickyIconSfx[stickySfxIndex]);
			}
			// A fully locked reel is marked isReelLocked; if the overall locked state also holds,
			// the hot-hot respin event and its music start.
			if (lockedIconManager.isReelWithAllLockedSymbols(reelIndex))
			{
				if (lockedIconManager.isReelWithAllLockedSymbols())
				{
					SlotMachineEvent.DoOnHotHotReSpinEvent(true);
					((SlotRoom500UltimateZeus)currentSlotMachine).PlayHotHotRespinBgm();
				}
				slotReelsObject[reelIndex].GetComponent<ReelManager>().isReelLocked = true;
			}
		}

		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
			SoundManager.StopSFX();
			// Before a new spin the locks are released unless a respin is pending, the win lines
			// are cancelled and any running result presentation is stopped.
			UnlockedAllIconsAndReels();
			reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null)
			{
				StopCoroutine(coResultPresentation);
			}
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			SoundManager.StopSFX();
			UnlockedAllIconsAndReels();
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		private void UnlockedAllIconsAndReels()
		{
			// Locks are kept while nextRespin is nonzero. When a full lock set is released, the
			// music returns to free spin or default by mode. The reels' isReelLocked flags are
			// always cleared.
			if (nextRespin == 0)
			{
				if (lockedIconManager.isReelWithAllLockedSymbols())
				{
					if (currentMode == SlotMachineCore.GameMode.FREE)
					{
						SM_AudioManager.Instance.EnterFreeSpin();
					}
					else
					{
						SM_AudioManager.Instance.EnterDefault();
					}
				}
				lockedIconManager.UnlockedAllIcons();
			}
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				slotReelsObject[i].GetComponent<ReelManager>().isReelLocked = false;
			}
		}

		public override void StartReelAnimation(SpinManager.Type spinType)
		{
			// The zap sound plays only in the locked state.
			if (lockedIconManager.isReelWithAllLockedSymbols())
			{
				((SlotRoom500UltimateZeus)currentSlotMachine).PlayElectricZapSfx();
			}
			base.StartReelAnimation(spinType);
		}

		public override void PreparedCheckMove(SpinManager.Type currentSpinType = SpinManager.Type.Spin)
		{
			if (!lockedIconManager.isReelWithAllLockedSymbols())
			{
				SlotMachineEvent.DoOnHotHotReSpinEvent(false);
			}
			SlotMachineEvent.DoOnHotHotReSpinEvent(false);
			base.PreparedCheckMove(currentSpinType);
		}

		public override IEnumerator CheckNextMove(bool callFromLogin = false)
		{
			yield return null;
			// For a pending respin after login, OnThisReelStop is replayed for each reel to
			// rebuild the locks from the icons shown. In NORMAL mode the spin starts at once and
			// the base CheckNextMove is skipped.
			if (nextRespin > 0)
			{
				if (callFromLogin)
				{
					for (int i = 0; i < slotReelsObject.Length; i++)
					{
						OnThisReelStop(slotReelsObject[i], i);
					}
				}
				if (currentMode == SlotMachineCore.GameMode.NORMAL)
				{
					StartSpining(AutoSpinCount);
				}
				else
				{
					yield return StartCoroutine(base.CheckNextMove());
				}
			}
			else
			{
				yield return StartCoroutine(base.CheckNextMove());
			}
		}

		public override void EnterFreeSpinMode()
		{
			((SlotRoom500UltimateZeus)currentSlotMachine).PlayFreeSpinIntroSfx(true);
			base.EnterFreeSpinMode();
		}

		public override void StartFreeSpinInfo()
		{
			((SlotRoom500UltimateZeus)currentSlotMachine).StopFreeSpinIntroSfx();
			base.StartFreeSpinInfo();
		}
	}
}
