/*
 * Drives one on-screen fish's visual lifecycle. After Awake splits its child sprites into body and
 * shadow sets, InitFish wires it to its group, pool view and game area, and later calls tint it on
 * hits, freeze it while stunned, or end it. SpeedUpAnimation ends it with a quick fade. Death
 * either hands the killing seat a weapon or bomb and destroys the fish, or plays the death
 * animation, payout count-up, coin flight and fade before a delayed destroy. StoreDeathInfo
 * records a kill so that a later SpecialDie can run Death with it, and the shared tweenId lets
 * each ending cancel a running hit tint first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace MinoDex.Fish9
{
public class FishBehavior : MonoBehaviour {

    [SerializeField]
    private int fishType;
    public int FishType{ get { return fishType; } }
    public TargetObject.TargetInfo fish;

    private bool _isDeath;

    public bool isDeath
    {
        get
        {
            return _isDeath;
        }
    }
    private SpriteRenderer[] fishImage;
    private SpriteRenderer[] fishShadow;
    private Animator[] fishAnimator;
    private GroupBehavior gb;
    private PoolView pv;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private AnimationCurve hitCurve;
    private Fish_GameAreaBehavior gameArea;
    private bool isMySelf;

    public Animator moveAnimator;

    public GameObject marker;

    public GameObject stunEffect;

    public GameObject[] specialEffectObj;

    private int lockTween;

    /// <summary>
    /// Caches the renderers and animators of all children. Sprites tagged "Shadow" form the shadow
    /// set and get black tints in fades; all other sprites form the body and get white or red
    /// tints. The hit curve holds 0.3 from 0 to 0.6 of the tween and then rises to 1, so a hit tint
    /// stays strong for most of its time and clears at the end.
    /// </summary>
    private void Awake(){
        var allImage = GetComponentsInChildren<SpriteRenderer>();
        fishAnimator = GetComponentsInChildren<Animator>();
        hitCurve = new AnimationCurve();

        hitCurve.AddKey(new Keyframe(0,0.3f));
        hitCurve.AddKey(new Keyframe(0.6f,0.3f));
        hitCurve.AddKey(new Keyframe(1,1f));

        // Sets LeanTween's limit of simultaneous tweens to 5000, since each dying fish can run
        // several tweens at once.
        LeanTween.init(5000);

        List<SpriteRenderer> fish = new List<SpriteRenderer>();
        List<SpriteRenderer> shadow = new List<SpriteRenderer>();
        foreach(var e in allImage){
            if(e.tag == "Shadow"){
                shadow.Add(e);
            }else{
                fish.Add(e);
            }
        }

        fishImage = fish.ToArray();
        fishShadow = shadow.ToArray();

        fishImage = fish.ToArray();
        fishShadow = shadow.ToArray();

        //Set special effect off in beginning
        for(int i = 0; i < specialEffectObj.Length; i++){
            specialEffectObj[i].SetActive(false);
        }

        if(stunEffect != null){
            stunEffect.SetActive(false);
        }
    }
    /// <summary>
    /// Id of the current hit-tint tween, -1 until HitFishEffect first runs; every ending cancels it
    /// so the tint cannot overwrite a fade.
    /// </summary>
    int tweenId = -1;
    /// <summary>
    /// Must run before the other public methods, which use gb, pv and gameArea. A fish that arrives
    /// with no life left is removed from its group at once. Special types from 10 up map to effect
    /// slot specialType-10; for example, type 12 shows specialEffectObj[2].
    /// </summary>
    public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv, Fish_GameAreaBehavior _gameArea){
        fish = fishInfo;
        this.gb = gb;
        this.pv = pv;
        gameArea = _gameArea;
		if (fish.lifePoint <= 0) {
			gb.RemoveFish (this);       
		}
        if(fish.specialType >= 10 && specialEffectObj.Length>0 && specialEffectObj[fish.specialType-10] != null){
            specialEffectObj[fish.specialType-10].SetActive(true);
        }
    }

    /// <summary>
    /// Marks the fish dead, triples animator speed and disables colliders so it cannot be hit
    /// again. It then fades body and shadow alpha from 1 to 0 over 0.5 s before removing the fish
    /// from its group; unlike Death, it spawns no payout or coins.
    /// </summary>
    public void SpeedUpAnimation(){
        _isDeath = true;
        if(gameObject == null){
            return;
        }
        foreach(var c in fishAnimator){
           if(c != null){
               c.speed = 3;
           }
        }
        LeanTween.cancel(tweenId);
        foreach(var e in gameObject.GetComponentsInChildren<Collider2D>()){
            if(gameObject != null){
                e.enabled = false;
            }

        }
        LeanTween.value(gameObject,1,0,0.5f)
            .setOnUpdate((float value) => {
                foreach(var e in fishImage){
                    e.color = new Color(1,1,1,value);
                }
                foreach(var e in fishShadow){
                    e.color = new Color(0,0,0,value);
                }
            }).setOnComplete(() => {
                        gb.RemoveFish(this);
            });

    }

    /// <summary>
    /// When true, OnEnable plays the movement state whose name the group returns, each time the
    /// fish is enabled.
    /// </summary>
    public bool getSpecialPath = false;
    public PathPatternMove ppm;

    /// <summary>
    /// Removes the fish from the game area and its group at once but defers the death visuals,
    /// saving the arguments for SpecialDie. Seat ids from the player table start at 1, so seat 1
    /// becomes gun index 0; an unknown player gives -1 and skips the gun call. The type argument
    /// must be 10 or more and inside the effect array, because slot type-10 is shown after special
    /// types 6 and up have hidden every effect.
    /// </summary>
    public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish, bool isMySelf, int type){
        gameArea.RemoveType(deathFish.targetId);

        gb.RemoveFish(this);
        _isDeath = true;
        _playerId = playerId;
        _deathFish = deathFish;
        this.isMySelf = isMySelf;

        int seatId = pv.playerDict.ContainsKey(playerId) ? pv.playerDict[playerId].seatId - 1 : -1;

        if(fish.specialType >= 6 && specialEffectObj.Length > 0){
            if(seatId >= 0){
                pv.gunList[seatId].SendSpecialFish(fish.specialType);
            }

            for(int i = 0; i < specialEffectObj.Length; i++){
                specialEffectObj[i].SetActive(false);
            }

        }
        specialEffectObj[type-10].SetActive(true);
        // With worldPositionStays true, the fish keeps its on-screen place while it is moved out
        // of its group's transform.
        if(transform != null && pv.fishHolder != null){
            transform.SetParent(pv.fishHolder.transform, true);
        }


    }

    /// <summary>
    /// Hides every effect and the stun effect, then runs Death with the values saved by
    /// StoreDeathInfo.
    /// </summary>
    public void SpecialDie(){
        for(int i = 0; i < specialEffectObj.Length; i++){
            specialEffectObj[i].SetActive(false);
        }

        if(stunEffect != null){
            stunEffect.SetActive(false);
        }
        Death(_playerId, _deathFish, isMySelf);
    }

    /// <summary>
    /// Filled by StoreDeathInfo and read by SpecialDie.
    /// </summary>
    private int _playerId;
    private TargetObject.TargetInfo _deathFish;

    public void OnEnable(){
        if(getSpecialPath && gb != null){
            string playId = gb.GetSpecialPathId();
            moveAnimator.Play(playId);
        }

    }


    /// <summary>
    /// Freezes all child animators at speed 0; DisableStunEffect sets them back to 1, which also
    /// replaces the speed of 3 from SpeedUpAnimation if called after it.
    /// </summary>
    public void EnableStunEffect(){
        if(stunEffect != null){
            stunEffect.SetActive(true);
        }

        for(int i = 0; i < fishAnimator.Length; i++){
           if(fishAnimator[i] != null){
               fishAnimator[i].speed = 0f;
           }
        }



    }
    public void DisableStunEffect(){
        if(stunEffect != null){
            stunEffect.SetActive(false);
        }
        for(int i = 0; i < fishAnimator.Length; i++){
           if(fishAnimator[i] != null){
               fishAnimator[i].speed = 1f;
           }
        }

    }

   /// <summary>
   /// Disables colliders and resets the body tint to white so that a pending hit tint does not
   /// linger. If the killer is not in the player table, the fish stops here, marked dead but not
   /// removed or destroyed. Target types 201, 202 and 203 give the killer's gun a drill, a laser
   /// gun, or a bomb at the fish's position, and the fish is destroyed at once with no payout.
   /// </summary>
   public void Death(int playerId, TargetObject.TargetInfo deathFish, bool isMySelf){

       gameArea.RemoveType(deathFish.targetId);
       _isDeath = true;
       LeanTween.cancel(tweenId);
       if(gameObject == null){
           return;
       }
       foreach(var e in gameObject.GetComponentsInChildren<Collider2D>()){
           e.enabled = false;
       }

       foreach(var e in fishImage){
           e.color = Color.white;
       }

       if(!pv.playerDict.ContainsKey(playerId)){
           return;
       }

       int seatId = pv.playerDict[playerId].seatId - 1;

       if(fish.specialType >= 6 && specialEffectObj.Length > 0){
           pv.gunList[seatId].SendSpecialFish(fish.specialType);

           if(fish.specialType >= 10 && specialEffectObj.Length>0 && specialEffectObj[fish.specialType-10] != null){
               specialEffectObj[fish.specialType-10].SetActive(false);

           }
       }

       if(deathFish.targetType == 201){
           pv.gunList[seatId].EquipDrill();
           if(gameObject != null){
               Destroy(gameObject);
               return;
           }
   		}else if(deathFish.targetType == 202){
            pv.gunList[seatId].EquipLaserGun();
            if(gameObject != null){
                Destroy(gameObject);
                return;
            }
   		}else if(deathFish.targetType == 203){
            // The bomb's int parameter comes from the third entry of specialParam.
            pv.gunList[seatId].PreBombExplose(transform.position, deathFish.specialParam[2].AsInt);
            if(gameObject != null){
                Destroy(gameObject);
                return;
            }

   		}else{
                // Position and rotation are captured before Rebind and the reparenting and are
                // written back afterwards, so the body stays where it died.
                Vector3 pos = transform.position;
       			Quaternion rot = transform.rotation;
                gameObject.name = gameObject.name + "_die";
                if(moveAnimator != null){
                    var normalizedTime = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    var currentMotion =  moveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    // Rebind resets the movement animator; replaying the saved state hash at the
                    // saved normalized time resumes the move from the same point.
                    moveAnimator.Rebind();
       			  moveAnimator.Play(currentMotion, 0, normalizedTime);

                }

                if(ppm != null){
                    ppm.isDeath = true;
                }

           		transform.SetParent(pv.fishHolder.transform, true);
                foreach(var e in fishAnimator){
                    e.Play("death");
                }

                gameObject.transform.position = pos;
                gameObject.transform.rotation = rot;

                //show get payout effect
                GameObject payout = Instantiate(pv.ReturnPayoutText(playerId));
                payout.transform.position = gameObject.transform.position;
                payout.transform.localRotation = Quaternion.identity;
                payout.transform.localScale = Vector3.one;
                Text payoutMessage = payout.GetComponentInChildren<Text>();

                // Counts the payout label up from 0 over one second, and the final callback writes
                // the exact value. The format groups thousands and always shows one digit; for
                // example, a payout of 10000 at t = 0.25 shows 2,500, with the culture's
                // separator.
                LeanTween.value(gameObject, 0,1,1).setOnUpdate((float t) => {
                    payoutMessage.text = (deathFish.payout * t).ToString("###,###,###,##0");
                }).setOnComplete( () => {
                    payoutMessage.text = deathFish.payout.ToString("###,###,###,##0");
                });

                //fade out effect
                LeanTween.delayedCall(gameObject, 1f , () => {
                    LeanTween.value(this.gameObject, 1,0,0.5f)
                        .setOnUpdate((float value) => {
                            foreach(var e in fishImage){
                                e.color = new Color(1,1,1,value);
                            }
                            foreach(var e in fishShadow){
                                e.color = new Color(0,0,0,value);
                            }
                        });
                });

               // The local player's kill uses coin prefab 0 and effect type 0; other players use
               // prefab 1 and type 1.
               GameObject coinPref = pv.coin[1];
               int type = 1;
               if(isMySelf){
                   coinPref = pv.coin[0];
                   type = 0;
               }
               // With i = 0, timeDiff is 0. The coin rises 1 unit in 0.5 s, flies to the seat's
               // coin position in 1 s, and is destroyed at timeDiff + 1.5 s, when its flight ends.
               for(int i = 0; i < 1; i++){
                   GameObject tempCoin = Instantiate(coinPref);
                   tempCoin.transform.localPosition = pos;
                   tempCoin.transform.parent = gameObject.transform;
                   float timeDiff = i * 0.1f;
                   LeanTween.delayedCall(gameObject,timeDiff, () => {
                       LeanTween.moveY(tempCoin, pos.y+ 1 , 0.5f).setOnComplete(() =>{
                           LeanTween.move(tempCoin, pv.userList[seatId].coinPos.transform.position, 1f);
                       });
                   });

                   Destroy(tempCoin, timeDiff + 1.5f);

               }

               // Fires at 1.5 s, when the coin reaches the seat.
               LeanTween.delayedCall(gameObject, 1.5f, () => {
                   pv.userList[seatId].PlayAddCoinEffect(deathFish.payout, type);
               });

                // The shake depends on the server's target type, but the burst below depends on
                // the inspector-set fishType, so the two checks can differ.
                if(deathFish.targetType == 16
                    || deathFish.targetType == 17
                    || deathFish.targetType == 18
                    || deathFish.targetType == 19
                    || deathFish.targetType == 20)
                {
                    pv.ShakeEffect();
                }
                if(fishType == 16
                    || fishType == 17
                    || fishType == 18
                    || fishType == 19
                    || fishType == 20){
                        //burst effect
                        GameObject burst = Instantiate(pv.BurstCoin(seatId));
                        burst.transform.localPosition = pos;
                        Destroy(burst,5);
                    }
               // The fish leaves its group now, but it and the payout text live for 5 s so the
               // death animation, fades and coin tweens, all done by 1.5 s, can finish.
               gb.RemoveFish(this);
               if(gameObject != null){

                   Destroy(gameObject, 5);
               }
               if(payout != null){
                 Destroy(payout, 5);
               }
            }
           }

    /// <summary>
    /// Restarts a 0.7 s tint in which green and blue follow the hit curve. The body shows (1, 0.3,
    /// 0.3) for the first 60 % and returns to white at the end; cancelling first keeps tints from
    /// overlapping.
    /// </summary>
    public void HitFishEffect(){
        LeanTween.cancel(tweenId);
        tweenId = LeanTween.value(gameObject, 0, 1,0.7f)
            .setOnUpdate((float t) => {
                float value = hitCurve.Evaluate(t);
                foreach(var e in fishImage){
                    e.color = new Color(1,value,value,1);
                }
            }).id;
    }

    /// <summary>
    /// Plays the "fire" state only when the marker and its Animator both exist.
    /// </summary>
    public void EnableLockIcon(){
        if(marker != null && marker.GetComponent<Animator>() != null){
        marker.GetComponent<Animator>().Play("fire");
        }
    }


}

}
