/*
 * Gives WuKong, the hero of every bonus battle, his own sounds: each override runs the shared
 * BattleCharacter action first, then plays a WuKong clip through PlayBattleSfx rather than
 * PlaySfx.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
	public class BattleCharacterWuKong : BattleCharacter
	{
		#region Built-in
		public override void Attack()
		{
			base.Attack();

			audioManager.PlayBattleSfx(audioManager.clip.wuKong_Attacking);
		}


		public override void Hurt()
		{
			base.Hurt();

			// The hurt clip depends on the opponent: the ByELS clip plays only when the battle
			// manager's current enemy is the ErLangShen character.
			if(battleManager.EnemyCharacter == battleManager.bcErLangShen)
                audioManager.PlayBattleSfx(audioManager.clip.wuKong_BeingAttackedByELS);
            else
                audioManager.PlayBattleSfx(audioManager.clip.wuKong_BeingAttacked);
        }

        public override void Defeated()
        {
            base.Defeated();

            audioManager.PlayBattleSfx(audioManager.clip.wuKong_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();

			audioManager.PlayBattleSfx(audioManager.clip.wuKong_Win);
        }
        #endregion
    }
}
