/*
 * Moves the drill super-weapon shot. It travels at full speed for six seconds, bouncing off walls
 * and marking each target it passes through, then slows to a halt, bursts into a large net and
 * tells the gun the super weapon has finished. Only the shooter's own drill records hits:
 * OnTriggerEnter2D queues target ids and the next Update reports them in one batch through the gun
 * view, so several contacts in one frame make a single call. Drills fired by other players still
 * play hit effects but report nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        private GunView gv;
        public GameObject netPrefab;
        private bool moving;
        private Vector3 direction;

        [SerializeField]
        private float speed = 20f;

        private float currentSpeed;
        public AudioClip[] bounceSfx;

        /// <summary>
        /// Fixed type value exposed through bulletType.
        /// </summary>
        private int _bulletType = 3;
        private double betAmount;
        private int bounceSoundIndex;
        /// <summary>
        /// Seconds of full-speed travel left; hits count only while it is positive.
        /// </summary>
        float duration = 6f;

        public int bulletType
        {
            get { return _bulletType; }
        }

        /// <summary>
        /// Ids found since the last Update and not yet reported; emptied after each report.
        /// </summary>
        private List<int> fishHitList;
        /// <summary>
        /// Every id hit since the last wall bounce, so one target counts once per leg of the path.
        /// </summary>
        private List<int> fishAllHitList;
        private long bulletShotId;
        /// <summary>
        /// True only for the local player's shot; it alone queues ids and sends hits.
        /// </summary>
        private bool ownBullet;

        void Start()
        {
            fishHitList = new List<int>();
            fishAllHitList = new List<int>();
            // currentSpeed starts from the serialized speed; the slowdown counts it down toward
            // zero.
            currentSpeed = speed;
            GetComponent<Animator>().Play("start");
        }

        public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            direction = movingDirection;
            moving = true;
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
            this.betAmount = betAmount;
            this.bulletShotId = bulletId;
            this.ownBullet = ownBullet;
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            // Aims the sprite along the travel direction; for example (-1, 0) gives angle 90 and
            // +90 on Z, pointing left.
            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
        }

        private void Update()
        {
            if (fishHitList.Count > 0 && ownBullet)
            {
                // Sends the batch with the fixed arguments 1 and 4 and this shot's id, then clears
                // it so the same ids are not sent twice.
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }
            if (moving)
            {
                // Full-speed phase: moves at currentSpeed until the six seconds run out.
                if (duration > 0)
                {
                    duration -= Time.deltaTime;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                }
                else
                {
                    if (currentSpeed > 0)
                    {
                        GetComponent<Animator>().Play("timeout");
                        // Slowdown: speed drops by a quarter of speed per second, so the default
                        // 20 reaches zero after four seconds, still moving and bouncing meanwhile.
                        currentSpeed -= Time.deltaTime * speed / 4;
                        transform.position += direction * currentSpeed * Time.deltaTime;
                    }
                    else
                    {
                        // Once stopped, spawns the net at three times scale and gives it the gun,
                        // bet, gun type 4 and shot id. It then removes the drill, keeps the net
                        // for two seconds and signals the gun that the super weapon is over.
                        GameObject explosive = Instantiate(netPrefab);
                        explosive.transform.localScale = new Vector3(3, 3, 3);
                        explosive.transform.position = gameObject.transform.position;
                        Fish_DrillNetBehavior nb = explosive.GetComponentInChildren<Fish_DrillNetBehavior>();
                        nb.gv = gv;
                        nb.betAmount = betAmount;
                        nb.thisGunType = 4;
                        nb.bulletId = bulletShotId;
                        Destroy(gameObject);
                        Destroy(explosive, 2f);
                        gv.SuperWeaponFinish();
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Wall")
            {
                // A bounce forgets earlier hits, so targets can be struck again on the new leg.
                fishAllHitList.Clear();
                // Same reflection as the regular bullet: Left or Right walls reverse X, others
                // reverse Y, and the drill is placed on the wall's first child on that axis.
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                float angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
                if (bounceSoundIndex < bounceSfx.Length)
                {
                }
                else
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish" && duration > 0)
            {
                // Each target kind is checked in turn by the same rule: skip ids already in either
                // list, queue the id only for an own bullet, and play the target's hit effect
                // either way.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    FishBehavior fish = other.GetComponentInParent<FishBehavior>();
                    if (fish != null && fishAllHitList != null && fishHitList != null)
                    {
                        // Checking both lists covers an id queued this frame and one already
                        // reported on this leg.
                        if (!fishAllHitList.Contains(fish.fish.targetId) && !fishHitList.Contains(fish.fish.targetId))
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
                if (other.GetComponentInParent<DragonBehavior>() != null)
                {
                    DragonBehavior dragon = other.GetComponentInParent<DragonBehavior>();
                    if (dragon != null && fishAllHitList != null && fishHitList != null)
                    {
                        if (!fishAllHitList.Contains(dragon.fish.targetId) && !fishHitList.Contains(dragon.fish.targetId))
                        {
                            if (ownBullet)
                            {
                                fishHitList.Add(dragon.fish.targetId);
                                fishAllHitList.Add(dragon.fish.targetId);
                            }
                            dragon.HitFishEffect();
                        }
                    }
                }
                if (other.GetComponentInParent<TacoBehavior>() != null)
                {
                    TacoBehavior taco = other.GetComponentInParent<TacoBehavior>();
                    if (taco != null)
                    {
                        if (fishAllHitList != null && fishHitList != null)
                        {
                            if (!fishAllHitList.Contains(taco.fish.targetId) && !fishHitList.Contains(taco.fish.targetId))
                            {
                                if (ownBullet)
                                {
                                    fishHitList.Add(taco.fish.targetId);
                                    fishAllHitList.Add(taco.fish.targetId);
                                }
                                taco.HitFishEffect();
                            }
                        }
                    }
                }
                // The last three kinds are searched from the collider's root object rather than
                // from the collider itself.
                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                {
                    CrabBehavior crab = other.transform.root.GetComponentInParent<CrabBehavior>();
                    if (crab != null)
                    {
                        if (fishAllHitList != null && fishHitList != null)
                        {
                            if (!fishAllHitList.Contains(crab.fish.targetId) && !fishHitList.Contains(crab.fish.targetId))
                            {
                                if (ownBullet)
                                {
                                    fishHitList.Add(crab.fish.targetId);
                                    fishAllHitList.Add(crab.fish.targetId);
                                }
                                crab.HitFishEffect();
                            }
                        }
                    }
                }
                if (other.transform.root.GetComponentInParent<BulbFishBehavior>() != null)
                {
                    BulbFishBehavior bulb = other.transform.root.GetComponentInParent<BulbFishBehavior>();
                    if (bulb != null)
                    {
                        if (fishAllHitList != null && fishHitList != null)
                        {
                            if (!fishAllHitList.Contains(bulb.fish.targetId) && !fishHitList.Contains(bulb.fish.targetId))
                            {
                                if (ownBullet)
                                {
                                    fishHitList.Add(bulb.fish.targetId);
                                    fishAllHitList.Add(bulb.fish.targetId);
                                }
                                bulb.HitFishEffect();
                            }
                        }
                    }
                }
                if (other.transform.root.GetComponentInParent<CrocodileBehavior>() != null)
                {
                    CrocodileBehavior crocodile = other.transform.root.GetComponentInParent<CrocodileBehavior>();
                    if (crocodile != null)
                    {
                        if (fishAllHitList != null && fishHitList != null)
                        {
                            if (!fishAllHitList.Contains(crocodile.fish.targetId) && !fishHitList.Contains(crocodile.fish.targetId))
                            {
                                if (ownBullet)
                                {
                                    fishHitList.Add(crocodile.fish.targetId);
                                    fishAllHitList.Add(crocodile.fish.targetId);
                                }
                                crocodile.HitFishEffect();
                            }
                        }
                    }
                }
            }
        }
    }
}
