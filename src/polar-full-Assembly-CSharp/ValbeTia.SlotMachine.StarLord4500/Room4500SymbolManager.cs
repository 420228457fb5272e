/*
 * Drives one cell's symbol display for this room: its tk2d sprite animator, its "WinFrame" child
 * and its tint for winning or relevant symbols. Clip names are built from the icon id, so icon 105
 * plays "105-Animate" and returns to "105" when stopped.
 */
using UnityEngine;
using SimpleJSON;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room4500SymbolManager : SymbolManager
	{
		private int colorTween = 0;
		private const int SYMBOL_FREESPIN = GameConstants.Symbol.FREESPIN, SYMBOL_BONUS = GameConstants.Symbol.BONUS, SYMBOL_JACKPOT = GameConstants.Symbol.JACKPOT;

		public override void Awake()
		{
			base.Awake();

			// The frame child name is set after base Awake, and the frame starts hidden.
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		/// <summary>
		/// With icon animation off in the options, the icon is stopped and reported finished at
		/// once. isAnimationPlayed stays set until StopAnimateIcon clears it, so repeat calls only
		/// report completion. Ids 101 to 199 also show the win frame: 150 does, 200 does not.
		/// </summary>
		public override void AnimateIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon();
				return;
			}

			if (!isAnimationPlayed)
			{
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");
				isAnimationPlayed = true;	
				OnFinishAnimateIcon(spriteAnimator);
			}
			else
			{
				OnFinishAnimateIcon();
			}

			if (Icon > 100 && Icon < 200)
			{
				GetFrame().SetActive(true);
			}
			
		}

		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;
			if (currentSlotMachine is ICustomIconAnimation)
			{
				spriteAnimator.Stop();
				((ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);
			}
			else
			{
				spriteAnimator.Play("" + Icon);
				if (spriteAnimator != null)
				{
					spriteAnimator.Stop();
				}
				LeanTween.cancel(gameObject);
			}
			
			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		/// <summary>
		/// Turning the frame off and on again gives its components a fresh enable.
		/// </summary>
		public void PlayFrameAnimation()
		{
			GetFrame().SetActive(false);
			GetFrame().SetActive(true);
		}
	
		/// <summary>
		/// Keeps full colour for winning symbols and for special symbols that matter now: free spin
		/// in bonus mode, bonus in free-spin mode, and jackpot while a jackpot is active. Every
		/// other symbol is greyed.
		/// </summary>
		public override void HighLightWinAndSpecialSymbol()
		{
			if ((currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == SYMBOL_FREESPIN)
				|| (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREESPIN && Icon == SYMBOL_BONUS)
				|| (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && Icon == SYMBOL_JACKPOT)
				|| isWinningSymbol)
			{
				GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
				return;
			}
			GetSymbolObject().GetComponent<tk2dSprite>().color = Color.gray;
		}

		public override void AnimateFreeSpinIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}
			if (Icon == SYMBOL_FREESPIN)
			{
				spriteAnimator.Play(Icon + "-Animate");
			}
		}

		/// <summary>
		/// Free-spin symbols stay white; all others drop to half brightness.
		/// </summary>
		public override void HighLightFreeSpin()
		{
			Color color = new Color(1, 1, 1, 1f);
			if (Icon == SYMBOL_FREESPIN)
			{
				color = new Color(1, 1, 1, 1f);
			}
			else
			{
				color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			GetSymbolObject().GetComponent<tk2dSprite>().color = color;
		}
	}
}
