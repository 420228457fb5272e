/*
 * Wraps a single crab target whose display is limited to a time window. SpawnCrab stores the group
 * data, initializes the child CrabBehavior, and registers it with the pool view and, as type 101,
 * with the game area. It then checks the current time. SwimGroup repeats that check. The first
 * check inside the window activates the object and plays the show animation. A check outside the
 * window, or a speed-up, unregisters the crab and hides it. Clearing exist stops all later checks.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class CrabGroupBehavior : MonoBehaviour
    {
        /// <summary>
        /// Only targetInfo[0] of the group is used.
        /// </summary>
        public TargetObject crabGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition;
        private bool exist;

        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crabGroup = targetGroup;
            pv = poolView;
            var bfb = GetComponentInChildren<CrabBehavior>();
            bfb.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
            // InitCrab receives this group, so exist can be cleared during it. In that case
            // registration is skipped.
            if (!exist)
            {
                return;
            }
            pv.AddCrab(crabGroup.targetInfo[0].targetId, bfb);
            
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(crabGroup.targetInfo[0].targetId, 101, bfb);

            UpdateCrabGroupPosition(curGameTime);
        }

        internal void RemoveCrab(CrabBehavior crabBehavior)
        {
            pv.RemoveCrabGroup(this);
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(crabBehavior.fish.targetId);
            exist = false;
        }

        void UpdateCrabGroupPosition(double currentTime)
        {
            if (exist)
            {
                // The window includes both ends. Example: spawn 10 with sustain 5 shows the crab
                // from 10 through 15.
                if (currentTime >= crabGroup.spawnTime && currentTime <= (crabGroup.spawnTime + crabGroup.sustainTime))
                {
                    // swimCondition makes the show animation run once per appearance.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        var bulbFish = GetComponentInChildren<CrabBehavior>();
                        bulbFish.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    // Times before spawnTime also reach this branch. Because DisableCrab clears
                    // exist, later calls then do nothing.
                    DisableCrab();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableCrab();
            var bulbFish = GetComponentInChildren<CrabBehavior>();
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);
        }

        void DisableCrab()
        {
            pv.RemoveCrabGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            var bulbFish = GetComponentInChildren<CrabBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);


            // The hide animation runs only if the show animation ran.
            if (swimCondition)
            {
                swimCondition = false;
                bulbFish.HideAnimation();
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
            // Resetting the flag lets a later in-window check play the show animation again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrabGroupPosition(curGameTime);
        }
    }
}
