/*
 * Runs one taco target group through its life. SpawnTaco stores the group, sets up the child
 * TacoBehavior and registers it with the PoolView. After a one-second LeanTween value tween, it
 * also registers it in the game area as type 103. SwimGroup then feeds in game time: the child is
 * shown once inside the spawn window and the group is torn down once past it. Teardown cancels the
 * pending tween, unregisters from PoolView and the game area, and clears exist, which stops
 * further updates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class TacoGroupBehavior : MonoBehaviour
    {
        public TargetObject tacoGroup { get; private set; }

        int tweenId;

        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool swimCondition;
        private bool exist;
        private PoolView pv;

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime) {
            // When this behaviour is reused for a new group, the previous group's target id is
            // removed from the game area first.
            if (tacoGroup != null) {
                var gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
                gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
            }
            tacoGroup = targetGroup;
            pv = poolView;
            exist = true;
            var tacoArray = GetComponentInChildren<TacoBehavior>();
            tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
            // exist can only be false here if it was cleared during InitTaco, for example through
            // RemoveTaco; then nothing is registered and no tween starts.
            if (!exist) return;
            pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);
            // The tween id is kept so teardown can cancel the delayed SetType and a removed group
            // is not registered again.
            tweenId = LeanTween.value(0, 1f, 1f).setOnComplete(() => {
                var gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();

                gameArea.SetType(tacoGroup.targetInfo[0].targetId, 103, tacoArray);
            }).id;
            UpdateTacoGroupPosition(curGameTime);
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior) {
            exist = false;
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            swimCondition = false;
            var gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        private void UpdateTacoGroupPosition(double currentTime)
        {
            if (!exist) return;
            // With spawnTime 10 and sustainTime 5, times 10 through 15 show the group once
            // (swimCondition blocks repeats) and 15.1 disables it.
            if (currentTime >= tacoGroup.spawnTime &&
                currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime)
            {
                if (!swimCondition) {
                    EnableGameObject();
                    GetComponentInChildren<TacoBehavior>().ShowAnimation();
                    swimCondition = true;
                }
            }
            else if (currentTime > tacoGroup.spawnTime + tacoGroup.sustainTime) {
                // DisableFish clears exist, so this teardown runs only once.
                DisableFish();
            }
        }

        /// <summary>
        /// Ends the group immediately, regardless of game time.
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            DisableFish();
            var gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
            gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        private void DisableFish()
        {
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            var gameArea = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();            
            gameArea.RemoveType(tacoGroup.targetInfo[0].targetId);
            if (swimCondition) {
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
            // Clearing swimCondition lets a later update inside the window show the group again,
            // as long as exist is still set.
            swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {            
            UpdateTacoGroupPosition(curGameTime);
        }
    }
}
