/*
 * Collects the fish a net touches and reports them once as a single hit. Trigger contacts add each
 * struck fish's target id to a list while playing its hit effect. After a short delay, Update
 * sends the list through the gun view with the bullet id and removes the net.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MinoDex.BranoNex;
using System.Linq;
using UnityEngine.Networking;

namespace MinoDex.BranoNex
{
    public class NetBehavior : MonoBehaviour
    {
        public long bulletId = -1;
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        /// <summary>
        /// Target ids of struck fish. The Contains check keeps each id only once across repeated
        /// contacts.
        /// </summary>
        List<int> hitFishList;
        public bool isSendHit;
        public bool isNotHitEffect;

        public GameObject selectedFish;
        public int betCategory;
        public GameObject[] betCategoryObj;

        void Start()
        {
            hitFishList = new List<int>();
        }

        /// <summary>
        /// Once this runs out, the first frame with at least one recorded hit reports it and
        /// destroys the net.
        /// </summary>
        float timer = 0.1f;

        void Update()
        {
            if (betCategoryObj.Length > 0)
                betCategoryObj[betCategory].SetActive(true);

            timer -= Time.deltaTime;

            if (timer <= 0.0f)
            {
                if (hitFishList.Count > 0)
                {
                    if (!isSendHit)
                    {
                        // A bulletId of -1 skips the report, but the net is still destroyed.
                        if (bulletId != -1)
                            gv.HitUnit(1, thisGunType, hitFishList.ToArray(), bulletId);
                        Destroy(gameObject);
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                // Gun type 1 counts only its selected fish. Any other fish, or no selection, is
                // ignored.
                if (thisGunType == 1)
                {
                    if (selectedFish == null)
                        return;

                    if (selectedFish != other.gameObject)
                        return;
                }

                FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                if (fish != null && !hitFishList.Contains(fish.fish.targetId))
                {
                    // Only the owner's net records ids, so other players' nets play the effect
                    // without reporting.
                    if (gv.myOwnGun)
                        hitFishList.Add(fish.fish.targetId);

                    fish.HitFishEffect();
                }
            }
        }
    }
}
