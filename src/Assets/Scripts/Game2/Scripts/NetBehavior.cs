/*
 * Runs a short-lived net that gathers the target ids of fish-tagged colliders it touches and plays
 * their hit effects. Trigger events fill one shared id list. When the countdown runs out in the
 * physics step, that list goes once to the gun view's HitUnit with the bullet id, and then the net
 * destroys itself. Ids are gathered only when that gun view is the local player's own gun, so
 * other players' nets show effects but report nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class NetBehavior : MonoBehaviour
    {
        public double betAmount;
        /// <summary>
        /// Target ids this net has already hit: it keeps effects from repeating and is the array
        /// sent when the net expires.
        /// </summary>
        List<int> hitFishList = new List<int>();
        public int thisGunType;
        public long bulletId = -1;
        public GunView gv;
        /// <summary>
        /// Lifetime in seconds. Inside FixedUpdate, Time.deltaTime returns the fixed step, so with
        /// a 0.02 step the net expires on its fifth physics step.
        /// </summary>
        private float timer = 0.1f;

        /// <summary>
        /// Set before the report goes out, so HitUnit is called at most once even if FixedUpdate
        /// runs again before the deferred Destroy takes effect.
        /// </summary>
        public bool isSendHit;

        public bool isNotHitEffect;

        public GameObject selectedFish;

        // Start is called before the first frame update
        void Start()
        {
            hitFishList = new List<int>();
        }

        void FixedUpdate()
        {
            timer -= Time.deltaTime;

            if(timer <= 0)
            {
                if(hitFishList.Count > 0 && !isSendHit)
                {
                    isSendHit = true;
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                }

                // The net is destroyed on expiry whether or not it hit anything; an empty list
                // sends no report.
                Destroy(gameObject);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                // Gun type 1 counts only the one preselected fish and ignores every other
                // collider, or all of them if none is selected.
                if(thisGunType == 1)
                {
                    if (selectedFish == null)
                        return;

                    if (selectedFish != other.gameObject)
                        return;
                }

                // Each creature component is looked up in turn on the collider's parents, and
                // every match gets the same add-once-then-show-effect handling.
                FishBehavior fb = other.GetComponentInParent<FishBehavior>();
                if(fb != null)
                {
                    if(!hitFishList.Contains(fb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            // A target id of 0 is not recorded for this kind, though its hit
                            // effect still plays.
                            if(fb.fish.targetId != 0)
                                hitFishList.Add(fb.fish.targetId);
                        }

                        if(!isNotHitEffect)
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

                CrocodileBehavior crofb = other.GetComponentInParent<CrocodileBehavior>();
                if (crofb != null)
                {
                    if (!hitFishList.Contains(crofb.fish.targetId))
                    {
                        if (gv.myOwnGun)
                        {
                            hitFishList.Add(crofb.fish.targetId);
                        }

                        crofb.HitFishEffect();
                    }
                }
            }
        }
    }
}
