/*
 * Drives a drill projectile that travels at full speed for six seconds, bouncing off walls and
 * passing through targets, then slows down and leaves a large net where it stops. Each frame,
 * Update sends the target ids collected since the last report to the gun in a single HitUnit call.
 * Two lists do the bookkeeping: fishHitList holds ids not yet reported, and fishAllHitList holds
 * every id struck since the last wall contact. A target found in either list is not struck again.
 * Only the owner's drill records ids; other players' drills just show hit effects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4{
public class Fish_DrillBulletBehavior : MonoBehaviour
{
    GunView gv;
    public GameObject netPrefab;
    public AudioClip[] bounceSfx;
    bool moving;
    Vector3 direction;
    [SerializeField] float speed = 20f;
    float currentSpeed;
    double betAmount;
    /// <summary>
    /// Reported by bulletType and fixed at 3 for every drill.
    /// </summary>
    int _bulletType = 3;
    int bounceSoundIndex;
    /// <summary>
    /// Target ids struck but not yet reported to the gun. Update empties it after each report.
    /// </summary>
    List<int> fishHitList;
    /// <summary>
    /// Every target id struck since the last wall contact. Clearing it on a bounce lets the drill
    /// strike the same target again on the way back.
    /// </summary>
    List<int> fishAllHitList;
    long bulletShotId;
    /// <summary>
    /// When false, hits show effects only and nothing is recorded or reported.
    /// </summary>
    bool ownBullet;
    FishSfxController sfxController;
    /// <summary>
    /// Seconds of full-speed travel left. When it reaches zero, the slowdown phase begins.
    /// </summary>
    float duration = 6;

    public int bulletType
    {
        get{
                return _bulletType;
        }
    }

    /// <summary>
    /// Start runs before the first Update, so both lists exist before they are read there.
    /// </summary>
    void Start()
    {
        fishHitList = new List<int>();
                fishAllHitList = new List<int>();
        currentSpeed = speed;
        GetComponent<Animator>().Play("start");

        if(sfxController==null)
        {
            sfxController = FindObjectOfType<FishSfxController>();
        }
    }

    /// <summary>
    /// Spins the drill a full turn around the z axis each second, for 20 loops.
    /// </summary>
    public void EnableRotate()
    {
        LeanTween.rotateAround(this.gameObject,Vector3.forward,360,1).setLoopCount(20);
    }

    public void Init(GunView gunView, Quaternion drillRotation,Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
    {
        gv = gunView;
        direction = movingDirection;
        moving = true;
        transform.localEulerAngles = new Vector3(0,0,transform.localEulerAngles.z) ;
        this.betAmount = betAmount;
        this.bulletShotId = bulletId;
        this.ownBullet = ownBullet;

        // The heading comes from movingDirection, with the sign of the z angle taken from x. For
        // example, (-1,1) gives +45 degrees.
        float angle = Vector2.Angle(movingDirection, Vector2.up);
        if(direction.x<0)
        {
        transform.rotation = Quaternion.Euler(0,0,1 * angle);
        }
        else
        {
        transform.rotation = Quaternion.Euler(0,0,-1 * angle);
        }
    }

    void Update()
    {
        // Ids gathered by trigger callbacks since the last frame are sent as one batch, then
        // cleared so none is sent twice.
        if(fishHitList.Count>0&&ownBullet)
        {
            gv.HitUnit(1,4,fishHitList.ToArray(),bulletShotId);
            fishHitList.Clear();
        }
        if (moving)
        {
            if(duration>0)
            {
                duration-=Time.deltaTime;
                transform.position += direction * currentSpeed * Time.deltaTime;
            }
            else
            {
                // Speed drops by a quarter of the full speed each second, so from 20 the drill
                // stops after about 4 seconds. The timeout animation is played again on every
                // frame of this phase.
                if(currentSpeed > 0)
                {
                    GetComponent<Animator>().Play("timeout");
                    currentSpeed -= Time.deltaTime*speed/4;
                    transform.position += direction * currentSpeed * Time.deltaTime;
                }
                else
                {
                    // Once stopped, the drill leaves a net at three times normal scale with the
                    // bet, gun type 4 and shot id, destroys itself, and tells the gun the super
                    // weapon has finished. The net lasts two seconds.
                    GameObject go = Instantiate(netPrefab);
                    go.transform.localScale = new Vector3(3,3,3);
                    go.transform.position = this.gameObject.transform.position;
                    Fish_DrillNetBehavior dnb = go.GetComponentInChildren<Fish_DrillNetBehavior>();
                    dnb.gv = gv;
                    dnb.betAmount = betAmount;
                    dnb.thisGunType = 4;
                    dnb.bulletId = bulletShotId;
                    Destroy(this.gameObject);
                    Destroy(go, 2f);
                    gv.SuperWeaponFinish();
                    if(ownBullet && sfxController!=null)
                    {
                        sfxController.PlayDrill(3);
                    }
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Wall")
        {   
            // Any wall contact resets the ids struck so far, so targets can be hit again after a
            // bounce.
            fishAllHitList.Clear();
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

            // Keeps the index inside bounceSfx by wrapping it to zero once it reaches the array
            // length.
            if(bounceSoundIndex>=bounceSfx.Length)
            {
                bounceSoundIndex = 0;
            }

            if(sfxController!=null)
            {
                sfxController.PlayDrillLoop(4);
            }
        }
        if(other.tag == "Fish"){
            // Hits only count during the full-speed phase. After duration runs out, the drill
            // passes through targets with no effect.
            if(duration > 0)
            {
                // Each target kind is a separate component, so each is looked up on its own. Every
                // kind uses the same duplicate check on targetId.
                if(other.gameObject.GetComponentInParent<FishBehavior>()!=null)
                {
                FishBehavior fb = other.gameObject.GetComponentInParent<FishBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                {
                // Drills that are not the owner's never add ids, so they play the hit effect again
                // on every new trigger contact.
                if(ownBullet)
                {
                    fishHitList.Add(fb.fish.targetId);
                    fishAllHitList.Add(fb.fish.targetId);
                }
                fb.HitFishEffect();
                }
                }
                
                // The loop sound plays on every contact with a standard fish, including repeated
                // ones.
                if(sfxController!=null)
                {
                    sfxController.PlayDrillLoop(2);
                }
                }
                if(other.gameObject.GetComponentInParent<DragonBehavior>()!=null)
                {
                DragonBehavior fb = other.gameObject.GetComponentInParent<DragonBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
                if(other.gameObject.GetComponentInParent<TacoBehavior>()!=null)
                {
                TacoBehavior fb = other.gameObject.GetComponentInParent<TacoBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
                // From here on, only the root object of the collider's hierarchy is searched for
                // the component, not the collider or its direct parents.
                if(other.transform.root.GetComponentInParent<CrabBehavior>()!=null)
                {
                CrabBehavior fb = other.transform.root.GetComponentInParent<CrabBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
                if(other.transform.root.GetComponentInParent<BulbFishBehavior>()!=null)
                {
                BulbFishBehavior fb = other.transform.root.GetComponentInParent<BulbFishBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
                if(other.transform.root.GetComponentInParent<CrocodileBehavior>()!=null)
                {
                CrocodileBehavior fb = other.transform.root.GetComponentInParent<CrocodileBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
                if(other.transform.root.GetComponentInParent<Dragon2Behavior>()!=null)
                {
                Dragon2Behavior fb = other.transform.root.GetComponentInParent<Dragon2Behavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
                if(other.transform.root.GetComponentInParent<TurtleBehavior>()!=null)
                {
                TurtleBehavior fb = other.transform.root.GetComponentInParent<TurtleBehavior>();
                if(fb!=null&&fishAllHitList!=null&&fishHitList!=null)
                {
                    if(!fishAllHitList.Contains(fb.fish.targetId) && !fishHitList.Contains(fb.fish.targetId))
                    {
                        if(ownBullet)
                        {
                            fishHitList.Add(fb.fish.targetId);
                            fishAllHitList.Add(fb.fish.targetId);
                        }
                        fb.HitFishEffect();
                    }
                }
                }
            }
        }
    }
}
}
