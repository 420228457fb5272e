/*
 * Drags a trigger circle along the mouse while the left button is held, enabling the collider only
 * while the pointer moves fast enough, and collects the target ids of the fish it touches. Each
 * touched fish plays its hit effect at once, but ids are queued only when the linked GunView is
 * the player's own gun. FixedUpdate sends each queued batch to GunView.HitSlashUnit at most once
 * per 0.1 s and then empties it. SetValue must supply the GunView, bet and gun type; until then
 * Update parks the object at (-15, -15) and skips input.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MinoDex.Fish9
{
    public class Fish_SlashBehavior : MonoBehaviour
    {
        public GameObject currentBladeTrail;
        /// <summary>
        /// True from the button-down frame until the button-up frame; only then does UpdateCut move
        /// the blade.
        /// </summary>
        bool isCutting;
        Vector2 previousPosition;
        Rigidbody2D rb;
        Camera cam;
        CircleCollider2D circleCollider;
        /// <summary>
        /// Compared with distance moved multiplied by deltaTime, so it is not a speed in units per
        /// second.
        /// </summary>
        public float minCuttingVelocity = .001f;
        public int gunType;
        public int betValue;
        /// <summary>
        /// Seconds left before the queued ids may be sent again.
        /// </summary>
        float timer = 0.1f;
        public GunView gv;
        /// <summary>
        /// Target ids waiting for the next send; the Contains checks in OnTriggerEnter2D keep one
        /// id from being queued twice in a batch.
        /// </summary>
        public List<int> hitFishList=new List<int>();

        void Start()
        {
            cam = Camera.main;
            rb = GetComponent<Rigidbody2D>();
            circleCollider = GetComponent<CircleCollider2D>();

        }

        void Update()
        {
            if (gv == null) {
                this.gameObject.transform.position = new Vector2(-15, -15);
                return;
            }


            if (Input.GetMouseButtonDown(0))
            {
                StartCutting();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                StopCutting();
            }

            if (isCutting)
            {
                UpdateCut();
            }
        }

        void UpdateCut()
        {
            // Assigning to a Vector2 drops the z that ScreenToWorldPoint carries over from the
            // camera.
            Vector2 newPosition = cam.ScreenToWorldPoint(Input.mousePosition);

            // assigning new position to rigidbody
            rb.position = newPosition;

            // Moving 0.5 units in a 0.02 s frame gives 0.01, above the 0.001 default, so the
            // collider turns on; moving 0.04 units gives 0.0008, so it turns off.
            float velocity = (newPosition - previousPosition).magnitude * Time.deltaTime;

            if (velocity > minCuttingVelocity)
            {
                circleCollider.enabled = true;
            }
            else
            {
                circleCollider.enabled = false;
            }

            // Stored so the next frame measures only that frame's movement.
            previousPosition = newPosition;

        }

        public void StartCutting()
        {
            isCutting = true;

            // Seeding from the press point stops the first UpdateCut from measuring a jump from
            // wherever the last cut ended.
            previousPosition = cam.ScreenToWorldPoint(Input.mousePosition);
            // Enabled at once so a press can register a hit before the pointer moves.
            circleCollider.enabled = true;
        }

        void StopCutting()
        {
            isCutting = false;
            circleCollider.enabled = false;
        }

        private void FixedUpdate()
        {
            // The timer keeps falling while nothing is queued, so the first hit after a pause is
            // sent on the next fixed step.
            timer -= Time.deltaTime;
            if (timer <=0&& hitFishList.Count>0) {
                timer = 0.1f;
                if (gv != null) {
                    gv.HitSlashUnit(betValue, gunType, hitFishList.ToArray(), 0);
                }
                hitFishList.Clear();
            }
        }

        public void SetValue(GunView _gv,int _bet,int _gunType) {
            gv = _gv;
            betValue = _bet;
            gunType = _gunType;
        }

        /// <summary>
        /// The six component checks are independent, so one collider with several of these
        /// components is handled by each.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish") {
                FishBehavior fp_fish = other.GetComponentInParent<FishBehavior>();
                // When the gun is not the player's own, nothing is queued, so the Contains check
                // never blocks and the effect plays on every entry.
                if (fp_fish != null && !hitFishList.Contains(fp_fish.fish.targetId))
                {
                    // Only this fish branch also refuses target id 0.
                    if (gv != null && gv.myOwnGun && fp_fish.fish.targetId != 0) {
                        hitFishList.Add(fp_fish.fish.targetId);
                    }

                    fp_fish.HitFishEffect();
                }

                TacoBehavior fp_taco = other.GetComponentInParent<TacoBehavior>();
                if (fp_taco != null && !hitFishList.Contains(fp_taco.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun)
                    {
                        hitFishList.Add(fp_taco.fish.targetId);
                    }

                    fp_taco.HitFishEffect();
                }

                DragonBehavior fp_dragon = other.GetComponentInParent<DragonBehavior>();
                if (fp_dragon != null && !hitFishList.Contains(fp_dragon.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun)
                    {
                        hitFishList.Add(fp_dragon.fish.targetId);
                    }

                    fp_dragon.HitFishEffect();
                }

                CrabBehavior fp_crab = other.GetComponentInParent<CrabBehavior>();
                if (fp_crab != null && !hitFishList.Contains(fp_crab.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun)
                    {
                        hitFishList.Add(fp_crab.fish.targetId);
                    }

                    fp_crab.HitFishEffect();
                }

                BulbFishBehavior fp_bulbFish = other.GetComponentInParent<BulbFishBehavior>();
                if (fp_bulbFish != null && !hitFishList.Contains(fp_bulbFish.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun)
                    {
                        hitFishList.Add(fp_bulbFish.fish.targetId);
                    }

                    fp_bulbFish.HitFishEffect();
                }

                CrocodileBehavior fp_c = other.GetComponentInParent<CrocodileBehavior>();
                if (fp_c != null && !hitFishList.Contains(fp_c.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun)
                    {
                        hitFishList.Add(fp_c.fish.targetId);
                    }

                    fp_c.HitFishEffect();
                }
            }
        }
    }
} 
