/*
 * Runs the life of one crab group against the game clock. SpawnCrab wires the child CrabBehavior
 * to the pool view and the game area, then SwimGroup is called with the current game time to show
 * the crab while that time is inside the group's window. Leaving the window, SpeedUpGroupPosition
 * or RemoveCrab unregisters it and clears exist. Stun freezes the animators in specialAnim, and
 * the stun time shifts the window later.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class CrabGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        public TargetObject crabGroup { get; private set; }
        private bool swimCondition;
        private bool exist;

        public bool isStun;
        public double stunTime;

        public Animator[] specialAnim;

        /// <summary>
        /// Only targetInfo[0] is used: its targetId keys both the pool view entry and the game area
        /// type.
        /// </summary>
        public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crabGroup = targetGroup;

            pv = poolView;
            stunTime = 0;

            var fishBs = GetComponentInChildren<CrabBehavior>();
            fishBs.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
            pv.AddCrab(crabGroup.targetInfo[0].targetId, fishBs);

            var ga = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            ga.SetType(crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, fishBs);

            UpdateCrabGroupPosition(curGameTime);
        }

        /// <summary>
        /// Unlike DisableCrab, this does not hide the animation.
        /// </summary>
        internal void RemoveCrab(CrabBehavior crabBehavior)
        {
            pv.RemoveCrabGroup(this);
            var ga = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            ga.RemoveType(crabBehavior.fish.targetId);
            exist = false;
        }

        /// <summary>
        /// Once exist is false, later calls do nothing.
        /// </summary>
        private void UpdateCrabGroupPosition(double currentTime)
        {
            if(exist)
            {
                // Any active stun is lifted here, but stunTime stays set.
                if(isStun)
                {
                    DisableStunEffect();
                }
                // Subtracting stunTime pushes the window later. With spawnTime 5, sustainTime 20
                // and stunTime 10, game time 33 becomes 23 and the crab stays shown; without stun
                // it would be past 25.
                if(stunTime > 0)
                {
                    currentTime -= stunTime;
                }
                if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
                {
                    // The swimCondition check makes the crab activate and play its animation only
                    // on first entry.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        var bultBsGroup = GetComponentInChildren<CrabBehavior>();
                        bultBsGroup.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    // Being before spawnTime also lands here, so a crab checked too early is
                    // disabled for good.
                    DisableCrab();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableCrab();

            var fishBs = GetComponentInChildren<CrabBehavior>();
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fishBs.fish.targetId);
        }

        private void DisableCrab()
        {
            pv.RemoveCrabGroup(this);
            var ga = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            var fishBs = GetComponentInChildren<CrabBehavior>();
            ga.RemoveType(fishBs.fish.targetId);
            // The animation is hidden only if it was shown.
            if (swimCondition)
            {
                swimCondition = false;
                fishBs.HideAnimation();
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
            // Clearing the flag lets the show animation play again on the next entry.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrabGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // This assigns 10 rather than adding it, so repeated stuns do not stack.
            stunTime = 10;
            for(int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 0f;
            }
        }

        public void DisableStunEffect()
        {
            isStun = false;
            for(int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 1f;
            }
        }
    }
}
