/*
 * Sets up and moves one pooled group of fish. SpawnGroup pairs each target entry with a child
 * FishBehavior, registers it with the pool view, and then either mirrors and plays a keyed
 * animation for ids starting with "P" or aligns the group along a straight route. The caller then
 * calls SwimGroup every tick with game time; it interpolates the position inside the spawn window
 * and reports when the window has passed. Stun pauses the special animators and shifts the time
 * used for placement, SpeedUpGroupPosition tweens the group out, and RemoveFish drops the group
 * from the pool view once its last fish is gone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class GroupBehavior : MonoBehaviour
    {

        /// <summary>
        /// Taken from the first child in Awake, so the prefab needs at least one child.
        /// </summary>
        private Animator groupAnimator;
        public Animator[] specialAnim;
        public bool isSpecialG;
        public string pathId = "";
        private PoolView pv;
        private List<FishBehavior> fishList;
        public float randomZaxis;
        public TargetObject group
        {
            get;
            private set;
        }

        private Vector3 startPosition;
        private Vector3 endPosition;

        public bool isStun;
        public double stunTime;
        private bool isSwimming;

        public Fish_GameAreaBehavior gameArea;
        private void Awake()
        {
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            // A depth between 0 and 50, fixed per instance and written to z on every position
            // update.
            randomZaxis = UnityEngine.Random.Range(0f, 50f);
        }
        
        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC, Fish_GameAreaBehavior _gameArea)
        {
            //初始状态
            gameArea = _gameArea;
            isSwimming = true;
            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            List<FishBehavior> fishPrefab = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));

            // Needs at least as many child fish as target entries; each pass consumes one prefab.
            for (int i = 0; i < targetGroup.targetInfo.Length; i++)
            {
                int index = 0;
                for (int j = 0; j < fishPrefab.Count; j++)
                {
                    // The last child whose type matches wins; with no match, index stays 0 and the
                    // first remaining child is used.
                    if (fishPrefab[j].FishType == targetGroup.targetInfo[i].targetType)
                    {
                        index = j;
                    }
                    // Every remaining child is initialised with entry i, but the matched one is
                    // removed below, so its final init is the entry it was paired with.
                    fishPrefab[j].InitFish(group.targetInfo[i], this, pv, gameArea);
                }

                if (!fishList.Contains(fishPrefab[index]))
                    fishList.Add(fishPrefab[index]);
                pv.AddFish(group.targetInfo[i].targetId, fishPrefab[index]);

                // Removing the paired prefab keeps it from being matched to a later entry.
                fishPrefab.RemoveAt(index);
            }
            pathId = targetGroup.pathId;
            // For these ids the parts split by '_' are read as: second part picks one of four
            // mirrorings, third part is an integer pattern and an animation state name. For
            // example, "P_2_5" gives scale (-1,1,1), or (-1,-1,1) with rotateC, and plays state
            // "5" with pattern 5.
            if (pathId.Substring(0, 1) == "P")
            {
                string[] pid = targetGroup.pathId.Split('_');
                if (pid[1] == "1")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(1, 1, 1);//左右
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, -1, 1);//上下
                    }
                }
                else if (pid[1] == "2")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(-1, 1, 1);//左右
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, -1, 1);//上下
                    }
                }
                else if (pid[1] == "3")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(-1, -1, 1);//左右
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, 1, 1);//上下
                    }
                }
                else if (pid[1] == "4")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(1, -1, 1);//左右
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, 1, 1);//上下
                    }
                }
                for (int i = 0; i < specialAnim.Length; i++)
                {
                    if (curGameTime == group.spawnTime)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(pid[2]));
                        specialAnim[i].Play(pid[2]);
                    }
                    else
                    {
                        if (specialAnim[i].gameObject.activeInHierarchy)
                        {
                            specialAnim[i].SetInteger("pattern", int.Parse(pid[2]));
                            // Starts the clip part-way through. For example, spawn 100, sustain 20
                            // and current 105 give a normalized time of 0.25.
                            specialAnim[i].Play(pid[2], 0, (float)((curGameTime - group.spawnTime) / group.sustainTime));
                        }
                    }
                }
                isSpecialG = true;
                transform.parent = pv.fishHolder.transform;
                transform.localPosition = Vector3.zero;
            }
            else
            {
                // Once a group has spawned on a "P" id, isSpecialG stays set, so later spawns of
                // this instance sit at the holder origin instead of on a route.
                if (isSpecialG)
                {
                    transform.parent = pv.fishHolder.transform;
                    transform.localPosition = Vector3.zero;
                }
                else
                {
                    RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
                    startPosition = path.start;
                    endPosition = path.end;
                    transform.parent = pv.fishHolder.transform;
                    if (!rotateC)
                    {
                        transform.localScale = Vector3.one;
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, -1, 1);
                    }
                    // The signed angle between the route and up. A route from (0,0) to (1,1) is 45
                    // degrees from up and moves right, so z rotation is -45.
                    transform.rotation = Quaternion.Euler(0, 0, ((endPosition.x - startPosition.x) > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));
                    UpdateGroupPosition(curGameTime);
                }
            }
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // Adds a 10-unit delay to all later placement, because UpdateGroupPosition subtracts
            // it from the time.
            stunTime = 10;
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
            return pathId.Split('_')[2];
        }
        
        private bool UpdateGroupPosition(double currentTime)
        {
            // Any stun is lifted on the next update, so stun only pauses the animators until then.
            if (isStun)
            {
                DisableStunEffect();
            }
            // For example, with stunTime 10, a current time of 50 is placed as 40.
            if(stunTime > 0)
            {
                currentTime = currentTime - stunTime;
            }

            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime)
            {
                if (!isSpecialG)
                    transform.localPosition = startPosition + ((endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime));
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZaxis);
                gameObject.SetActive(true);
                return false;
            }
            else if (currentTime < group.spawnTime)
            {
                DisableFish();
            }
            else
            {
                // True only once the time is past the window, which tells the caller the group has
                // finished.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 加速鱼群游动
        /// </summary>
        public void SpeedUpGroupPosition()
        {
            // isSwimming is set in SpawnGroup, so the speed-up runs at most once per spawn.
            if (!isSwimming) return;
            isSwimming = false;
            if(groupAnimator != null)
                groupAnimator.speed = 3;
            foreach (FishBehavior fb in fishList)
            {
                if (fb != null)
                {
                    fb.SpeedUpAnimation();
                    Fish_GameAreaBehavior GA = FindObjectOfType<Fish_GameAreaBehavior>();
                    GA.RemoveType(fb.fish.targetId);
                }
            }
            // Moves to the route end over 3 seconds, then hides the group through DisableFish.
            LeanTween.moveLocal(gameObject, endPosition, 3).setOnComplete(DisableFish);
        }
        /// <summary>
        /// 鱼死亡
        /// </summary>
        private void DisableFish()
        {
            // Resetting to the start lets the pooled object reappear in the right place when it is
            // reused.
            transform.localPosition = startPosition;
            gameObject.SetActive(false);
            foreach (FishBehavior fb in fishList)
            {
                if (fb != null)
                {
                    Fish_GameAreaBehavior GA = FindObjectOfType<Fish_GameAreaBehavior>();
                    GA.RemoveType(fb.fish.targetId);
                }
            }
        }
        
        public bool SwimGroup(double curGameTime)
        {
            return UpdateGroupPosition(curGameTime);
        }

        public void RemoveFish(FishBehavior fb)
        {
            foreach (FishBehavior b in fishList)
            {
                // Only the matching fish's type is removed from the game area.
                if (b == fb)
                {
                    Fish_GameAreaBehavior GA = FindObjectOfType<Fish_GameAreaBehavior>();
                    GA.RemoveType(b.fish.targetId);
                }
            }

            fishList.Remove(fb);
            if (fishList.Count == 0) //等于零说明已经打完一回合游戏，清空场景捕获鱼群的列表
            {
                pv.RemoveGroup(this);
            }
        }

        public void DestroyFish()
        {
            // Removes only this component; the GameObject and its fish stay in the scene.
            Destroy(this);
        }
    }
}
