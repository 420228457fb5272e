/*
 * Schedules one crocodile group on the game clock. SpawnCrocodile keeps the group data and pool,
 * sets up the child CrocodileBehavior, registers it with the pool and with the game area under its
 * target id and type, and then checks the time at once. Each SwimGroup call checks again. Inside
 * the window from spawnTime to spawnTime plus sustainTime the crocodile is enabled and its appear
 * animation runs a single time. Outside it, the group is unregistered and hidden and stops
 * updating. EnableStunEffect pauses the special animators until the next tick and pushes the
 * window back.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
	public class CrocodileGroupBehavior : MonoBehaviour
	{
		public TargetObject crocodileGroup { get; private set; }

		PoolView pv;
		bool swimCondition = false;
		bool exist = false;

		public bool isStun = false;
		public double stunTime = 0;
		public Animator[] specialAnim;

		public void SpawnCrocodile( PoolView poolView, TargetObject targetGroup, double curGameTime )
		{
			exist = true;
			this.crocodileGroup = targetGroup;
			this.pv = poolView;
			stunTime = 0;
			
			CrocodileBehavior cb = gameObject.GetComponentInChildren<CrocodileBehavior>();	
			cb.InitCrocodile( this.crocodileGroup.targetInfo[0], this,pv , this.crocodileGroup.groupId );
			// RemoveCrocodile sets exist to false, so a crocodile removed during InitCrocodile
			// returns here before being added to the pool or game area.
			if (!exist)
			{
				return;
			}
			pv.AddCrocodile( crocodileGroup.targetInfo[0].targetId, cb );
			
			Object.FindObjectOfType<Fish_GameAreaBehavior>().SetType( crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, cb );
	
			UpdateCrocodileGroupPosition( curGameTime );
		}
        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
			pv.RemoveCrocodileGroup( this );
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( crocodileBehavior.fish.targetId );
			this.exist = false;
		}
		

        private void UpdateCrocodileGroupPosition( double currentTime )
		{
			if(exist) {
				// The stun pause ends on the first SwimGroup after EnableStunEffect, while the
				// time shift below stays.
				if(isStun) {
					DisableStunEffect();
				}
	
				// Example: spawnTime 20 and sustainTime 40 give [20,60]. After a stun, stunTime is
				// 10 until the next spawn, so a clock of 65 reads as 55 and the crocodile stays
				// until the clock passes 70.
				if(stunTime > 0) {
					currentTime -= stunTime;
				}
	
				if( currentTime >= this.crocodileGroup.spawnTime && currentTime <= this.crocodileGroup.spawnTime + this.crocodileGroup.sustainTime ) {
					if(!swimCondition) {
						EnableGameObject();
						gameObject.GetComponentInChildren<CrocodileBehavior>().ShowAnimation();
						swimCondition = true;
					}
				}
				else {
					DisableCrocodile();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
			DisableCrocodile();
			CrocodileBehavior cb = gameObject.GetComponentInChildren<CrocodileBehavior>();
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( cb.fish.targetId );
		}

		private void DisableCrocodile()
		{
			pv.RemoveCrocodileGroup( this );
			Object.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType( gameObject.GetComponentInChildren<CrocodileBehavior>().fish.targetId );
			if(swimCondition) {
				swimCondition = false;
				gameObject.GetComponentInChildren<CrocodileBehavior>().HideAnimation();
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
			UpdateCrocodileGroupPosition( curGameTime );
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
