/*
 * Moves one group of pooled fish across the table by game time. SpawnGroup gives each target in
 * the group a matching child FishBehavior, registers it with the PoolView, and then does one of
 * two things: path ids starting with "P" play a pattern animation, and other groups are placed on
 * a straight route taken from the PoolView's RouteCollection. SwimGroup is then called with the
 * current game time to set the position, and it returns true once the sustain time has passed.
 * SpeedUpGroupPosition sends the group off to its end point, and RemoveFish drops fish one at a
 * time until the group asks the PoolView to remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    public class GroupBehavior : MonoBehaviour
    {

        private Animator groupAnimator;
        private PoolView pv;
        private List<FishBehavior> fishList;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private bool isSwimming = false;

        public TargetObject group { get; private set; }

        public string pathId = "";
        public Animator[] specialAnim;
        public bool isSpecialG; //is special group
        public float randomZaxis;

        private void Awake()
        {
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            // Random local z in the range 0 to 50, written into the position by every
            // UpdateGroupPosition call.
            randomZaxis = UnityEngine.Random.Range(0, 50f);
        }


        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC)
        {
            isSwimming = true;
            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            // Includes inactive children. Each fish matched below is removed from this list, so
            // one child serves only one target.
            List<FishBehavior> fishPool = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));

            for (int i = 0; i < targetGroup.targetInfo.Length; i++)
            {
                int realType = 0;
                // realType ends as the index of the last remaining fish whose FishType matches the
                // target; if none matches it stays 0, so the first remaining fish is used.
                for (int j = 0; j < fishPool.Count; j++)
                {
                    if (fishPool[j].FishType == targetGroup.targetInfo[i].targetType)
                    {
                        realType = j;
                    }
                    fishPool[j].InitFish(group.targetInfo[i], this, pv);

                }

                if (!fishList.Contains(fishPool[realType])) fishList.Add(fishPool[realType]);
                pv.AddFish(group.targetInfo[i].targetId, fishPool[realType]);
                fishPool.RemoveAt(realType);


            }

            pathId = targetGroup.pathId;
            // Pattern ids are split on '_': part 1 chooses a mirror scale and part 2 is both the
            // "pattern" integer and the state name played. For example, "P_2_5" gives scale
            // (-1,1,1), or (-1,-1,1) with rotateC, and plays state "5".
            if (pathId.Substring(0, 1) == "P")//special fish pattern
            {
                string[] strArr = targetGroup.pathId.Split('_');

                if (strArr[1] == "1") //right down
                {
                    // In every branch rotateC inverts the y scale of the unrotated case.
                    if (!rotateC)
                        transform.localScale = new Vector3(1, 1, 1);
                    else
                        transform.localScale = new Vector3(1, -1, 1);
                }
                else if (strArr[1] == "2") //right up
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(-1, 1, 1);
                    else
                        transform.localScale = new Vector3(-1, -1, 1);
                }
                else if (strArr[1] == "3") //left up
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(-1, -1, 1);
                    else
                        transform.localScale = new Vector3(-1, 1, 1);
                }

                else if (strArr[1] == "4") //left down
                {
                    if (!rotateC)
                        transform.localScale = new Vector3(1, -1, 1);
                    else
                        transform.localScale = new Vector3(1, 1, 1);
                }

                for (int i = 0; i < specialAnim.Length; i++)
                {
                    if (curGameTime == group.spawnTime)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(strArr[2]));
                        specialAnim[i].Play(strArr[2]);
                    }
                    else
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(strArr[2]));
                        // Starts part way through, at the elapsed fraction of the sustain time.
                        // With spawn 10, sustain 20 and current time 15, playback begins at 0.25.
                        specialAnim[i].Play(strArr[2], 0, (float)((curGameTime - group.spawnTime) / group.sustainTime));
                    }
                }

                isSpecialG = true;
                transform.parent = pv.fishHolder.transform;
                transform.localPosition = Vector3.zero;
            }
            else
            {
                // A group already flagged special, whether from the inspector or an earlier
                // pattern spawn, is only centred and gets no route.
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
                        transform.localScale = Vector3.one;
                    else
                        transform.localScale = new Vector3(1, -1, 1);

                    // Turns the group to face along its route: the angle from up is negated when
                    // moving right. Start (0,0) and end (1,0) give 90 degrees, which becomes a z
                    // rotation of -90.
                    transform.rotation = Quaternion.Euler(0, 0, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));

                    UpdateGroupPosition(curGameTime);
                }
                

            }
        }

        public string GetSpecialPathId()
        {
            // Needs a path id with at least three '_'-separated parts.
            return pathId.Split('_')[2];
        }

        private bool UpdateGroupPosition(double currentTime)
        {
   
            // Only time past spawnTime plus sustainTime returns true. Before spawnTime the group
            // is hidden and false is returned. With spawn 10, sustain 20 and time 25, a routed
            // group sits 0.75 of the way along.
            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime)
            {
                if(!isSpecialG)
                    transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);

                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZaxis);
                gameObject.SetActive(true);
            }
            else if (currentTime < group.spawnTime)
            {
                DisableFish();
            }
            else
            {
                return true;
            }
            return false;

        }

        public void SpeedUpGroupPosition()
        {
            // Lets the speed-up run once per spawn; SpawnGroup sets the flag again.
            if (!isSwimming) return;
            isSwimming = false;
            if (groupAnimator != null) groupAnimator.speed = 3;
            foreach (FishBehavior fb in fishList)
            {
                if (fb != null)
                {
                    fb.SpeedUpAnimation();
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fb.fish.targetId);
                }
            }
            // Tweens to endPosition over 3 seconds, then DisableFish puts the group back at
            // startPosition and hides it.
            LeanTween.moveLocal(gameObject, endPosition, 3).setOnComplete(DisableFish);


        }

        private void DisableFish()
        {

            transform.localPosition = startPosition;
            gameObject.SetActive(false);
            foreach (FishBehavior fb in fishList)
            {
                if (fb != null)
                {
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fb.fish.targetId);
                }
            }
        }

        public bool SwimGroup(double curGameTime)
        {
            return UpdateGroupPosition(curGameTime);
        }

        /// <summary>
        /// Clears the fish's target from the game area before the fish is dropped; once the last
        /// fish is gone, the PoolView removes this group.
        /// </summary>
        public void RemoveFish(FishBehavior fb)
        {
            foreach (FishBehavior fbList in fishList)
            {
                if (fbList == fb)
                {
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fbList.fish.targetId);
                }
            }
            fishList.Remove(fb);
            if (fishList.Count == 0)
            {
                pv.RemoveGroup(this);
            }
        }

    }
}
