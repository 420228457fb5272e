/*
 * Room 2800 overrides how the auto-spin choices open and close. With a holder, the choices are
 * handled through the AutoSpinMoveHolder coroutine; without one, each option button is tweened up
 * into a stacked column or back down to zero. isOptionOpened is flipped last.
 */
using UnityEngine;

using tk2dUI;
using tk2dUIExamples;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller {
	public class Room2800PlayController : PlayControllerManagerV4 {
		public GameObject betValueGO;

		protected override void ToggleAutoSpinSelection() {
			StartCoroutine(PressEffect(slotMachineAutoStartButton));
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
				float buffer = 0.215f;
				float tweenX = 0.0f;

				float moveTo;
				LeanTweenType easeType;
				// Each option's running tweens are cancelled first, so a quick second toggle
				// reverses the motion instead of fighting the earlier tween.
				for(int i = 0; i<autoSpinValues.Length; i++) {
					LeanTween.cancel(autoSpinOptions[i]);
					if (isOptionOpened) {
						moveTo = 0.0f;
						easeType = LeanTweenType.easeInBack;
					}
					else {
						if (i > 0) {
							// Stacks the buttons one height apart above a fixed offset. With
							// optionButtonHeight 0.3, option 2 goes to 0.6 + 0.215 = 0.815.
							moveTo = optionButtonHeight * i + buffer; 
						}
						else {
							moveTo = buffer;
						}
						easeType = LeanTweenType.easeOutBack;
					}

					Vector3 moveToPosition = new Vector3(tweenX, moveTo, 0.0f);
					LeanTween.moveLocal(autoSpinOptions[i], moveToPosition, 0.5f).setEase(easeType);
				}
			}

			// Flipped after the loop, because the loop must read the state from before this toggle
			// to pick its direction.
			isOptionOpened = !isOptionOpened;
		}
	}
}
