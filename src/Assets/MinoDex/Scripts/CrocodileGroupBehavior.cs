/*
 * Time-window controller for a crocodile target group, following the same steps as the crab group.
 * SpawnCrocodile stores the group and PoolView, initialises the child CrocodileBehavior with the
 * first target, registers it, then runs the first window check. SwimGroup repeats the check on
 * each call: the crocodile is shown once on entering spawnTime..spawnTime+sustainTime, and it is
 * unregistered and hidden outside that range. The exist flag stops all updates once any removal
 * path has run. HideAnimation or Death on the child later calls DisableGameObject to switch the
 * object off.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class CrocodileGroupBehavior : MonoBehaviour {

        private PoolView pv;
        private bool swimCondition;
        private bool exist;

        public bool isStun;
        public double stunTime;
        public Animator[] specialAnim;

        public TargetObject crocodileGroup { get; private set; }

        public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            exist = true;
            crocodileGroup = targetGroup;
            pv = poolView;

            // Cleared on every spawn because EnableStunEffect sets it to 10 and nothing else
            // resets it.
            stunTime = 0;

            CrocodileBehavior crocodileBehavior = GetComponentInChildren<CrocodileBehavior>();
            crocodileBehavior.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);

            //PoolView에 추가
            pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodileBehavior);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(crocodileGroup.targetInfo[0].targetId, crocodileGroup.targetInfo[0].targetType, crocodileBehavior);


            //시간에 맞춰 위치 설정
            UpdateCrocodileGroupPosition(curGameTime);
        }

        internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
        {
            pv.RemoveCrocodileGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodileBehavior.fish.targetId);
            exist = false;
        }

        private void UpdateCrocodileGroupPosition(double currentTime)
        {
            if (exist)
            {
                // Any pending stun ends on the next update; its only lasting effect is the 10-unit
                // shift held in stunTime.
                if (isStun)
                {
                    DisableStunEffect();
                }

                if (stunTime > 0)
                {
                    currentTime -= stunTime;
                }

                // Example: spawnTime 0, sustainTime 60 and a stun applied; a clock of 68 becomes
                // 58, so the crocodile is still inside the window eight units past its normal end.
                if ((currentTime >= crocodileGroup.spawnTime) && (currentTime <= crocodileGroup.spawnTime + crocodileGroup.sustainTime))
                {
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        GetComponentInChildren<CrocodileBehavior>().ShowAnimation();
                        swimCondition = true;
                    }

                }
                else
                {
                    DisableCrocodile();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
			DisableCrocodile ();
            var crocodile = GetComponentInChildren<CrocodileBehavior>();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crocodile.fish.targetId);
        }

        private void DisableCrocodile()
        {
            pv.RemoveCrocodileGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(GetComponentInChildren<CrocodileBehavior>().fish.targetId);
            // HideAnimation runs only if the crocodile was shown; a group whose window is missed
            // entirely is unregistered without any animation.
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
            // Clearing swimCondition lets a reused group show again on its next window.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateCrocodileGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // The 10 is subtracted from the clock on every later check until the next spawn.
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
