/*
 * Moves one group of fish in a straight line across a timed window. SpawnGroup pairs each target
 * entry with a child FishBehavior of the same type, registers it with the PoolView, reads the
 * path's end points and orients the group. SwimGroup is then called with the game time and returns
 * true once the window has passed. SpeedUpGroupPosition sends the group quickly to its end point.
 * RemoveFish drops a caught fish and asks the pool to remove the group when none remain; each
 * removal also clears the fish's targetId in Fish_GameAreaBehavior.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex
{
    namespace Fish
    {
        public class GroupBehavior : MonoBehaviour
        {
            Animator groupAnimator;
            PoolView pv;

            List<FishBehavior> fishList;

            Vector3 startPosition;
            Vector3 endPosition;

            public TargetObject group { get; private set; }

            private bool isSwimming;

            private void Awake()
            {
                groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            }

            public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC)
            {
                isSwimming = true;

                group = targetGroup;
                pv = poolView;
                fishList = new List<FishBehavior>();

                List<FishBehavior> tempFishes = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>());

                // For each entry, the last remaining child whose FishType matches is chosen, or
                // the first child if none matches. Removing it afterwards keeps a child from being
                // reused, so there must be at least as many children as entries. InitFish runs on
                // every remaining child, but the chosen one's last call uses its own entry.
                for (int i = 0; i < targetGroup.targetInfo.Length; i++)
                {
                    int index = 0;
                    for (int j = 0; j < tempFishes.Count; j++)
                    {
                        if (tempFishes[j].FishType == targetGroup.targetInfo[i].targetType)
                            index = j;
                        tempFishes[j].InitFish(group.targetInfo[i], this, pv);
                    }
                    
                    if (!fishList.Contains(tempFishes[index]))
                        fishList.Add(tempFishes[index]);

                    pv.AddFish(targetGroup.targetInfo[i].targetId, tempFishes[index]);

                    tempFishes.RemoveAt(index);
                }

                RouteCollection.Path path = pv.rc.GetPath(targetGroup.pathId);
                startPosition = path.start;
                endPosition = path.end;

                transform.parent = pv.fishHolder.transform;

                // A y scale of -1 mirrors the group when rotateC is set.
                if (!rotateC)
                    transform.localScale = Vector3.one;
                else
                    transform.localScale = new Vector3(1,-1,1);

                // Vector2.Angle is unsigned, so the x direction picks the sign. For start (0,0)
                // and end (1,1), the angle is 45 and dx > 0, giving z = -45, which turns local up
                // toward +x.
                transform.rotation = Quaternion.Euler(0, 0, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));

                UpdateGroupPosition(curGameTime);
            }

            bool UpdateGroupPosition(double currentTime)
            {
                if (currentTime >= group.spawnTime && 
                    currentTime <= (group.spawnTime + group.sustainTime))
                {
                    // The fraction runs from 0 to 1 over the window. With spawn 10, sustain 20 and
                    // time 15, it is 0.25, a quarter of the way along.
                    transform.localPosition = startPosition + ((endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime));
                    gameObject.SetActive(true);
                }
                else if (currentTime < group.spawnTime)
                {
                    // Before spawn time, the group waits hidden at its start and reports false, so
                    // it stays in play.
                    DisableFish();
                }
                else
                    return true;

                return false;
            }

            public void SpeedUpGroupPosition()
            {
                // The flag makes the speed-up run only once per spawn.
                if (!isSwimming)
                    return;

                isSwimming = false;

                if (groupAnimator != null)
                    groupAnimator.speed = 3;

                foreach (FishBehavior fb in fishList)
                {
                    if (fb != null)
                    {
                        fb.SpeedUpAnimation();
                        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fb.fish.targetId);
                    }
                }

                // Tweens from the current spot to the end over 3 seconds, then DisableFish resets
                // the group to its start and hides it.
                LeanTween.moveLocal(gameObject, endPosition, 3).setOnComplete(DisableFish);
            }

            void DisableFish()
            {
                transform.localPosition = startPosition;
                gameObject.SetActive(false);

                foreach (FishBehavior fb in fishList)
                {
                    if (fb != null)
                        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fb.fish.targetId);
                }
            }

            public bool SwimGroup(double curGameTime)
            {
                return UpdateGroupPosition(curGameTime);
            }

            public void RemoveFish(FishBehavior fb)
            {
                foreach (FishBehavior fish in fishList)
                {
                    if (fish == fb)
                        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fish.fish.targetId);
                }

                // Once the list is empty, the group is handed back to the pool.
                fishList.Remove(fb);

                if (fishList.Count == 0)
                    pv.RemoveGroup(this);
            }
        }
    }
}
