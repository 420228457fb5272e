/*
 * A drill projectile that flies straight, bounces off walls and passes through fish, reporting
 * every fish it touches to the gun view in batches. Init must be called to set the direction and
 * start movement, and Start creates the hit lists that Update and the trigger handler share. Each
 * frame Update first sends hits collected since the last frame, then moves the drill. It flies at
 * full speed until duration runs out, then slows to a stop while the timeout animation plays, and
 * finally spawns a net at its position, destroys itself and calls SuperWeaponFinish.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish5
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        private GunView gv;
        public GameObject netPrefab;
        public AudioClip[] bounceSfx;

        [SerializeField]
        private float speed = 20;
        /// <summary>
        /// Fixed at 3 and exposed read-only through bulletType; nothing in this class changes it.
        /// </summary>
        private int _bulletType = 3;
        private bool moving;
        private Vector3 direction;

        /// <summary>
        /// Seconds of full-speed flight, counted down in Update; once it reaches zero, contacts
        /// with fish are ignored.
        /// </summary>
        private float duration = 6;
        private float currentSpeed;
        private double betAmount;
        private int bounceSoundIndex = 0;

        /// <summary>
        /// Targets hit since the last report to the gun view; Update empties it each frame after
        /// sending.
        /// </summary>
        private List<int> fishHitList;
        /// <summary>
        /// Every target hit since the last wall bounce, so a fish the drill stays inside or
        /// re-enters is not counted twice before a bounce.
        /// </summary>
        private List<int> fishAllHitList;
        private long bulletShotId;
        private bool ownBullet;

        public int bulletType
        {
            get
            {
                return _bulletType;
            }
        }
        // Use this for initialization
        void Start()
        {
            fishHitList = new List<int>();
            fishAllHitList = new List<int>();
            // Kept apart from speed so the slowdown can lower it while speed still sets the rate
            // of deceleration.
            currentSpeed = speed;
            GetComponent<Animator>().Play("start");
        }

        public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            direction = movingDirection;
            moving = true;
            this.transform.localEulerAngles = new Vector3(0, 0, this.transform.localEulerAngles.z);
            this.betAmount = betAmount;
            this.bulletShotId = bulletId;
            this.ownBullet = ownBullet;
            // Vector2.Angle is unsigned, from 0 to 180, so the sign comes from x. For a direction
            // of (1,1) the angle is 45 and x is positive, giving z = -45, which turns the sprite's
            // up axis toward (0.707, 0.707).
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
        }

        // Update is called once per frame
        void Update()
        {
            // Targets are only added when ownBullet is true, so only the owning client ever
            // reports hits.
            if (fishHitList.Count > 0 && ownBullet)
            {
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }

            if (moving)
            {

                // Flight has three phases: full speed while duration lasts, slowing after that,
                // then spawning the net once speed is spent.
                if (duration > 0)
                {
                    duration -= Time.deltaTime;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                }
                else if (currentSpeed > 0)
                {
                    GetComponent<Animator>().Play("timeout");
                    // Loses speed/4 per second, so from the default 20 it stops after about 4
                    // seconds. On its last frame the speed can dip just below zero, which nudges
                    // the drill slightly backward before the next frame spawns the net.
                    currentSpeed -= Time.deltaTime * speed / 4;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                }
                else
                {
                    GameObject go = Instantiate(netPrefab);
                    go.transform.localScale = new Vector3(3, 3, 3);
                    go.transform.position = this.gameObject.transform.position;
                    // Gives the net the gun view, bet, gun type and shot id that it works with.
                    Fish_DrillNetBehavior nb = go.GetComponentInChildren<Fish_DrillNetBehavior>();
                    nb.gv = gv;
                    nb.betAmount = betAmount;
                    nb.thisGunType = 4;
                    nb.bulletId = this.bulletShotId;

                    // Destroy takes effect at the end of the frame, so the lines after it still
                    // run in this call.
                    Destroy(this.gameObject);
                    Destroy(go, 2f);
                    gv.SuperWeaponFinish();
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // Clearing the record on every bounce lets the drill hit the same fish again on
                // its next pass.
                fishAllHitList.Clear();
                // Walls whose name contains Left or Right flip the horizontal direction, and any
                // other wall flips the vertical one.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    // Moves the drill's x onto the x of the wall's first child, so the drill
                    // resumes from that point and not from where it crossed the wall.
                    transform.position += new Vector3(other.transform.GetChild(0).position.x -
                        transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y -
                        transform.position.y, 0);
                }
                // Turns the sprite to face the reflected direction, by the same rule as in Init.
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);

                if (bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }


            }
            else if (other.tag == "Fish" && duration > 0)
            {
                // Each kind of target is checked on its own, so a collider that belongs to more
                // than one kind is handled once for each. A target already in either list is
                // skipped. A bullet owned by another player records nothing, so the hit effect
                // plays on every one of its contacts.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<DragonBehavior>() != null)
                {
                    DragonBehavior fish = other.GetComponentInParent<DragonBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<TacoBehavior>() != null)
                {
                    TacoBehavior fish = other.GetComponentInParent<TacoBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                // Crab, bulb fish and crocodile are looked up from the root of the collider's
                // hierarchy, not from the collider itself.
                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                {
                    CrabBehavior fish = other.transform.root.GetComponentInParent<CrabBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<BulbFishBehavior>() != null)
                {
                    BulbFishBehavior fish = other.transform.root.GetComponentInParent<BulbFishBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<CrocodileBehavior>() != null)
                {
                    CrocodileBehavior fish = other.transform.root.GetComponentInParent<CrocodileBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
                    {
                        if (ownBullet)
                        {
                            fishHitList.Add(fish.fish.targetId);
                            fishAllHitList.Add(fish.fish.targetId);
                        }

                        fish.HitFishEffect();
                    }
                }
            }
        }
    }
}
