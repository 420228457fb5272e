/*
 * Ties one dragon, the first entry of a target group, to the pool view and the game area by game
 * time, in the same pattern as the crocodile group. SpawnDragon sets exist before the child's
 * init, so a RemoveDragon call back during init stops registration. Each SwimGroup tick shows the
 * dragon once inside the spawn window. Any tick outside that window, before or after it, hides and
 * unregisters the group. RemoveDragon clears exist first, so ticks arriving after any removal
 * return immediately.
 */
using UnityEngine;

namespace MinoDex.Fish
{
	public class DragonGroupBehavior : MonoBehaviour
	{
        public TargetObject dragonGroup { get; private set; }

        PoolView pv;

        // 怪的起始位置
        Vector3 startPosition;
        // 怪的結束位置
        Vector3 endPosition;

		bool swimCondition = false;
        bool exist = false;

        /// <summary>
        /// 生成並初始化龍群
        /// </summary>
        /// <param name="poolView">Pool view.</param>
        /// <param name="targetGroup">Target group.</param>
        /// <param name="curGameTime">Current game time.</param>
        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;
            // Must be set before InitDragon, because InitDragon may call RemoveDragon, which
            // clears it again.
            exist = true;

            DragonBehavior dragonBehavior = GetComponentInChildren<DragonBehavior> ();
            dragonBehavior.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            // Init removed the dragon, so it is neither registered in the pool nor in the game
            // area.
            if (!exist) return;
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragonBehavior);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, dragonBehavior);

            // 開始進入時，就告知現在的時間是否可以游泳
            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            exist = false;
            pv.RemoveDragonGroup (this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        /// <summary>
        /// 在Group時間軸就呼叫
        /// </summary>
        /// <param name="currentTime">Current time.</param>
        void UpdateDragonGroupPosition(double currentTime)
        {
            if (!exist)
            {
                return;
            }
            // 時間還沒到下一步更新
            if (currentTime >= dragonGroup.spawnTime && currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime)
            {
                if (!swimCondition) {
                    // 龍出現
                    EnableGameObject();
                    GetComponentInChildren<DragonBehavior>().ShowAnimation();
                    swimCondition = true;
                }
            }
            else
            {
                // This branch is also taken before spawnTime, so an early tick unregisters the
                // group instead of waiting for it.
                DisableDragon();
            }

        }

        public void SpeedUpGroupPosition() {
            DisableDragon();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        void DisableDragon()
        {
            // Only a shown dragon is hidden. HideAnimation calls RemoveDragon back, which also
            // unregisters the group before the lines below do so again.
            if (swimCondition)
            {
                swimCondition = false;
                GetComponentInChildren<DragonBehavior>().HideAnimation();
            }
            pv.RemoveDragonGroup (this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            // Resets the shown flag, so a group object that is enabled again can play its appear
            // animation again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }

    }
}
