/*
 * Turns a net into a short-lived hit collector: while its timer runs, trigger contacts with
 * fish-like units play their hit effects and record their target ids, and when the timer expires
 * the recorded ids are reported once through the gun view before the net destroys itself. Ids are
 * recorded only when the gun belongs to the local player, so nets from other guns show effects but
 * report nothing. gv must be set before the first contact or timer tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MinoDex.Fish9
{
    public class NetBehavior : MonoBehaviour
    {
        /// <summary>
        /// Sent along with the hit report; stays -1 unless the spawner assigns it.
        /// </summary>
        public long bulletId = -1;

        /// <summary>
        /// Remaining lifetime in seconds, reduced each physics step; with a 0.02 s fixed step the
        /// default 0.1 lasts five steps.
        /// </summary>
        public float timer = 0.1f;

        public double betAmount;
        public int thisGunType;

        public GunView gv;
		/// <summary>
		/// Keeps the report to one send, since Destroy only takes effect later and another fixed
		/// step may run first.
		/// </summary>
		public bool isSendHit;
        public bool isNotHitEffect;

        public GameObject selectedFish;

        /// <summary>
        /// Target ids already touched, used both as the report payload and to skip repeat effects
        /// for the same unit.
        /// </summary>
        private List<int> hitFishList = new List<int> ();
        // Use this for initialization
        void Start ()
        {

        }

        void FixedUpdate ()
        {
            timer -= Time.deltaTime;
            if (timer <= 0f) {
                // A net that touched nothing, or belongs to another player's gun, destroys itself
                // without reporting.
                if (hitFishList.Count > 0) {                    
                    if (!isSendHit) {
                        isSendHit = true;
                        gv.HitUnit (1, thisGunType, hitFishList.ToArray (), bulletId);
                    }             
                }
                Destroy (gameObject);
            }
        }

        void OnTriggerEnter2D (Collider2D other)
        {
            if (other.tag == "Fish") {
                // Gun type 1 only counts the currently selected fish; with no selection nothing is
                // hit.
                if (thisGunType == 1) {
                    if (selectedFish == null) {
                        return;
                    }
                    if (selectedFish != other.gameObject) {
                        return;
                    }
                }
                FishBehavior fishBehavior = other.GetComponentInParent<FishBehavior> ();
                if (fishBehavior != null) {
                    // For other players' guns nothing is added, so this check never blocks and the
                    // effect replays on every new contact.
                    if (!hitFishList.Contains (fishBehavior.fish.targetId)) {
                        if (gv.myOwnGun) {
                            // Id 0 is not recorded for ordinary fish, yet their effect still
                            // plays.
                            if (fishBehavior.fish.targetId != 0) {
                                hitFishList.Add (fishBehavior.fish.targetId);
                            }
                        }
                        if (!isNotHitEffect) {
                            fishBehavior.HitFishEffect ();
                        }

                    }
                }

                // Each component check below runs on its own, so a collider whose parents carry
                // several of these types is handled once per type.
                TacoBehavior tacoBehavior = other.GetComponentInParent<TacoBehavior> ();
                if (tacoBehavior != null) {
                    if (!hitFishList.Contains (tacoBehavior.fish.targetId)) {
                        if (gv.myOwnGun) {
                            hitFishList.Add (tacoBehavior.fish.targetId);
                        }
						tacoBehavior.HitFishEffect (); 
                    }
                }

                DragonBehavior dragonBehavior = other.GetComponentInParent<DragonBehavior> ();
                if (dragonBehavior != null) {
                    if (!hitFishList.Contains (dragonBehavior.fish.targetId)) {
                        if (gv.myOwnGun) {
                            hitFishList.Add (dragonBehavior.fish.targetId);
                        }
                        dragonBehavior.HitFishEffect ();
                    }
                }

                CrabBehavior crabBehavior = other.GetComponentInParent<CrabBehavior> ();
                if (crabBehavior != null) {
                    if (!hitFishList.Contains (crabBehavior.fish.targetId)) {
                        if (gv.myOwnGun) {
                            hitFishList.Add (crabBehavior.fish.targetId);
                        }
                        crabBehavior.HitFishEffect ();
                    }
                }

                BulbFishBehavior bulbFishBehavior = other.GetComponentInParent<BulbFishBehavior> ();
                if (bulbFishBehavior != null) {
                    if (!hitFishList.Contains (bulbFishBehavior.fish.targetId)) {
                        if (gv.myOwnGun) {
                            hitFishList.Add (bulbFishBehavior.fish.targetId);
                        }
                        bulbFishBehavior.HitFishEffect ();
                    }
                }

                CrocodileBehavior crocodileBehavior = other.GetComponentInParent<CrocodileBehavior> ();
                if (crocodileBehavior != null) {
                    if (!hitFishList.Contains (crocodileBehavior.fish.targetId)) {
                        if (gv.myOwnGun) {
                            hitFishList.Add (crocodileBehavior.fish.targetId);
                        }
                        crocodileBehavior.HitFishEffect ();
                    }
                }
            }
        }
    }
}
