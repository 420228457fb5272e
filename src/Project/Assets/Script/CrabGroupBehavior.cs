/*
 * Controls one crab group's lifetime against the game clock. SpawnCrab stores the group data and
 * pool, initializes the child CrabBehavior, registers it with the pool and the game area, then
 * runs the first time check. SwimGroup repeats that check on later ticks. While the adjusted time
 * is inside the group's window the crab is shown once; any time outside it, before or after,
 * unregisters and hides it and clears exist for good. A stun freezes the special animators and
 * delays the window by a fixed amount.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
	public class CrabGroupBehavior : MonoBehaviour
	{
		public TargetObject crabGroup { get; private set; }

		PoolView pv;
		bool swimCondition = false;
		bool exist = false;

		public bool isStun = false;
		public double stunTime = 0;
		public Animator[] specialAnim;

		public void SpawnCrab( PoolView poolView, TargetObject targetGroup, double curGameTime )
		{
			exist = true;
			this.crabGroup = targetGroup;
			this.pv = poolView;
			stunTime = 0;
			
			CrabBehavior cb = gameObject.GetComponentInChildren<CrabBehavior>();	
			cb.InitCrab( this.crabGroup.targetInfo[0], this,pv , this.crabGroup.groupId );
			// RemoveCrab clears exist, so if InitCrab removed the group through RemoveCrab, the
			// spawn stops here and nothing is registered.
			if (!exist)
			{
				return;
			}
			pv.AddCrab( crabGroup.targetInfo[0].targetId, cb );
			
			Object.FindObjectOfType<Fish_GameAreaBehavior>().SetType( crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, cb );
	
			UpdateCrabGroupPosition( curGameTime );
		}
        internal void RemoveCrab(CrabBehavior crabBehavior)
        {
			pv.RemoveCrabGroup( this );
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( crabBehavior.fish.targetId );
			this.exist = false;
		}
		

        private void UpdateCrabGroupPosition( double currentTime )
		{
			if(exist) {
				if(isStun) {
					DisableStunEffect();
				}
	
				// stunTime is reset only by SpawnCrab, so after one stun the window stays shifted
				// by 10. Example: spawnTime 100 and sustainTime 30 give [100,130]; after a stun, a
				// clock of 135 reads as 125, and the crab stays until the clock passes 140.
				if(stunTime > 0) {
					currentTime -= stunTime;
				}
	
				if( currentTime >= this.crabGroup.spawnTime && currentTime <= this.crabGroup.spawnTime + this.crabGroup.sustainTime ) {
					// swimCondition makes the show step run once per appearance; DisableGameObject
					// clears it.
					if(!swimCondition) {
						EnableGameObject();
						gameObject.GetComponentInChildren<CrabBehavior>().ShowAnimation();
						swimCondition = true;
					}
				}
				else {
					DisableCrab();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
			DisableCrab();
			CrabBehavior cb = gameObject.GetComponentInChildren<CrabBehavior>();
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( cb.fish.targetId );
		}

		private void DisableCrab()
		{
			pv.RemoveCrabGroup( this );
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( gameObject.GetComponentInChildren<CrabBehavior>().fish.targetId );
			if(swimCondition) {
				swimCondition = false;
				gameObject.GetComponentInChildren<CrabBehavior>().HideAnimation();
			}
			exist = false;
		}

        public void EnableGameObject()
		{
			gameObject.SetActive ( true );
		}

		public void DisableGameObject()
		{
			gameObject.SetActive ( false );
			swimCondition = false;
		}

		public void SwimGroup( double curGameTime )
		{
			UpdateCrabGroupPosition( curGameTime );
		}

		public void EnableStunEffect()
		{
			isStun = true;
			stunTime = 10;
			for(int i=0;i<specialAnim.Length;i++){
				specialAnim[i].speed = 0f;
			}
		}

		public void DisableStunEffect()
		{
			isStun = false;
			for(int i=0;i<specialAnim.Length;i++){
				specialAnim[i].speed = 1f;
			}
		}
	}
	
}
