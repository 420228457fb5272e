/*
 * Controls one second-type dragon target by game time. SpawnDragon initialises the child
 * Dragon2Behavior from the group's first target entry and registers it with the pool view and the
 * game area under DRAGON_2. SwimGroup then re-checks the inclusive spawn window, showing the
 * dragon on the first tick inside it and removing the group on any tick outside it.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
	public class Dragon2GroupBehavior : MonoBehaviour {

        private PoolView pv;

        public TargetObject dragonGroup { get; private set; }
        private Vector3 startPosition;
        private Vector3 endPosition;

        private bool swimCondition = false;

        private bool exist = false;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime) {
            dragonGroup = targetGroup;
            pv = poolView;
            exist = true;
            Dragon2Behavior fish = GetComponentInChildren<Dragon2Behavior>();
            fish.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            // InitDragon is handed this group. If it calls RemoveDragon, exist is false here and
            // the dragon is neither registered nor shown.
            if (!exist)
            {
                return;
            }
            pv.AddDragon2(dragonGroup.targetInfo[0].targetId, fish);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(dragonGroup.targetInfo[0].targetId, P8Code.TARGET_TYPE.DRAGON_2, fish);

            UpdateDragonGroupPosition(curGameTime);
            
        }

        internal void RemoveDragon(Dragon2Behavior dragonBehavior) {
            exist = false;
            pv.RemoveGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void UpdateDragonGroupPosition(double currentTime)
        {
            if(exist)
            {
                // With spawnTime 5 and sustainTime 20, the dragon is shown from 5 through 25
                // inclusive. swimCondition keeps later ticks in that range from replaying
                // ShowAnimation.
                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        GetComponentInChildren<Dragon2Behavior>().ShowAnimation();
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

        private void DisableDragon()
        {
            // The hide animation starts only if the dragon was shown. The group is unregistered
            // either way, and clearing exist turns further SwimGroup calls into no-ops.
            if (swimCondition) {
                swimCondition = false;
                GetComponentInChildren<Dragon2Behavior>().HideAnimation();
            }
            pv.RemoveGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
            exist = false;
        }

        public void EnableGameObject() {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Resetting swimCondition here lets a later spawn show the dragon again.
        /// </summary>
        public void DisableGameObject() {
            gameObject.SetActive(false);

            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }
    
	}
}
