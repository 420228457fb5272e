/*
 * Moves a drill projectile in a straight line for a fixed time, bouncing off walls and collecting
 * the target ids of fish it passes through. Then it slows to a stop and is replaced by a net
 * object. Init sets the direction, bet and shot id, and Start creates the hit lists and starts the
 * animation. OnTriggerEnter2D queues the ids, and Update sends each queued batch to the GunView
 * once per frame. When the bullet stops, it hands gv, the bet and the shot id to the spawned
 * Fish_DrillNetBehavior and tells the GunView that the super weapon has finished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        /// <summary>
        /// Full travel speed in units per second. It also sets the slowdown rate once the timer
        /// runs out.
        /// </summary>
        [SerializeField] private float speed = 20;
        private GunView gv;

        public GameObject netPrefab;

        public AudioClip[] bounceSfx;

        /// <summary>
        /// Stays false until Init runs, so a bullet that was never initialised does not move.
        /// </summary>
        private bool moving;
        /// <summary>
        /// Travel direction; a wall bounce flips its x or y sign. Update does not normalize it, so
        /// its length scales each step.
        /// </summary>
        private Vector3 direction;
        private float currentSpeed;
        private double betAmount;
        private int _bulletType = 3;
        private int bounceSoundIndex = 0;

        /// <summary>
        /// Ids hit since the last Update that have not been sent yet. The list is cleared after
        /// each HitUnit call.
        /// </summary>
        private List<int> fishHitList;
        /// <summary>
        /// Ids hit since the last wall bounce, so each fish is reported at most once per leg of
        /// travel.
        /// </summary>
        private List<int> fishAllHitList;
        private long bulletShotId;
        /// <summary>
        /// Only a bullet owned by this player records ids and reports hits; any other bullet just
        /// plays hit effects.
        /// </summary>
        private bool ownBullet;

        /// <summary>
        /// Seconds of full-speed travel left. Fish collisions count only while this is above zero.
        /// </summary>
        private float duration = 6f;

        public int bulletType
        {
            get { return _bulletType; }
        }

        // Start is called before the first frame update
        void Start()
        {
            // The lists are created here, not in Init, so the null checks in OnTriggerEnter2D skip
            // any hit that arrives before Start has run.
            fishHitList = new List<int>();
            fishAllHitList = new List<int>();
            currentSpeed = speed;

            GetComponent<Animator>().Play("start");
        }

        /// <summary>
        /// Call this right after instantiation. It stores the gun, bet, shot id and ownership, sets
        /// moving, and turns the sprite to face movingDirection.
        /// </summary>
        public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            direction = movingDirection;
            moving = true;
            this.transform.localEulerAngles = new Vector3(0, 0, this.transform.localEulerAngles.z);
            this.betAmount = betAmount;
            this.bulletShotId = bulletId;
            this.ownBullet = ownBullet;

            // Vector2.Angle is unsigned (0 to 180), so the sign comes from x. For direction (1,1),
            // the angle is 45 and x > 0 gives -45 degrees, which turns the sprite's up axis toward
            // +x.
            float angle = Vector2.Angle(direction, Vector2.up);
            this.transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
        }

        // Update is called once per frame
        void Update()
        {
            // Sends every id collected since the last frame in one HitUnit call, then empties the
            // batch so no id is sent twice.
            if (fishHitList.Count > 0 && this.ownBullet)
            {
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }

            if (moving)
            {
                // Phase one runs for 6 seconds at full speed.
                if (duration > 0)
                {
                    duration -= Time.deltaTime;
                    this.transform.position += currentSpeed * this.direction * Time.deltaTime;
                }
                else
                {
                    if (currentSpeed > 0)
                    {
                        // Phase two runs once the timer is spent. The timeout animation is
                        // requested again on every frame of the slowdown.
                        GetComponent<Animator>().Play("timeout");
                        // Slows by a quarter of full speed per second. From 20, it reaches zero
                        // after about 4 seconds, covering about 40 more units.
                        currentSpeed -= Time.deltaTime * (speed / 4f);
                        this.transform.position += currentSpeed * direction * Time.deltaTime;
                    }
                    else
                    {
                        // When the speed reaches zero or below, a net three times normal scale is
                        // spawned at the bullet's position.
                        GameObject net = GameObject.Instantiate(netPrefab);
                        net.transform.localScale = new Vector3(3, 3, 3);
                        net.transform.position = this.gameObject.transform.position;
                        var netBh = net.GetComponentInChildren<Fish_DrillNetBehavior>();
                        netBh.gv = this.gv;
                        netBh.betAmount = betAmount;
                        netBh.thisGunType = 4;
                        netBh.bulletId = bulletShotId;
                        // Destroy takes effect at the end of this frame for the bullet and after 2
                        // seconds for the net.
                        Destroy(this.gameObject);
                        var destroyNet = net;
                        Destroy(destroyNet, 2f);

                        gv.SuperWeaponFinish();
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // Clearing the per-leg list lets the same fish be hit again after each bounce.
                fishAllHitList.Clear();
                // Walls whose names contain Left or Right reverse x. Any other wall reverses y.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    // Moves the bullet onto the x of the wall's first child, so the new leg starts
                    // from that line rather than from wherever the trigger fired.
                    this.transform.position += new Vector3(other.transform.GetChild(0).position.x - this.transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    this.transform.position += new Vector3(0, other.transform.GetChild(0).position.y - this.transform.position.y, 0);
                }

                float angle = Vector2.Angle(direction, Vector2.up);
                this.transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);

                if (bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish" && duration > 0)
            {
                // Each kind of target is checked in turn. If one collider matches several kinds,
                // the id check stops the same target from being queued twice.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    FishBehavior fishbh = other.GetComponentInParent<FishBehavior>();
                    if (fishbh != null && fishAllHitList != null && fishHitList != null)
                    {
                        // A target is skipped if it is already in this frame's batch or was
                        // already hit on this leg. Bullets that are not owned never add ids, so
                        // for them the effect plays on every trigger entry.
                        if (!fishAllHitList.Contains(fishbh.fish.targetId) && !fishHitList.Contains(fishbh.fish.targetId))
                        {
                            if (this.ownBullet)
                            {
                                fishHitList.Add(fishbh.fish.targetId);
                                fishAllHitList.Add(fishbh.fish.targetId);
                            }
                            fishbh.HitFishEffect();
                        }
                    }
                }
                if (other.GetComponentInParent<DragonBehavior>() != null)
                {
                    DragonBehavior dgbh = other.GetComponentInParent<DragonBehavior>();
                    if (dgbh != null && fishAllHitList != null && fishHitList != null)
                    {
                        if (!fishAllHitList.Contains(dgbh.fish.targetId) && !fishHitList.Contains(dgbh.fish.targetId))
                        {
                            if (this.ownBullet)
                            {
                                fishHitList.Add(dgbh.fish.targetId);
                                fishAllHitList.Add(dgbh.fish.targetId);
                            }
                            dgbh.HitFishEffect();
                        }
                    }
                }
                if (other.GetComponentInParent<TacoBehavior>() != null)
                {
                    TacoBehavior tcbh = other.GetComponentInParent<TacoBehavior>();
                    if (tcbh != null && fishAllHitList != null && fishHitList != null)
                    {
                        if (!fishAllHitList.Contains(tcbh.fish.targetId) && !fishHitList.Contains(tcbh.fish.targetId))
                        {
                            if (this.ownBullet)
                            {
                                fishHitList.Add(tcbh.fish.targetId);
                                fishAllHitList.Add(tcbh.fish.targetId);
                            }
                            tcbh.HitFishEffect();
                        }
                    }
                }
                // These kinds are looked up from the collider's root object, so the component must
                // sit on the root, not just on some parent of the collider.
                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                {
                    CrabBehavior cbh = other.transform.root.GetComponentInParent<CrabBehavior>();
                    if (cbh != null && fishAllHitList != null && fishHitList != null)
                    {
                        if (!fishAllHitList.Contains(cbh.fish.targetId) && !fishHitList.Contains(cbh.fish.targetId))
                        {
                            if (this.ownBullet)
                            {
                                fishHitList.Add(cbh.fish.targetId);
                                fishAllHitList.Add(cbh.fish.targetId);
                            }
                            cbh.HitFishEffect();
                        }
                    }
                }
                if (other.transform.root.GetComponentInParent<BulbFishBehavior>() != null)
                {
                    BulbFishBehavior bbh = other.transform.root.GetComponentInParent<BulbFishBehavior>();
                    if (bbh != null && fishAllHitList != null && fishHitList != null)
                    {
                        if (!fishAllHitList.Contains(bbh.fish.targetId) && !fishHitList.Contains(bbh.fish.targetId))
                        {
                            if (this.ownBullet)
                            {
                                fishHitList.Add(bbh.fish.targetId);
                                fishAllHitList.Add(bbh.fish.targetId);
                            }
                            bbh.HitFishEffect();
                        }
                    }
                }
                if (other.transform.root.GetComponentInParent<CrocodileBehavior>() != null)
                {
                    CrocodileBehavior cbh = other.transform.root.GetComponentInParent<CrocodileBehavior>();
                    if (cbh != null && fishAllHitList != null && fishHitList != null)
                    {
                        if (!fishAllHitList.Contains(cbh.fish.targetId) && !fishHitList.Contains(cbh.fish.targetId))
                        {
                            if (this.ownBullet)
                            {
                                fishHitList.Add(cbh.fish.targetId);
                                fishAllHitList.Add(cbh.fish.targetId);
                            }
                            cbh.HitFishEffect();
                        }
                    }
                }
            }
        }
    }
}
