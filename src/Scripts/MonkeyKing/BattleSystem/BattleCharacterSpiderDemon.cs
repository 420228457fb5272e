/*
 * Gives the spider demon its own sounds in battle: each of the four overrides runs the shared
 * BattleCharacter action first, then plays the matching spider clip through the inherited
 * audioManager with PlaySfx.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
	public class BattleCharacterSpiderDemon : BattleCharacter
	{
		#region Built-in
		public override void Attack()
		{
			base.Attack();

			audioManager.PlaySfx(audioManager.clip.spider_Attacking);
		}

		public override void Hurt()
		{
			base.Hurt();

			audioManager.PlaySfx(audioManager.clip.spider_BeingAttacked);
		}

		public override void Defeated()
		{
			base.Defeated();

			audioManager.PlaySfx(audioManager.clip.spider_Lose);
		}

		public override void WinningCry()
		{
			base.WinningCry();

			audioManager.PlaySfx(audioManager.clip.spider_Win);
		}
		#endregion
	}
}
