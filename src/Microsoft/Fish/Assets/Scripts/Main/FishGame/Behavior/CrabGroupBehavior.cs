/*
 * Runs one crab group's lifetime, driven by game time. SpawnCrab must be called first: it stores
 * the group data and PoolView, initialises the child CrabBehavior, registers it with the pool and
 * the game area by target id, and then checks the time once. SwimGroup repeats that time check,
 * showing the crab once when it is inside its time window and tearing it down otherwise. The exist
 * flag gates all updates, and the teardown paths clear it.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class CrabGroupBehavior : MonoBehaviour
    {
        public TargetObject crabGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition = false;
        private bool exist = false;

        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crabGroup = targetGroup;
            pv = poolView;

            var fishObj = GetComponentInChildren<CrabBehavior>();
            fishObj.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
            // exist was set true just above, so this return is taken only if InitCrab's work
            // cleared it, and the crab is then never registered.
            if (!exist)
            {
                return;
            }
            pv.AddCrab(crabGroup.targetInfo[0].targetId, fishObj);

            FindObjectOfType<Fish_GameAreaBehavior>().SetType(crabGroup.targetInfo[0].targetId,
                crabGroup.targetInfo[0].targetType, fishObj);

            UpdateCrabGroupPosition(curGameTime);
        }

        internal void RemoveCrab(CrabBehavior crabBehavior)
        {
            pv.RemoveCrabGroup(this);

            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crabBehavior.fish.targetId);
            exist = false;
        }

        private void UpdateCrabGroupPosition(double currentTime)
        {
            if (exist)
            {
                // The window is inclusive: with spawnTime 10 and sustainTime 5, times 10 to 15
                // show the crab, and any other time disables it.
                if (currentTime >= crabGroup.spawnTime &&
                currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
                {
                    {
                        // swimCondition ensures the activation and show animation run once per
                        // visible period.
                        if (swimCondition == false)
                        {
                            EnableGameObject();
                            var fish = GetComponentInChildren<CrabBehavior>();
                            fish.ShowAnimation();
                            swimCondition = true;
                        }
                    }
                }
                else
                {
                    DisableCrab();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableCrab();

            var fishObj = GetComponentInChildren<CrabBehavior>();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fishObj.fish.targetId);
        }

        private void DisableCrab()
        {
            pv.RemoveCrabGroup(this);

            Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
            CrabBehavior crab = GetComponentInChildren<CrabBehavior>();
            gameAreaBehavior.RemoveType(crab.fish.targetId);

            // The hide animation plays only if the crab was actually shown.
            if (swimCondition)
            {
                swimCondition = false;
                crab.HideAnimation();
            }
            // After this, later SwimGroup calls do nothing.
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
            UpdateCrabGroupPosition(curGameTime);
        }
    }
}
