/*
 * Drives one fish on screen, from spawn through hit feedback, stun and lock marker to its death
 * animation, payout text and coin flight. Awake splits the child sprites into body and shadow sets
 * that every later fade or tint uses. InitFish must run before the other calls, since they use the
 * group, pool view and game area it stores. Death either hands the player a special weapon and
 * destroys the fish at once, or plays the death animation, payout count-up and coins before a
 * delayed destroy. StoreDeathInfo records a death so that SpecialDie can replay it later through
 * Death.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    /// <summary>
    /// Fish Behavior for Arcade Fish
    /// </summary>
    public class FishBehavior : MonoBehaviour
    {
        /// <summary>
        /// Compared with 16 and up in Death: 16 or more gives five coins instead of one, and 16 to
        /// 20 also spawns a burst-coin effect.
        /// </summary>
        [SerializeField]
        private int fishType;

        public int FishType
        {
            get
            {
                return fishType;
            }
        }

        public TargetObject.TargetInfo fish;

        /// <summary>
        /// Id of the current hit-flash tween. It is -1 until HitFishEffect first runs, and is
        /// cancelled by each new hit and by the death paths.
        /// </summary>
        private int tweenId = -1;

        /// <summary>
        /// Body sprites: every child sprite not tagged "Shadow". Fades set them to white with
        /// falling alpha.
        /// </summary>
        private SpriteRenderer[] fishImage;
        /// <summary>
        /// Sprites tagged "Shadow". Fades keep them black and lower only their alpha.
        /// </summary>
        private SpriteRenderer[] fishShadow;
        private Animator[] fishAnimator;

        private GroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        /// <summary>
        /// Hit tint curve built in Awake: it holds at 0.3 from t 0 to 0.6, then rises to 1 at t 1.
        /// </summary>
        private AnimationCurve hitCurve;

        private bool _isDeath;
        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }

        private Fish_GameAreaBehavior gameArea;

        private bool isMySelf = false;

        public Animator moveAnimator;
        public GameObject marker;
        public GameObject stunEffect;
        public GameObject[] specialEffectObj;

        private int _playerId;
        /// <summary>
        /// Kept by StoreDeathInfo, together with _playerId and isMySelf, so SpecialDie can call
        /// Death later with the same arguments.
        /// </summary>
        private TargetObject.TargetInfo _deathFish;

        public bool getSpecialPath = false;
        public PathPatternMove ppm;

        private void Awake()
        {
            SpriteRenderer[] allSprite = GetComponentsInChildren<SpriteRenderer>();
            fishAnimator = GetComponentsInChildren<Animator>();

            // With this curve, HitFishEffect sets green and blue to 0.3 for the first 60% of the
            // flash, giving a red tint, then eases back to white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1, 1));

            // Sets LeanTween's tween capacity. It runs in every fish's Awake.
            LeanTween.init(5000);

            System.Collections.Generic.List<SpriteRenderer> fList = new System.Collections.Generic.List<SpriteRenderer>();
            System.Collections.Generic.List<SpriteRenderer> sList = new System.Collections.Generic.List<SpriteRenderer>();
            foreach(SpriteRenderer sprite in allSprite)
            {
                // The shadow split depends only on the tag. Any untagged sprite, including effect
                // sprites, counts as body and is faded with it.
                if(sprite.tag == "Shadow")
                {
                    sList.Add(sprite);
                }
                else
                {
                    fList.Add(sprite);
                }
            }
            fishImage = fList.ToArray();
            fishShadow = sList.ToArray();
            fishImage = fList.ToArray();
            fishShadow = sList.ToArray();

            // Every special effect starts hidden. InitFish or StoreDeathInfo then turns on the one
            // that applies.
            for (int i = 0; i < specialEffectObj.Length; i++)
            {
                specialEffectObj[i].SetActive(false);
            }

            if (marker != null)
            {
                marker.SetActive(false);
            }

            if(stunEffect != null)
            {
                stunEffect.SetActive(false);
            }
        }

        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv, Fish_GameAreaBehavior _gameArea)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            this.gameArea = _gameArea;
            // A fish that arrives with no life left is taken out of its group at once. The rest of
            // the setup still runs.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveFish(this);
            }
            // Special types from 10 up map to effect slots by subtracting 10, so type 12 turns on
            // specialEffectObj[2].
            if(fish.specialType >= 10)
            {
                if(specialEffectObj.Length > 0)
                {
                    if(specialEffectObj[fish.specialType - 10] != null)
                    {
                        specialEffectObj[fish.specialType - 10].SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Fast removal without a payout: it marks the fish dead, runs its animators at triple
        /// speed and disables its colliders so it can't be hit. It then fades body and shadow out
        /// over 0.5 s and removes it from the group when the fade ends.
        /// </summary>
        public void SpeedUpAnimation()
        {
            _isDeath = true;

            if (gameObject == null) return;

            foreach (Animator fa in fishAnimator)
            {
                if (fa != null)
                {
                    fa.speed = 3f;
                }
            }
            // Stops any running hit flash, which would otherwise keep rewriting the sprite colours
            // during the fade.
            LeanTween.cancel(tweenId);

            Collider2D[] allFc = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D fc in allFc)
            {
                if (gameObject != null)
                {
                    fc.enabled = false;
                }
            }
            LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float value) =>
            {
                foreach (SpriteRenderer sprite in fishImage)
                {
                    sprite.color = new Color(1f, 1f, 1f, value);
                }
                foreach (SpriteRenderer sprite in fishShadow)
                {
                    sprite.color = new Color(0f, 0f, 0f, value);
                }
            }).setOnComplete(() =>
            {
                gb.RemoveFish(this);
            });
        }

        /// <summary>
        /// Records a death to be played later. The fish leaves the game area and its group at once,
        /// but nothing is animated until SpecialDie runs.
        /// </summary>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish, bool isMySelf, int type)
        {
            gameArea.RemoveType(deathFish.targetId);

            this.gb.RemoveFish(this);
            this._isDeath = true;
            this._playerId = playerId;
            this._deathFish = deathFish;
            this.isMySelf = isMySelf;
            var hasPlayer = pv.playerDict.ContainsKey(playerId);
            // Seat numbers in playerDict start at 1 while gunList indexes from 0, so seat 3
            // becomes index 2. The value is -1 when the player is not in the table.
            var seatId = hasPlayer ? pv.playerDict[playerId].seatId - 1 : -1;

            // From special type 6 up, the shooter's gun is told about the kill, and all effects
            // are hidden before one is chosen below.
            if (fish.specialType >= 6)
            {
                if (specialEffectObj.Length > 0)
                {
                    if (hasPlayer)
                    {
                        pv.gunList[seatId].SendSpecialFish(fish.specialType);
                    }

                    for (int i = 0; i < specialEffectObj.Length; i++)
                    {
                        specialEffectObj[i].SetActive(false);
                    }
                }
            }

            // Unlike InitFish, this slot comes from the type argument rather than
            // fish.specialType: type 11 shows specialEffectObj[1].
            specialEffectObj[type - 10].SetActive(true);

            if(transform != null && pv.fishHolder != null)
            {
                // Passing true keeps the fish's world position while it moves under the pool's
                // fish holder.
                transform.SetParent(pv.fishHolder.transform, true);
            }
        }

        /// <summary>
        /// Second half of a stored death: it hides every effect, the lock marker and the stun
        /// effect, then runs Death with the values saved by StoreDeathInfo.
        /// </summary>
        public void SpecialDie()
        {
            for (int i = 0; i < specialEffectObj.Length; i++)
            {
                specialEffectObj[i].SetActive(false);
            }

            if(marker != null)
            {
                marker.SetActive(false);
            }

            if(stunEffect != null)
            {
                stunEffect.SetActive(false);
            }

            Death(_playerId, _deathFish, isMySelf);
        }

        public void OnEnable()
        {
            // Only a fish already linked to a group by InitFish asks it for a path state name. The
            // move animator then plays that state each time the fish is re-enabled.
            if(getSpecialPath == true && gb != null)
            {
                string animId = gb.GetSpecialPathId();
                moveAnimator.Play(animId);
            }
        }

        /// <summary>
        /// Freezes the fish by setting every animator's speed to 0. The speed stays at 0 until
        /// DisableStunEffect sets it back to 1.
        /// </summary>
        public void EnableStunEffect()
        {
            if(stunEffect != null)
            {
                stunEffect.SetActive(true);
            }

            for(int i = 0; i < fishAnimator.Length; i++)
            {
                if(fishAnimator[i] != null)
                {
                    fishAnimator[i].speed = 0;
                }
            }
        }

        public void DisableStunEffect()
        {
            if(stunEffect != null)
            {
                stunEffect.SetActive(false);
            }

            for(int i = 0; i < fishAnimator.Length; i++)
            {
                if(fishAnimator[i] != null)
                {
                    fishAnimator[i].speed = 1;
                }
            }
        }

        /// <summary>
        /// Main kill path. It marks the fish dead, cancels the hit flash, disables the colliders
        /// and clears any red tint. If the killer isn't in playerDict, it stops there and the fish
        /// stays in place.
        /// </summary>
        public void Death(int playerId, TargetObject.TargetInfo deathFish, bool isMySelf)
        {
            gameArea.RemoveType(deathFish.targetId);
            this._isDeath = true;

            LeanTween.cancel(tweenId);

            if (gameObject == null) return;

            Collider2D[] allFc = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D fc in allFc)
            {
                fc.enabled = false;
            }
            foreach (SpriteRenderer sprite in fishImage)
            {
                sprite.color = Color.white;
            }

            if (!pv.playerDict.ContainsKey(playerId))
            {
                return;
            }

            var seatId = pv.playerDict[playerId].seatId - 1;

            // For special types 6 and up, the killer's gun is notified. For types 10 and up, the
            // matching effect slot (type minus 10) is also turned off.
            if (fish.specialType >= 6 && specialEffectObj.Length > 0)
            {

                pv.gunList[seatId].SendSpecialFish(fish.specialType);

                if (fish.specialType >= 10 && specialEffectObj.Length > 0 && specialEffectObj[fish.specialType - 10] != null)
                {
                    specialEffectObj[fish.specialType - 10].SetActive(false);
                }
            }

            // Target types 201, 202 and 203 turn into a drill, a laser gun or a bomb on the
            // killer's gun. These fish are destroyed at once, with no death animation or payout.
            if (deathFish.targetType == 201)
            {
                pv.gunList[seatId].EquipDrill();

                if (gameObject != null)
                {
                    Destroy(gameObject);
                }
            }
            else if (deathFish.targetType == 202)
            {
                pv.gunList[seatId].EquipLaserGun();
                if (gameObject != null)
                {
                    Destroy(gameObject);
                }
            }
            else if (deathFish.targetType == 203)
            {
                // The bomb is placed at the fish's position and gets the third special parameter
                // as an integer.
                pv.gunList[seatId].PreBombExplose(this.transform.position, deathFish.specialParam[2].AsInt);
                if (gameObject != null)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                // Position and rotation are saved so they can be restored after the animator
                // rebind and reparenting below.
                Vector3 p = transform.position;
                Quaternion r = transform.rotation;
                gameObject.name = gameObject.name + "_die";
                if(moveAnimator != null)
                {
                    // Reads the current state and how far it has played, so that after Rebind the
                    // path animation resumes at the same point instead of restarting.
                    float time = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    int status = moveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

                    moveAnimator.Rebind();
                    moveAnimator.Play(status, 0, time);
                }

                if(ppm != null)
                {
                    ppm.isDeath = true;
                }

                transform.SetParent(pv.fishHolder.transform, true);
                foreach (Animator fa in fishAnimator)
                {
                    fa.Play("death");
                }
                gameObject.transform.position = p;
                gameObject.transform.rotation = r;

                GameObject textPayoutPrefab = Instantiate(pv.ReturnPayoutText(playerId));

                textPayoutPrefab.transform.position = gameObject.transform.position;
                textPayoutPrefab.transform.localRotation = Quaternion.identity;
                textPayoutPrefab.transform.localScale = Vector3.one;

                var textRect = textPayoutPrefab.GetComponentInChildren<UnityEngine.UI.Text>();

                // Counts the payout up from 0 over one second. The format adds group separators
                // and keeps a single 0, so 1234567 shows as "1,234,567". The final update writes
                // the exact value.
                LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float t) =>
                {
                    textRect.text = (deathFish.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    textRect.text = deathFish.payout.ToString("###,###,###,##0");
                });

                // The fish stays fully visible for one second while it plays its death animation,
                // then fades over 0.5 s.
                LeanTween.delayedCall(gameObject, 1, () => {
                    LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float value) =>
                    {
                        foreach (SpriteRenderer sprite in fishImage)
                        {
                            sprite.color = new Color(1f, 1f, 1f, value);
                        }
                        foreach (SpriteRenderer sprite in fishShadow)
                        {
                            sprite.color = new Color(0f, 0f, 0f, value);
                        }
                    });
                });

                // Coin slot 0 and effect type 0 are for the local player's own kills; slot 1 and
                // type 1 are for other players.
                GameObject coin = pv.coin[1];
                var cType = 1;
                if (isMySelf)
                {
                    coin = pv.coin[0];
                    cType = 0;
                }
                var number = 1;

                if(this.fishType >= 16) //If is Boss, Burst Coin
                {
                    number = 5;
                }

                for (int i = 0; i < number; i++)
                {
                    GameObject tempCoin = Instantiate(coin);
                    // The coin is placed before it is parented to the fish, and setting the parent
                    // keeps its world position. Each coin starts up to 1.5 units to the right of
                    // the fish.
                    tempCoin.transform.localPosition = new Vector2(p.x + Random.Range(0f, 1.5f), p.y); ;
                    tempCoin.transform.parent = gameObject.transform;
                    // Coins are staggered by 0.1 s. Each rises one unit in 0.5 s, then flies to
                    // the shooter's coin position in 1 s, and is destroyed 1.5 s after its own
                    // start. For example, the fifth coin starts at 0.4 s and is gone at 1.9 s.
                    float delayT = i * 0.1f;
                    LeanTween.delayedCall(gameObject, delayT, () => {
                        LeanTween.moveY(tempCoin, p.y + 1f, 0.5f).setOnComplete(() =>
                        {
                            LeanTween.move(tempCoin, pv.userList[seatId].coinPos.transform.position, 1f);
                        });
                    });

					Destroy(tempCoin, delayT + 1.5f);
                }

                // The credit effect at the seat starts at 1.5 s, when the first coin is destroyed.
                LeanTween.delayedCall(gameObject, 1.5f, () => {
                    pv.userList[seatId].PlayAddCoinEffect(deathFish.payout, cType);
                });

                // This check uses the server's target type, while the burst-coin check below uses
                // this prefab's own fishType.
                if (deathFish.targetType == 16 || deathFish.targetType == 17 || deathFish.targetType == 18 || deathFish.targetType == 19 || deathFish.targetType == 20)
                {
                    pv.ShakeEffect();
                }

                if(fishType == 16 || fishType == 17 || fishType == 18 || fishType == 19 || fishType == 20)
                {
                    GameObject burstCoin = Instantiate(pv.BurstCoin(seatId));
                    burstCoin.transform.localPosition = p;
                    Destroy(burstCoin, 5);
                }

                // The fish leaves its group now, but its object and payout text live for 5 s so
                // the death animation, fade and coins can finish.
                gb.RemoveFish(this);
                if (gameObject != null)
                {
                    Destroy(gameObject, 5);
                }
                if (textPayoutPrefab != null)
                {
                    Destroy(textPayoutPrefab, 5);
                }
            }
        }

        /// <summary>
        /// Flashes the body sprites red for 0.7 s along hitCurve. Hits that come quickly restart
        /// the flash instead of stacking tweens.
        /// </summary>
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
            {
                float v = hitCurve.Evaluate(t);
                foreach (SpriteRenderer sprite in fishImage)
                {
                    sprite.color = new Color(1f, v, v, 1f);
                }
            }).id;
        }

        /// <summary>
        /// Shows the lock marker for 0.35 s. Each call cancels the pending hide and starts the
        /// timer again, so repeated locks keep the marker up. A dead fish gets no marker, but the
        /// hide is still scheduled.
        /// </summary>
        public void EnableLockIcon()
        {
            if (lockTween != 0)
            {
                LeanTween.cancel(lockTween);
            }
            if (!_isDeath && marker != null)
            {
                marker.SetActive(true);
            }

            lockTween = LeanTween.delayedCall(gameObject, 0.35f, () =>
            {
                if (marker != null)
                {
                    marker.SetActive(false);
                }
            }).id;
        }

        /// <summary>
        /// Id of the pending marker-hide call. 0 means nothing has been scheduled yet.
        /// </summary>
        private int lockTween = 0;
    }
}
