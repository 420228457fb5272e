/*
 * Moves one group of fish along its spawn schedule. SpawnGroup binds the child FishBehavior
 * objects to the server's target list and registers them with PoolView. It then places the group
 * on a straight route or, for path ids starting with P, C, D or T, leaves motion to animators.
 * SwimGroup takes the game time: the group is placed by the elapsed fraction of its sustain time,
 * hidden before spawn, and reports true once that time has passed. SpeedUpGroupPosition,
 * RemoveFish and NotifyGroupTimeOut end a group early and clear its fish from the game-area
 * dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class GroupBehavior : MonoBehaviour
    {
        // for default type of animation
        private Animator groupAnimator;

        // for special type of animation
        public Animator[] specialAnim;

        // for easier calculation of fish position
        private PoolView pv;
        /// <summary>
        /// Fish bound by SpawnGroup. RemoveFish shrinks the list and tells pv to drop the group
        /// once it is empty.
        /// </summary>
        private List<FishBehavior> fishList;

        //for swimming condition
        private Vector3 startPosition;
        private Vector3 endPosition;
        /// <summary>
        /// True from SpawnGroup until the first SpeedUpGroupPosition, which uses it so it runs only
        /// once.
        /// </summary>
        private bool isSwimming;

        public bool updateDirection;
        /// <summary>
        /// Set true by a P, C, D or T spawn. A later SpawnGroup with any other prefix then re-syncs
        /// the animators instead of following a route.
        /// </summary>
        public bool isSpecialG;
        /// <summary>
        /// Depth picked per instance in Awake, between 0 and 50, and written into z every time the
        /// group is positioned.
        /// </summary>
        public float randomZaxis;
        public TargetObject group { get; private set; }
        public string pathId = ""; //B_x_y_z
        private string markedPattern = "";
        private double markedSpawnGameTime;
        private int markedPatternId;
        private Fish_GameAreaBehavior gameArea;
        void Awake()
        {
            // Requires at least one child; that first child's Animator is the one sped up later.
            this.groupAnimator = this.transform.GetChild(0).GetComponent<Animator>();
            randomZaxis = Random.Range(0f, 50f);
        }

        public void SpawnGroup(PoolView poolView, Fish_GameAreaBehavior gameAreaBehavior, TargetObject targetGroup, double curGameTime, bool rotateC)
        {
            this.gameArea = gameAreaBehavior;
            this.isSwimming = true;
            this.group = targetGroup;
            this.pv = poolView;
            this.fishList = new List<FishBehavior>();
            // For each target, the remaining children are scanned and the last one whose FishType
            // equals its targetType is picked, or the first remaining child if none matches; the
            // pick is then removed. Every remaining child is re-initialised with the current
            // target, so each child keeps the data from the pass that picks it. Example: targets
            // of type 3 then 5, with children [A:5, B:3], pick B first and then A.
            List<FishBehavior> tempFishBehaviorList = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));
            for (int i = 0; i < targetGroup.targetInfo.Length; i++)
            {
                int index = 0;
                for (int j = 0; j < tempFishBehaviorList.Count; j++)
                {
                    if (tempFishBehaviorList[j].FishType == targetGroup.targetInfo[i].targetType)
                    {
                        index = j;
                    }
                    tempFishBehaviorList[j].InitFish(this.group.targetInfo[i], this, this.pv, this.gameArea);
                }
                if (!this.fishList.Contains(tempFishBehaviorList[index]))
                {
                    this.fishList.Add(tempFishBehaviorList[index]);
                }
                poolView.AddFish(this.group.targetInfo[i].targetId, tempFishBehaviorList[index]);
                tempFishBehaviorList.RemoveAt(index);
            }

            this.pathId = targetGroup.pathId;
            // Only the first character of the path id selects the mode; P, C, D and T mean
            // animator patterns with ids like P_2_5.
            string prefix = this.pathId.Substring(0, 1);
            if (prefix == "P" || prefix == "C" || prefix == "D" || prefix == "T")
            {
                // The second segment picks a mirror and rotateC negates Y. "1" or no segment gives
                // (1,1), "2" gives (-1,1), "3" gives (-1,-1) and "4" gives (1,-1); Y is negated
                // when rotateC is true. Any other value keeps the current scale.
                string[] info = targetGroup.pathId.Split('_');
                if (info.Length < 2)
                {
                    if (rotateC == false )
                    {
                        this.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else 
                    {
                        this.transform.localScale = new Vector3(1f, -1f, 1f);
                    }

                }
                else if(info[1] == "1")
                {
                    if(rotateC == false)
                    {
                        this.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else
                    {
                        this.transform.localScale = new Vector3(1f, -1f, 1f);
                    }
                }
                else if(info[1] == "2")
                {
                    if(rotateC == false)
                    {
                        this.transform.localScale = new Vector3(-1, 1f, 1f);
                    }
                    else
                    {
                        this.transform.localScale = new Vector3(-1f, -1f, 1f);
                    }
                }
                else if(info[1] == "3")
                {
                    if(rotateC == false)
                    {
                        this.transform.localScale = new Vector3(-1f, -1f, 1f);
                    }
                    else
                    {
                        this.transform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                }
                else if(info[1] == "4")
                {
                    if(rotateC == false)
                    {
                        this.transform.localScale = new Vector3(1f, -1f, 1f);
                    }
                    else
                    {
                        this.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
                this.markedPattern = prefix;
                this.markedPatternId = 0;

                // The third segment is the pattern id, so P_2_5 gives 5; without a third segment
                // the id is 0.
                if (info.Length > 2)//do have patternID
                {
                    this.markedPatternId = int.Parse(info[2]);
                }

                this.markedSpawnGameTime = curGameTime;

                if (this.specialAnim.Length == 1)
                {
                    this.specialAnim[0].SetInteger("pattern", this.markedPatternId);
                    // Starts the clip at the elapsed fraction of the sustain time: spawn 100,
                    // sustain 20 and game time 105 give 0.25.
                    this.specialAnim[0].Play(this.markedPatternId.ToString(), 0, (float)((curGameTime - this.group.spawnTime)/this.group.sustainTime));
                }
                else
                {
                    for (int i = 0; i < specialAnim.Length; i++) 
                    {
                        // With several animators, the pattern starts only when the spawn happens
                        // exactly at spawnTime; a late spawn leaves them as they are.
                        if (curGameTime == group.spawnTime) 
                        {
                            specialAnim[i].SetInteger("pattern", markedPatternId);
                            specialAnim[i].Play(this.markedPatternId.ToString());
                        }

                    }
                }

                this.isSpecialG = true;

                this.transform.parent = pv.fishHolder.transform;
                this.transform.localPosition = Vector3.zero;
            }
            else
            {
                // A route-type spawn on an object already marked special seeks each child
                // animator's current clip to the elapsed fraction. It then returns without reading
                // a route.
                if(this.isSpecialG)
                {
                    this.transform.parent = pv.fishHolder.transform;
                    this.transform.localPosition = Vector3.zero;
                    Debug.Log((curGameTime - this.group.spawnTime) / this.group.sustainTime);
                    foreach(Animator animator in this.GetComponentsInChildren<Animator>())
                    {
                        float length;
                        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
                        length = clipInfo[0].clip.length;
                        string animName = clipInfo[0].clip.name;
                        animator.Play(animName, 0, (float)((curGameTime - this.group.spawnTime) / this.group.sustainTime));
                    }
                    return;
                }

                RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
                this.startPosition = path.start;
                this.endPosition = path.end;

                this.transform.parent = pv.fishHolder.transform;

                if (rotateC == false)
                {
                    this.transform.localScale = Vector3.one;
                }
                else
                {
                    this.transform.localScale = new Vector3(1f, -1f, 1f);
                }
                if (this.updateDirection == true)
                {
                    // Turns the group to face its travel direction. The angle to up is negated
                    // when moving right, so start (0,0) to end (1,0) gives -90 degrees.
                    this.transform.rotation = Quaternion.Euler(0, 0, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle(this.endPosition - this.startPosition, Vector2.up));
                }


                // Positions the group at once so a group spawned mid-route appears at its current
                // point.
                this.UpdateGroupPosition(curGameTime);
            }
        }

        private void AnimatorSetSpawnProgress(string formatData)
        {

            // Runs only for P patterns. formatData is key_spawnTime, where key indexes
            // specialAnim, and the clip restarts at progress 0.
            if (this.markedPattern != "P")
            {
                return;
            }


            string[] anim = formatData.Split('_');
            int key = int.Parse(anim[0]);
            float spawnTime = float.Parse(anim[1]);
            this.specialAnim[key].SetInteger("pattern", this.markedPatternId);
            float progress = 0;
            this.specialAnim[key].Play(this.markedPatternId.ToString(), 0, progress);
        }

        public string GetSpecialPathId()
        {
            // Returns the third underscore segment, so P_2_5 yields 5; the path id needs at least
            // three segments.
            string pathId = this.pathId.Split('_')[2];
            return pathId;
        }

        private bool UpdateGroupPosition(double currentTime)
        {
            // Within [spawnTime, spawnTime + sustainTime], non-special groups interpolate
            // linearly: spawn 10, sustain 20 and time 15 put them 25% along. Returns false while
            // waiting or swimming, and true only after the window.
            if (currentTime >= this.group.spawnTime && currentTime <= this.group.spawnTime + this.group.sustainTime)
            {
                if (!this.isSpecialG)
                {
                    this.transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - this.group.spawnTime) / this.group.sustainTime);
                }
                this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZaxis);
                this.gameObject.SetActive(true);
                
                return false;
            }

            if (currentTime < this.group.spawnTime)
            {
                // Before spawnTime the group is hidden at its start position.
                this.DisableFish();
                return false;
            }

            return true;
        }

        public void SpeedUpGroupPosition()
        {
            if (!this.isSwimming)
            {
                return;
            }

            // Cleared before anything else so repeated calls return at the guard.
            this.isSwimming = false;

            if (this.groupAnimator != null)
            {
                this.groupAnimator.speed = 3;
            }

            foreach (FishBehavior j in this.fishList)
            {
                if (j != null)
                {
                    j.SpeedUpAnimation();
                    this.gameArea.RemoveType(j.fish.targetId);
                }
            }

            // Glides to the route end over three seconds, then DisableFish hides the group.
            LeanTween.moveLocal(this.gameObject, this.endPosition, 3).setOnComplete(DisableFish);
        }

        /// <summary>
        /// Puts the group back at its route start, hides it and drops its remaining fish from the
        /// game area.
        /// </summary>
        private void DisableFish()
        {
            this.transform.localPosition = this.startPosition;
            this.gameObject.SetActive(false);

            foreach (FishBehavior j in this.fishList)
            {
                if (j != null)
                {
                    this.gameArea.RemoveType(j.fish.targetId);
                }
            }
        }

        public bool SwimGroup(double curGameTime)
        {
            return this.UpdateGroupPosition(curGameTime);
        }

        public void RemoveFish(FishBehavior fb)
        {
            // Removes the fish from the game area before dropping it from the list; when the last
            // fish goes, pv removes the whole group.
            foreach (FishBehavior j in this.fishList)
            {
                if (j == fb)
                {
                    this.gameArea.RemoveType(j.fish.targetId);
                }
            }
            
            this.fishList.Remove(fb);
            if (this.fishList.Count == 0)
            {
                this.pv.RemoveGroup(this);
            }
        }

        public void NotifyGroupTimeOut()
        {
            // Only notifies each fish; the list and the game-area entries are not changed here.
            foreach (FishBehavior j in this.fishList)
            {
                if (j != null)
                {
                    j.NotifyFishRemoved();
                }
            }
        }
    }
}
