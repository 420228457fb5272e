/*
 * Moves a fired bullet in a straight line each frame and reflects it off walls. When it touches a
 * fish, it spawns a net effect that carries the gun and shot id, then removes itself. Init must be
 * called first, because moving starts false and the bullet stays still until then.
 */
using UnityEngine;

namespace MinoDex.Fish4{
public class Fish_BulletBehavior : MonoBehaviour
{
    public GameObject explosivePrefab;
    GunView gv;
    bool moving;
    /// <summary>
    /// Not normalised here, so the real speed is speed times the length of whatever vector Init
    /// received.
    /// </summary>
    Vector3 direction;
    [SerializeField] float speed;
    [SerializeField] int _bulletType;
    long bulletShotId;
    public bool isAimming;
    public int bulletType
    {
        get{
                return _bulletType;
        }
    }
    public void Init(GunView gunView, Vector3 movingDirection, int flipValue, long bulletId)
    {
        // A negative flip value mirrors the sprite vertically; the next trigger contact of any
        // kind resets it.
        if(flipValue<0)
        {
            GetComponent<SpriteRenderer>().flipY = true;
        }
        // Vector2.Angle is unsigned (0 to 180), so the sign comes from the x component. For
        // example, (-1,1) gives +45 degrees and (1,1) gives -45.
        float angle = Vector2.Angle(movingDirection, Vector2.up);
        if(movingDirection.x<0)
        {
          transform.rotation = Quaternion.Euler(0,0,1 * angle);
        }
        else
        {
          transform.rotation = Quaternion.Euler(0,0,-1 * angle);
        }
        
        gv = gunView;
        direction = movingDirection;
        moving = true;
        bulletShotId = bulletId;
    }

    void Update()
    {
        if (moving)
        {

            transform.position += direction * speed * Time.deltaTime;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        GetComponent<SpriteRenderer>().flipY = false;
        if (other.tag == "Wall")
        {
            // Side walls are told apart by name. Reflection flips only the axis facing the wall,
            // so (3,4) hitting a side wall becomes (-3,4). That axis of the position is then
            // snapped onto the wall's first child, which every wall must have.
            if (other.name.Contains("Left") || other.name.Contains("Right"))
            {
                direction = new Vector3(-direction.x, direction.y, direction.z);
                this.transform.position += new Vector3(other.transform.GetChild(0).position.x - this.transform.position.x, 0, 0);
            }
            else
            {
                direction = new Vector3(direction.x, -direction.y, direction.z);
                this.transform.position += new Vector3(0, other.transform.GetChild(0).position.y - this.transform.position.y, 0);
            }

            float angle = Vector2.Angle(direction, Vector2.up);
            if(direction.x<0)
            {
            transform.rotation = Quaternion.Euler(0,0,1 * angle);
            }
            else
            {
            transform.rotation = Quaternion.Euler(0,0,-1 * angle);
            }
        }
        else if (other.tag == "Fish")
        {
            // The net receives the gun and the shot id, and is destroyed one second after it is
            // spawned.
            GameObject go = Instantiate(explosivePrefab);
            go.transform.localScale = Vector3.one;
            go.transform.position = this.gameObject.transform.position;
            go.GetComponentInChildren<NetBehavior>().gv = gv;
            go.GetComponentInChildren<NetBehavior>().bulletId = bulletShotId;
            // gv can be null if Init was given none; the bullet is destroyed in either case.
            if (gv != null)
            {
                gv.DisposeBullet(this);
            }

            Destroy(this.gameObject);
            Destroy(go, 1f);
        }
    }


}
}
