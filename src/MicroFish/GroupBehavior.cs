/*
 * Moves a group of fish along a straight path between a route's start and end points according to
 * game time, after binding each target in the group to a child fish and registering it with the
 * pool view. SwimGroup is polled with the current time and reports when the group has passed its
 * end. SpeedUpGroupPosition hurries the group off screen, and RemoveFish drops fish until the
 * empty group asks the pool view to remove it. Each way a fish leaves tells the game area to
 * remove its target id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish{
    public class GroupBehavior : MonoBehaviour{
        private Animator groupAnimator;
        public TargetObject group { get; private set; }

        private PoolView pv;
        private List<FishBehavior> fishList;

        // Group location point at screen
        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool isSwimming = false;
        public bool isSpecial = false;
        private Fish_GameAreaBehavior gameArea;

        public bool isDebug = false;
        private void Awake(){
            // The animator is taken from the first child, so the animated body has to stay at
            // child index 0.
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
        }

        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC){
            isSwimming = true;

            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            List<FishBehavior> fbList = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>());
            if(isDebug) Debug.Log("1: " + targetGroup.targetInfo.Length);
            // Each target claims the last remaining child fish whose type matches, or the first
            // remaining one when none does, and that fish is then removed from the candidates so
            // no fish serves two targets.
            for (int j = 0; j <targetGroup.targetInfo.Length; j++){
                int id = 0;
                if(isDebug) Debug.Log("2: " + fbList.Count);
                for (int i = 0; i < fbList.Count; i++){
 
                    if(isDebug) Debug.Log("3: " + fbList[i].FishType + " / " + targetGroup.targetInfo[j].targetType);
                    if(isDebug) Debug.Log("4: " + group.targetInfo[j].targetId);
                    if(fbList[i].FishType == targetGroup.targetInfo[j].targetType){
                        id = i;
                    }
                    fbList[i].InitFish(group.targetInfo[j], this, pv);
                }
                if(!fishList.Contains(fbList[id])){
                    fishList.Add(fbList[id]);
                }
                pv.AddFish(group.targetInfo[j].targetId, fbList[id]);
                fbList.RemoveAt(id);
            }
            RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
            startPosition = path.start;
            endPosition = path.end;


            transform.parent = pv.fishHolder.transform;
            if(!rotateC){
                transform.localScale = Vector3.one;
            }
            else{
                transform.localScale = new Vector3(1,-1,1);
            }
            // The sign picks the rotation direction so the group's up axis points along the path;
            // a path running straight left gives +90 degrees.
            transform.rotation = Quaternion.Euler(0f, 0f, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition,Vector2.up));
            UpdateGroupPosition(curGameTime);
        }

        private bool UpdateGroupPosition(double currentTime)
        {
            if(isSpecial){
                transform.position = Vector3.zero;
                return false;
            }
            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime){
                // Linear interpolation over the sustain window: with spawnTime 10, sustainTime 20
                // and time 15, the group sits a quarter of the way along.
                transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);
                gameObject.SetActive(true);
            }
            else if(currentTime < group.spawnTime){
                DisableFish();
            }
            else{
                // Returning true tells the SwimGroup caller that the group has finished its path.
                return true;
            }
            return false;
        }

        public void SpeedUpGroupPosition(){
            // isSwimming limits the speed-up to once per spawn.
            if(!isSwimming) return;
            isSwimming = false;

            if(groupAnimator != null){
                groupAnimator.speed = 3f;
            }

            foreach (var fish in fishList)
            {
                if (fish != null)
                {
                    fish.SpeedUpAnimation();
                    if(gameArea == null){
                        gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    }
                    gameArea.RemoveType(fish.fish.targetId);
                }
            }
            // The tween moves the group to the path end over three seconds and then hides it
            // through DisableFish.
            LeanTween.moveLocal(gameObject, endPosition, 3f).setOnComplete(DisableFish);
        }

        private void DisableFish(){
            transform.localPosition = startPosition;
            foreach (var fish in fishList)
            {
                if (fish != null){
                    if(gameArea == null){
                        gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    }
                    gameArea.RemoveType(fish.fish.targetId);
                }
            }
            gameObject.SetActive(false);
        }

        public bool SwimGroup(double curGameTime){
            return UpdateGroupPosition(curGameTime);
        }
        
        public void RemoveFish(FishBehavior fb){
            foreach (var fish in fishList)
            {
                if (fish == fb)
                {
                    if(gameArea == null){
                        gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
                    }
                    gameArea.RemoveType(fish.fish.targetId); 
                }
            }
            
            fishList.Remove(fb);
            // Once the last fish is removed, the pool view takes the group back.
            if(fishList.Count == 0){
                pv.RemoveGroup(this);
            }
        }

    }
}
