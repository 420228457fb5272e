/*
 * Drives one bulb fish, the BulbFishBehavior found among this object's children, through a timed
 * show-and-hide cycle. SpawnBulbFish must run first: it stores the pool view and group data,
 * initialises the child and registers it with the pool view and game area. After that, each
 * SwimGroup call checks the game time against the group's spawn window. The exist flag stops all
 * further updates once the fish has been removed or disabled.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class BulbFishGroupBehavior : MonoBehaviour
    {
        public TargetObject bulbFishGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition;
        private bool exist;

        public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            bulbFishGroup = targetGroup;
            pv = poolView;
            var bfb = GetComponentInChildren<BulbFishBehavior>();
            bfb.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
            // exist is checked again after InitBulbFish, which is given this behaviour; if exist
            // is already false, registration and the first update are skipped.
            if (!exist) return;
            pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, bfb);
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.SetType(bulbFishGroup.targetInfo[0].targetId, 104, bfb);

            UpdateBulbFishGroupPosition(curGameTime);
        }

        internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
        {
            pv.RemoveBulbFishGroup(this);
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(bulbFishBehavior.fish.targetId);
            exist = false;
        }

        void UpdateBulbFishGroupPosition(double currentTime)
        {
            if (exist)
            {
                // With spawnTime 10 and sustainTime 5, times from 10 to 15 inclusive show the
                // fish, 15.1 disables it, and times before 10 do nothing.
                if (currentTime >= bulbFishGroup.spawnTime && currentTime <= (bulbFishGroup.spawnTime + bulbFishGroup.sustainTime))
                {
                    // swimCondition makes activation and ShowAnimation happen only once per
                    // window.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        var bulbFish = GetComponentInChildren<BulbFishBehavior>();
                        bulbFish.ShowAnimation();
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
            // Ends the fish at once, whatever the current game time.
            DisableBulbFish();
            var bulbFish = GetComponentInChildren<BulbFishBehavior>();
            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);
        }

        void DisableBulbFish()
        {
            pv.RemoveBulbFishGroup(this);

            var gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            var bulbFish = GetComponentInChildren<BulbFishBehavior>();
            gameArea.RemoveType(bulbFish.fish.targetId);

            // HideAnimation runs only if ShowAnimation ran first.
            if (swimCondition)
            {
                swimCondition = false;
                bulbFish.HideAnimation();
            }

            // Once exist is false, later SwimGroup calls have no effect.
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            // While exist is still true, clearing swimCondition lets a later in-window update show
            // the fish again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateBulbFishGroupPosition(curGameTime);
        }
    }
}
