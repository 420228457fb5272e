/*
 * Drives one bulb fish, held in a child BulbFishBehavior, through a time window taken from its
 * TargetObject group. SpawnBulbFish stores the pool view and group, initializes the child,
 * registers it with the pool view and the game area, and checks the window once. SwimGroup repeats
 * that check for later game times. The fish is shown when the time enters the window, and is
 * unregistered and hidden once the window is over. SpawnBulbFish must run first, because the other
 * methods rely on the pool view it stores.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class BulbFishGroupBehavior : MonoBehaviour
    {
        public TargetObject bulbFishGroup { get; private set; }

        private PoolView pv;
        private bool swimCondition = false;
        private bool exist = false;

        public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            bulbFishGroup = targetGroup;
            pv = poolView;

            var fishObj = GetComponentInChildren<BulbFishBehavior>();
            fishObj.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
            // Only RemoveBulbFish and DisableBulbFish clear exist, so this stops registration if
            // InitBulbFish led to one of them.
            if (!exist)
            {
                return;
            }
            pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, fishObj);

            FindObjectOfType<Fish_GameAreaBehavior>().SetType(bulbFishGroup.targetInfo[0].targetId,
                bulbFishGroup.targetInfo[0].targetType, fishObj);

            UpdateBulbFishGroupPosition(curGameTime);
        }

        internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
        {
            pv.RemoveBulbFishGroup(this);

            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(bulbFishBehavior.fish.targetId);
            exist = false;
        }

        private void UpdateBulbFishGroupPosition(double currentTime)
        {
            if (exist)
            {
                // The window includes both ends: with spawnTime 10 and sustainTime 5, times 10 to
                // 15 show the fish, above 15 disable it, and below 10 do nothing.
                if (currentTime >= bulbFishGroup.spawnTime &&
                currentTime <= bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
                {
                    {
                        // This flag makes the show animation play once per window, not on every
                        // call.
                        if (swimCondition == false)
                        {
                            EnableGameObject();
                            var fish = GetComponentInChildren<BulbFishBehavior>();
                            fish.ShowAnimation();
                            swimCondition = true;
                        }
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

            var fishObj = GetComponentInChildren<BulbFishBehavior>();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fishObj.fish.targetId);
        }

        private void DisableBulbFish()
        {
            pv.RemoveBulbFishGroup(this);

            Fish_GameAreaBehavior gameAreaBehavior = FindObjectOfType<Fish_GameAreaBehavior>();
            BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
            gameAreaBehavior.RemoveType(bulbFish.fish.targetId);

            // The hide animation runs only if the show animation has already played.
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
            // Clearing the flag lets the show animation play again the next time the fish is
            // inside the window.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateBulbFishGroupPosition(curGameTime);
        }
    }
}
