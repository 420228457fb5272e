/*
 * Gives the princess her own sounds in battle: each of the four overrides runs the shared
 * BattleCharacter action first, then plays the matching princess clip through the inherited
 * audioManager with PlaySfx.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
	public class BattleCharacterPrincess : BattleCharacter
	{
		#region Built-in
		public override void Attack()
		{
			base.Attack();

			audioManager.PlaySfx(audioManager.clip.princess_Attacking);
		}

		public override void Hurt()
		{
			base.Hurt();

			audioManager.PlaySfx(audioManager.clip.princess_BeingAttacked);
		}

		public override void Defeated()
		{
			base.Defeated();

			audioManager.PlaySfx(audioManager.clip.princess_Lose);
		}

		public override void WinningCry()
		{
			base.WinningCry();

			audioManager.PlaySfx(audioManager.clip.princess_Win);
		}
		#endregion
	}
}
