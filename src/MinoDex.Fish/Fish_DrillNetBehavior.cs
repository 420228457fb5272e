/*
 * Batches the targets that a drill-net projectile touches and reports them through its GunView.
 * OnTriggerEnter2D checks each collider tagged "Fish" against six behaviour types and plays their
 * hit effect. For the local player's own gun it also records each target id. Update sends the
 * recorded ids in one HitUnit call at most every 0.1 seconds and then empties the list, so each
 * batch holds each id at most once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public long bulletId = -1;
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        private List<int> hitFishList;
        /// <summary>
        /// Seconds until the next batch may be sent. It keeps counting below zero while nothing is
        /// recorded, so the first hit after a quiet spell goes out on the next frame.
        /// </summary>
        private float timer = 0.1f;
        // Start is called before the first frame update
        void Start()
        {
            hitFishList = new List<int>();
        }

        // Update is called once per frame
        void Update()
        {
            timer -= Time.deltaTime;
            // An empty list is never sent, even after the timer runs out.
            if (timer <= 0 && hitFishList.Count > 0)
            {
                if (gv.myOwnGun)
                {
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                    // Clearing lets a target that leaves and re-enters the trigger be counted
                    // again in a later batch.
                    hitFishList.Clear();
                    timer = 0.1f;
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                FishBehavior f = other.GetComponentInParent<FishBehavior>();

                // The Contains check only filters on the owning client. Elsewhere the list stays
                // empty, so the effect plays on every entry.
                if (f != null && !hitFishList.Contains(f.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(f.fish.targetId);
                    }

                    f.HitFishEffect();
                }

                TacoBehavior f2 = other.GetComponentInParent<TacoBehavior>();

                if (f2 != null && !hitFishList.Contains(f2.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(f2.fish.targetId);
                    }

                    f2.HitFishEffect();
                }

                DragonBehavior f3 = other.GetComponentInParent<DragonBehavior>();

                if (f3 != null && !hitFishList.Contains(f3.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(f3.fish.targetId);
                    }

                    f3.HitFishEffect();
                }

                CrabBehavior f4 = other.GetComponentInParent<CrabBehavior>();

                if (f4 != null && !hitFishList.Contains(f4.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(f4.fish.targetId);
                    }

                    f4.HitFishEffect();
                }

                BulbFishBehavior f5 = other.GetComponentInParent<BulbFishBehavior>();

                if (f5 != null && !hitFishList.Contains(f5.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(f5.fish.targetId);
                    }

                    f5.HitFishEffect();
                }

                CrocodileBehavior f6 = other.GetComponentInParent<CrocodileBehavior>();

                if (f6 != null && !hitFishList.Contains(f6.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(f6.fish.targetId);
                    }

                    f6.HitFishEffect();
                }
            }
        }
    }
}
