/*
 * Runs the lifetime of one taco group: SpawnTaco binds a TargetObject and registers its child
 * TacoBehavior, SwimGroup shows or ends the group by game time, and RemoveTaco or DisableFish
 * unregister it. Once exist is cleared, time updates do nothing until the next SpawnTaco; every
 * step reads targetInfo[0], so that entry must exist.
 */
using UnityEngine;
using MinoDex.Fish5;

namespace MinoDex.Fish5 {
    public class TacoGroupBehavior : MonoBehaviour {

        public TargetObject tacoGroup { get; private set; }
        PoolView pv;

        Vector3 startPosition;
        Vector3 endPosition;
        bool swimCondition;
        bool exist;
        int tweenId;

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime) {
            // When the component is reused for a new group, the previous group's target id is
            // first removed from the game area.
            if (tacoGroup != null) {
                FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
            }

            this.tacoGroup = targetGroup;
            this.pv = poolView;
            this.exist = true;

            TacoBehavior tacoArray = GetComponentInChildren<TacoBehavior>();
            tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
            // Checked again because InitTaco is handed this group; if exist was cleared meanwhile
            // (RemoveTaco does so), the taco is neither added to the pool view nor typed.
            if (!exist) {
                return;
            }
            pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);

            // The game-area type is set one second later; tweenId is kept so RemoveTaco and
            // DisableFish can cancel it before it fires.
            tweenId = LeanTween.value(0, 1, 1).setOnComplete(() => {
                FindObjectOfType<Fish_GameAreaBehavior>().SetType(tacoGroup.targetInfo[0].targetId, tacoGroup.targetInfo[0].targetType, tacoArray);
            }).id;
            UpdateTacoGroupPosition(curGameTime);
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior) {
            exist = false;
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);

            swimCondition = false;

            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        void UpdateTacoGroupPosition(double currentTime) {
            if (exist == false) {
                return;
            }

            // Inclusive window: with spawnTime 10 and sustainTime 5, the group is shown once at
            // any time from 10 to 15 and disabled at 15.1; before 10 nothing happens.
            if (currentTime >= tacoGroup.spawnTime && currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime) {
                if (swimCondition == false) {
                    EnableGameObject();
                    GetComponentInChildren<TacoBehavior>().ShowAnimation();
                    swimCondition = true;
                }
            } else if (currentTime > tacoGroup.spawnTime + tacoGroup.sustainTime) {
                DisableFish();
            }
        }

        public void SpeedUpGroupPosition() {
            DisableFish();
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        /// <summary>
        /// Clearing exist here makes later SwimGroup calls return early; the GameObject itself
        /// stays active until DisableGameObject is called.
        /// </summary>
        void DisableFish() {
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);

            if (swimCondition == true) {
                swimCondition = false;
                GetComponentInChildren<TacoBehavior>().HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject() {
            gameObject.SetActive(true);
        }

        public void DisableGameObject() {
            gameObject.SetActive(false);
            this.swimCondition = false;
        }

        public void SwimGroup(double curGameTime) {
            UpdateTacoGroupPosition(curGameTime);
        }
    }

}
