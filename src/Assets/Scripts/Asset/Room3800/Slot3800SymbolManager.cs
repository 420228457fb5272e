/*
 * Drives one reel symbol for this room: it plays per-icon sprite animations, shows either a child
 * overlay named after the icon number or the shared win frame, and tints symbols white or grey for
 * highlighting. RandomizeIcon draws from a pool and, depending on the bet value, swaps some icon
 * numbers for others before playing the sprite. StopAnimateIcon hides every overlay child and the
 * frame, undoing what AnimateIcon turns on. Animation requests do nothing while the machine's spin
 * manager reports a big win.
 */
using System;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Slot3800SymbolManager : SymbolManager {

		GameObject _animateSymbol;
		/// <summary>
		/// Looks up the overlay child lazily and caches it once found; if the child is missing, it
		/// returns null and repeats the lookup on every access.
		/// </summary>
		GameObject animateSymbol {
			get {
				if (_animateSymbol == null) {
					Transform animateSymbolTrans = transform.Find("Room3800AnimationSymbolPrefab");
					if (animateSymbolTrans != null) {
						_animateSymbol = animateSymbolTrans.gameObject;
					}
				}
				return _animateSymbol;
			}
		}

		SpinManager spinManager;
		public override void Awake()
		{
			base.Awake();

			// Assigned before GetFrame is called below; the frame starts hidden and is shown only
			// by AnimateIcon.
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null) GetFrame().SetActive(false);

			// Used only by RandomizeIcon to read the bet value; the animation methods read
			// currentSlotMachine.spinManager instead.
			spinManager = FindObjectOfType<SpinManager>();
		}

		public override void AnimateIcon () {

			if (currentSlotMachine.spinManager.inBigWin) {
				return;
			}

			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}

			// The first call restarts the animator from frame zero and hands it to
			// OnFinishAnimateIcon; later calls pass null because the flag stays set until reset
			// elsewhere.
			if (!isAnimationPlayed) {
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");

				isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			}
			else {
				OnFinishAnimateIcon(null);
			}

			if (animateSymbol != null) {
				// Icons 201–204 and 211–214 activate the child named by their number, e.g. Icon
				// 212 turns on child "212"; icons 215, 21, 24 and 5 get neither overlay nor frame;
				// every other icon shows the frame.
				if (Icon == 201 || Icon == 202 || Icon == 203 || Icon == 204
				    || Icon == 211 || Icon == 212 || Icon == 213 || Icon == 214) {

					animateSymbol.transform.Find(Icon + "").gameObject.SetActive(true);
				} else if (!(Icon == 215 || Icon == 21 || Icon == 24 || Icon == 5)) {
					GetFrame().SetActive(true);
				}
			}
		}

		/// <summary>
		/// Plays the same sprite animation as AnimateIcon but never touches the overlay children or
		/// the frame.
		/// </summary>
		public void AnimateIconWithoutFrame() {
			if (currentSlotMachine.spinManager.inBigWin) {
				return;
			}

			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}

			if (!isAnimationPlayed) {
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");
				OnFinishAnimateIcon(spriteAnimator);
			}
			else {
				OnFinishAnimateIcon(null);
			}

		}

		public override void StopAnimateIcon () {

			base.StopAnimateIcon();

			if (animateSymbol != null) {
				for (int i = 0; i < animateSymbol.transform.childCount; ++i) {
					animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
				}
			}

			if (GetFrame() != null) GetFrame().SetActive(false);
		}

		public override void RandomizeIcon (int[] randomPool)
		{
			// The upper bound is exclusive, so the index stays inside the pool; an empty pool
			// makes the lookup on the next line throw.
			int index = UnityEngine.Random.Range(0, randomPool.Length);
			int En = randomPool[index];


			// Convert icon
			_selectedIcon = En;
			// Higher bet values convert more of 201–204 to their counterpart plus ten: betValue 4
			// turns 202 into 212 but leaves 201, betValue 5 converts all four, and betValue 2 or
			// any value outside 2–5 converts only 204.
			switch (spinManager.slotdata.betValue) {
				case 2:
					if (En == 204) En = 214;
					break;
				case 3:
					if (En == 204) En = 214;
					else if (En == 203) En = 213;
					break;
				case 4:
					if (En == 204) En = 214;
					else if (En == 203) En = 213;
					else if (En == 202) En = 212;
					break;
				case 5:
					if (En == 204) En = 214;
					else if (En == 203) En = 213;
					else if (En == 202) En = 212;
					else if (En == 201) En = 211;
					break;
				default:
					if (En == 204) En = 214;
					break;
			}

			spriteAnimator.Play(En.ToString());
		}

		/// <summary>
		/// Only icons 24 and 21 have a free-spin animation; any other icon is left as it is.
		/// </summary>
		public override void AnimateFreeSpinIcon() {
			if (Icon == 24) {
				spriteAnimator.Play("24-Animate");
			} else if (Icon == 21) {
				spriteAnimator.Play("21-Animate");
			}
		}

		/// <summary>
		/// White marks a winning symbol or one that is special in the current state: 24 or 21 in
		/// free mode, 3 in bonus mode, or 5 when a jackpot type is set and its amount is positive;
		/// everything else is greyed.
		/// </summary>
		public override void HighLightWinAndSpecialSymbol() {
			if ((currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 24) ||
			    (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 21) ||
			    (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == 3) ||
			    (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5) ||
			    isWinningSymbol) {
				GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
			} else {
				GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
			}
		}
	}
}
