/*
 * Drives one group whose first target is shown by a child TurtleBehavior. SpawnCrocodile hands
 * that target to the child, registers it with the PoolView and the game area, and places it for
 * the current time. SwimGroup then shows or disables it by game time. The exist flag gates
 * registration and updates, so once the group is removed or disabled SwimGroup does nothing until
 * SpawnCrocodile runs again. swimCondition makes the show-and-animate step run only once per
 * visible spell.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class TurtleGroupBehavior : MonoBehaviour
    {
        public TargetObject crocodileGroup { get; private set; }
        private PoolView pv;
        private bool swimCondition = false;

        private bool exist = false;

        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;
            TurtleBehavior cb = GetComponentInChildren<TurtleBehavior>();
            cb.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
            // If exist was cleared during InitCrocodile, which receives this group, the target is
            // not registered or placed.
            if (!exist) return;
            pv.AddTurtle(crocodileGroup.targetInfo[0].targetId, cb);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(crocodileGroup.targetInfo[0].targetId, 106, cb);
            UpdateCrocodileGroupPosition(curGameTime);
        }
        internal void RemoveCrocodile(TurtleBehavior crocodileBehavior)
        {
            pv.RemoveGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }
        private void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (!exist) return;

            // The visible window is inclusive at both ends. With spawnTime 10 and sustainTime 5,
            // times 10 to 15 show the group and 16 disables it. A time before 10 also disables it.
            if (currentTime >= crocodileGroup.spawnTime && currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime)
            {
                if (!swimCondition)
                {
                    EnableGameObject();
                    GetComponentInChildren<TurtleBehavior>().ShowAnimation();
                    swimCondition = true;
                }
            }
            else
            {
                DisableCrocodile();
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableCrocodile();

            TurtleBehavior targetData = GetComponentInChildren<TurtleBehavior>();

            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(targetData.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveGroup(this);
            Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            TurtleBehavior targetData = GetComponentInChildren<TurtleBehavior>();
            gameArea.RemoveType(targetData.fish.targetId);
            if (swimCondition == true)
            {
                swimCondition = false;
                targetData.HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }
        /// <summary>
        /// Resetting swimCondition lets the next in-window update enable the object again and
        /// replay the show animation.
        /// </summary>
        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }
    }
}
