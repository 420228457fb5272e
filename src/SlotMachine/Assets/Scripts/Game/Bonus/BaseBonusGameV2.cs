using UnityEngine;
using System.Collections;

namespace ValbeTia.SlotMachine.Game
{
	public abstract class BaseBonusGameV2 : SM_BaseBonusManager
	{
		/* Method list:
		 * 
         * - OnCollectBonusCompleted	
		 * 
		 */

        public abstract void OnEnter();
        public abstract void OnExit();

		protected virtual void Awake () {
			
		}

        [System.Obsolete("Enter Bonus Mode is outdated for v2 framework, kindly refer to OnEnter.")]
        public override IEnumerator EnterBonusMode()
        {
            yield return null;
        }

        [System.Obsolete("Exit BonusMode is outdated for v2 framework, kindly refer to OnExit.")]
        public override void ExitBonusMode()
        {
        }

        /// <summary>
        /// Call this method when you finish the bonus game and finally collect the bonus.
        /// </summary>
        public void CollectBonus()
        {
            EndBonusGame();
        }

        protected override void OnCollectBonusCompleted()
        {
            

        }


    }
}
