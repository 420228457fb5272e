/*
 * Handles bonus spins and win lines for one room. While the room is enabled, OnBonusSpin events
 * show or hide bonusSpinBackground. The sent object's sprite pulses in when it appears and fades
 * out when it disappears, after which the object is deactivated. Win-line clips are chosen by the
 * of-a-kind count, and the bonus clip's length is returned to the caller.
 */
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom205Attractions : SlotMachineDragon, ICustomAudio {

		public AudioClip bonusSpinSfx;

		/// <summary>
		/// Shown while a bonus object appears and hidden when one disappears.
		/// </summary>
		public GameObject bonusSpinBackground;

		public AudioClip lineSfx;
		public AudioClip lineWin2Sfx;
		public AudioClip lineWin3Sfx;

		private void OnEnable()
		{
			SpinManager.OnBonusSpin += BonusSpinAnimationHandler;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			SpinManager.OnBonusSpin -= BonusSpinAnimationHandler;
		}

		private void BonusSpinAnimationHandler(GameObject obj, bool isAppearing)
		{
			SpriteUtility spriteUtility = new SpriteUtility();
			var scaleObj = obj.GetComponent<tk2dSprite>();
			// Every event first sets the sprite's transparency to 0 with a zero third argument,
			// then the branch below raises it to 1 or keeps it at 0 with 0.5.
			spriteUtility.SetTransparency(scaleObj, 0, 0);
			
			if (isAppearing)
			{
				this.bonusSpinBackground.SetActive(true);
				// Scales relative to the current localScale, so the target is 10% larger than
				// whatever scale the object has now.
				Vector3 scale = obj.transform.localScale * 1.1f; 
				spriteUtility.SetTransparency(scaleObj, 1, 0.5f);
				
				LeanTween.scale(obj, scale, 0.15f).setLoopPingPong(2);
			}
			else
			{
				bonusSpinBackground.SetActive(false);
				// The object is deactivated only in the completion callback, after the fade; the
				// background is hidden at once.
				spriteUtility.SetTransparency(scaleObj, 0, 0.5f, () =>
					{
						obj.SetActive(false);
					});
			}
		}

		public override float PlayBonusSpinSfx()
		{
			bonusSpinSfx.PlaySfx();
			return bonusSpinSfx.length;
		}

		#region Implement ISlotMachineAssets

		/// <summary>
		/// Chooses by totalWinOfAKind: 3 plays lineSfx, 4 plays lineWin2Sfx, and any other value
		/// plays lineWin3Sfx. The clip's length goes out through audioClipLength, and music is
		/// ducked while it plays.
		/// </summary>
		public void WinLineSfx(out float audioClipLength)
		{
			if (spinManager.slotdata.totalWinOfAKind == 3) // win line sfx
			{
				audioClipLength = lineSfx.length;
				SoundManager.PlaySFX(lineSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
			}
			else if (spinManager.slotdata.totalWinOfAKind == 4) // win line 2 sfx
			{
				audioClipLength = lineWin2Sfx.length;
				SoundManager.PlaySFX(lineWin2Sfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
			}
			else // win line 3 sfx
			{
				audioClipLength = lineWin3Sfx.length;
				SoundManager.PlaySFX(lineWin3Sfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
			}
		}

		#endregion
	}
}
