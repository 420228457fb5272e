/*
 * Follows the crocodile group logic for a single dragon. SpawnDragon initialises the child
 * DragonBehavior and registers it with the pool view and game area, and SwimGroup calls then check
 * the current game time against the group's spawn window. Inside the window the object is enabled
 * and the animation is shown once. Outside it, DisableDragon hides the animation, unregisters the
 * group and clears exist, so later updates do nothing.
 */
using UnityEngine;
using Spine.Unity;

namespace MinoDex.MicroFish
{
	public class DragonGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        bool swimCondition;
        private bool exist;
        public TargetObject dragonGroup { get; private set; }
        
        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            // Set before InitDragon so that RemoveDragon, if reached during initialisation, clears
            // it and the early return skips registration.
            exist = true;
            var dragon = GetComponentInChildren<DragonBehavior>();
            dragon.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            if (!exist) return;
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragon);
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, dragon);
            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            // Unregistering uses the group's first target id, the same id passed to SetType in
            // SpawnDragon.
            exist = false;
            pv.RemoveDragonGroup(this);
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist)
            {
                // Before spawnTime or after spawnTime + sustainTime the group is disabled; for
                // example, spawnTime 5 and sustainTime 20 show it only for times 5 through 25.
                if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        var dragon = GetComponentInChildren<DragonBehavior>();
                        dragon.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    DisableDragon();
                }
            }
        }
        public void SpeedUpGroupPosition() {
            DisableDragon();
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        void DisableDragon() {
            if (swimCondition) {
                swimCondition = false;
                GetComponentInChildren<DragonBehavior>().HideAnimation();
            }
            pv.RemoveDragonGroup(this);
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.RemoveType(dragonGroup.targetInfo[0].targetId);
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            // Resetting swimCondition lets the next in-window update, provided exist is still set,
            // enable the object and show the animation again.
            swimCondition = false;
        }
        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }
    }
}
