/*
 * Drives one bulb fish group through its life on the game clock. SpawnBulbFish binds the group's
 * first target to the child BulbFishBehavior and registers it with the pool view and the game
 * area, and each later SwimGroup call checks the group's spawn window again. The exist flag stops
 * all updates once the fish is removed or its window has passed. swimCondition makes the show run
 * once per window. A stun freezes the special animators until the next update and delays the
 * window by stunTime.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class BulbFishGroupBehavior : MonoBehaviour
    {
        private PoolView pv;
        public TargetObject bulbFishGroup { get; private set; }
        private bool swimCondition;
        private bool exist;

        public bool isStun;
        public double stunTime;

        public Animator[] specialAnim;

        public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            bulbFishGroup = targetGroup;

            pv = poolView;
            stunTime = 0;

            var fishBs = GetComponentInChildren<BulbFishBehavior>();
            fishBs.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
            // exist turns false here only if InitBulbFish, which is handed this group, called back
            // into a method that clears it; the fish is then neither registered nor placed.
            if (!exist)
            {
                return;
            }
            pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, fishBs);

            var ga = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            ga.SetType(bulbFishGroup.targetInfo[0].targetId, bulbFishGroup.targetInfo[0].targetType, fishBs);

            UpdateBulbFishGroupPosition(curGameTime);
        }

        internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
        {
            pv.RemoveBulbFishGroup(this);
            var ga = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            ga.RemoveType(bulbFishBehavior.fish.targetId);
            // Later SwimGroup calls now do nothing; unlike DisableBulbFish, this does not hide the
            // animation.
            exist = false;
        }

        private void UpdateBulbFishGroupPosition(double currentTime)
        {
            if(exist)
            {
                // The freeze lasts only until the next update.
                if(isStun)
                {
                    DisableStunEffect();
                }
                // The stun delays the window. For example, with spawnTime 100, sustainTime 30 and
                // stunTime 10, a game time of 135 becomes 125 and stays shown; 141 becomes 131 and
                // disables the fish.
                if(stunTime > 0)
                {
                    currentTime -= stunTime;
                }
                if (currentTime >= bulbFishGroup.spawnTime && currentTime <= bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
                {
                    // This runs only on the first update inside the window, or again after
                    // DisableGameObject clears the flag.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        var bultBsGroup = GetComponentInChildren<BulbFishBehavior>();
                        bultBsGroup.ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
                {
                    DisableBulbFish();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableBulbFish();

            var fishBs = GetComponentInChildren<BulbFishBehavior>();
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fishBs.fish.targetId);
        }

        private void DisableBulbFish()
        {
            pv.RemoveBulbFishGroup(this);
            var ga = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            var fishBs = GetComponentInChildren<BulbFishBehavior>();
            ga.RemoveType(fishBs.fish.targetId);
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
            // Cleared so the show runs again on the next update inside the window.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateBulbFishGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // The value is set, not added, so a second stun still gives a delay of 10.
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
