/*
 * Runs the drill super-weapon projectile. For the first 6 seconds it travels at full speed,
 * bouncing off walls and collecting the fish it passes through. After that it decelerates while
 * playing "timeout". When its speed reaches zero, it spawns a triple-size net and calls
 * SuperWeaponFinish. For the local player's bullet, trigger callbacks queue fish ids in
 * fishHitList, and the next Update reports them in one gv.HitUnit(1, 4, ...) call. fishAllHitList
 * stops the same fish from counting twice until the next wall bounce. Bullets that belong to other
 * players only play hit effects.
 */
using MinoDex;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class Fish_DrillBulletBehavior : MonoBehaviour
    {
        [SerializeField]
        private float speed = 20;
        private GunView gv;
        public GameObject netPrefab;
        public AudioClip[] bounceSfx;

        private bool moving;
        private Vector3 direction;
        /// <summary>
        /// Seconds left in the full-speed phase; fish hits only count while this is above 0.
        /// </summary>
        private float duration = 6;
        private float currentSpeed = 0;
        private double betAmount;
        private int _bulletType = 3;
        public int bulletType
        {
            get { return _bulletType; }
        }
        /// <summary>
        /// Wrapped to 0 when it reaches the length of bounceSfx.
        /// </summary>
        private int bounceSoundIndex = 0;

        /// <summary>
        /// fishHitList is the batch waiting for the next Update report. fishAllHitList holds every
        /// fish counted since the last wall bounce.
        /// </summary>
        private List<int> fishHitList;
        private List<int> fishAllHitList;
        private long bulletShotId;
        private bool ownBullet;

        // Start is called before the first frame update
        void Start()
        {
            // The lists are created here, after Init has run from FireWeapon. The null checks in
            // OnTriggerEnter2D skip any contact that arrives before Start.
            fishHitList = new List<int>();
            fishAllHitList = new List<int>();
            currentSpeed = speed;
            GetComponent<Animator>().Play("start");
        }

        /// <summary>
        /// Rotation comes only from movingDirection; the angle is signed by the x sign, as in the
        /// regular bullet.
        /// </summary>
        public void Init(GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            direction = movingDirection;
            moving = true;
            transform.localEulerAngles = new Vector3(0f, 0f, transform.localEulerAngles.z);
            this.betAmount = betAmount;
            bulletShotId = bulletId;
            this.ownBullet = ownBullet;
            
            float an = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * an);
            
        }

        void Update()
        {
            // The report runs before movement, so every id collected since the last frame goes out
            // in one call, and the batch is then cleared.
            if (fishHitList.Count > 0 && ownBullet)
            {
                gv.HitUnit(1, 4, fishHitList.ToArray(), bulletShotId);
                fishHitList.Clear();
            }
            if (moving)
            {
                if (duration > 0)
                {
                    duration -= Time.deltaTime;
                    transform.position = transform.position + direction * currentSpeed * Time.deltaTime;
                }
                else
                {
                    if (currentSpeed > 0)
                    {
                        GetComponent<Animator>().Play("timeout");

                        // Slows by speed/4 each second: at 20 it loses 5 per second and stops
                        // about 4 seconds after the full-speed phase ends. The animation state is
                        // replayed every frame while it slows.
                        currentSpeed -= Time.deltaTime * speed / 4;
                        transform.position = transform.position + direction * currentSpeed * Time.deltaTime;
                    }
                    else
                    {
                        GameObject net = Instantiate(netPrefab);
                        net.transform.localScale = new Vector3(3, 3, 3);
                        net.transform.position = gameObject.transform.position;

                        Fish_DrillNetBehavior drillNext = net.GetComponentInChildren<Fish_DrillNetBehavior>();
                        drillNext.gv = gv;
                        drillNext.betAmount = betAmount;
                        drillNext.thisGunType = 4;
                        drillNext.bulletId = bulletShotId;

                        // Destroy takes effect at the end of the frame, so the SuperWeaponFinish
                        // call below still runs.
                        Destroy(gameObject);
                        Destroy(net, 2f);
                        gv.SuperWeaponFinish();
                    }
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {            
            if (other.tag == "Wall")
            {
                // Clearing the list on every bounce lets a fish already drilled be counted again
                // on the next pass.
                fishAllHitList.Clear();
                if (other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position = transform.position + new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position = transform.position + new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                float an = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * an);
                if (bounceSoundIndex >= bounceSfx.Length)
                {
                    bounceSoundIndex = 0;
                }
            }
            else if (other.tag == "Fish" && duration > 0)
            {
                // Six target kinds get the same de-duplicated hit. The first three are searched
                // upward from the collider; the last three are searched from the root of the
                // collider's hierarchy.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    FishBehavior f = other.GetComponentInParent<FishBehavior>();

                    if (f != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(f.fish.targetId) && !fishHitList.Contains(f.fish.targetId))
                    {
                        // Only the local player's bullet records ids. Other bullets record
                        // nothing, so their effect replays on every new contact.
                        if (ownBullet) {
                            fishHitList.Add(f.fish.targetId);
                            fishAllHitList.Add(f.fish.targetId);
                        }

                        f.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<DragonBehavior>() != null)
                {
                    DragonBehavior f = other.GetComponentInParent<DragonBehavior>();

                    if (f != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(f.fish.targetId) && !fishHitList.Contains(f.fish.targetId))
                    {
                        if (ownBullet) {
                            fishHitList.Add(f.fish.targetId);
                            fishAllHitList.Add(f.fish.targetId);
                        }

                        f.HitFishEffect();
                    }
                }

                if (other.GetComponentInParent<TacoBehavior>() != null)
                {
                    TacoBehavior f = other.GetComponentInParent<TacoBehavior>();

                    if (f != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(f.fish.targetId) && !fishHitList.Contains(f.fish.targetId))
                    {
                        if (ownBullet) {
                            fishHitList.Add(f.fish.targetId);
                            fishAllHitList.Add(f.fish.targetId);
                        }

                        f.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<CrabBehavior>() != null)
                {
                    CrabBehavior f = other.transform.root.GetComponentInParent<CrabBehavior>();

                    if (f != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(f.fish.targetId) && !fishHitList.Contains(f.fish.targetId))
                    {
                        if (ownBullet) {
                            fishHitList.Add(f.fish.targetId);
                            fishAllHitList.Add(f.fish.targetId);
                        }

                        f.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<BulbFishBehavior>() != null)
                {
                    BulbFishBehavior f = other.transform.root.GetComponentInParent<BulbFishBehavior>();

                    if (f != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(f.fish.targetId) && !fishHitList.Contains(f.fish.targetId))
                    {
                        if (ownBullet) {
                            fishHitList.Add(f.fish.targetId);
                            fishAllHitList.Add(f.fish.targetId);
                        }

                        f.HitFishEffect();
                    }
                }

                if (other.transform.root.GetComponentInParent<CrocodileBehavior>() != null)
                {
                    CrocodileBehavior f = other.transform.root.GetComponentInParent<CrocodileBehavior>();

                    if (f != null && fishAllHitList != null && fishHitList != null && !fishAllHitList.Contains(f.fish.targetId) && !fishHitList.Contains(f.fish.targetId))
                    {
                        if (ownBullet) {
                            fishHitList.Add(f.fish.targetId);
                            fishAllHitList.Add(f.fish.targetId);
                        }

                        f.HitFishEffect();
                    }
                }                
            }
        }
    }
}
