/*
 * Moves a fired projectile and turns it into a net on hitting a fish. Init sets the heading, and
 * FixedUpdate then moves the body each physics step. Type 0 travels straight and bounces off
 * walls. Type 1 homes on selectedFishObj and hits only that fish. On a hit, or when a homing shot
 * loses its target, the bullet is handed back to the GunView and destroyed.
 */
using UnityEngine;
using GSLibrary.Common;

namespace MinoDex.MicroFish {
    public class Fish_BulletBehavior : MonoBehaviour {
        public GameObject explosivePrefab;

        private GunView gv;

        private bool moving;
        private Vector3 direction;

        [SerializeField]
        private float speed;

        [SerializeField]
        private int _bulletType;

        public int bulletType { get { return _bulletType; } }

        private long bulletShotId;
        public bool isAimming;

        public Rigidbody2D rb;

        public GameObject selectedFishObj;


        /// <summary>
        /// Vector2.Angle gives an unsigned 0–180 angle from up, so the sign comes from x. For
        /// example, (1,1) gives 45, and positive x makes it −45°, tilting the sprite right.
        /// </summary>
        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId) {
            
            if (flipValue < 0) {
                GetComponent<SpriteRenderer>().flipY = true;
            }
            var angle = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0 ? 1 : -1) * angle);
            gv = gunView;
            direction = movingDirection;
            moving = true;

            bulletShotId = bulletId;
        }

        private void FixedUpdate() {
            if (moving) {
                // Time.deltaTime inside FixedUpdate returns the fixed timestep, so speed is in
                // units per second.
                if (bulletType == 0) {//Ball
                    rb.MovePosition(transform.position + (direction * speed * Time.deltaTime));
                }
                else if (bulletType == 1) {
                      // The homing shot is disposed when the target is destroyed or when the
                      // distance is exactly zero. MoveTowards can land it exactly on a target that
                      // has not moved.
                      if (selectedFishObj != null && Vector2.Distance(transform.position , selectedFishObj.transform.position) != 0) {
                             rb.MovePosition(Vector2.MoveTowards(transform.position , selectedFishObj.transform.position , speed * Time.deltaTime));
                        }
                        else {
                            if (gv != null) {
                                gv.DisposeBullet(this);
                            }
                           Destroy(gameObject);
                        }
                }
            }
        }

        // Start is called before the first frame update
        private void Start() {
            // This overwrites any Rigidbody2D assigned in the inspector with the one on this
            // object.
            rb = gameObject.GetComponent<Rigidbody2D>();
        }

        private void OnTriggerEnter2D(Collider2D other) {
            // Any trigger contact clears the flip set in Init.
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall") {
                // Walls named Left or Right mirror the x heading, and the others mirror y. The
                // bullet is snapped onto the wall's first child so it does not stay inside the
                // collider.
                if (other.name.Contains("Left") || other.name.Contains("Right")) {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                }
                else {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }

                // As an example, (1,1) hitting a right wall becomes (−1,1), giving an angle of 45
                // and +45° because x is negative.
                var angle = Vector2.Angle(direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0f, 0f, (direction.x < 0 ? 1 : -1) * angle);
            }
            else if (other.tag == "Fish") {
                // Homing bullets pass through every fish except their selected target.
                if (bulletType != 0 && selectedFishObj != other.gameObject) {
                    return;
                }
                // The net carries the gun, shot id and type for the hit. It is destroyed two
                // seconds after spawning.
                var explosive = Instantiate(explosivePrefab);
                explosive.transform.localScale = Vector3.one;
                explosive.transform.position = gameObject.transform.position;
                explosive.GetComponentInChildren<NetBehavior>().gv = gv;
                explosive.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;
                explosive.GetComponentInChildren<NetBehavior>().thisGunType = bulletType;
                if (bulletType == 1 && selectedFishObj != null) {
                    explosive.GetComponentInChildren<NetBehavior>().selectedFish = selectedFishObj;
                }
                if (gv != null) {
                    gv.DisposeBullet(this);
                }

                Destroy(gameObject);
                Destroy(explosive, 2f);
            }
        }
    }
}
