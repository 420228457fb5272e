/*
 * Batches the hits a drill net makes as its 2D trigger passes through targets tagged Fish. Each
 * entering collider is checked against six target behaviours in its parents. Each match plays its
 * hit effect, and its target id is queued when the firing gun is the local player's own. Update
 * sends the queued ids through the gun view's HitUnit at most once per tenth of a second, then
 * empties the queue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        public long bulletId = -1;
        /// <summary>
        /// Counts down to the next send, and keeps going below zero while nothing is queued. After
        /// a quiet spell, the next hit is sent on the following frame, and only then does the 0.1 s
        /// wait restart: at -0.4 a fish enters, the next Update sends it and sets 0.1.
        /// </summary>
        float timer = .1f;

        /// <summary>
        /// Target ids waiting for the next send. Duplicates are kept out only within one batch, so
        /// a target that leaves and re-enters after a send is queued again.
        /// </summary>
        private List<int> hitFishList;

        private void Start()
        {
            hitFishList = new List<int>();
        }

        void Update()
        {
            timer -= Time.deltaTime;
            // Nothing is sent for other players' guns, whose list never fills.
            if (timer <= 0 && hitFishList.Count > 0 && gv.myOwnGun)
            {
                gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                hitFishList.Clear();
                timer = .1f;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                {
                    // For other players' guns the id is not queued, so the Contains check never
                    // stops their hit effect from replaying on each new contact.
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fish.fish.targetId);
                    }
                    fish.HitFishEffect();
                }
                // The same collider is checked against every behaviour type, not just the first
                // one found. An id already queued by an earlier check skips the later ones.
                TacoBehavior taco = other.GetComponentInParent<TacoBehavior>();
                if (taco != null && !hitFishList.Contains(taco.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(taco.fish.targetId);
                    }
                    taco.HitFishEffect();
                }
                DragonBehavior dragon = other.GetComponentInParent<DragonBehavior>();
                if (dragon != null && !hitFishList.Contains(dragon.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(dragon.fish.targetId);
                    }
                    dragon.HitFishEffect();
                }
                CrabBehavior crab = other.GetComponentInParent<CrabBehavior>();
                if (crab != null && !hitFishList.Contains(crab.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(crab.fish.targetId);
                    }
                    crab.HitFishEffect();
                }
                BulbFishBehavior bulb = other.GetComponentInParent<BulbFishBehavior>();
                if (bulb != null && !hitFishList.Contains(bulb.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(bulb.fish.targetId);
                    }
                    bulb.HitFishEffect();
                }
                CrocodileBehavior crocodile = other.GetComponentInParent<CrocodileBehavior>();
                if (crocodile != null && !hitFishList.Contains(crocodile.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(crocodile.fish.targetId);
                    }
                    crocodile.HitFishEffect();
                }
            }
        }
    }
}
