/*
 * Room 3000 opens and closes the auto-spin choices in the same way as the other rooms, but with a
 * 0.26 offset and two decoration objects. The decorations switch on when opening and switch off
 * when a closing tween completes. ShowPanel slides the whole panel in or out and toggles a
 * blocking object to match.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine.Controller {
    public class Room3000PlayController : PlayControllerManagerV4 {
		public GameObject[] autoSpinDeco;

        protected override void ToggleAutoSpinSelection() {
			StartCoroutine(PressEffect (slotMachineAutoStartButton));
			PlayAutoSpinButtonSFX();

			if (useHolderToMove) {
				if (autoSpinCo == null) {
					autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
				}
				else {
					StopCoroutine(autoSpinCo);
				}
			}
			else {
				float buffer = 0.26f;
				float tweenX = 0.0f;

				float moveTo;
				LeanTweenType easeType;
				for(int i = 0; i<autoSpinValues.Length; i++) {
					LeanTween.cancel(autoSpinOptions[i]);
					if (isOptionOpened) {
						moveTo = 0.0f;
						easeType = LeanTweenType.easeInBack;
					}
					else {
						if (i > 0) {
							moveTo = optionButtonHeight * i + buffer; 
						}
						else {
							moveTo = buffer;
						}
						easeType = LeanTweenType.easeOutBack;

						// The decorations are switched on as soon as opening starts, so they are
						// visible while the buttons rise.
						autoSpinDeco[0].SetActive(true);
						autoSpinDeco[1].SetActive(true);
					}

					Vector3 moveToPosition = new Vector3(tweenX, moveTo, 0.0f);
					LeanTween.moveLocal(autoSpinOptions[i], moveToPosition, 0.5f).setEase(easeType).setOnComplete(delegate() {
						// Runs when the tween ends, after isOptionOpened has already been flipped
						// below. After a close the flag is false and the decorations hide; after
						// an open they stay on.
						if(!isOptionOpened) {
							autoSpinDeco[0].SetActive(false);
							autoSpinDeco[1].SetActive(false);
						}
					});
				}
			}

			// Flipped after the tweens are set up, which both the direction choice and the
			// completion callback rely on.
			isOptionOpened = !isOptionOpened;
		}

		public override void ShowPanel(bool boolean) {
			SetCurrentActivePanelController(this , boolean);
			float delay = 0.5f;
			// Cancels any slide still in progress, so repeated calls don't leave two tweens moving
			// the panel.
			LeanTween.cancel(this.gameObject);
			if(boolean) {
				// Shown slides back to the default height and disables the blocking object. Hidden
				// slides to y = -3 and enables it.
				LeanTween.moveLocalY(this.gameObject , defaultPositionY , delay).setEase(LeanTweenType.easeOutBack);
				blockingObject.SetActive(false);
			}
			else {
				LeanTween.moveLocalY(this.gameObject , -3 , delay).setEase(LeanTweenType.easeInBack);
				blockingObject.SetActive(true);
			}
		}
    }
}
