/*
 * Drives how one reel symbol looks in this room: which sprite clip plays for each icon number, a
 * dim overlay, a win frame, and Animator states for the wild icon (icon 1). Awake sets the frame
 * name and finds the dim child. AnimateIcon plays a win clip once; it plays again only after
 * StopAnimateIcon clears isAnimationPlayed. HighLightWinAndSpecialSymbol decides for each symbol
 * whether it stays lit or dims, based on the spin mode, the jackpot data and whether it won.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {

	public class Room5600SymbolManager : SymbolManager {
		/// <summary>
		/// Child named "DimBg", or null when the prefab has none; EnableDim checks for null, so
		/// symbols without the child still work.
		/// </summary>
		private GameObject dimObject;
		public override void Awake () {
			base.Awake ();
			// Assigned before the first GetFrame call below, so the frame starts hidden until a
			// win turns it on.
			SYMBOL_FRAME = "WinFrame";
			if(GetFrame() != null) {
				GetFrame().SetActive(false);
			}


			if(transform.Find("DimBg") != null) {
				dimObject = transform.Find ("DimBg").gameObject;
			}

		}

		/// <summary>
		/// Icons 11 to 14 have no clip of their own. The number is replaced by a random 101 to 105
		/// (the int overload of Random.Range excludes the maximum), so a blurred icon 12 might play
		/// "103-Blur".
		/// </summary>
		protected override void PlayBlurSymbol(bool _isBlur,int icon) {		
			if (icon != 11 && icon != 12 && icon != 13 && icon != 14 ) {
				spriteAnimator.Play(icon.ToString() + (_isBlur ? "-Blur" : ""));
			}else{
				icon = Random.Range(101,106);
				spriteAnimator.Play(icon.ToString() + (_isBlur ? "-Blur" : ""));
			}
		}

		public override void AnimateIcon() {
			if (!currentSlotMachine.customOption.playIconAnimation) {
				StopAnimateIcon();
                OnFinishAnimateIcon(null);
				return;
			}

			// The flag stops a repeat call from restarting the clip; the repeat only reports
			// finish with a null animator.
			if (!isAnimationPlayed) {
				spriteAnimator.StopAndResetFrame();
				// Icons 11 to 14 skip the animate clip and keep their dim state, after the frame
				// reset above.
				if (Icon != 11 && Icon != 12 && Icon != 13 && Icon != 14 ) {
					EnableDim (false);

					spriteAnimator.Play (Icon + "-Animate");
				}

				// Wild icon
				if (Icon == 1) {

					WildTrigger (); // Play effect of Wild

				}

				isAnimationPlayed = true;
				OnFinishAnimateIcon(spriteAnimator);
			} else {
                OnFinishAnimateIcon(null);
			}

			// Checked even when the clip was already played, so the frame is shown again on every
			// call for a winning symbol.
			if (isWinningSymbol) {
				if (Icon != 11 && Icon != 12 && Icon != 13 && Icon != 14 ) {
					GetFrame().SetActive(true);
				}
			}
		}


		public override void StopAnimateIcon() {
			isAnimationPlayed = false;

			// When the machine supplies its own icon animation, the whole stop is handed to it:
			// wild idle, undimming and tween cancelling are skipped, but the frame is still hidden
			// below.
			if (currentSlotMachine is SlotIconManager.ICustomIconAnimation) {

				((SlotIconManager.ICustomIconAnimation)currentSlotMachine).HandleIconCustomAnimation(gameObject, defaultPosition, false);

			} else {


				// Wild icon
				if (Icon == 1) {

					WildIdle (); // Play effect of Wild

				}



				EnableDim(false);

				if (spriteAnimator != null) {
					spriteAnimator.Stop ();
				}
				LeanTween.cancel(gameObject);


			}

			if (GetFrame () != null) {
				GetFrame ().SetActive (false);
			}
		}

		/// <summary>
		/// Only z changes; x and y keep their current values.
		/// </summary>
		public void SetLayerAndPosition (float posZ = 0) {
			GetSymbolObject ().transform.localPosition = new Vector3(GetSymbolObject ().transform.localPosition.x, GetSymbolObject ().transform.localPosition.y, posZ);
		}

        /// <summary>
        /// Only the Free icon reacts, with clip "2-Animate". Unlike AnimateIcon, the disabled path
        /// here does not call OnFinishAnimateIcon.
        /// </summary>
        public override void AnimateFreeSpinIcon()
        {
            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                return;
            }

            //Play Scatter Animation

            if (Icon == (int)IconCode.Free)
            {
                spriteAnimator.Play("2-Animate");
                EnableDim(false);
            }

        }

        public void EnableDim(bool isEnable = true){
			if(dimObject != null){
				dimObject.SetActive (isEnable);
			}
		}

		/// <summary>
		/// Branches are tested in order, and every lit branch uses the same opaque white, so in
		/// effect they only choose whether to dim. The jackpot icon stays lit only when the jackpot
		/// type is not NONE and the amount is above 0; ordinary symbols that did not win are
		/// dimmed.
		/// </summary>
		public override void HighLightWinAndSpecialSymbol(){
			Color highLightColor = new Color(1,1,1,1);
			if (currentSlotMachine.spinManager.currentMode == Room5600SpinManager.GameMode.FreeSpin && Icon == (int)IconCode.Free) {				
				highLightColor = new Color(1,1,1,1);
				EnableDim (false);
			} else if (currentSlotMachine.spinManager.currentMode == Room5600SpinManager.GameMode.Picker && Icon == (int)IconCode.Picker) {
				highLightColor = new Color(1,1,1,1);
				EnableDim (false);
			} else if(currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 &&  Icon == (int)IconCode.Jackpot){
				highLightColor = new Color(1,1,1,1);
				EnableDim (false);
			}else if(isWinningSymbol){				
				highLightColor = new Color(1,1,1,1);
				EnableDim (false);
			}else{		
				EnableDim (true);
			}

			GetSymbolObject().GetComponent<tk2dSprite>().color = highLightColor;
		}

		/// <summary>
		/// These three methods play named states on the Animator of the symbol object, which must
		/// carry one.
		/// </summary>
		public void WildIdle() {

			GetSymbolObject().GetComponent<Animator>().Play("Idle");
		}

		public void WildHit() {

			GetSymbolObject().GetComponent<Animator>().Play("Hit");
		}

		public void WildTrigger() {

			GetSymbolObject().GetComponent<Animator>().Play("WildTrigger");
		}
	}



}
