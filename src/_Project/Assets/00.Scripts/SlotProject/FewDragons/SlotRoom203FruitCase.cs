/*
 * Plays this room's bonus-spin clip and animates the objects sent by SpinManager.OnBonusSpin. The
 * handler is added in OnEnable and removed in OnDisable, so it only runs while the room is
 * enabled.
 */
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom203FruitCase : SlotMachineDragon {

		public AudioClip bonusSpinSfx;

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
			// Resets the scale first, so each event starts from 1 even if an earlier tween left it
			// changed.
			obj.transform.localScale = Vector3.one;
			if (isAppearing)
			{
				Vector3 scale = new Vector3(1.2f, 1f, 1f); 
				// On appearing, widens x to 1.2 and bounces back and forth with
				// setLoopPingPong(3).
				LeanTween.scale(obj, scale, 0.2f).setEase(LeanTweenType.easeInOutBounce).setLoopPingPong(3);
			}
			else
			{
				Vector3 scale = new Vector3(0f, 1f, 1f); 
				// On disappearing, squashes x to 0 and deactivates the object once the tween ends.
				LeanTween.scale(obj, scale, 0.2f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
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
	}
}
