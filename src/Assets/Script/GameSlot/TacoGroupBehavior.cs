/*
 * Shows and retires one taco group on a shared game clock. SpawnTaco binds a TargetObject and a
 * pool view, initialises the child TacoBehavior and registers it with the pool; SwimGroup then
 * shows the group inside its spawn window and disables it afterwards. A one-second tween registers
 * the target type with Fish_GameAreaBehavior. The removal paths cancel that tween and unregister
 * the type, while exist and swimCondition block any later work.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class TacoGroupBehavior : MonoBehaviour
    {

        public TargetObject tacoGroup { get; private set; }
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool swimCondition;
        private bool exist;
        private int tweenId;

        public void SpawnTaco(PoolView poolView, TargetObject targetGroup, double curGameTime)
        {
            // The object is reused, so the previous group's type registration is removed before
            // the new group is bound.
            if(tacoGroup != null)
            {
                FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
            }
            tacoGroup = targetGroup;
            pv = poolView;
            exist = true;

            TacoBehavior tacoArray = this.GetComponentInChildren<TacoBehavior>();
            tacoArray.InitTaco(tacoGroup.targetInfo[0], this, pv, tacoGroup.groupId);
            // InitTaco is handed this group, so exist is checked again before the taco is added to
            // the pool.
            if (!exist) return;
            pv.AddTaco(tacoGroup.targetInfo[0].targetId, tacoArray);
            // The stored tween id lets removal cancel a registration that has not happened yet.
            tweenId = LeanTween.value(0, 1, 1).setOnComplete(() => {
                GameObject.FindObjectOfType<Fish_GameAreaBehavior>().SetType(tacoGroup.targetInfo[0].targetId, tacoGroup.targetInfo[0].targetType, tacoArray);
            }).id;
            UpdateTacoGroupPosition(curGameTime);
            
        }

        internal void RemoveTaco(TacoBehavior tacoBehavior)
        {
            exist = false;
            LeanTween.cancel(tweenId);
            //remove all the fish at the same time
            pv.RemoveTacoGroup(this);
            swimCondition = false;
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        private void UpdateTacoGroupPosition(double currentTime)
        {
            if (!exist) return; 
            // The window is inclusive: with spawnTime 10 and sustainTime 30 the group shows from
            // 10 to 40 and is disabled after 40, and before 10 nothing happens.
            if (currentTime >= tacoGroup.spawnTime && currentTime <= tacoGroup.spawnTime + tacoGroup.sustainTime)
            {
                // swimCondition makes the show animation run once per window.
                if (!swimCondition)
                {
                    this.EnableGameObject();
                    this.GetComponentInChildren<TacoBehavior>().ShowAnimation();
                    swimCondition = true;
                }

            }
            else if (currentTime > tacoGroup.spawnTime + tacoGroup.sustainTime)
            {
                    this.DisableFish();
            }
        }

        public void SpeedUpGroupPosition()
        {
            DisableFish();
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
        }

        private void DisableFish()
        {
            LeanTween.cancel(tweenId);
            pv.RemoveTacoGroup(this);
            GameObject.FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(tacoGroup.targetInfo[0].targetId);
            if (swimCondition)
            {
                swimCondition = false;
                this.GetComponentInChildren<TacoBehavior>().HideAnimation();
            }
            exist = false;
        }

        public void EnableGameObject()
        {
            gameObject.SetActive(true);
        }
        public void DisableGameObject()
        {
           
            this.gameObject.SetActive(false);
            // Cleared so that the next window shows the group again.
            this.swimCondition = false;
        }

        public void SwimGroup(double curGameTime)
        {
            UpdateTacoGroupPosition(curGameTime);
        }
    }

}
