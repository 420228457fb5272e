/*
 * Drives one slot-reel symbol's sprite animations, choosing each clip from the icon number and,
 * for some icons, from the object's own name. Setting Icon clears isAnimationPlayed, so the next
 * AnimateIcon plays the win clip once. StopAnimateIcon clears the flag again and hides the win
 * frame. RandomizeIcon fills a spinning reel with random pictures, and for certain picks or object
 * names it shows a value from 101–103 instead.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class Room5300SymbolManager : SymbolManager {		
		public override void Awake ()
		{
			base.Awake ();
			// The win frame starts hidden; AnimateIcon shows it for winning symbols and
			// StopAnimateIcon hides it again.
			this.SYMBOL_FRAME = "WinFrame";

			if (this.GetFrame() != null)
			{
				this.GetFrame().SetActive(false);
			}
		}

		public override int Icon {
			get {
				return base.Icon;
			}
			set {
				isAnimationPlayed = false;
				_selectedIcon = value;
				// The default playback below runs only when DoOnSetIcon returns false.
				if (!DoOnSetIcon ()) {
					spriteAnimator.StopAndResetFrame ();

					if (_selectedIcon == 403 || _selectedIcon == 404 || _selectedIcon == 405 || _selectedIcon == 2)
            		{
						// Every index from 0 to 3 is paired with names 16–20, so each object named
						// Slot01-win through Slot20-win matches exactly one pair and plays one
						// piece of the icon.
						for(int i = 0; i < 4; i++)
						{
							SetSymIcon(i, 16, _selectedIcon);
							SetSymIcon(i, 17, _selectedIcon);
							SetSymIcon(i, 18, _selectedIcon);
							SetSymIcon(i, 19, _selectedIcon);
							SetSymIcon(i, 20, _selectedIcon);
						}
            		}
            		else
            		{
						spriteAnimator.Play(string.Format("{0}{1}", _selectedIcon.ToString(),(_isBlur)?"-Blur":""));
					}
				}
			}
		}

		private void SetSymIcon(int index, int iconName, int iconAnimation)
		{
			// For example, index 1 with iconName 17 gives i = 12, which matches "Slot12-win" and
			// plays "404_2" for icon 404; i = 6 would need the zero-padded name "Slot06-win".
			string s = "Slot"; int i= iconName - (index*5); string j = "-win";
				if(i < 10)
				{
					s = "Slot0";
				}

				if (this.name == string.Format("{0}{1}{2}", s, i, j))
				{
					spriteAnimator.Play(string.Format("{0}_{1}{2}", iconAnimation.ToString(), (index + 1).ToString(),(_isBlur)?"-Blur":""));
				}
		}

		public override void AnimateIcon ()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}

            // Once played, later calls pass null to OnFinishAnimateIcon instead of restarting the
            // clip.
            if (!isAnimationPlayed)
            {
				spriteAnimator.StopAndResetFrame();
				spriteAnimator.Play(string.Format("{0}-Animate",Icon));
                isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			}
			else
			{
				OnFinishAnimateIcon(null);
			}

			if (isWinningSymbol && this.GetFrame() != null)
			{
				// Icons 403–405 never show the frame, even when they are winning.
				if(!(Icon == 403 || Icon == 404 || Icon == 405))
				{
					this.GetFrame().SetActive(true);
				}
			}
			if(isWinningSymbol)
			{
				this.GetSymbolObject().GetComponent<tk2dSprite>().color= new UnityEngine.Color (1f, 1f, 1f, 1f);
			}
		}

		public override void StopAnimateIcon ()
		{
			isAnimationPlayed = false;

			// A slot machine with a custom handler takes over the reset, so the animator stop and
			// the tween cancel are skipped.
			if (this.currentSlotMachine is SlotIconManager.ICustomIconAnimation)
			{
				((SlotIconManager.ICustomIconAnimation)this.currentSlotMachine).HandleIconCustomAnimation(this.gameObject, this.defaultPosition, false);
			}
			else
			{
				if(spriteAnimator!=null)
				{
					spriteAnimator.Stop ();
				}
				LeanTween.cancel(this.gameObject);
			}

			if (this.GetFrame() != null)
			{
				this.GetFrame().SetActive(false);
			}
		}

		public void SetLayerAndPosition(float posZ = 0f)
		{
			// Only the z value changes; x and y are kept.
			GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
		}

		public override void RandomizeIcon(int[] randomPool)
		{			
			StopAnimateIcon();
			int randomIndex = 0;
			randomIndex = UnityEngine.Random.Range (0, randomPool.Length);
			 int randomize = randomPool[randomIndex];
			_selectedIcon = randomize;

			spriteAnimator.Play(string.Format("{0}{1}", randomize.ToString(),(_isBlur)?"-Blur":""));

				// On these five objects the pool pick is always replaced by a value from 101–103,
				// and the large symbol is scaled to zero.
				if (this.name == "Slot21" || this.name == "Slot22" || this.name == "Slot23" ||this.name == "Slot24" ||this.name == "Slot25" )
			{
				tk2dSpriteAnimator largeSymbol = this.transform.Find("LargeSymbol").GetComponent<tk2dSpriteAnimator>();				
				int randomIcon = UnityEngine.Random.Range(403,406);
				largeSymbol.transform.localScale  = UnityEngine.Vector3.zero;
					randomize = UnityEngine.Random.Range(101,104);
					spriteAnimator.Play(string.Format("{0}{1}", randomize.ToString(),(_isBlur)?"-Blur":""));
			}

			// _selectedIcon keeps the original pick, while only the displayed clip is swapped for
			// a value from 101–103.
			if (randomize == 403 || randomize == 404 || randomize == 405 ||randomize == 2)
            {
				randomize = UnityEngine.Random.Range(101,104);
				spriteAnimator.Play(string.Format("{0}{1}", randomize.ToString(),(_isBlur)?"-Blur":""));
            }
		}

		public override void AnimateFreeSpinIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}

			// Only the object named "Slot20-win" showing icon 2 plays the large-symbol clip.
			if (this.name == "Slot20-win" && Icon == 2)
			{
				tk2dSpriteAnimator largeSymbol = this.transform.Find("LargeSymbol").GetComponent<tk2dSpriteAnimator>();
				largeSymbol.GetComponent<tk2dSprite>().color = new UnityEngine.Color (1f, 1f, 1f, 1f);

				largeSymbol.Play("2-Animate");
			}
		}
	}
}
