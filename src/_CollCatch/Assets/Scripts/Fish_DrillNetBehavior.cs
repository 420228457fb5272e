/*
 * Collects fish touched by a drill's net and reports them to the gun view in batches. Each trigger
 * contact with a collider tagged "Fish" is checked against six fish behaviour types on its
 * parents. A new target id is recorded only when the gun belongs to the local player, but the hit
 * effect plays for any gun. Update sends the recorded ids through HitUnit at most every 0.1
 * seconds and then clears the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish5
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        /// <summary>
        /// Created in Start. Because it is cleared after each report, a fish that triggers again
        /// later is counted again in a later batch.
        /// </summary>
        private List<int> hitFishList;
        /// <summary>
        /// Reset only after a report is sent. While no hits arrive it stays at or below zero, so
        /// the next hit goes out on the very next frame.
        /// </summary>
        private float timer = 0.1f;
        public long bulletId = -1;

        // Use this for initialization
        void Start()
        {
            hitFishList = new List<int>();

        }

        // Update is called once per frame
        void Update()
        {
            timer -= Time.deltaTime;
            if (timer <= 0 && hitFishList.Count > 0 && gv.myOwnGun)
            {
                // Passes an array copy of the ids, so clearing the list afterwards does not affect
                // the report.
                gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                hitFishList.Clear();
                timer = 0.1f;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                    // Duplicate ids are skipped only within the current batch. For another
                    // player's gun the list stays empty, so the effect plays on every contact.
                    if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                // These are separate checks rather than else-if, so each matching behaviour type
                // on the parents is handled in turn.
                if (other.GetComponentInParent<TacoBehavior>() != null)
                {
                    TacoBehavior fish = other.GetComponentInParent<TacoBehavior>();
                    if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<DragonBehavior>() != null)
                {
                    DragonBehavior fish = other.GetComponentInParent<DragonBehavior>();
                    if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<CrabBehavior>() != null)
                {
                    CrabBehavior fish = other.GetComponentInParent<CrabBehavior>();
                    if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<BulbFishBehavior>() != null)
                {
                    BulbFishBehavior fish = other.GetComponentInParent<BulbFishBehavior>();
                    if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }
                if (other.GetComponentInParent<CrocodileBehavior>() != null)
                {
                    CrocodileBehavior fish = other.GetComponentInParent<CrocodileBehavior>();
                    if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }
            }
        }

    }
}
