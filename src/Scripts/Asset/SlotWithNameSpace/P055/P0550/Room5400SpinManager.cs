/*
 * Drives the spin cycle of one five-reel slot room: blur overlays while reels spin, staggered reel
 * stops with climax effects, expanding wilds, full-screen same-symbol celebrations, win
 * presentation and free-spin entry and exit. A spin runs StartSpining, then PreparingReelStop,
 * which runs StopReelAnimation, optionally expands wilds, then runs IdleBlurSymbols and finally
 * OnReelStopped; PrepareInstantStop cuts into that chain by stopping the stored coroutines.
 * OnThisReelStop sorts each stopped reel's symbol objects into normalReelList or
 * expandableReelList, and the reveal coroutines read those lists. The per-spin counters and lists
 * are shared across these methods and are cleared only in ResetSpinStatus, so it must run before
 * each new spin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room5400SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Object hidden when free-spin mode is entered; it is not otherwise used here.
		/// </summary>
		public GameObject preFreeSpin;
		private Room5400AudioManager audioManager5400;
		private PlayControllerManagerV5 playControllerV5;
		private FreeSpinControllerV4 freeSpinControllerV4;

		public GameObject freeSpinMultiplierTxt;

		[SerializeField]
		private List<int> blurReelIndex;
		/// <summary>
		/// Blur overlays indexed three per reel, so overlay i belongs to reel i / 3; indexes 0 to 8
		/// line up with normalReelList and 9 onward with expandableReelList when there is no
		/// expanding wild.
		/// </summary>
		public GameObject[] blurSymbols;
		public ExpandableWild_5400 expWild;
		private bool haveExpandableWild = false;
		private bool isInstantStop = false;
		public float idleQuickSymStopTime = 0.15f;
		public float idleNormalSymStopTime = 0.3f;
		private bool isFullReelSymPlay = false;
		public GameObject fullSymbolsWordingText;
		public Sprite[] fullSymbolsWordingTextImg;
		/// <summary>
		/// Running counts of jackpot (icon 5) and free-spin (icon 25) symbols revealed this spin;
		/// each count picks the next clip, so the nth such symbol plays clip n-1.
		/// </summary>
		private int jackpotTempCount = 0;
		private int freeSpinTempCount = 0;
		/// <summary>
		/// Id of the pending LeanTween delayed call from OnFinishPlayWinLineAnimation, cancelled
		/// when the next spin is requested.
		/// </summary>
		private int ltOnFinishCall;
		private WinLineGenerator lineGenerator;

		/// <summary>
		/// Reveal coroutine created in PreparingReelStop and kept so PrepareInstantStop and
		/// ResultPresentation can stop it.
		/// </summary>
		IEnumerator idleBlurSymbol;

		[SerializeField]
		private int expandCount;
		[SerializeField]
		private List<GameObject> expandableReelList;
		[SerializeField]
		private List<GameObject> normalReelList;
		[SerializeField]
		private List<int> symbolList;

		/// <summary>
		/// Next blur index PlayBlurSymbolIdle will accept; lower indexes are skipped, so the
		/// instant-stop pass does not replay symbols already revealed.
		/// </summary>
		private int tempInd = 0;
		/// <summary>
		/// Same skip guard as tempInd, but for PlaySymbolHit.
		/// </summary>
		private int tempISymHit = 0;
		/// <summary>
		/// Latched by IsExpendable once an expanding wild is found and cleared only in
		/// ResetSpinStatus.
		/// </summary>
		private bool isExpand;
		private int tempCountChecker;

		/// <summary>
		/// Looks up the room's managers before base.Awake, then reveals every blur overlay once so
		/// the board starts idle and the full-symbols banner starts in its idle state.
		/// </summary>
		protected override void Awake()
		{
			audioManager5400 = GameObject.FindObjectOfType<Room5400AudioManager>();
			playControllerV5 = GameObject.FindObjectOfType<PlayControllerManagerV5>();
			freeSpinControllerV4 = GameObject.FindObjectOfType<FreeSpinControllerV4>();
			lineGenerator = GameObject.FindObjectOfType<WinLineGenerator>();
			base.Awake();
			expWild.Init();

			for (int i = 0; i < blurSymbols.Length; i++)
			{
				PlayBlurSymbolIdle(i);
			}
			StopFullSymbolsInAllReels();
		}

		/// <summary>
		/// Plays the hit animation and sound for a jackpot or free-spin symbol at flat position
		/// index. The reel for the audio source is index / 3 in integer division before CeilToInt,
		/// so index 7 gives reel 2. It shares the jackpot and free-spin counters with
		/// PlayBlurSymbolIdle, so the clip order runs across both.
		/// </summary>
		private void PlaySymbolHit(GameObject tempSym, int index)
		{
			if (index < tempISymHit)
				return;
			tempISymHit++;
			AudioClip clip = null;
			int indexReel = Mathf.CeilToInt(index / 3);

			if (tempSym.GetComponentInParent<Room5400SymbolManager>().Icon == 5)
			{
				jackpotTempCount++;
				tempSym.GetComponentInParent<Room5400SymbolManager>().GetSpriteAnimator().Play("5-Hit");
				clip = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
			}
			else if (tempSym.GetComponentInParent<Room5400SymbolManager>().Icon == 25)
			{
				freeSpinTempCount++;
				string symState = (enterFreeSpinMode) ? "25-FSHit" : "25-Hit";
				tempSym.GetComponentInParent<Room5400SymbolManager>().GetSpriteAnimator().Play(symState);
				clip = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
			}


			if (clip != null)
				audioMixerManager.PlaySfx(clip, audioMixerManager.asReels[indexReel], false);
		}

		/// <summary>
		/// Reveals one blur overlay. It plays the same hit animation and sound as PlaySymbolHit,
		/// returns the overlay animator to idle when the overlay is active, and clears inSpinning
		/// once the last overlay has been reached.
		/// </summary>
		private void PlayBlurSymbolIdle(int index)
		{
			if (index < tempInd)
				return;
			tempInd++;
			AudioClip clip = null;
			int indexReel = Mathf.CeilToInt(index / 3);
			if (blurSymbols[index].GetComponentInParent<Room5400SymbolManager>().Icon == 5)
			{
				jackpotTempCount++;
				blurSymbols[index].GetComponentInParent<Room5400SymbolManager>().GetSpriteAnimator().Play("5-Hit");
				clip = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
			}
			else if (blurSymbols[index].GetComponentInParent<Room5400SymbolManager>().Icon == 25)
			{
				freeSpinTempCount++;
				string symState = (enterFreeSpinMode) ? "25-FSHit" : "25-Hit";
				blurSymbols[index].GetComponentInParent<Room5400SymbolManager>().GetSpriteAnimator().Play(symState);
				clip = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
			}

			if (clip != null)
				audioMixerManager.PlaySfx(clip, audioMixerManager.asReels[indexReel], false);
			
			if (blurSymbols[index].activeInHierarchy)
				blurSymbols[index].GetComponent<Animator>().Play("idle");

			// Reaching the last overlay marks the reels as no longer spinning, even if some
			// earlier index was skipped.
			if (index == blurSymbols.Length - 1)
				inSpinning = false;
		}

		/// <summary>
		/// Reveals every overlay at once; already-revealed indexes are skipped by the tempInd guard
		/// before the end-of-reel cleanup runs.
		/// </summary>
		private void InstantStopBlurSymbol()
		{
			for (int i = 0; i < blurSymbols.Length; i++)
				PlayBlurSymbolIdle(i);
			ResetReelEnd();
		}
		/// <summary>
		/// Plays the symbol's hit feedback, then idles and hides the BlurSymbol child of the
		/// normal-reel symbol at position i.
		/// </summary>
		private void DisableNormalReelListObject(int i)
		{
			PlaySymbolHit(normalReelList[i].gameObject, i);
			normalReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("Idle");
			normalReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
		}
		private void DisableExpandableReelListObject(int i)
		{
			expandableReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("Idle");
			expandableReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
		}
		private void PlayFullSymStopSfx(int i)
		{
			Debug.Log("PlaySymStopSFX");
			audioManager5400.PlayReelStopSfx(i);
		}


		/// <summary>
		/// Reveals the normal reels one symbol at a time when an expanding wild is present,
		/// building suspense while the symbols still match. The target symbol is the first non-wild
		/// icon. expandCount picks the start index: 3 gives 0, 2 gives 3 and 1 gives 6. While no
		/// mismatch has been seen, matching symbols play the stop sound with a 0.5 s gap; the first
		/// mismatch raises countCheck and ends the special effects. expWaitTime from the caller is
		/// always overwritten inside the loop.
		/// </summary>
		private IEnumerator CheckFullReelSameSymbol(float expWaitTime)
		{
			int reelClimaxStage = 0;
			float climaxTime = 0;
			int countCheck = 0;
			bool isSameSym = false;
			List<int> symList = new List<int>();
			for (int i = 0; i < normalReelList.Count; i++)
			{
				symList.Add(normalReelList[i].GetComponent<SlotIconManager>().Icon);
			}
			int indexClimax = 0;
			if (expandCount == 3)
				indexClimax = 0;
			else if (expandCount == 2)
				indexClimax = 3;
			else if (expandCount == 1)
				indexClimax = 6;

			int fakeSym = SameSymbolInReel(symList);
			for (int i = 0; i < normalReelList.Count; i++)
			{
				// Only the symbol at indexClimax can start the climax. climaxTime is the duration
				// returned by PlayReelClimaxEffect for reel 3, and the stage index wraps around
				// the length of the climax sequence list.
				if (i == indexClimax && countCheck == 0 && normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
				{
					climaxTime += PlayReelClimaxEffect(reelClimaxStage, 3);
					reelClimaxStage++;
					reelClimaxStage %= (audioMixerManager != null) ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length;
					yield return new WaitForSeconds(climaxTime);
					PlayFullSymStopSfx(i);
					expWaitTime = 0.5f;
					isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
				}
				else if (i > indexClimax && countCheck == 0 & isSameSym && normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
				{
					PlayFullSymStopSfx(i);
					isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
					expWaitTime = 0.5f;
				}
				else
				{
					isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
					expWaitTime = REEL_WAIT_TIME;
				}

				// A mismatch here is permanent for the rest of the loop, because every later
				// branch that plays effects requires countCheck to be 0.
				if (isSameSym == false)
				{
					isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
					if (isSameSym == false)
						countCheck++;
					expWaitTime = REEL_WAIT_TIME;
				}
				DisableNormalReelListObject(i);

				yield return new WaitForSeconds(expWaitTime);
			}

			// Expanding-wild reels have their blur hidden together after the normal reels, with no
			// delay between them.
			for (int i = 0; i < expandableReelList.Count; i++)
			{
				DisableExpandableReelListObject(i);
			}
		}

		/// <summary>
		/// Reveals the stopped symbols after all reels halt, then runs ResetReelEnd. With an
		/// expanding wild it hands off to CheckFullReelSameSymbol. Otherwise it walks the blur
		/// overlays in order, playing queued reel climaxes and the same-symbol effects as it goes.
		/// </summary>
		private IEnumerator IdleBlurSymbols()
		{
			int reelClimaxStage = 0;
			// 801301 is expand symbol	
			if (IsExpendable())
			{
				float expWaitTime = REEL_WAIT_TIME;
				yield return StartCoroutine(CheckFullReelSameSymbol(expWaitTime));
			}
			else
			{
				bool isSameSym = true;
				symbolList.Clear();
				for (int i = 0; i < normalReelList.Count; i++)
				{
					symbolList.Add(normalReelList[i].GetComponent<SlotIconManager>().Icon);
				}
				for (int i = 0; i < blurSymbols.Length; i++)
				{
					float waitTime = 0;
					SlotIconManager icon = blurSymbols[i].GetComponentInParent<SlotIconManager>();
					// A queued climax reel r fires at i = r * 3 - 1, the last overlay of the reel
					// before it; for example, r = 2 fires at i = 5.
					if (blurReelIndex != null && blurReelIndex.Count > 0 && i == (blurReelIndex[0] * 3 - 1))
					{

						waitTime += PlayReelClimaxEffect(reelClimaxStage, blurReelIndex[0]);
						((Room5400ReelManager)reelManager[blurReelIndex[0]]).PlayReelStopSoundScheme(blurReelIndex[0]);
						reelClimaxStage++;
						reelClimaxStage %= (audioMixerManager != null) ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length;
						blurReelIndex.RemoveAt(0);
					}
					// Checking is Same Symbol in reel and expanable wild
					if (i == 8 && (i + 1) > 8 && IsSameSymbolInReel(symbolList))
					{
						int targetExpReelSym = expandableReelList[(i + 1) - 9].GetComponentInParent<SlotIconManager>().Icon;
						if (i == 8 && isSameSym && targetExpReelSym == SameSymbolInReel(symbolList) || targetExpReelSym == (801301) || targetExpReelSym == (1))
						{
							waitTime += PlayReelClimaxEffect(reelClimaxStage, 3);
							reelClimaxStage++;
							reelClimaxStage %= (audioMixerManager != null) ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length;
						}
					}
					else if (i > 8 && IsSameSymbolInReel(symbolList))
					{
						int targetExpReelSym = expandableReelList[i - 9].GetComponentInParent<SlotIconManager>().Icon;
						if (isSameSym && targetExpReelSym == SameSymbolInReel(symbolList) || (targetExpReelSym == (801301) || targetExpReelSym == (1)))
							isSameSym = true;
						else
							isSameSym = false;

						if (isSameSym)
						{
							PlayFullSymStopSfx(i - 9);
						}
					}
					PlayBlurSymbolIdle(i);
					// The conditional binds first, so quick spin always waits idleQuickSymStopTime
					// and ignores climax time; otherwise, for example, 0.3 + 1.2 s of climax gives
					// 1.5 s.
					yield return new WaitForSeconds((IsQuickSpin) ? idleQuickSymStopTime : idleNormalSymStopTime + waitTime);
				}
			}
			ResetReelEnd();

		}
		/// <summary>
		/// Ends the spin's reel phase. It fades the BGM, reports reel status, re-enables the
		/// settings and help buttons, resets any custom climax, and stops the climax and spinning
		/// sounds through whichever audio system is available.
		/// </summary>
		private void ResetReelEnd()
		{
			audioMixerManager.PlayBGMFadeOut();
			SlotMachineEvent.DoUpdateReelStatus(false, 4);
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

			if (currentSlotMachine is ICustomEffect)
				(currentSlotMachine as ICustomEffect).ResetCustomReelClimax();

			if (!AudioManager.IsAvailable && audioSourceClimaxSfx != null)
				SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
			else if (AudioManager.IsAvailable)
				GameObject.FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();

			if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
				SoundManager.CrossOut(IsQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * REEL_WAIT_TIME, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);

			inSpinning = false;
		}
		/// <summary>
		/// Shows every blur overlay with a random animator speed from 1000 to 1999 (the int
		/// overload excludes the maximum). It uses the pink animation during free spins with a
		/// remaining total and the yellow one otherwise.
		/// </summary>
		private void StartBlurSymbols()
		{
			if (enterFreeSpinMode && slotdata.freeSpinTotalCount > 0)
			{
				for (int i = 0; i < blurSymbols.Length; i++)
				{
					blurSymbols[i].SetActive(true);
					blurSymbols[i].GetComponent<Animator>().speed = UnityEngine.Random.Range(1000, 2000);
					blurSymbols[i].GetComponent<Animator>().Play("pink");
				}
			}
			else
			{
				for (int i = 0; i < blurSymbols.Length; i++)
				{
					blurSymbols[i].SetActive(true);
					blurSymbols[i].GetComponent<Animator>().speed = UnityEngine.Random.Range(1000, 2000);
					blurSymbols[i].GetComponent<Animator>().Play("yellow");
				}
			}
		}
		/// <summary>
		/// Ignored while a spin is still in progress; the blur overlays start only after the base
		/// spin has begun.
		/// </summary>
		public override void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true)
		{
			if (inSpinning)
				return;

			base.StartSpining(autoSpinCount, canUpdateAutoSpinCount);
			StartBlurSymbols();
		}
		/// <summary>
		/// Skips the rest of the reel stop. It stops the pending reveal and stop coroutines, stops
		/// every reel at once, sorts each reel's symbols through OnThisReelStop, starts the stop
		/// result, then reveals the remaining overlays and runs ResetReelEnd.
		/// </summary>
		public override void PrepareInstantStop(SpinManager.Type spinType)
		{
			if (idleBlurSymbol != null)
			{
				StopCoroutine(idleBlurSymbol);
			}
			if (stopReelCo != null)
			{
				StopCoroutine(stopReelCo);
			}
			if (onReelStoppedCo != null)
			{
				StopCoroutine(onReelStoppedCo);
			}
			if (coProcessSlotSelectedIcon != null)
			{
				StopCoroutine(coProcessSlotSelectedIcon);
			}

			Debug.Log("<color=orange>Trigger instant stop spinning</color>");

			if (!AudioManager.IsAvailable)
				SoundManager.StopSFX();

			SM_PlayControllerManager.DisableSpinButton();
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

			for (int i = 0; i < currentSlotMachine.Cols(); i++)
			{
				if (i == 0)
					TriggerFirstReelStopEvent();
				var isLast = i == currentSlotMachine.LastCol();
				slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLast, true);

				OnThisReelStop(slotReelsObject[i], i);
			}

			StartCoroutine(OnReelStopped(spinType));
			isInstantStop = true;
			InstantStopBlurSymbol();
		}

		/// <summary>
		/// Forces quick spin off when GameId parses to 400 or more and auto-spin is available, or
		/// in free-spin mode. The &amp;&amp; binds before ||, and int.Parse throws if GameId is not
		/// numeric.
		/// </summary>
		protected override float GetWaitTimeIfQuickSpin()
		{
			if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SlotMachineCore.GameMode.FREESPIN)
			{
				IsQuickSpin = false;
				UpdateQuickSpinState();
			}

			return getQuickSpinWaitTime;
		}
		/// <summary>
		/// The reveal coroutine is created here but started only after the reels stop and any wild
		/// expansion has finished, so the blur reveal waits for the 0.8 s and 2.5 s expansion
		/// pauses.
		/// </summary>
		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			GetWaitTimeIfQuickSpin();

			stopReelCo = StopReelAnimation();
			idleBlurSymbol = IdleBlurSymbols();
			yield return StartCoroutine(stopReelCo);

			if (IsExpendable())
			{
				expWild.PlayExpandWildSFX();
				yield return new WaitForSeconds(0.8f);

				DoExpendable();

				yield return new WaitForSeconds(2.5f);
				audioManager5400.StopExpandableWildSfx();
			}
			ResetTotalWin();


			yield return StartCoroutine(idleBlurSymbol);
			onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));

		}

		/// <summary>
		/// Scans the whole result grid for symbol 801301. The break leaves only the inner loop, and
		/// isExpand is never cleared here, so a true result sticks until ResetSpinStatus.
		/// </summary>
		private bool IsExpendable()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					if (masterSymbolsList[i][j].symbol == 801301)
					{
						isExpand = true;
						break;
					}
				}
			}
			return isExpand;
		}
		/// <summary>
		/// Asks the expanding-wild component to expand each reel that holds symbol 801301.
		/// </summary>
		private void DoExpendable()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				if (reelManager[i].IsReelContains(801301))
				{
					expWild.CheckAndExpand(reelManager[i].gameObject, i);
				}
			}
		}

		/// <summary>
		/// Adds this reel's symbol objects, from the highest row index down to row 0, to one of the
		/// two reveal lists. With an expanding wild, the component decides which reels count as
		/// expandable and counts them in expandCount. Without one, reels 0 to 2 are normal and the
		/// rest expandable. Symbol 801301 can be found here from the first reel, because
		/// IsExpendable reads the full result grid.
		/// </summary>
		protected override void OnThisReelStop(GameObject slotReelObject, int index)
		{
			if (IsExpendable())
			{
				if (expWild.IsThisExpandableWildReel(slotReelObject, index))
				{
					haveExpandableWild = true;
					expandCount++;
					for (int j = currentSlotMachine.Rows() - 1; j >= 0; j--)
					{
						GameObject symObj = reelManager[index].GetSlotIconManagerOnRow(j).gameObject;
						expandableReelList.Add(symObj);
					}
				}
				else
				{
					for (int j = currentSlotMachine.Rows() - 1; j >= 0; j--)
					{
						GameObject symObj = reelManager[index].GetSlotIconManagerOnRow(j).gameObject;
						normalReelList.Add(symObj);
					}
				}
			}
			else if (index < 3)
			{
				for (int j = currentSlotMachine.Rows() - 1; j >= 0; j--)
				{
					GameObject symObj = reelManager[index].GetSlotIconManagerOnRow(j).gameObject;
					normalReelList.Add(symObj);
				}
			}
			else
			{
				for (int j = currentSlotMachine.Rows() - 1; j >= 0; j--)
				{
					GameObject symObj = reelManager[index].GetSlotIconManagerOnRow(j).gameObject;
					expandableReelList.Add(symObj);
				}
			}
		}

		/// <summary>
		/// True when every symbol other than 1 and 801301 is the same; for example, [1, 7, 801301,
		/// 7] gives true and [7, 8] gives false. An empty or all-wild list also gives true.
		/// </summary>
		bool IsSameSymbolInReel(List<int> symbolList)
		{
			int symbolToCompare = -1;
			foreach (int symbol in symbolList)
			{
				if (symbol == 1 || symbol == 801301)
					continue;
				if (symbolToCompare == -1)
					symbolToCompare = symbol;
				if (symbolToCompare != symbol)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Returns the first symbol that is not 1 or 801301, or -1 when there is none; it does not
		/// check that the others match.
		/// </summary>
		int SameSymbolInReel(List<int> symbolList)
		{
			int symbolToCompare = -1;
			foreach (int symbol in symbolList)
			{
				if (symbol == 1 || symbol == 801301)
					continue;
				if (symbolToCompare == -1)
					symbolToCompare = symbol;
			}
			return symbolToCompare;
		}

		/// <summary>
		/// Clears the per-spin lists, counters and skip guards, and cancels the wild tween, before
		/// the base reset runs.
		/// </summary>
		public override void ResetSpinStatus()
		{
			expandableReelList.Clear();
			normalReelList.Clear();
			expandCount = 0;
			haveExpandableWild = false;
			isExpand = false;
			jackpotTempCount = 0;
			freeSpinTempCount = 0;
			tempInd = 0;
			tempISymHit = 0;
			expWild.CancelWildTween();
			isInstantStop = false;
			blurReelIndex.Clear();
			base.ResetSpinStatus();
		}

		/// <summary>
		/// Leaves every icon undimmed when the scatter count is 15; otherwise every icon on the
		/// board runs its dim animation.
		/// </summary>
		protected override void DimNotWinningIcon()
		{
			if (numberOfScatterSymbolsInLine == 15)
				return;
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					(slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j) as Room5400SymbolManager).AnimateDimIcon();
				}
			}
		}
		/// <summary>
		/// A scatter count of 15 disables input before the base checks run.
		/// </summary>
		protected override void SpecialEventChecking(SpinManager.Type spinType)
		{
			if (numberOfScatterSymbolsInLine == 15)
				SlotMachineEvent.DoInputDisabled(true);

			base.SpecialEventChecking(spinType);
		}
		/// <summary>
		/// Presents the spin result. Instant stop is disabled on both controllers, the blur is
		/// removed and the symbols are shown. A jackpot with an amount ends here. No win goes
		/// straight to OnFinishPlayWinLineAnimation. Otherwise it handles the big-win hold, the
		/// full-reel celebration, the five-of-a-kind wait, and then either the big win or the win
		/// lines.
		/// </summary>
		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			playControllerV5.disableInstantStop = true;
			freeSpinControllerV4.disableInstantStop = true;

			SpecialEventChecking(spinType);
			if (idleBlurSymbol != null)
			{
				StopCoroutine(idleBlurSymbol);
			}
			for (int i = 0; i < blurSymbols.Length; i++)
			{
				blurSymbols[i].GetComponent<Animator>().Play("idle");
				blurSymbols[i].SetActive(false);
				if (i == blurSymbols.Length - 1)
					inSpinning = false;
			}

			ShowSymbol(-0.01f);
			expWild.CancelWildTween();
			if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
				yield break;

			float bigWinWaitTime = 0;
			bool show = false;
			if (totalCoinsWin > 0)
			{
				yield return new WaitForSeconds(0.2f);
				show = IsBigWin(currentMode, totalCoinsWin);
				if (show)
				{
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}
			}
			else
			{
				OnFinishPlayWinLineAnimation();
				yield break;
			}

			// At a scatter count of 15, every icon gets its win frame and plays the animation
			// named after its symbol code, such as "7-Animate", followed by a fixed 5 s wait.
			if (numberOfScatterSymbolsInLine == 15)
			{
				int sym = -1;
				audioManager5400.PlayFullReelSymSfx();
				for (int i = 0; i < slotReelsObject.Length; i++)
				{
					for (int j = 0; j < currentSlotMachine.Rows(); j++)
					{
						SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
						sym = iconManager.Icon;
						iconManager.transform.Find("WinFrame").gameObject.SetActive(true);
						iconManager.isWinningSymbol = true;
						iconManager.GetSpriteAnimator().Play(sym + "-Animate");
					}
				}
				bigWinWaitTime += PlayFullSymbolsInAllReels(scatterSymbol);
				yield return new WaitForSeconds(5f);
			}

			// This assignment replaces the value returned by PlayFullSymbolsInAllReels, so only
			// the five-of-a-kind time (plus 0.5 s) is waited here.
			bigWinWaitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
			if (currentSlotMachine is ISupportCustomAudioV2)
				(currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();
			if (bigWinWaitTime > 0)
				yield return new WaitForSeconds(bigWinWaitTime + 0.5f);

			if (!inBigWin)
				PlayHighSymbolSfx();

			if (show)
			{
				slotdata.totalWin = totalCoinsWin;
				SlotMachineEvent.DoBigWinEvent(true);
				if (numberOfScatterSymbolsInLine == 15)
					audioManager5400.StopFullReelSymSfx();
				currentSlotMachine.ShowBigWin();
			}
			// For a manual spin with no respin and no auto-spin, the spin button returns only in
			// normal mode with no free spins pending and no full-reel win. In both branches, win
			// lines play only when there are any.
			if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
			{
				if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0 && numberOfScatterSymbolsInLine != 15)
					SM_PlayControllerManager.ShowSpinButton(0.3f);

				if (!show)
				{
					if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
					{
						if (slotdata.winLineCount == 0)
							OnFinishPlayWinLineAnimation();
						else
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
					}
					else
					{
						if (slotdata.winLineCount > 0)
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						else
							OnFinishPlayWinLineAnimation();
					}
				}
			}
			else
			{
				if (!show)
				{
					if (slotdata.winLineCount > 0)
						PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
					else
						OnFinishPlayWinLineAnimation();
				}
			}
		}
		/// <summary>
		/// Empty override, so the call in OnFinishPlayWinLineAnimation does nothing in this room.
		/// </summary>
		protected override void EnableFreeSpinButton()
		{
		}
		/// <summary>
		/// After a plain line win (no scatter, no jackpot), it shows all wins, runs the coin
		/// count-up unless the win is big, and waits 2.5 s. It then stops the animations and moves
		/// on through PreparedCheckMove. The delay's id is stored so a new spin can cancel it.
		/// </summary>
		protected override void OnFinishPlayWinLineAnimation()
		{
			EnableFreeSpinButton();
			float bigWinWaitTime = 0;

			if (totalCoinsWin > 0 && numberOfScatterSymbolsInLine == 0 && jackpotType == (int)JACKPOT_TYPE.NONE)
			{
				ShowAllWins();
				if (!IsBigWin(currentMode, totalCoinsWin))
					StartCoroutine(UpdateCoinLoop());

				bigWinWaitTime = 2.5f;

			}
			ltOnFinishCall = LeanTween.delayedCall(gameObject, bigWinWaitTime, () =>
			{
				StopIconAnimate();
				lineGenerator.StopLineNumberAnimation();
				if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
				{
					DispatchUpdateDisplayEvent();
				}
				PreparedCheckMove(currentSpinType);
			}).id;
		}
		/// <summary>
		/// A null callback skips the win lines entirely, so no completion is reported.
		/// </summary>
		protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
		{
			if (callbackFunction == null)
				return;

			reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
		}

		/// <summary>
		/// Starts the full-reel celebration: sound, banner image, all line-number animations and
		/// the banner animation. It always returns 2 s.
		/// </summary>
		private float PlayFullSymbolsInAllReels(int symbol)
		{
			float waitTime = 2;
			audioManager5400.PlayFullReelSymSfx();
			SetFullSymbolTextImage(symbol);
			lineGenerator.PlayAllLineNumberAnimation();
			fullSymbolsWordingText.GetComponent<Animator>().Play("Animate");
			return waitTime;
		}
		private void StopFullSymbolsInAllReels()
		{
			fullSymbolsWordingText.GetComponent<Animator>().Play("Idle");
		}
		/// <summary>
		/// Codes 101 to 104 map to sprites 1 to 4 and 201 to 204 to sprites 5 to 8; any other code
		/// uses sprite 0, so the array needs at least nine entries.
		/// </summary>
		private void SetFullSymbolTextImage(int symbolCode)
		{
			switch (symbolCode)
			{
				case 101:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[1];
					break;
				case 102:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[2];
					break;
				case 103:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[3];
					break;
				case 104:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[4];
					break;
				case 201:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[5];
					break;
				case 202:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[6];
					break;
				case 203:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[7];
					break;
				case 204:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[8];
					break;
				default:
					fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[0];
					break;
			}
		}

		/// <summary>
		/// Runs the free-spin entry sequence: it disables input, clears the total win, highlights
		/// and animates the free-spin symbols, hides the play controls, stops auto-spin and shows
		/// the entry popup. Bonus mode instead opens the free-spin selection and switches back to
		/// normal mode, and the multiplier label is refreshed at the end.
		/// </summary>
		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
		{
			isFreeSpinFromLogin = callFromLogin;

			StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
			SlotMachineEvent.DoInputDisabled(true);
			slotdata.totalWin = 0;
			yield return new WaitForSeconds(REEL_WAIT_TIME);
			PlayFreeSpinWinSFX();
			StopIconAnimate();

			HighLightFreeSpinSymbol();
			GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
			yield return new WaitForSeconds(FreeSpinTimeDelay());

			SM_PlayControllerManager.Show(false);
			AutoSpinStopFunction();
			audioMixerManager.StopAudioSourceSFX();
			SlotMachineEvent.DoShowEnterFeaturePopUp(SlotMachineCore.GameMode.FREESPIN);
			ShowSymbol();
			if (currentMode == SlotMachineCore.GameMode.BONUS)
			{
				PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
				(audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
				SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
			}
			else
			{
				PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
			}
			SetFreeSpinMultiplier();
			Debug.Log("freespin is active!");
		}

		/// <summary>
		/// Hides the toast object by scaling it to zero; ExitFreeSpinMode restores the scale to
		/// one.
		/// </summary>
		public override void EnterFreeSpinMode()
		{
			enterFreeSpinMode = true;
			(currentSlotMachine as SlotMachineP055).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
			if (preFreeSpin != null)
			{
				preFreeSpin.SetActive(false);
			}
			base.EnterFreeSpinMode();
		}

		/// <summary>
		/// Switches the background only when the free-spin background differs from the normal one,
		/// then stops every icon's animation.
		/// </summary>
		public override void ChangeIntoFreeSpin()
		{
			if (NormalBackground() != FreeSpinBackground())
			{
				Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
				EnableFreeSpinBG(true);
			}
			if (SM_FreeSpinControllerManager.Instance != null)
			{
				SM_FreeSpinControllerManager.Instance.ShowPanel(true);
			}
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					(slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j) as Room5400SymbolManager).StopAnimateIcon();
				}
			}
		}

		/// <summary>
		/// Clears the win and free type, restores the toast scale, coin text and normal win BGM,
		/// then after the base exit resets each icon to opaque white.
		/// </summary>
		public override void ExitFreeSpinMode()
		{
			totalCoinsWin = 0;
			freeType = 0;
			(currentSlotMachine as SlotMachineP055).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			(audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
			StopIconAnimate();

			base.ExitFreeSpinMode();
			// Reset icon layer here
			for (int i = 0; i < currentSlotMachine.Cols(); i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					var iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					iconManager.Icon = iconManager.Icon;
					// Resolve symbol animation freespin not return back normal spin
					(iconManager as Room5400SymbolManager).GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
			}
		}

		/// <summary>
		/// Reads the free-spin counts and type from the server response and shows the free-spin
		/// popup.
		/// </summary>
		protected override void ProcessPreFreeSpinData(string response)
		{
			var json = SimpleJSON.JSON.Parse(response);

			slotdata.freeSpinTotalCount = json["TotalFreeSpins"].AsInt;
			slotdata.freeSpinCurrentCount = json["CurrentFreeSpins"].AsInt;
			freeType = json["FreeType"].AsInt;

			PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
		}
		/// <summary>
		/// Rebuilds winningLineList from the server's WinningLines array when there is a win. Any
		/// direction other than -1 is stored as 1, and totalWinOfAKind keeps the largest symbol
		/// count. The coinsWin, line and numberOfSymbol lists are added to but not cleared in this
		/// method.
		/// </summary>
		protected override void ProcessWinLines(string jsonData)
		{
			SimpleJSON.JSONArray winningLinesJSON = SimpleJSON.JSON.Parse(jsonData)["WinningLines"].AsArray;
			if (totalCoinsWin <= 0)
				return;

			winningLineList.Clear();
			totalWinOfAKind = 0;
			foreach (KeyValuePair<string, SimpleJSON.JSONNode> lineEntry in winningLinesJSON)
			{
				SimpleJSON.JSONNode tempJsonNode = lineEntry.Value;

				int winCoinFromServer = tempJsonNode["CoinsWin"].AsInt;
				int lineFromServer = tempJsonNode["Line"].AsInt;
				int symbolFromServer = tempJsonNode["Symbol"].AsInt;
				int numberOfSymbolFromServer = tempJsonNode["NumberOfSymbol"].AsInt;
				int directionFromServer = tempJsonNode["Direction"].AsInt;

				if (directionFromServer != -1)
					directionFromServer = 1;

				coinsWin.Add(winCoinFromServer);
				line.Add(lineFromServer);
				numberOfSymbol.Add(numberOfSymbolFromServer);

				totalWinOfAKind = (numberOfSymbolFromServer > totalWinOfAKind) ? numberOfSymbolFromServer : totalWinOfAKind;
				winningLineList.Add(new WinningLine(lineFromServer, numberOfSymbolFromServer, winCoinFromServer, symbolFromServer, directionFromServer));
			}

		}

		/// <summary>
		/// Counts only jackpot (5) and free-spin (25) symbols in the reel's queued result;
		/// bonusIconCount is left unchanged.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int j = 0; j < currentSlotMachine.Rows(); j++)
			{
				int symbol = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
				switch (symbol)
				{
					case 5:
						{
							jackpotIcon++;
							break;
						}
					case 25:
						{
							freespinIconCount++;
							break;
						}
				}
			}
		}
		/// <summary>
		/// Counts earlier reels that contain each symbol, counting reels rather than symbols. It
		/// then zooms the current reel's jackpot or free-spin symbol when the shared sound-scheme
		/// check allows it; jackpot uses the 1-3-5 pattern and free spin uses all five reels. For
		/// example, with jackpots on reels 0 and 2, index 2 gives a count of 2.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
			int freeSpinIcon = 0;
			int jackpotIcon = 0;
			int scatterIcon = 0;
			for (int i = 0; i < index; i++)
			{
				if (reelManager[i].IsReelContains(5))
				{
					jackpotIcon++;
				}
				if (reelManager[i].IsReelContains(25))
				{
					freeSpinIcon++;
				}
				if (reelManager[i].IsReelContains(3))
				{
					scatterIcon++;
				}
			}

			if (reelManager[index].IsReelContains(5))
			{
				jackpotIcon++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotIcon, 3, ReelPattern.R5_135))
					reelManager[index].ZoomSymbolOfType(5);
			}
			else if (reelManager[index].IsReelContains(25))
			{
				freeSpinIcon++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinIcon, 3, ReelPattern.R5_12345))
					reelManager[index].ZoomSymbolOfType(25);
			}
		}
		/// <summary>
		/// Stops the reels left to right. When the previous reel triggered a climax, it waits frame
		/// by frame until that reel stops spinning and subtracts that time from the next reel's
		/// wait. The climax check runs after each reel except the last, so reel i - 1 is read only
		/// when i is at least 1.
		/// </summary>
		protected override IEnumerator StopReelAnimation()
		{
			bool isQuickSpin = false;
			if (IsQuickSpin)
			{
				isQuickSpin = true;
			}

			bool isSentData = false;

			totalBonusIcon = 0;
			totalJackpotIcon = 0;
			totalFreeSpinIcon = 0;

			var currentTimer = 0.0f;

			for (int i = 0; i < currentSlotMachine.Cols(); i++)
			{
				var waitTime = ReelWaitTime() - ((isQuickSpin) ? DeductQuickSpinReelWaitTime() : 0);
				SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
				currentTimer = 0.0f;

				while ((isSentData && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning))
				{
					currentTimer += Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}

				// AudioManager v2 will handle by itself, no need to do this
				if (!AudioManager.IsAvailable)
				{
					if (isSentData && audioSourceClimaxSfx != null)
						SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
				}
				else
				{
					if (isSentData)
						GameObject.FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
				}

				if (currentSlotMachine is ICustomEffect)
				{
					if (isSentData && !AudioManager.IsAvailable)
					{
						if (audioSourceClimaxSfx != null)
							SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
					}
				}

				yield return new WaitForSeconds(waitTime - currentTimer);
				var isLast = false;

				if (i == currentSlotMachine.LastCol())
					isLast = true;

				StopReelSpinning(i, isLast, true);
				OnThisReelStop(slotReelsObject[i], i);
				FireFirstReelStopEvent(i);

				if (i != currentSlotMachine.LastCol())
					isSentData = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
			}

			yield return new WaitForSeconds(currentTimer);
		}
		/// <summary>
		/// When the jackpot or free-spin count so far can still complete a climax, it queues the
		/// next reel in blurReelIndex for IdleBlurSymbols and returns true.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135))
			{
				blurReelIndex.Add(currentReelIndex + 1);
				return true;
			}
			else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
			{
				blurReelIndex.Add(currentReelIndex + 1);
				return true;
			}
			return false;
		}

		/// <summary>
		/// When no big win was shown but coins were won, it waits 0.1 s and then the symbol
		/// animation time before playing the win lines. It falls back to the finish step when there
		/// are no lines or auto-spin is running.
		/// </summary>
		protected override void OnBigWinFinish(bool isShow)
		{
			if (!isShow)
			{
				if (totalCoinsWin > 0)
				{
					StartCoroutine(OnCompleteAction(0.1f, new System.Action(() =>
					{
						completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, new System.Action(() =>
						{
							if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
							{
								PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
							}
							else
							{
								OnFinishPlayWinLineAnimation();
							}
						})));

					})));
				}

			}
		}


		/// <summary>
		/// Re-enables instant stop, stops symbol sounds and cancels the pending finish call before
		/// the base request, so the previous result's delayed PreparedCheckMove cannot fire during
		/// the new spin.
		/// </summary>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			audioManager5400.StopSymbolSfx();
			LeanTween.cancel(ltOnFinishCall);
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		/// <summary>
		/// Free spins do not pass through StartSpining, so the blur overlays are started here
		/// before the base request.
		/// </summary>
		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			StartBlurSymbols();
			LeanTween.cancel(ltOnFinishCall);
			audioManager5400.StopSymbolSfx();
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			ShowSymbol();
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));

		}
		public override void ProcessLoginLastResult(string jsonData)
		{
			base.ProcessLoginLastResult(jsonData);
			SetFreeSpinMultiplier();

		}
		/// <summary>
		/// Processes the scatter data before the base free-spin data.
		/// </summary>
		public override void ProcessServerFreeSpinData(string jsonData)
		{
			ProcessWinningScatterData(jsonData);
			base.ProcessServerFreeSpinData(jsonData);
		}

		/// <summary>
		/// Applies posZ to every symbol; ResultPresentation passes -0.01 and the other callers use
		/// 0.
		/// </summary>
		private void ShowSymbol(float posZ = 0)
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					(reelManager[i].GetSlotIconManagerOnRow(j) as Room5400SymbolManager).SetLayerAndPosition(posZ);
				}
			}
		}

		/// <summary>
		/// Shows x2 to x5 for the matching free-spin type and x-1 for any other type.
		/// </summary>
		private void SetFreeSpinMultiplier()
		{
			int value = 0;
			switch (GetFreeSpinType())
			{
				case (int)FreeSpinTypeP0550.MULTIPLIER_2X:
					value = 2;
					break;
				case (int)FreeSpinTypeP0550.MULTIPLIER_3X:
					value = 3;
					break;
				case (int)FreeSpinTypeP0550.MULTIPLIER_4X:
					value = 4;
					break;
				case (int)FreeSpinTypeP0550.MULTIPLIER_5X:
					value = 5;
					break;
				default:
					value = -1;
					break;
			}
			freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + value.ToString();
		}
	}
}
