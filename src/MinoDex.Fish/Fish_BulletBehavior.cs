/*
 * Moves a fired bullet and turns its first valid hit into a net. The gun view calls Init to set
 * the heading, sprite rotation, owner and shot id. FixedUpdate then moves the bullet straight
 * (type 0) or homes it on selectedFishObj (type 1), and it falls back to straight travel once that
 * target is gone. OnTriggerEnter2D reflects the bullet off walls. On a fish, it spawns the
 * explosive prefab carrying the gun view, shot id and type, returns the bullet to the gun view and
 * destroys it.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;
        private GunView gv;
        private bool moving;
        private Vector3 direction;

        [SerializeField]
        private float speed;
        /// <summary>
        /// Inspector value copied into bulletType by Init; bulletType can later drop from 1 to 0
        /// while this field stays as set.
        /// </summary>
        [SerializeField]
        private int _bulletType;
        private long bulletShotId;

        public int bulletType;
        public bool isAimming = false;
        public Rigidbody2D rb;
        public GameObject selectedFishObj;

        /// <summary>
        /// A negative flipValue flips the sprite vertically until the first trigger contact.
        /// Rotation is the angle from up, signed by x: direction (1, 1) gives 45°, which becomes
        /// -45° because x is positive.
        /// </summary>
        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            bulletType = _bulletType;
            if (flipValue < 0) { GetComponent<SpriteRenderer>().flipY = true; }
            float an = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * an);
            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;
        }


        void FixedUpdate()
        {
            if (moving)
            {
                if (bulletType == 0)
                {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
                    rb.MovePosition(transform.position + direction * speed * Time.deltaTime);
                }
                else if (bulletType == 1)
                {
                    // A null target, or a bullet sitting exactly on it, switches to type 0. The
                    // bullet then flies straight along its last stored direction, not toward the
                    // fish, and never homes again.
                    if (selectedFishObj != null && Vector2.Distance(transform.position, selectedFishObj.transform.position) != 0)
                    {
                        rb.MovePosition(Vector2.MoveTowards(transform.position, selectedFishObj.transform.position, speed * Time.deltaTime));
                        // A dead target is dropped here, so the next step falls back to straight
                        // travel.
                        if (selectedFishObj.GetComponent<FishBehavior>() != null && selectedFishObj.GetComponent<FishBehavior>().isDeath)
                        {
                            selectedFishObj = null;
                        }
                    }
                    else
                    {
                        bulletType = 0;
                    }
                }
            }
        }

        void Start()
        {
            rb = gameObject.GetComponent<Rigidbody2D>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall")
            {
                // Walls whose names contain "Left" or "Right" flip the x direction; every other
                // wall flips y. The bullet is then snapped onto the wall's first child along that
                // axis.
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
            }
            else if (other.tag == "Fish")
            {
                // A homing bullet passes through every fish except its target; a straight bullet
                // nets on any fish.
                if (bulletType == 0 || selectedFishObj == other.gameObject)
                {
                    GameObject net = Instantiate(explosivePrefab);
                    net.transform.localScale = Vector3.one;
                    net.transform.position = gameObject.transform.position;

                    NetBehavior nextNet = net.GetComponentInChildren<NetBehavior>();
                    nextNet.gv = gv;
                    nextNet.bulletId = bulletShotId;
                    nextNet.thisGunType = bulletType;
                    if (bulletType == 1 && selectedFishObj != null)
                    {
                        nextNet.selectedFish = selectedFishObj;
                    }
                    if (gv != null)
                    {
                        gv.DisposeBullet(this);
                    }
                    Destroy(gameObject);
                    // The net object lives for one second.
                    Destroy(net, 1f);
                }
            }
        }
    }
}
