/*
 * Moves a pooled group of fish along a route for a set time window and handles stun and early
 * exit. SpawnGroup must run first: it pairs pooled fish with the group's targets, registers them
 * with the pool view, and places the group either on a straight route or at the holder origin for
 * "P" paths driven by animators. SwimGroup is then called with the game clock and returns true
 * once the window has passed. Stun, speed-up and fish removal act on the shared fish list, and
 * each of them tells the game area to drop the fish's target id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish5
{
    public class GroupBehavior : MonoBehaviour
    {
        Animator groupAnimator;
        PoolView pv;

        List<FishBehavior> fishList;
        Vector3 startPosition;
        Vector3 endPosition;

        bool isSwimming;

        public Animator [] specialAnim;

        public bool isSpecialG;
        public float randomZaxis;
        public bool isStun;
        public double stunTime;

        public TargetObject group { get; private set; }

        public string pathId = "";
        public Fish_GameAreaBehavior gameArea;

        void Awake()
        {
            // The group animator must sit on the first child, and SpeedUpGroupPosition checks it
            // for null.
            groupAnimator = transform.GetChild(0).GetComponent<Animator>();
            // Random depth from 0 to 50, which UpdateGroupPosition reapplies on every update.
            randomZaxis = Random.Range(0f, 50f);
        }

        public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC, Fish_GameAreaBehavior _gameArea)
        {
            gameArea = _gameArea;
            isSwimming = true;
            group = targetGroup;
            pv = poolView;
            fishList = new List<FishBehavior>();
            // Includes inactive children, so pooled fish that are hidden still count as
            // candidates.
            List<FishBehavior> poolFishList = new List<FishBehavior>(GetComponentsInChildren<FishBehavior>(true));
            for (int i = 0; i < targetGroup.targetInfo.Length; i++)
            {
                // Falls back to index 0 when no remaining fish matches the target type.
                int fishBehaviorIndex = 0;
                // Picks the last matching fish. Every remaining fish is initialized with entry i,
                // so the chosen one is left holding entry i's data before it is removed.
                for (int j = 0; j < poolFishList.Count; j++)
                {
                    if (poolFishList[j].FishType == targetGroup.targetInfo[i].targetType)
                    {
                        fishBehaviorIndex = j;
                    }
                    poolFishList[j].InitFish(group.targetInfo[i], this, pv, gameArea);
                }
                if (!fishList.Contains(poolFishList[fishBehaviorIndex]))
                {
                    fishList.Add(poolFishList[fishBehaviorIndex]);
                }
                poolView.AddFish(group.targetInfo[i].targetId, poolFishList[fishBehaviorIndex]);
                // Removing the chosen fish keeps a later target entry from claiming the same fish.
                poolFishList.RemoveAt(fishBehaviorIndex);
            }
            pathId = targetGroup.pathId;
            // A "P" id has the form P_<n>_<pattern>. Part n (1–4) sets the mirroring, and rotateC
            // flips y on top of it; for example "P_2_…" with rotateC false gives scale (-1,1,1).
            // The pattern part must parse as an int.
            if (pathId.Substring(0, 1) == "P")
            {

                string[] idSplit = targetGroup.pathId.Split(new char[] { '_' });
                if(idSplit[1]=="1")
                {
                    if(!rotateC)
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, -1, 1);
                    }
                }
                else if (idSplit[1] == "2")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, -1, 1);
                    }
                }
                else if (idSplit[1] == "3")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(-1, -1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else if (idSplit[1] == "4")
                {
                    if (!rotateC)
                    {
                        transform.localScale = new Vector3(1, -1, 1);
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, 1, 1);
                    }
                }

                for (int i = 0; i < specialAnim.Length; i++)
                {
                    // Spawning exactly on time starts the animation from the beginning. Joining
                    // late seeks to the elapsed fraction instead, e.g. spawn 10, sustain 20 and
                    // clock 15 give 0.25.
                    if (curGameTime == group.spawnTime)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(idSplit[2]));
                        specialAnim[i].Play(idSplit[2]);
                    }
                    else if (specialAnim[i].gameObject.activeInHierarchy)
                    {
                        specialAnim[i].SetInteger("pattern", int.Parse(idSplit[2]));
                        specialAnim[i].Play(idSplit[2], 0, (float)((curGameTime - group.spawnTime) / group.sustainTime));
                    }
                }
                isSpecialG = true;
                transform.parent = pv.fishHolder.transform;
                transform.localPosition = Vector3.zero;
            }
            else
            {
                // A group that is still flagged special from an earlier spawn is parked at the
                // holder origin and gets no route.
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

                    // The group is turned so that its up axis points along the route. Start (0,0)
                    // and end (1,1) give 45° from up, and because x grows the sign is negative, so
                    // the z rotation is -45°.
                    transform.rotation = Quaternion.Euler(0, 0, (endPosition.x - startPosition.x > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));
                    UpdateGroupPosition(curGameTime);
                }

            }
        }

        public void EnableStunEffect()
        {
            isStun = true;
            // A fixed 10-unit offset that UpdateGroupPosition later subtracts from the clock.
            stunTime = 10;
            for (int i = 0; i < specialAnim.Length; i++)
            {
                // Speed 0 freezes the special-path animators; DisableStunEffect puts them back to
                // 1.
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
            string[] idSplit = pathId.Split(new char[] { '_' });
            return idSplit[2];
        }

        /// <summary>
        /// Returns true only once the window [spawnTime, spawnTime + sustainTime] has passed.
        /// Before the window the group is hidden and reset.
        /// </summary>
        bool UpdateGroupPosition(double currentTime)
        {
            // Any position update ends a running stun at once, which restores the animations.
            if (isStun)
            {
                DisableStunEffect();
            }

            if (stunTime > 0)
            {
                // Shifts the clock back so the group's progress is computed as if it were stunTime
                // earlier.
                currentTime = currentTime - stunTime;
            }

            if (currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime)
            {
                if (!isSpecialG)
                {
                    // Linear interpolation along the route: spawn 10, sustain 20 and clock 20 put
                    // the group halfway.
                    transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);
                }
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
            // Runs only once; later calls return early.
            if (!isSwimming)
            {
                return;
            }

            isSwimming = false;

            if (groupAnimator != null)
            {
                groupAnimator.speed = 3.0f;
            }

            foreach (FishBehavior fb in fishList)
            {
                if (fb != null)
                {
                    fb.SpeedUpAnimation();
                    FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(fb.fish.targetId);
                }
            }

            // After the three-second tween, DisableFish hides the group and resets it to its
            // start.
            LeanTween.moveLocal(this.gameObject, endPosition, 3.0f).setOnComplete(DisableFish);
        }

        void DisableFish()
        {
            // Resets to the route start before hiding, so the group reappears there when it is
            // reactivated.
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

        /// <summary>
        /// Callers drive the group with this each tick; true means the group's time window has
        /// passed.
        /// </summary>
        public bool SwimGroup(double curGameTime)
        {
            return UpdateGroupPosition(curGameTime);
        }

        public void RemoveFish(FishBehavior fb)
        {
            foreach (FishBehavior f in fishList)
			{
				if (f == fb)
				{
					FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(f.fish.targetId);
				}
			}

            // When the last fish leaves, the pool view is told to drop the whole group.
            fishList.Remove(fb);

            if (fishList.Count == 0)
            {
                pv.RemoveGroup(this);
            }

        }

        public void DestroyFish()
        {
            // Destroy(this) removes only this component; the GameObject stays in place.
            Destroy(this);
        }
    }
}
