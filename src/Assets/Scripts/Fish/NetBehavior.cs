/*
 * Acts as a short-lived net that collects the target ids of fish-tagged objects it overlaps and
 * plays their hit effects. When its timer runs out, it reports the collected ids once through the
 * GunView's HitUnit and then destroys itself. OnTriggerEnter2D fills the id list, and FixedUpdate
 * counts down and sends it. Six fish-like behaviour types are looked up on the collider's parents,
 * and a collider carrying several of them runs each matching block.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MinoDex.Fish5 {
    public class NetBehavior : MonoBehaviour {

        public double betAmount;
        public int thisGunType;
        /// <summary>
        /// Target ids already recorded by this net. It is used to skip repeat hits on the same
        /// target and is sent as the hit array.
        /// </summary>
        List<int> hitFishList = new List<int>();
        public GunView gv;
        public long bulletId = -1;
        public bool isSendHit = false;
        public bool isNotHitEffect = false;
        /// <summary>
        /// Seconds left before the net reports and destroys itself.
        /// </summary>
        public float timer = 0.1f;
        public GameObject selectedFish;

        void Start() {
        }

        void FixedUpdate() {
            timer -= Time.deltaTime;
            // Example: with ids 5 and 7 collected, expiry calls HitUnit(1, thisGunType, [5, 7],
            // bulletId) and then destroys the net. With no ids collected, nothing is sent.
            if (timer <= 0) {
                if (hitFishList.Count > 0 && !isSendHit) {
                    // Set before the call so that the report goes out at most once for this net.
                    isSendHit = true;
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                }
                Destroy(gameObject);
            }
        }

        void OnTriggerEnter2D(Collider2D other) {
            if (other.tag == "Fish")
            {
                // Gun type 1 only registers the exact collider object held in selectedFish. With
                // no fish selected, it hits nothing.
                if (thisGunType == 1)
                {
                    if (selectedFish == null) return;
                    if (selectedFish != other.gameObject) return;
                }
                
                 FishBehavior fb;
                 fb = other.GetComponentInParent<FishBehavior>();

                 if (fb != null) {
                    if (!hitFishList.Contains(fb.fish.targetId))
                    {
                        // Ids are recorded only for the local player's own gun, and a targetId of
                        // 0 is never recorded for this type. When an id is not recorded, the
                        // effect can replay on every later entry of that target.
                        if (gv.myOwnGun && fb.fish.targetId != 0)
                            hitFishList.Add(fb.fish.targetId);
                        
                         // Only this type honours isNotHitEffect. The types below always play
                         // their effect for an id not yet in the list.
                         if (!isNotHitEffect)
                             fb.HitFishEffect();
                     }
                 }

                TacoBehavior tb;
                tb = other.GetComponentInParent<TacoBehavior>();

                // The remaining types follow the same pattern, without the zero-id check.
                if (tb != null) {
                    if (!hitFishList.Contains(tb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                            hitFishList.Add(tb.fish.targetId);
                        
                        tb.HitFishEffect();
                    }
                }

                DragonBehavior db;
                db = other.GetComponentInParent<DragonBehavior>();

                if (db != null) {
                    if (!hitFishList.Contains(db.fish.targetId))
                    {
                        if (gv.myOwnGun)
                            hitFishList.Add(db.fish.targetId);
                        
                        db.HitFishEffect();
                    }
                }

                CrabBehavior cb;
                cb = other.GetComponentInParent<CrabBehavior>();

                if (cb != null) {
                    if (!hitFishList.Contains(cb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                            hitFishList.Add(cb.fish.targetId);
                        
                        cb.HitFishEffect();
                    }
                }

                BulbFishBehavior bfb;
                bfb = other.GetComponentInParent<BulbFishBehavior>();

                if (bfb != null) {
                    if (!hitFishList.Contains(bfb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                            hitFishList.Add(bfb.fish.targetId);
                        
                        bfb.HitFishEffect();
                    }
                }

                CrocodileBehavior crdlb;
                crdlb = other.GetComponentInParent<CrocodileBehavior>();

                if (crdlb != null) {
                    if (!hitFishList.Contains(crdlb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                            hitFishList.Add(crdlb.fish.targetId);
                        
                        crdlb.HitFishEffect();
                    }
                }
            }
        }
    }
}
