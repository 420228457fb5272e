/*
 * Drives one group of fish, placed by the pool view under its fish holder. SpawnGroup binds each
 * target entry to a child FishBehavior and registers it with the pool view. Path ids starting with
 * "P" get a mirrored animator pattern; other ids get a straight start-to-end route, rotated to
 * face its end. SwimGroup is called with the game time to move the group along that route, and it
 * returns true once the time window has passed. The stun and removal methods share fishList, and
 * the last removed fish tells the pool view to drop the group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    //填入，產生、重置，所需要的所有變數與邏輯
    public class GroupBehavior : MonoBehaviour
    {
        public string pathId = "";
        public TargetObject group { get; private set; }
        private Animator groupAnimator;
        private PoolView pv;
        private List<FishBehavior> fishList;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool isSwimming = false;
        public Animator[] specialAnim;
        public bool isSpecialG = false;
        public float randomZaxis = 0f;
        public bool isStun = false;
        public double stunTime = 0;
        public Fish_GameAreaBehavior gameArea;

        private void Awake()
        {
            // The first child's Animator is the one that SpeedUpGroupPosition sets to triple
            // speed.
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            // A per-object depth from 0 to 50, written into local z on every position update so
            // that overlapping groups stay layered.
            randomZaxis = UnityEngine.Random.Range(0f, 50f);
        }

        //由poolview控制，丟入index指向的群體來顯示魚群
        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC, Fish_GameAreaBehavior _gameArea)
        {
            gameArea = _gameArea;
            isSwimming = true;
            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            //所有的Behavior都都可能有
            List<FishBehavior> fishBehaviorList = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));

            // For each entry, every child not yet claimed is initialised with that entry. The
            // chosen child is then removed, so each child is bound to at most one entry.
            for (int i = 0; i < targetGroup.targetInfo.Length; i++)
            {
                int index = 0;
                for (int j = 0; j < fishBehaviorList.Count; j++)
                {
                    if (fishBehaviorList[j].FishType == targetGroup.targetInfo[i].targetType)
                    {
                        // The last child of a matching type wins; if no type matches, index stays
                        // 0 and the first remaining child is used.
                        index = j;
                    }
                    fishBehaviorList[j].InitFish(group.targetInfo[i], this, pv, gameArea); //要用list來生成不同的魚
                }
                if (!fishList.Contains(fishBehaviorList[index]))
                {
                    fishList.Add(fishBehaviorList[index]);
                }
                pv.AddFish(group.targetInfo[i].targetId, fishBehaviorList[index]); //id，behavior
                fishBehaviorList.RemoveAt(index);
            }
            pathId = targetGroup.pathId;
            // Special ids are split on '_'. Segment 1 picks the mirroring and segment 2 is both
            // the animator state name and the "pattern" integer. For example, "P_2_5" with rotateC
            // false gives scale (-1,1,1) and plays state "5".
            if (pathId.Substring(0, 1) == "P") //特殊群組
            {
                string[] groupPathType = targetGroup.pathId.Split('_');
                if (groupPathType[1] == "1")
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(1f, 1f, 1);
                    else transform.localScale = new Vector3(1f, -1f, 1);
                }
                else if (groupPathType[1] == "2")
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(-1f, 1f, 1);
                    else transform.localScale = new Vector3(-1f, -1f, 1);
                }
                else if (groupPathType[1] == "3")
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(-1f, -1f, 1);
                    else transform.localScale = new Vector3(-1f, 1f, 1);
                }
                else if (groupPathType[1] == "4")
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(1f, -1f, 1);
                    else transform.localScale = new Vector3(1f, 1f, 1);
                }

                // At exactly the spawn time each animator starts from zero. Otherwise only active
                // animators resume, at elapsed/sustain; for example, spawn 10, sustain 20 and time
                // 15 give a normalized time of 0.25.
                for (int i = 0; i < specialAnim.Length; i++)
                {
                    if (curGameTime == group.spawnTime)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(groupPathType[2]));
                        specialAnim[i].Play(groupPathType[2]);
                    }
                    else if (specialAnim[i].gameObject.activeInHierarchy == true)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(groupPathType[2]));
                        specialAnim[i].Play(groupPathType[2], 0, (float)((curGameTime - group.spawnTime) / group.sustainTime));
                    }
                }

                // Special groups sit at the holder origin and move only through their animators,
                // so the route setup below is skipped.
                isSpecialG = true;
                transform.parent = pv.fishHolder.transform;
                transform.localPosition = Vector3.zero;
                return;
            }
            else if (isSpecialG == true)
            {
                // Reached when isSpecialG is still set from an earlier "P" spawn, since nothing in
                // SpawnGroup clears it.
                transform.parent = pv.fishHolder.transform;
                transform.localPosition = Vector3.zero;
                return;
            }


            RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
            startPosition = path.start;
            endPosition = path.end;

            transform.parent = pv.fishHolder.transform;
            if (!rotateC)
                transform.localScale = Vector3.one;
            else transform.localScale = new Vector3(1f, -1f, 1);

            // The z rotation is the angle between the route and up, negated when the route heads
            // right. For example, (0,0) to (1,1) gives -45 degrees, which turns local up toward
            // +x.
            transform.rotation = Quaternion.Euler(0, 0,
                ((endPosition.x - startPosition.x > 0) ? -1 : 1) *
                Vector2.Angle(endPosition - startPosition, Vector2.up));
            // Places a group spawned mid-route at its current point at once, rather than at its
            // start.
            UpdateGroupPosition(curGameTime);
        }

        //stun the group in 10 seconds
        public void EnableStunEffect()
        {
            // The freeze lasts only until the next UpdateGroupPosition call, which calls
            // DisableStunEffect first.
            isStun = true;
            stunTime = 10f;
            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 0;
            }

            for (int i = 0; i < fishList.Count; i++)
            {
                fishList[i].EnableStunEffect();
            }
        }

        public void DisableStunEffect()
        {
            isStun = false; 
            for (int i = 0; i < specialAnim.Length; i++)
            {
                specialAnim[i].speed = 1;
            }
            for (int i = 0; i < fishList.Count; i++)
            {
                fishList[i].DisableStunEffect();
            }
        }

        public string GetSpecialPathId()
        {
            // Returns the third '_' segment, for example "5" for "P_2_5"; an id with fewer than
            // three segments throws.
            string[] groupPathType = pathId.Split('_');
            return groupPathType[2];
        }

        //回傳true代表群體泳行已經完成
        private bool UpdateGroupPosition(double currentTime)
        {
            if (isStun)
            {
                DisableStunEffect();
            }

            // While stunTime is positive the group is treated as 10 time units behind. For
            // example, a current time of 30 is used as 20.
            if (stunTime > 0)
            {
                currentTime -= stunTime;
            }

            // The window includes both ends. For example, with spawn 10 and sustain 20, a time of
            // 20 gives the fraction 0.5 and the group sits at the midpoint.
            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime)
            {
                if (!isSpecialG)
                {
                    transform.localPosition = startPosition + (endPosition - startPosition) *
                       (float)((currentTime - group.spawnTime) / group.sustainTime);
                }
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZaxis);
                gameObject.SetActive(true);
            }
            else if (currentTime < group.spawnTime)
            {
                // Before its spawn time the group is reset to its start and hidden.
                DisableFish();
            }
            else
            {
                return true; //路徑移動已經完成，開始刪除魚群
            }
            return false;
        }

        //魚群移出遊戲層前的react
        public void SpeedUpGroupPosition()
        {
            // Makes the speed-up run only once per spawn.
            if (isSwimming == false)
            {
                return;
            }
            isSwimming = false;

            if (groupAnimator != null)
                groupAnimator.speed = 3.0f;
            foreach (var item in fishList)
            {
                if (item != null)
                {
                    item.SpeedUpAnimation();
                    // Looks up the scene's Fish_GameAreaBehavior on every call instead of using
                    // the gameArea field.
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(item.fish.targetId);
                }
            }

            // After a three-second tween to the route end, DisableFish resets and hides the group.
            LeanTween.moveLocal(gameObject, endPosition, 3.0f).setOnComplete(DisableFish);
        }

        private void DisableFish()
        {
            transform.localPosition = startPosition;
            gameObject.SetActive(false);
            foreach (var item in fishList)
            {
                if (item != null)
                {
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(item.fish.targetId);
                    //移去這隻魚，因為這隻魚已經死掉了
                }
            }
        }
        public bool SwimGroup(double curGameTime)
        {
            return UpdateGroupPosition(curGameTime);
        }

        public void RemoveFish(FishBehavior fb)
        {
            // Only a fish that is in fishList is unregistered from the game area.
            foreach (var item in fishList)
            {
                if (item == fb)
                {
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(item.fish.targetId);
                    //移去這隻魚，因為這隻魚已經死掉了
                }
            }
            fishList.Remove(fb);
            // Dropping the group is left to the pool view once its last fish is gone.
            if (fishList.Count == 0)
            {
                pv.RemoveGroup(this);
            }
        }


        public void RemoveSpecialFish(FishBehavior fb)
        {
            foreach (var item in fishList)
            {
                if(item == fb)
                {
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(item.fish.targetId);
                    //移去這隻魚，因為這隻魚已經死掉了
                }
            }
            fishList.Remove(fb);
            if (fishList.Count == 0)
            {
                // Same as RemoveFish, except the pool view is told through its special-group
                // removal.
                pv.RemoveSpecialGroup(this);
            }
        }
        	
        public void DestroyFish()
		{
            // Destroy(this) removes only this component; the GameObject and its children stay.
            Destroy(this);
		}
    }
}
