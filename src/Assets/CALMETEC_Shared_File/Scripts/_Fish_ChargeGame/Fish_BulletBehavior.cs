/*
 * Moves a fired bullet in a straight line each frame and reflects it off walls. On touching a
 * fish, it spawns a net that carries the firing gun and shot id, removes itself from that gun and
 * destroys itself.
 */
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_BulletBehavior : MonoBehaviour
    {
        public GameObject explosivePrefab;

        private GunView gv;
        private bool moving;
        private Vector3 direction;
        [SerializeField]
        private float speed;
        [SerializeField]
        private int _bulletType;

        public int bulletType
        {
            get { return _bulletType; }
        }

        private long bulletShotId;
        public bool isAimming;

        public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
        {
            if (flipValue < 0)
            {
                GetComponent<SpriteRenderer>().flipY = true;
            }
            // Vector2.Angle is unsigned, so the sign comes from x: a rightward (1, 0) gives 90,
            // which becomes -90 on Z and turns the sprite from up to right.
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * angle);
            gv = gunView;
            direction = movingDirection;
            moving = true;
            bulletShotId = bulletId;
        }

        private void Update()
        {
            if (moving)
            {
                transform.position += direction * speed * Time.deltaTime;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Any trigger contact clears the Y flip set in Init.
            GetComponent<SpriteRenderer>().flipY = false;
            if (other.tag == "Wall")
            {
                // Walls named Left or Right reverse X, others reverse Y; the bullet is then moved
                // onto the wall's first child on that axis so it leaves the collider instead of
                // bouncing again.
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
            }
            else if (other.tag == "Fish")
            {
                GameObject explosive = Instantiate(explosivePrefab);
                explosive.transform.localScale = Vector3.one;
                explosive.transform.position = gameObject.transform.position;
                // The net is handed the firing gun and this shot's id.
                explosive.GetComponentInChildren<NetBehavior>().gv = gv;
                explosive.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;
                if (gv != null)
                {
                    gv.DisposeBullet(this);
                }
                Destroy(gameObject);
                // The net object is destroyed after one second.
                Destroy(explosive, 1f);
            }
        }
    }
}
