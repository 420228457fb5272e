/*
 * Collects the targets a drill-net bullet touches and reports them to the gun as one batch.
 * Trigger contacts with any of six creature behaviour types play that creature's hit effect, and
 * on the player's own gun they also record its target id once. About a tenth of a second after
 * spawning, Update sends every recorded id through GunView.HitUnit in a single call and then stops
 * reporting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_DrillNetBehavior : MonoBehaviour
    {
        public double betAmount;
        public int thisGunType;
        public long bulletId = -1L;
        public GunView gv;
        /// <summary>
        /// Countdown to the batch report; it starts at 0.1 s so overlaps from the first few frames
        /// are gathered before anything is sent.
        /// </summary>
        float timer = .1f;

        /// <summary>
        /// Target ids already hit by this net; it is what keeps any target from being recorded
        /// twice.
        /// </summary>
        private List<int> hitFishList;
        // Start is called before the first frame update
        void Start()
        {
            hitFishList = new List<int>();
        }

        // Update is called once per frame
        void Update()
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                // If nothing has been hit yet, the timer simply keeps falling below zero and this
                // check runs again every frame until a hit arrives. For another player's gun the
                // list is never filled, so no report is ever sent.
                if (hitFishList.Count > 0 && gv.myOwnGun)
                {
                    gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                    // Parking the timer at float.MaxValue means the report goes out only once;
                    // targets touched later still play effects but are never sent.
                    timer = float.MaxValue;
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                FishBehavior fishbh = other.GetComponentInParent<FishBehavior>();
                // Each of the six lookups is checked on its own, so a collider whose parents carry
                // more than one of these behaviours is handled for each. The Contains check blocks
                // duplicates only for the own gun, because other guns leave the list empty.
                if (fishbh != null && !hitFishList.Contains(fishbh.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(fishbh.fish.targetId);
                    }
                    fishbh.HitFishEffect();
                }
                TacoBehavior tcbh = other.GetComponentInParent<TacoBehavior>();
                if (tcbh != null && !hitFishList.Contains(tcbh.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(tcbh.fish.targetId);
                    }
                    tcbh.HitFishEffect();
                }
                DragonBehavior dgbh = other.GetComponentInParent<DragonBehavior>();
                if (dgbh != null && !hitFishList.Contains(dgbh.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(dgbh.fish.targetId);
                    }
                    dgbh.HitFishEffect();
                }
                CrabBehavior cbh = other.GetComponentInParent<CrabBehavior>();
                if (cbh != null && !hitFishList.Contains(cbh.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(cbh.fish.targetId);
                    }
                    cbh.HitFishEffect();
                }
                BulbFishBehavior bbh = other.GetComponentInParent<BulbFishBehavior>();
                if (bbh != null && !hitFishList.Contains(bbh.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(bbh.fish.targetId);
                    }
                    bbh.HitFishEffect();
                }
                CrocodileBehavior cob = other.GetComponentInParent<CrocodileBehavior>();
                if (cob != null && !hitFishList.Contains(cob.fish.targetId))
                {
                    if (gv.myOwnGun)
                    {
                        hitFishList.Add(cob.fish.targetId);
                    }
                    cob.HitFishEffect();
                }
            }
        }
    }
}
