/*
 * Keeps one dragon group alive only inside its spawn window on the game clock. SpawnDragon
 * initializes the child DragonBehavior, registers it with the pool and the game area, and runs the
 * first time check, which SwimGroup repeats each tick. Leaving the window hides the dragon. Its
 * HideAnimation calls back into RemoveDragon and later into DisableGameObject. A stun freezes the
 * special animators until the next tick and delays the window by a fixed amount.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
	public class DragonGroupBehavior : MonoBehaviour
	{
		public TargetObject dragonGroup { get; private set; }

		PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;

		bool swimCondition = false;
		bool exist = false;

		public bool isStun = false;
		public double stunTime = 0;
		public Animator[] specialAnim;

		public void SpawnDragon( PoolView poolView, TargetObject targetGroup, double curGameTime )
		{
			this.dragonGroup = targetGroup;
			this.pv = poolView;
			stunTime = 0;
			
			exist = true;
			DragonBehavior db = gameObject.GetComponentInChildren<DragonBehavior>();
			db.InitDragon( this.dragonGroup.targetInfo[0], this,pv, this.dragonGroup.groupId );
			// InitDragon calls RemoveDragon when lifePoint is 0 or less; that clears exist, so
			// registration is skipped.
			if (!exist) return;
			pv.AddDragon( dragonGroup.targetInfo[0].targetId, db );
			
			Object.FindObjectOfType<Fish_GameAreaBehavior>().SetType( dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, db );

			UpdateDragonGroupPosition( curGameTime );
		}
        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
			exist = false;				
			pv.RemoveDragonGroup( this );
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( dragonGroup.targetInfo[0].targetId );
		}
		

        private void UpdateDragonGroupPosition( double currentTime )
		{
			if(exist) {
				if(isStun) {
					DisableStunEffect();
				}
	
				// stunTime stays 10 until the next spawn. For example, spawnTime 50 and
				// sustainTime 20 give [50,70], and after a stun the dragon remains until the clock
				// passes 80.
				if(stunTime > 0) {
					currentTime -= stunTime;
				}
	
				if( currentTime >= this.dragonGroup.spawnTime && currentTime <= this.dragonGroup.spawnTime + this.dragonGroup.sustainTime ) {
					// The show step runs once per appearance; DisableGameObject resets
					// swimCondition.
					if(!swimCondition) {
						EnableGameObject();
						gameObject.GetComponentInChildren<DragonBehavior>().ShowAnimation();
						swimCondition = true;
					}
				}
				else {
					DisableDragon();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
			DisableDragon();
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( dragonGroup.targetInfo[0].targetId );
		}

		private void DisableDragon()
		{
			// Hiding comes first, while swimCondition still records that the dragon is shown;
			// HideAnimation also unregisters through RemoveDragon.
			if(swimCondition) {
				swimCondition = false;
				gameObject.GetComponentInChildren<DragonBehavior>().HideAnimation();
			}
			pv.RemoveDragonGroup( this );
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( dragonGroup.targetInfo[0].targetId );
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
			UpdateDragonGroupPosition( curGameTime );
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
