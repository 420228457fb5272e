/*
 * Drives one dragon group's life on a shared game clock. SpawnDragon binds the group data and
 * pool, sets up the child dragon, registers it, and places it at the current time. After that,
 * each SwimGroup call checks the clock against the group's spawn window and shows or retires the
 * dragon. A stun freezes the listed animators and later shifts the clock used for that check.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class DragonGroupBehavior : MonoBehaviour {

        public TargetObject dragonGroup { get; private set; }

        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool swimCondition;
        private bool exist;

        public bool isStun;
        public double stunTime;

        public Animator[] specialAnim;

        public void SpawnDragon(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            dragonGroup = targetGroup;
            pv = poolView;

            stunTime = 0;

            exist = true;

            //용 생성
            DragonBehavior dragonBehavior = GetComponentInChildren<DragonBehavior>();
            dragonBehavior.InitDragon(dragonGroup.targetInfo[0], this, pv, dragonGroup.groupId);
            // If exist was cleared while InitDragon ran, skip registration and positioning.
            if (!exist)
            {
                return;
            }


            //PoolView에 추가
            pv.AddDragon(dragonGroup.targetInfo[0].targetId, dragonBehavior);
            FindObjectOfType<Fish_GameAreaBehavior>().SetType(dragonGroup.targetInfo[0].targetId, dragonGroup.targetInfo[0].targetType, dragonBehavior);

            //시간에 맞춰 위치 설정
            UpdateDragonGroupPosition(curGameTime);
        }

        internal void RemoveDragon(DragonBehavior dragonBehavior)
        {
            exist = false;
            pv.RemoveDragonGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        /// <summary>
        /// Does nothing once the group is retired, so DisableDragon runs at most once until the
        /// next spawn.
        /// </summary>
        private void UpdateDragonGroupPosition(double currentTime)
        {
            if (exist)
            {
                if (isStun)
                {
                    // A stun lasts only until the next update, which thaws the animators.
                    DisableStunEffect();
                }

                if (stunTime > 0)
                {
                    // The stun delays the window. For example, with spawnTime 100, sustainTime 50
                    // and stunTime 10, a clock of 155 becomes 145 and the dragon stays visible.
                    currentTime -= stunTime;
                }

                // Both ends of the window are inclusive. A time before spawnTime also falls to the
                // else branch.
                if ((currentTime >= dragonGroup.spawnTime) && 
                    (currentTime <= dragonGroup.spawnTime + dragonGroup.sustainTime))
                {
                    // swimCondition makes the show animation play only once per appearance.
                    if (!swimCondition)
                    {
                        EnableGameObject();
                        GetComponentInChildren<DragonBehavior>().ShowAnimation();
                        swimCondition = true;
                    }
                }
                else
                {
                    DisableDragon();
                }
            }
        }

        public void SpeedUpGroupPosition()
        {
			DisableDragon ();
			FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
        }

        private void DisableDragon()
        {
            if (swimCondition)
            {
                swimCondition = false;
                GetComponentInChildren<DragonBehavior>().HideAnimation();
            }
            pv.RemoveDragonGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(dragonGroup.targetInfo[0].targetId);
            // Clearing exist makes later updates no-ops.
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
            // Clearing swimCondition lets the next in-window update show the dragon again.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateDragonGroupPosition(curGameTime);
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // Sets stunTime to 10 rather than adding to it, so repeated stuns still delay the
            // window by 10 in total.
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
