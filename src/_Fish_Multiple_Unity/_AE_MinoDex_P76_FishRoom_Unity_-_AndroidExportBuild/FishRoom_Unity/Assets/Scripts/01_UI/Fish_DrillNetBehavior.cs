/*
 * Collects the targets a drill-net object touches and reports them in batches. OnTriggerEnter2D
 * finds the creature behavior on the parents of each collider tagged "Fish" and plays its hit
 * effect. When gv.myOwnGun is true it also records the creature's targetId in hitFishList. Update
 * counts timer down; once it reaches zero with anything recorded, it sends the whole list through
 * gv.HitUnit with thisGunType and bulletId, clears the list and restarts the 0.1-second wait.
 * hitFishList is created in Start, so both callbacks depend on Start having run first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4 {
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        /// <summary>
        /// Passed unchanged to every gv.HitUnit call, and stays -1 until something assigns it.
        /// </summary>
        public long bulletId = -1;
        public double betAmount;
        public int thisGunType;
        public GunView gv;

        /// <summary>
        /// Holds the target ids waiting to be reported. It also stops one target from being counted
        /// twice within the same batch.
        /// </summary>
        private List<int> hitFishList;
        /// <summary>
        /// Holds the seconds left before the next batch may be sent. The timer keeps falling below
        /// zero while nothing is recorded, so the first hit after a quiet spell goes out on the
        /// very next frame.
        /// </summary>
        private float timer = 0.1f;
        private void Start()
        {
            hitFishList = new List<int>();
        }


        private void Update()
        {
            timer -= Time.deltaTime;
            // Both conditions are needed, and with an empty list nothing is sent and the timer is
            // not reset. Example: after a flush resets timer to 0.1, hits recorded 0.02 s and 0.05
            // s later go out together in one call about 0.1 s after the flush.
            if (timer <= 0 && hitFishList.Count > 0)
            {
                if (gv.myOwnGun)
                {
                    gv.HitUnit(
                    1, thisGunType, hitFishList.ToArray(), this.bulletId);
                    // Clearing also ends the duplicate check. A target that triggers again after
                    // this point is reported again in the next batch.
                    hitFishList.Clear();
                    timer = 0.1f;
                }
                
            }
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
           
            // Each creature kind is looked up separately. Because every branch checks the same
            // hitFishList, a targetId already added by one branch is not added again by a later
            // one.
            if (other.tag == "Fish")
            {
                FishBehavior fb = other.GetComponentInParent<FishBehavior>();
                if (fb != null)
                {
                    if (!hitFishList.Contains(fb.fish.targetId))
                    {
                        // Only a gun with myOwnGun set records the hit for reporting. Otherwise
                        // the list stays empty, so the id check above never blocks and the hit
                        // effect plays on every entry.
                        if(gv.myOwnGun)
                        {
                            hitFishList.Add(fb.fish.targetId);
                        }
                        
                        fb.HitFishEffect();
                    }
                }
                TacoBehavior tb = other.GetComponentInParent<TacoBehavior>();
                if (tb != null)
                {
                    if (!hitFishList.Contains(tb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(tb.fish.targetId);
                        }
                            
                        tb.HitFishEffect();
                    }
                }
                DragonBehavior db = other.GetComponentInParent<DragonBehavior>();
                if (db != null)
                {
                    if (!hitFishList.Contains(db.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(db.fish.targetId);
                        }
                            
                        db.HitFishEffect();
                    }
                }
                CrabBehavior cb = other.GetComponentInParent<CrabBehavior>();
                if (cb != null)
                {
                    if (!hitFishList.Contains(cb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(cb.fish.targetId);
                        }
                            
                        cb.HitFishEffect();
                    }
                }
                BulbFishBehavior bfb = other.GetComponentInParent<BulbFishBehavior>();
                if (bfb != null)
                {
                    if (!hitFishList.Contains(bfb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(bfb.fish.targetId);
                        }
                            
                        bfb.HitFishEffect();
                    }
                }
                CrocodileBehavior clb = other.GetComponentInParent<CrocodileBehavior>();
                if (clb != null)
                {
                    if (!hitFishList.Contains(clb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(clb.fish.targetId);
                        }
                            
                        clb.HitFishEffect();
                    }
                }
                Dragon2Behavior dbb = other.GetComponentInParent<Dragon2Behavior>();
                if (dbb != null)
                {
                    if (!hitFishList.Contains(dbb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(dbb.fish.targetId);
                        }
                            
                        dbb.HitFishEffect();
                    }
                }
                TurtleBehavior ttb = other.GetComponentInParent<TurtleBehavior>();
                if (ttb != null)
                {
                    if (!hitFishList.Contains(ttb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(ttb.fish.targetId);
                        }
                            
                        ttb.HitFishEffect();
                    }
                }
            }
        }
    }


}
