/*
 * Ties one crocodile, the first entry of a target group, to the pool view and the game area, and
 * shows or hides it by game time. SpawnCrocodile first sets exist and then lets the child
 * CrocodileBehavior initialize. Because RemoveCrocodile clears exist, a removal during that init
 * makes the spawn stop before registering anything. SwimGroup is the per-tick entry. Inside the
 * spawn window it shows the crocodile once; after the window it unregisters the group and hides
 * the crocodile. The flags exist and swimCondition keep repeated ticks from acting twice.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class CrocodileGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }

        PoolView pv;

        /// <summary>
        /// True while the crocodile is shown, so the appear animation plays once per showing.
        /// DisableCrocodile and DisableGameObject reset it.
        /// </summary>
        bool swimCondition = false;
        /// <summary>
        /// False until spawn and again after any removal, so later time updates return at once.
        /// </summary>
        bool exist = false;

        /// <summary>
        /// 生成並初始化鱷群
        /// </summary>
        /// <param name="poolView">Pool view.</param>
        /// <param name="targetGroup">Target group.</param>
        /// <param name="curGameTime">Current game time.</param>
        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // Set before the child's init so that a RemoveCrocodile call during init can clear it,
            // which the check below then catches.
            exist = true;
            // 取得此時此刻的與鱷資料
            crocodileGroup = targetGroup;

            // 傳進來的view
            pv = poolView;

            // 取得自己的鱷類腳本
            CrocodileBehavior dragonBehavior = GetComponentInChildren<CrocodileBehavior>();

            dragonBehavior.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            // The child's init cleared exist, so the crocodile is neither registered nor shown.
            if (!exist)
            {
                return;
            }
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, dragonBehavior);
            // Records the target id with its type in the game area; the removal paths undo this
            // with RemoveType.
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, dragonBehavior);

            // 開始進入時，就告知現在的時間是否可以游泳
            UpdateCrocodileGroupPosition(curGameTime);
        }

        /// <summary>
        /// Unregisters the group and clears exist without touching visibility, so later ticks do
        /// nothing.
        /// </summary>
        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        /// <summary>
        /// 在Group時間軸就呼叫
        /// </summary>
        /// <param name="currentTime">Current time.</param>
        private void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (!exist)
            {
                return;
            }
            // 時間還沒到下一步更新
            if (currentTime > crocodileGroup.spawnTime + crocodileGroup.sustainTime)
            {
                DisableCrocodile();
            }
            else if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
            {
                if (!swimCondition)
                {
                    // 鱷出現
                    EnableGameObject();
                    GetComponentInChildren<CrocodileBehavior>().ShowAnimation();
                    swimCondition = true;
                }
            }
        }

        /// <summary>
        /// Ends the group at once whatever the current time is.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();
            CrocodileBehavior crocodileBehavior = GetComponentInChildren<CrocodileBehavior> ();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodileBehavior.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(GetComponentInChildren<CrocodileBehavior>().fish.targetId);
            // Plays the hide animation only if the crocodile was actually shown.
            if (swimCondition)
            {
                swimCondition = false;
                GetComponentInChildren<CrocodileBehavior>().HideAnimation();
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
            // Clears the shown flag together with deactivation.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
