/*
 * Runs one taco group against game time. SpawnTaco sets up the child TacoBehavior and registers it
 * with the pool view, then with the game area after a 1 second tween. SwimGroup shows the group
 * inside its time window and tears it down after the window. RemoveTaco, SpeedUpGroupPosition and
 * DisableFish each unregister it from both.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class TacoGroupBehavior : MonoBehaviour
	{
		private PoolView pv;
		public TargetObject tacoGroup { get; private set; }

		private Vector3 startPosition;
		private Vector3 endPosition;

		private bool swimCondition = false;

		private bool exist = false;
		private int tweenId = 0;

		public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
		{
			if (tacoGroup != null)
			{
				FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
			}
			tacoGroup = targetGroup;

			pv = poolView;
			exist = true;
			TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
			tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
			// InitTaco receives this group, so exist is checked again; if it was cleared during
			// that call, nothing is registered.
			if (!exist)
			{
				return;
			}
			pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);

			// The id is kept so that removal can cancel this delayed registration before it fires.
			tweenId = LeanTween.value(0f, 1f, 1f).setOnComplete(() => {
				FindObjectOfType<Fish_GameAreaBehavior>().SetType(
					tacoGroup.targetInfo[0].targetId, 
					tacoGroup.targetInfo[0].targetType, 
					tacoArray); 
			}).id;

            UpdateTacoGroupPosition(curGameTime);
		}

		internal void RemoveTaco(TacoBehavior tacoBehavior)
		{
			exist = false;

			LeanTween.cancel(tweenId);
			pv.RemoveTacoGroup(this);

			swimCondition = false;
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
		}

		private void UpdateTacoGroupPosition(double currentTime)
		{
			if (exist)
			{
				// The window is inclusive. With spawnTime 10 and sustainTime 5, times 10 to 15
				// show the group once (swimCondition stops repeats), any later time disables it,
				// and earlier times do nothing.
				if (currentTime >= tacoGroup.spawnTime && currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime)
				{
					if (!swimCondition)
					{
						EnableGameObject();
						GetComponentInChildren<TacoBehavior>().ShowAnimation();
						swimCondition = true;
					}
				}
				else if (currentTime > tacoGroup.spawnTime + tacoGroup.sustainTime)
				{
					DisableFish();
				}
			}
		}

		public void SpeedUpGroupPosition()
		{
            DisableFish();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
		}

		private void DisableFish()
		{
			LeanTween.cancel(tweenId);
			pv.RemoveTacoGroup(this);
			FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);

			if (swimCondition)
			{
				swimCondition = false;
				GetComponentInChildren<TacoBehavior>().HideAnimation();
			}
			// With exist false, later SwimGroup calls do nothing.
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
			UpdateTacoGroupPosition(curGameTime);
		}
	}
}
