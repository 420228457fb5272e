/*
 * Moves a fired bullet and turns its hits into nets. Init sets the bullet's owner gun, direction,
 * shot id and bet-category sprite. Each frame the bullet moves straight along its direction, or
 * homes in on selectedFishObj when bulletType is 1. Touching a wall reflects the bullet. Touching
 * a fish spawns an explosion carrying the shot data, hands the bullet back to its gun and destroys
 * it.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;
        public GameObject ownExplosivePrefab;
        GunView gv;
        bool moving = false;
        Vector3 direction;
        int betCategory;
        public Sprite[] betCategorySprite;
        [SerializeField] float speed;
        float strength = 0.5f;
        long bulletShotId;

        /// <summary>
        /// 0 : normal
        /// 1 : track fish
        /// </summary>
        public int bulletType = 0;

        public bool isAimming = false;
        public bool isOwn = false;
        
        public Rigidbody2D rb;

        public GameObject selectedFishObj;

        /// <summary>
        /// The z rotation is the angle from straight up, negated when x is 0 or more. For example,
        /// direction (1, 1) gives 45 degrees and a rotation of -45, turning the sprite clockwise.
        /// betCategory indexes betCategorySprite directly.
        /// </summary>
        public void Init (GunView gunView, Vector3 movingDirection, int flipValue, long bulletId, bool _isOwn, int _betCategory)
        {
            if(flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }
            float angle = Vector2.Angle((Vector2)movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * angle);
            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;
            isOwn = _isOwn;
            betCategory = _betCategory;

            gameObject.GetComponent<SpriteRenderer>().sprite = betCategorySprite[betCategory];
        }

        void Update ()
        {
            if(moving)
            {
                if(bulletType == 0)
                {
                    rb.MovePosition(transform.position + direction  * speed * Time.deltaTime);
                }
                else if (bulletType == 1)
                {
                    // A homing bullet falls back to straight travel along its stored direction
                    // once the target is gone, or when it sits exactly on the target. When the
                    // target fish reports isDeath, the reference is cleared so the next frame
                    // makes that switch.
                    if(selectedFishObj != null && Vector2.Distance(transform.position, selectedFishObj.transform.position) != 0){
                        rb.MovePosition(Vector2.MoveTowards(transform.position, selectedFishObj.transform.position, speed * Time.deltaTime));
                        if(selectedFishObj.GetComponent<FishBehavior>().isDeath)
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

        void OnTriggerEnter2D (Collider2D other)
        {
            // The vertical flip set in Init is cleared on the first trigger contact of any kind.
            GetComponent<SpriteRenderer>().flipY = false;
            if(other.tag == "Wall")
            {
                // Walls are told apart by name: a name containing Left or Right reverses x, and
                // any other name reverses y. The bullet is moved onto the wall's first child on
                // that axis, and the sprite is re-rotated with the same angle rule as Init.
                if(other.name.Contains("Left") || other.name.Contains("Right"))
                {
                    direction = new Vector3(-direction.x, direction.y, direction.z);
                    transform.position += new Vector3(other.transform.GetChild(0).position.x - transform.position.x, 0, 0);
                }
                else
                {
                    direction = new Vector3(direction.x, -direction.y, direction.z);
                    transform.position += new Vector3(0, other.transform.GetChild(0).position.y - transform.position.y, 0);
                }
                float angle = Vector2.Angle((Vector2)direction, Vector2.up);
                transform.rotation = Quaternion.Euler(0, 0, (direction.x < 0 ? 1 : -1) * angle);
            }
            else if(other.tag == "Fish")
            {
                // A homing bullet passes through every fish except the one it targets.
                if(bulletType != 0 && selectedFishObj != other.gameObject)
                {
                    return;
                }

                // The explosion object copies the bullet's gun, shot id, type, bet category and,
                // for homing shots, the target. This lets the net report the hit after the bullet
                // is gone, and the net object is destroyed one second later.
                GameObject removeAreaDummy = Instantiate(explosivePrefab);
                removeAreaDummy.transform.localScale = Vector3.one;
                removeAreaDummy.transform.position = gameObject.transform.position;
                NetBehavior nb = removeAreaDummy.GetComponentInChildren<NetBehavior>();
                nb.gv = gv;
                nb.bulletId = bulletShotId;
                nb.thisGunType = bulletType;
                nb.betCategory = betCategory;
                if(bulletType == 1 && selectedFishObj != null)
                {
                    nb.selectedFish = selectedFishObj;
                }

                if(gv != null)
                {
                    gv.DisposeBullet(this);
                }
                Destroy(gameObject);
                Destroy(removeAreaDummy, 1);
            }
        }
    }
}
