/*
 * Runs a group of bulb fish that share one target record. Spawning registers the first child fish
 * with the pool view and the game area. Each game-time tick passed to SwimGroup shows the group
 * once its spawn window opens and tears it down once the window has passed. Teardown removes the
 * group from the pool view and its type from the game area, hides the animation if shown, and
 * clears exist so later ticks do nothing. A stun freezes the special animators and sets an offset
 * that is subtracted from game time.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
    public class BulbFishGroupBehavior : MonoBehaviour
    {
        PoolView pv;
        bool swimCondition = false;

        public TargetObject bulbFishGroup { get; private set; }
        bool exist = false;

        public bool isStun = false;
        public double stunTime = 0;
        public Animator[] specialAnim;

        public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            bulbFishGroup = targetGroup;
            pv = poolView;

            stunTime = 0;

            //3~5條魚共用ID/ 血量, 因此只需要找第一條魚做資訊儲存即可
            BulbFishBehavior bulbFish = base.GetComponentInChildren<BulbFishBehavior>();
            bulbFish.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
            // If exist was cleared during InitBulbFish, the group is neither registered nor
            // positioned.
            if (!exist)
            {
                return;
            }
            pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, bulbFish);
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().SetType(bulbFishGroup.targetInfo[0].targetId, bulbFishGroup.targetInfo[0].targetType, bulbFish);
            // Runs one window check at once, so a group already inside its window appears without
            // waiting for the next tick.
            UpdateBulbFishGroupPosition(curGameTime);
        }

        internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
        {
            pv.RemoveBulbFishGroup(this);
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(bulbFishBehavior.fish.targetId);
            exist = false;
        }

        private void UpdateBulbFishGroupPosition(double currentTime)
        {
            if (exist)
            {
                if (isStun)
                {
                    // Any tick ends a stun and resumes the animators, but stunTime is kept, so the
                    // time shift below still applies.
                    DisableStunEffect();
                }

                if (this.stunTime > 0)
                {
                    // Example: spawnTime 20 and sustainTime 30 give a window of 20 to 50; with
                    // stunTime 10 the group stays until game time 60.
                    currentTime -= this.stunTime;
                }

                if (currentTime >= bulbFishGroup.spawnTime && currentTime <= (bulbFishGroup.spawnTime + bulbFishGroup.sustainTime))
                {
                    // swimCondition makes the group show once per window rather than on every
                    // tick.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        base.GetComponentInChildren<BulbFishBehavior>().ShowAnimation();
                        swimCondition = true;
                    }
                }
                else if (currentTime > bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
                {
                    // Only the end of the window tears the group down; times before spawnTime
                    // leave it untouched.
                    DisableBulbFish();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
            // Ends the group at once, whatever its time window.
            DisableBulbFish();

            BulbFishBehavior bulbFish = base.GetComponentInChildren<BulbFishBehavior>();
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(bulbFish.fish.targetId);
        }

        private void DisableBulbFish()
        {
            //不管此魚是否在展示, 只要父物件生命週期結束, 就應該移除pool內的參考
            pv.RemoveBulbFishGroup(this);
            Fish_GameAreaBehavior fsbbb = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            BulbFishBehavior bulbFish = base.GetComponentInChildren<BulbFishBehavior>();
            fsbbb.RemoveType(bulbFish.fish.targetId);

            if (swimCondition)
            {
                swimCondition = false;
                bulbFish.HideAnimation();
            }

            exist = false;
        }

        public void EnableGameObject()
        {
            base.gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            base.gameObject.SetActive(false);
            // Clearing swimCondition lets the next in-window tick show the fish again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateBulbFishGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            this.isStun = true;

            // The value is set, not added, so repeated stuns still shift time by 10.
            this.stunTime = 10f;

            for (int i = 0; i< specialAnim.Length; i++)
            {
                this.specialAnim[i].speed = 0.0f;
            }
        }

        public void DisableStunEffect()
        {
            this.isStun = false;

            for (int i = 0; i < specialAnim.Length; i++)
            {
                this.specialAnim[i].speed = 1.0f;
            }
        }
    }
}
