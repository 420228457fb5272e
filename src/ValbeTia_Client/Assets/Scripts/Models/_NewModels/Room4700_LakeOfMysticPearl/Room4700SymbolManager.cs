/*
 * Drives one symbol cell's sprite animation and a child "WinFrame" object for this room.
 * AnimateIcon plays the "<icon>-Animate" clip once. Repeat calls do nothing until StopAnimateIcon
 * clears the played flag and hides the frame.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Room4700SymbolManager : SymbolManager
	{
		private int colorTween;

		public override void Awake ()
		{
			base.Awake ();
			SYMBOL_FRAME = "WinFrame";
			// The frame starts hidden and is shown only by AnimateIcon or PlayFrameAnimation.
			if (GetFrame () != null)
				GetFrame ().SetActive (false);
		}
		
		public override void AnimateIcon()
		{
			if(!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null); return;
			}
						
			// Repeat calls skip the replay and report finish with a null animator.
			if(!isAnimationPlayed) 
			{
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play (Icon+"-Animate");
				isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			}
			else OnFinishAnimateIcon(null);

			// The bounds are exclusive, so only icons 101–199 show the frame.
			if(Icon > 100 && Icon < 200) GetFrame ().SetActive (true);
		}
		
		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;
			
			if(currentSlotMachine is ICustomIconAnimation) 
			{
				spriteAnimator.Stop(); 
				((ICustomIconAnimation) currentSlotMachine).HandleIconCustomAnimation(gameObject,defaultPosition, false);
			}
			else 
			{
				spriteAnimator.Play(Icon.ToString());
				if(spriteAnimator != null) spriteAnimator.Stop();
				LeanTween.cancel(gameObject);
			}

			if(GetFrame () != null)
				GetFrame().SetActive (false);
		}
		
		public override void AnimateFreeSpinIcon()
		{
			if(!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}
			
			if(Icon == 2) spriteAnimator.Play ("2-Animate");
		}

		public void PlayFrameAnimation()
		{
			// Turning it off and then on triggers the frame's disable and enable handling, even if
			// it was already active.
			GetFrame().SetActive(false);
			GetFrame().SetActive(true);
		}
	}
}
