/*
 * Gives the reel symbols of one slot machine a highlight frame whose sprite color is picked by a
 * line index, and drives each symbol's win and free-spin animations. Awake names the frame
 * "WinFrame", hides it and turns it white. AnimateIcon plays the symbol's "-Animate" clip once and
 * shows the frame on winning symbols. StopAnimateIcon undoes this: it clears the played flag,
 * hides the frame and resets it to white. A color set by SetFrameColor therefore lasts only until
 * the next StopAnimateIcon.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
	public class Room6000SymbolManager : SymbolManager
	{
		public override void Awake()
		{
			base.Awake();
			// Set after base.Awake has run and before the frame checks below.
			SYMBOL_FRAME = "WinFrame";
			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
				ResetFrameColor();
			}
		}
		/// <summary>
		/// Unlike the other frame methods, this one has no null check before using the frame.
		/// </summary>
		public void SetAllFrameColor()
		{
			Color colorX;
			ColorUtility.TryParseHtmlString("#f4c100", out colorX);
			GetFrame().GetComponent<SpriteRenderer>().color = colorX;
		}
		public void SetFrameColor(int line)
		{
			if (GetFrame() != null)
			{
				// Whitening first means an index outside 0 to 24 matches no case and leaves the
				// frame white instead of keeping an older line's color.
				ResetFrameColor();
				Color color;
				switch (line)
				{
					case 0:
					ColorUtility.TryParseHtmlString("#EDE30BFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 1:
					ColorUtility.TryParseHtmlString("#703DA5FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 2:
					ColorUtility.TryParseHtmlString("#F58AD2FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 3:
					ColorUtility.TryParseHtmlString("#BD5EFEFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 4:
					ColorUtility.TryParseHtmlString("#C927CEFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 5:
					ColorUtility.TryParseHtmlString("#68FA69FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 6:
					ColorUtility.TryParseHtmlString("#89CD40FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 7:
					ColorUtility.TryParseHtmlString("#CDC061FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 8:
					ColorUtility.TryParseHtmlString("#7CCDD8FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 9:
					ColorUtility.TryParseHtmlString("#92A340FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 10:
					ColorUtility.TryParseHtmlString("#FCAF1CFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 11:
					ColorUtility.TryParseHtmlString("#7377C8FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 12:
					ColorUtility.TryParseHtmlString("#C23A3BFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 13:
					ColorUtility.TryParseHtmlString("#9B0050FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 14:
					ColorUtility.TryParseHtmlString("#711E0DFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 15:
					ColorUtility.TryParseHtmlString("#5AAE5BFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 16:
					ColorUtility.TryParseHtmlString("#FB7A48FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 17:
					ColorUtility.TryParseHtmlString("#834AB6FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 18:
					ColorUtility.TryParseHtmlString("#D2BA7AFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 19:
					ColorUtility.TryParseHtmlString("#2B69A5FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 20:
					ColorUtility.TryParseHtmlString("#F16F8DFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 21:
					ColorUtility.TryParseHtmlString("#6CE9C1FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 22:
					ColorUtility.TryParseHtmlString("#808D3BFF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 23:
					ColorUtility.TryParseHtmlString("#3831B7FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
					case 24:
					ColorUtility.TryParseHtmlString("#673F01FF", out color);
					GetFrame().GetComponent<SpriteRenderer>().color = color;
					break;
				}
			}
		}
		/// <summary>
		/// Unlike StopAnimateIcon, this only changes the color and leaves the frame's active state
		/// alone.
		/// </summary>
		private void ResetFrameColor()
		{
			if (GetFrame() != null)
			{
				Color color;
				ColorUtility.TryParseHtmlString("#FFFFFFFF", out color);
				GetFrame().GetComponent<SpriteRenderer>().color = color;
			}
		}
		public override void AnimateIcon()
		{
			// With animation turned off, the symbol is stopped and the finish still goes out, with
			// no animator passed, so the frame is never shown on this path.
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}
			// isAnimationPlayed stops the clip from restarting on repeated calls until
			// StopAnimateIcon clears it; a repeat call only reports the finish again.
			if (!isAnimationPlayed)
			{
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(Icon + "-Animate");
				GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
				isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			}
			else
			{
				OnFinishAnimateIcon(null);
			}
			// This runs on both the first call and repeat calls, so a winning symbol's frame is
			// shown even when the clip is not restarted.
			if(isWinningSymbol)GetFrame().SetActive(true);
		}
		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;
			// Machines with their own icon animation restore the symbol themselves; the other
			// branch is not used for them.
			if (currentSlotMachine is ICustomIconAnimation)
			{
				(currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
			}
			else
			{
				// Switches back to the clip named by the bare icon number and then stops it; icon
				// 1 skips the switch, and only the stop runs.
				if (Icon != 1) spriteAnimator.Play(Icon.ToString());
				if (spriteAnimator != null) spriteAnimator.Stop();
				LeanTween.cancel(gameObject);
			}
			// Hiding and whitening here drop any line color, so SetFrameColor has to be called
			// again for the next win.
			if(GetFrame() != null)
			{
				GetFrame().SetActive(false);
				ResetFrameColor();
			}
		}
		/// <summary>
		/// Only depth changes: x and y stay as they are, and z becomes posZ, which is 0 when no
		/// value is given.
		/// </summary>
		public void SetLayerAndPosition(float posZ = 0f)
		{
			GetSymbolObject().transform.localPosition = new Vector3(
				GetSymbolObject().transform.localPosition.x, 
				GetSymbolObject().transform.localPosition.y, 
				posZ);
		}
		public void SetIconColorToWhite()
		{
			if(GetSymbolObject() != null)GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
		}
		/// <summary>
		/// Icon 25 stays at full brightness, and every other icon is dimmed to half on red, green
		/// and blue with alpha kept at 1.
		/// </summary>
		public override void HighLightFreeSpin()
		{
			Color color = new Color(1f, 1f, 1f, 1f);
			if (Icon == 25)
			{
				color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			GetSymbolObject().GetComponent<tk2dSprite>().color = color;
		}
		/// <summary>
		/// Only icon 25 animates here. When animation is off the symbol is stopped, but unlike
		/// AnimateIcon no finish is reported.
		/// </summary>
		public override void AnimateFreeSpinIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}
			if (Icon == 25)
			{
				spriteAnimator.Play("25-Animate");
			}
		}
	}
}
