/*
 * Overrides how one room's play panel opens and closes its auto-spin option list and slides itself
 * in or out. Both methods work on state inherited from PlayControllerManagerV4. Each cancels any
 * running LeanTween on an object before starting a new one, so repeated presses restart the motion
 * rather than stacking it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
	/// <summary>
	/// Room3200 play controller.
	/// </summary>
	public class Room3200PlayController : PlayControllerManagerV4
	{
		protected override void ToggleAutoSpinSelection ()
		{
			StartCoroutine (PressEffect (slotMachineAutoStartButton));

			PlayAutoSpinButtonSFX ();

			if (useHolderToMove) {
				if (autoSpinCo == null) {
					autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
				} else {
					StopCoroutine (autoSpinCo);
				}
			} else {
				// When opening, option i moves to y = optionButtonHeight * i + 0.315. For example,
				// with a height of 0.3, option 2 lands at 0.915. Closing sends every option to y =
				// 0 with a back-in ease.
				float startY = 0.315f;
				float x = 0f;
				for (int i = 0; i < autoSpinValues.Length; i++) {
					LeanTween.cancel (autoSpinOptions [i]);
					float y;
					LeanTweenType ease;
					if (isOptionOpened) {
						y = 0;
						ease = LeanTweenType.easeInBack;
					} else {
						if (i > 0) {
							y = optionButtonHeight * i + startY;
						} else {
							y = startY;
						}
						ease = LeanTweenType.easeOutBack;
					}

					Vector3 toPos = new Vector3 (x, y, 0);
					LeanTween.moveLocal (autoSpinOptions [i], 
						toPos, 0.5f).setEase (ease);

				}
			}

			isOptionOpened = !isOptionOpened;
		}
        
		public override void ShowPanel (bool boolean)
		{
			SetCurrentActivePanelController (this, boolean);
	
			float durTime = 0.5f;

			LeanTween.cancel (gameObject);
			if (boolean)
			{
				LeanTween.moveLocalY(gameObject,defaultPositionY,durTime).setEase(LeanTweenType.easeOutBack);
				blockingObject.SetActive(false);
			}
			else
			{
				LeanTween.moveLocalY(gameObject,-3f,durTime).setEase(LeanTweenType.easeInBack);
				blockingObject.SetActive(true);
			}
		}




	}
}
