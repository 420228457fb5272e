/*
 * Drives a single fish target: its hit tint, lock-on marker, fade-out removal and the death
 * sequence that pays the killing player's seat. Awake caches the body and shadow sprites, the
 * animators and the hit colour curve. InitFish then attaches the target info, owning group and
 * pool view, which the other methods rely on. Death either equips a weapon on the player's gun and
 * destroys the fish at once, or plays animation, payout text and coins and destroys it after 1.5
 * s.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine.UI;
#pragma warning disable 618

namespace MinoDex.MicroFish {
	public class FishBehavior : MonoBehaviour
    {
        [SerializeField]
        private int fishType;
        public int FishType {
            get {
                return fishType;
            }
        }
        public TargetObject.TargetInfo fish;

        SpriteRenderer[] fishImage;
        SpriteRenderer[] fishShadow;
        Animator[] fishAnimator;
        GroupBehavior gb;
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;
        private bool _isDeath = false;
        public bool isDeath { get { return _isDeath;}}
        private Fish_GameAreaBehavior gameArea;
        public Animator moveAnimator;
        public bool testing = false;
        public GameObject lockIcon;

        public GameObject[] specialEffectObj;

        private int _playerId;
        private TargetObject.TargetInfo _deathFish;
        
        void Awake()
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            fishAnimator = GetComponentsInChildren<Animator>();
            // Colour curve for the hit flash: it holds at 0.3 from 0 to 0.6, then rises to 1 at
            // the end; HitFishEffect samples it.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
            LeanTween.init(5000);
            List<SpriteRenderer> imageList = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowList = new List<SpriteRenderer>();
            foreach (var item in spriteRenderers) {
                // Renderers tagged Shadow are kept apart so fades can keep them black while body
                // sprites stay white.
                if (item.tag == "Shadow") {
                    shadowList.Add(item);
                } else {
                    imageList.Add(item);
                }
            }
            fishImage = imageList.ToArray();
            fishShadow = shadowList.ToArray();
            if (lockIcon != null) {
                lockIcon.SetActive(false);
            }
        }

        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives with no life left is dropped from its group straight away,
            // though the rest of setup still runs.
            if (fish.lifePoint <= 0) {
                gb.RemoveFish(this);
            }
            // Effect objects are indexed from special type 7, so specialType 8 turns on
            // specialEffectObj[1]; the array must be long enough for the largest type used.
            if (fish.specialType >= 7) {
                if (specialEffectObj.Length != 0) {
                    if (specialEffectObj[fish.specialType - 7] != null) {
                        specialEffectObj[fish.specialType - 7].SetActive(true);
                    }
                }
            }
            if (fishInfo.targetId == 0) {
                Debug.Log("fish id = 0 : " + this.gameObject.name);
                Debug.Log("Fish type : " + fishType);
                Debug.Log("Parent ： " + this.gameObject.transform.parent.name);
            }
        }

        /// <summary>
        /// Marks the fish dead, triples its animator speed and disables its colliders so it can no
        /// longer be hit. It then fades body and shadow alpha from 1 to 0 over 0.5 s before
        /// removing the fish from its group.
        /// </summary>
        public void SpeedUpAnimation() {
            _isDeath = true;
            if (this.gameObject == null) {
                return;
            }
            foreach (var item in fishAnimator)
            {
                if (item != null) {
                    item.speed = 3f;
                }
            }
            // Cancelling the hit tint first stops it from overwriting the fade colours.
            LeanTween.cancel(tweenId);
            var allCollider = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in allCollider)
            {
                if (this.gameObject != null) {
                    item.enabled = false;
                }
            }
            LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setOnUpdate((value) =>
            {
                foreach (var item in fishImage)
                {
                    item.color = new Color(1f, 1f, 1f, value);
                }
                foreach (var item in fishShadow)
                {
                    item.color = new Color(0f, 0f, 0f, value);
                }
            }).setOnComplete(()=>{
                gb.RemoveFish(this);
            });
        }

        /// <summary>
        /// Removes the fish from the game area and its group at once but defers the visible death;
        /// SpecialDie later runs Death with the stored player and target.
        /// </summary>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish) {
            if (gameArea == null) {
                gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            }
            gameArea.RemoveType(deathFish.targetId);
            gb.RemoveFish(this);
            _isDeath = true;
            _playerId = playerId;
            _deathFish = deathFish;
        }
        public void SpecialDie() {
            Death(_playerId, _deathFish);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathFish)
        {
            // Unlike Awake and the lock timer callback, this line expects lockIcon to be assigned.
            lockIcon.SetActive(false);
            if (gameArea == null) {
                gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            }
            gameArea.RemoveType(deathFish.targetId);
            _isDeath = true;
            LeanTween.cancel(tweenId);
            if (lockTween != 0) {
                LeanTween.cancel(lockTween);
            }
            if (this.gameObject == null) {
                return;
            }
            var allCollider = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in allCollider)
            {
                item.enabled = false;
            }
            foreach (var item in fishImage)
            {
                item.color = Color.white;
            }
            // If the killer is not in playerDict, the fish stays where it is with its colliders
            // off and no payout.
            if (!pv.playerDict.ContainsKey(playerId)) {
                return;
            }
            // Seat ids start at 1 while gunList and userList start at 0, so seatId 3 maps to index
            // 2.
            int seat = pv.playerDict[playerId].seatId - 1;

            // Special types 6 and up notify the gun; from 7 up the matching effect object is also
            // turned off, using the same index offset as InitFish.
            if (fish.specialType >= 6 && specialEffectObj.Length != 0) {
                pv.gunList[seat].SendSpecialFish();
                if (specialEffectObj.Length != 0 && fish.specialType >= 7) {
                    if (specialEffectObj[fish.specialType - 7] != null) {
                        specialEffectObj[fish.specialType - 7].SetActive(false);
                    }
                }
            }
            // drill equip
            if (deathFish.targetType == 201) {
                pv.gunList[seat].EquipDrill();
                if(this.gameObject != null) {
                    Destroy(this.gameObject);
                }
            } 
            // laser equip
            else if (deathFish.targetType == 202) {
                pv.gunList[seat].EquipLaserGun();
                if (this.gameObject != null) {
                    Destroy(this.gameObject);
                }
            } else if (deathFish.targetType == 203) {
                pv.gunList[seat].PreBombExplose(transform.position, deathFish.specialParam[2].AsInt);
                if (this.gameObject != null) {
                    Destroy(this.gameObject);
                }
            } else {
                Vector3 transformPosition = transform.position;
                Quaternion transformRotation = transform.rotation;

                gameObject.name = gameObject.name + "_die";

                // fish animation
                if (moveAnimator != null) {
                    // Rebind resets the animator, so the current state and its normalized time are
                    // read first and replayed, keeping the movement clip at the same point.
                    float normalizedTime = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    var currentState = moveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    moveAnimator.Rebind();
                    moveAnimator.Play(currentState, 0, normalizedTime);
                }
                // Moving the fish under fishHolder with world position kept takes it out of its
                // current parent while the death plays.
                transform.SetParent(pv.fishHolder.transform, true);

                foreach (var item in fishAnimator)
                {
                    item.Play("death");
                }
                gameObject.transform.position = transformPosition;
                gameObject.transform.rotation = transformRotation;
                
                GameObject go = Instantiate(pv.ReturnPayoutText(seat));
                go.transform.position = gameObject.transform.position;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                Text goText = go.GetComponentInChildren<Text>();
                // text fly
                LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                {
                    goText.text = "+" + (deathFish.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(()=> {
                    goText.text = "+" + deathFish.payout.ToString("###,###,###,##0");
                });
                // Five coins start 0.1 s apart. Each rises 1 unit in 0.3 s, then flies to the
                // seat's userList position in 0.3 s, and is destroyed at t + 0.6; for example, the
                // last coin starts at 0.4 and is destroyed at 1.0.
                for (int i = 0; i < 5; i++)
                {
                    GameObject tempCoin = Instantiate(pv.ReturnCoin(seat));
                    tempCoin.transform.localPosition = transformPosition;
                    float t = i * 0.1f;
                    LeanTween.delayedCall(gameObject, t, () =>
                    {
                        LeanTween.moveY(tempCoin, transformPosition.y + 1, 0.3f)
                        .setOnComplete(() => {
                            LeanTween.move(tempCoin, pv.userList[seat].transform.position, 0.3f);
                        });
                    });
                    Destroy(tempCoin, t + 0.6f);
                }

                gb.RemoveFish(this);

                if (gameObject != null) {
                    Destroy(gameObject, 1.5f);
                }
                if (go != null) {
                    Destroy(go, 1.5f);
                }

                // Show Prize
                if (fishType == 201 || fishType == 202 || fishType == 203) {
                    pv.ShowTacoPayout(deathFish.payout, playerId);
                } else if (fishType == 16 || fishType == 15) {
                    pv.ShowCrabPayout(deathFish.payout, playerId);
                    GameObject burst = Instantiate(pv.BurstCoin(seat));
                    burst.transform.localPosition = transformPosition;
                    Destroy(burst, 5f);
                } else if (fishType == 17) {
                    pv.ShowDragonPayout(deathFish.payout, playerId);
                    GameObject burst = Instantiate(pv.BurstCoin(seat));
                    burst.transform.localPosition = transformPosition;
                    Destroy(burst, 5f);
                }
            }        
        }

        /// <summary>
        /// Id of the running hit-tint tween; Death and SpeedUpAnimation cancel it so the tint
        /// cannot override their colours.
        /// </summary>
        int tweenId = -1;
        /// <summary>
        /// Each hit restarts a 0.7 s flash in which green and blue follow hitCurve, so the fish
        /// shows (1, 0.3, 0.3) until t = 0.6 and returns to white at t = 1.
        /// </summary>
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f).setOnUpdate((t) =>
            {
                float hitValue = hitCurve.Evaluate(t);
                foreach (var item in fishImage)
                {
                    item.color = new Color(1f, hitValue, hitValue, 1f);
                }
            }).id;
        }

        /// <summary>
        /// Reparents the fish under the object named Main Camera, keeping its world pose, and
        /// replays the current movement state after Rebind as Death does; it neither disables
        /// colliders nor plays the death clip.
        /// </summary>
        public void Die() {
            gameObject.name = gameObject.name + "_die";

            GameObject go = GameObject.Find("Main Camera");

            transform.SetParent(go.transform, true);
            
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;

            // fish animation
            if (moveAnimator != null) {
                float normalizedTime = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                var currentState = moveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                moveAnimator.Rebind();
                moveAnimator.Play(currentState, 0, normalizedTime);
            }
            gameObject.transform.position = pos;
            gameObject.transform.rotation = rot;
        }

        int lockTween = 0;
        /// <summary>
        /// Each call shows the icon, unless the fish is dead, and restarts a 0.35 s timer that
        /// hides it, so repeated calls keep it visible until 0.35 s after the last call.
        /// </summary>
        public void EnableLockIcon() {
            if (lockTween != 0) {
                LeanTween.cancel(lockTween);
            }
            if (!_isDeath) {
                lockIcon.SetActive(true);
            }
            lockTween = LeanTween.delayedCall(gameObject, 0.35f, () =>
            {
                if (lockIcon != null) {
                    lockIcon.SetActive(false);
                }
            }).id;
        }
    }
}
