/*
 * Collects the targets an exploding bullet's net touches and reports them together when the net
 * expires. OnTriggerEnter2D reacts only to colliders tagged Fish, looks for six behaviour kinds on
 * the collider's parents and hands each target it finds to Hit, which drops repeats by targetId
 * and plays the hit effect on a first touch. FixedUpdate counts the timer down and then sends the
 * collected ids in one gv.HitUnit call and destroys the net. gv must be set before anything is
 * touched, because Hit reads it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    // The net of an exploding bullet: it collects the fish it touches and, when it fades,
    // sends them as one hit of the gun that fired it.
    public class NetBehavior : MonoBehaviour
    {
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        public long bulletId = -1;
        public bool isSendHit;
        /// <summary>
        /// Lifetime in seconds. FixedUpdate subtracts Time.deltaTime, which is the fixed step
        /// there: at a 0.02 s step the default 0.1 lasts five physics steps.
        /// </summary>
        public float timer = 0.1f;

        private readonly List<int> hitFishList = new List<int>();

        private void FixedUpdate()
        {
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                // With no ids the net sends nothing but is still destroyed; isSendHit keeps a
                // second send from happening.
                if (hitFishList.Count > 0 && !isSendHit)
                {
                    isSendHit = true;
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                }
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag != "Fish")
            {
                return;
            }

            FishBehavior fishBehavior = other.GetComponentInParent<FishBehavior>();
            if (fishBehavior != null && Hit(fishBehavior.fish))
            {
                fishBehavior.HitFishEffect();
            }

            TacoBehavior tacoBehavior = other.GetComponentInParent<TacoBehavior>();
            if (tacoBehavior != null && Hit(tacoBehavior.fish))
            {
                tacoBehavior.HitFishEffect();
            }

            DragonBehavior dragonBehavior = other.GetComponentInParent<DragonBehavior>();
            if (dragonBehavior != null && Hit(dragonBehavior.fish))
            {
                dragonBehavior.HitFishEffect();
            }

            CrabBehavior crabBehavior = other.GetComponentInParent<CrabBehavior>();
            if (crabBehavior != null && Hit(crabBehavior.fish))
            {
                crabBehavior.HitFishEffect();
            }

            BulbFishBehavior bulbFishBehavior = other.GetComponentInParent<BulbFishBehavior>();
            if (bulbFishBehavior != null && Hit(bulbFishBehavior.fish))
            {
                bulbFishBehavior.HitFishEffect();
            }

            CrocodileBehavior crocodileBehavior = other.GetComponentInParent<CrocodileBehavior>();
            if (crocodileBehavior != null && Hit(crocodileBehavior.fish))
            {
                crocodileBehavior.HitFishEffect();
            }
        }

        // True the first time a fish is touched; only the shooter's own net collects it for the hit.
        private bool Hit(TargetObject.TargetInfo fish)
        {
            // Only ids of the own gun that are not 0 reach the list, so for any other target this
            // check never matches and its effect plays on every touch.
            if (hitFishList.Contains(fish.targetId))
            {
                return false;
            }
            if (gv.myOwnGun && fish.targetId != 0)
            {
                hitFishList.Add(fish.targetId);
            }
            return true;
        }
    }
}
