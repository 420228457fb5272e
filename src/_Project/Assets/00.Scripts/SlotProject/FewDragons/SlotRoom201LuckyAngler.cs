/*
 * Plays this room's bonus-spin clip and returns its length so the caller can time it.
 */
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom201LuckyAngler : SlotMachineDragon {
		public AudioClip bonusSpinSfx;

		public override float PlayBonusSpinSfx()
		{
			bonusSpinSfx.PlaySfx();
			return bonusSpinSfx.length;
		}
	}
}
