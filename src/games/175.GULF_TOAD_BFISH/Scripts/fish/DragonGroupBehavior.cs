/*
 * Runs one dragon group through its lifetime. SpawnDragon stores the group data and pool view, and
 * sets up the child DragonBehavior from the group's first target. It then registers that dragon
 * with the pool view and the game area and runs one timing check. After that, SwimGroup repeats
 * the check with the current game time. Inside spawnTime..spawnTime+sustainTime the object is
 * shown once; outside it, DisableDragon hides it, unregisters it and clears exist so later checks
 * do nothing.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
	public class DragonGroupBehavior : MonoBehaviour
	{
		public TargetObject dragonGroup { get; private set; }

		PoolView pv;
		Vector3 startPosition;
		Vector3 endPosition;

		bool swimCondition;
		bool exist;

		public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
		{
			dragonGroup = targetGroup;
			pv = poolView;
			exist = true;

			TargetObject.TargetInfo dragon = dragonGroup.targetInfo[0];
			DragonBehavior dragonBehavior = GetComponentInChildren<DragonBehavior>();
			dragonBehavior.InitDragon(dragon, this, pv, dragonGroup.groupId);
			// InitDragon receives this group, and RemoveDragon clears exist; if exist is already
			// false here, registration and the timing check are skipped.
			if (!exist) return;
			pv.AddDragon(dragon.targetId, dragonBehavior);
			FindObjectOfType<Fish_GameAreaBehavior>().SetType(dragon.targetId, dragon.targetType, dragonBehavior);
			UpdateDragonGroupPosition(curGameTime);
		}

		internal void RemoveDragon(DragonBehavior dragonBehavior)
		{
			exist = false;
			pv.RemoveDragonGroup(this);
			FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
		}

		void UpdateDragonGroupPosition(double currentTime)
		{
			if (exist)
			{
				if (currentTime >= dragonGroup.spawnTime && currentTime <= (dragonGroup.spawnTime + dragonGroup.sustainTime))
				{
					// swimCondition makes activation and ShowAnimation run once per visible window
					// rather than on every SwimGroup call.
					if (swimCondition == false)
					{
						EnableGameObject();
						GetComponentInChildren<DragonBehavior>().ShowAnimation();

						swimCondition = true;
					}
				}
				else
				{
					DisableDragon();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
			DisableDragon();
			FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
		}

		void DisableDragon()
		{
			if (swimCondition)
			{
				swimCondition = false;
				GetComponentInChildren<DragonBehavior>().HideAnimation();
			}
			// Unregistering runs even if the dragon was never shown, e.g. when the spawn time is
			// already past on the first check.
			pv.RemoveDragonGroup(this);
			FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
			exist = false;
		}

		public void EnableGameObject()
		{
			gameObject.SetActive(true);
		}

		public void DisableGameObject()
		{
			gameObject.SetActive(false);
			swimCondition = false;
		}

		public void SwimGroup(double curGameTime)
		{
			UpdateDragonGroupPosition(curGameTime);
		}
	}
}
