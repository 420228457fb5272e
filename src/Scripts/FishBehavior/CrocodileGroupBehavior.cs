/*
 * Controls one crocodile group's lifetime against game time. SpawnCrocodile stores the pool view
 * and group data, initialises the child CrocodileBehavior, and registers it with the pool view and
 * the game area. It then checks the time window, and SwimGroup repeats that check on each later
 * call. While the time is inside the window the object is shown once; once it falls outside, the
 * group is unregistered and exist is cleared, so later updates do nothing.
 */
using UnityEngine;
using Spine.Unity;

namespace MinoDex.MicroFish
{
	public class CrocodileGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        private bool swimCondition;
        private bool exist;

        public TargetObject crocodileGroup { get; private set; }
        
        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // exist is set before InitCrocodile so that a removal reached during that call
            // (RemoveCrocodile clears it) stops the registration below.
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;
            var crocodile = GetComponentInChildren<CrocodileBehavior>();
            // Only the first target info entry is read, so the group is handled as a single
            // crocodile.
            crocodile.InitCrocodile(crocodileGroup.targetInfo[0],this, pv, crocodileGroup.groupId);
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodile);
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, crocodile);
            
            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist)
            {
                // The window is inclusive at both ends: with spawnTime 10 and sustainTime 30 the
                // group stays visible from 10 to 40, while a time of 9 or 41 takes the else branch
                // and disables it.
                if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        GetComponentInChildren<CrocodileBehavior>().ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    DisableCrocodile();
                }
            }
        }
        public void SpeedUpGroupPosition() {
            DisableCrocodile();
            CrocodileBehavior croco = GetComponentInChildren<CrocodileBehavior>();
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            fGA.RemoveType(croco.fish.targetId);
        }

        void DisableCrocodile() {
            pv.RemoveCrocodileGroup(this);
            Fish_GameAreaBehavior fGA = FindObjectOfType<Fish_GameAreaBehavior>();
            CrocodileBehavior croco = GetComponentInChildren<CrocodileBehavior>();
            fGA.RemoveType(croco.fish.targetId);
            // The animation is hidden only if it was shown, so disabling before the window opened
            // does not call HideAnimation.
            if (swimCondition) {
                swimCondition = false;
                croco.HideAnimation();
            }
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
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
