/*
 * Drives the lifetime of one crab target group against the shared game clock. SpawnCrab stores the
 * group data and PoolView, initialises the child CrabBehavior with the group's first target,
 * registers it with PoolView and the game area, and then runs the first time check. Each later
 * SwimGroup call repeats that check: it shows the crab once when the clock enters the group's
 * window and retires it when the clock is outside. The exist flag gates all of this, so after
 * RemoveCrab, DisableCrab or SpeedUpGroupPosition the group ignores further time updates until it
 * is spawned again.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class CrabGroupBehavior : MonoBehaviour {

        public TargetObject crabGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition;
        /// <summary>
        /// False after any removal path; UpdateCrabGroupPosition does no work while it is false.
        /// </summary>
        private bool exist;

        public bool isStun;
        public double stunTime;
        public Animator[] specialAnim;

        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crabGroup = targetGroup;
            pv = poolView;

            // Reset here because a stun leaves stunTime at 10 for the rest of the group's life,
            // and a respawned group must start unshifted.
            stunTime = 0;
            CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
            crabBehavior.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);


            pv.AddCrab(crabGroup.targetInfo[0].targetId, crabBehavior);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, crabBehavior);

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
                // A stun lasts only until the next time update, which clears it and restores the
                // animator speed.
                if (isStun)
                {
                    DisableStunEffect();
                }

                // stunTime moves the clock back, which extends the window. Example: spawnTime 100,
                // sustainTime 50, clock 155 and stunTime 10 give 145, still inside 100..150, so
                // the crab stays shown.
                if (stunTime > 0)
                {
                    currentTime -= stunTime;
                }

                if ((currentTime >= crabGroup.spawnTime) && (currentTime <= crabGroup.spawnTime + crabGroup.sustainTime))
                {
                    // swimCondition makes the show step run once per entry into the window;
                    // DisableGameObject clears it so a reused object can show again.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        GetComponentInChildren<CrabBehavior>().ShowAnimation();
                        swimCondition = true;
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
			DisableCrab ();
            var crab = GetComponentInChildren<CrabBehavior>();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crab.fish.targetId);
        }

        private void DisableCrab()
        {
            pv.RemoveCrabGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(GetComponentInChildren<CrabBehavior>().fish.targetId);
            if (swimCondition)
            {
                swimCondition = false;
                GetComponentInChildren<CrabBehavior>().HideAnimation();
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
            UpdateCrabGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            isStun = true;
            stunTime = 10;
            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 0;
            }
        }

        public void DisableStunEffect()
        {
            isStun = false;
            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 1;
            }
        }
    }
}
