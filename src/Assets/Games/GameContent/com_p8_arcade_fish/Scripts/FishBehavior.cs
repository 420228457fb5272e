/*
 * Drives one fish from spawn to removal. Awake sorts its child sprites into body and shadow sets,
 * InitFish links it to its group and pool view, and HitFishEffect tints it red when it is struck.
 * SpeedUpAnimation or Death ends its life. Death releases the fish's type from the game area and
 * hands special fish to the killer's gun; for other fish it plays a payout sequence of text,
 * flying coins and fading, timed with LeanTween and coroutines. The _isDeath flag is shared by
 * every ending path, and StoreDeathInfo saves a killer and a fish so SpecialDie can replay Death
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{

    public class FishBehavior : MonoBehaviour
    {
        /// <summary>
        /// Death compares this against fixed ranges. Below 14 is a small fish with shrunken payout
        /// text, 14 to 99 gets the long spin-and-shrink sequence, and 100 or more takes the
        /// small-fish path with full-size text.
        /// </summary>
        [SerializeField]
        private int fishType;
        /// <summary>
        /// Assigned by InitFish; its specialType chooses which special-effect child is shown or
        /// hidden.
        /// </summary>
        public TargetObject.TargetInfo fish;
        private SpriteRenderer[] fishImage;
        private SpriteRenderer[] fishShadow;

        private Animator[] fishAnimator;
        private GroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        /// <summary>
        /// Set by SpeedUpAnimation, StoreDeathInfo and Death and never cleared here, so once true
        /// the fish stays dead.
        /// </summary>
        private bool _isDeath = false;
        /// <summary>
        /// LeanTween id of the running hit tint, -1 until HitFishEffect first runs. Cancelling it
        /// before death keeps the tint from overwriting the death colors.
        /// </summary>
        private int tweenId = -1;

        /// <summary>
        /// Index 0 is used when the killer passes pv.CheckIsPlayer and index 1 otherwise, so both
        /// entries must be set whenever the array is not empty.
        /// </summary>
        public Text[] payTextsArr;
        /// <summary>
        /// Indexed by specialType minus 7, so specialType 7 uses element 0 and 8 uses element 1,
        /// while specialType 9 is skipped.
        /// </summary>
        public GameObject[] specialEffectObj;

        /// <summary>
        /// Seconds a small fish waits after dying before its coins fly and it fades.
        /// </summary>
        public float delayFadeOutTime = 2.5f;

        /// <summary>
        /// Saved by StoreDeathInfo and read only by SpecialDie.
        /// </summary>
        private int _playerId = 0;

        private TargetObject.TargetInfo _deathFish;

        public Animator moveAnimator; // Group Path Move
        public Animator groupMoveAnimator;
        public PathPatternMove ppm;
        public bool getSpecialPath = false;


        public int FishType
        {
            get
            {
                return this.fishType;
            }
        }

        public bool isDeath
        {
            get
            {
                return this._isDeath;
            }
        }

        // Use this for initialization
        private void Awake()
        {
            SpriteRenderer[] temp = GetComponentsInChildren<SpriteRenderer>();
            this.fishAnimator = GetComponentsInChildren<Animator>();

            // The keys hold the green and blue channels near 0.3 for the first 60% of a hit and
            // then ramp them to 1, so HitFishEffect shows a red tint that eases back to white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f));

            // Reserves LeanTween room for up to 5000 tweens, since one dying fish can run several
            // tweens at once, one per coin plus fades.
            LeanTween.init(5000);

            List<SpriteRenderer> renderList = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowRenderList = new List<SpriteRenderer>();

            // Children tagged Shadow are kept apart because the fades color them black rather than
            // white, so shadows stay dark while their alpha falls.
            foreach (var spr in temp)
            {
                if (spr.tag == "Shadow")
                    shadowRenderList.Add(spr);
                else
                    renderList.Add(spr);
            }

            this.fishImage = renderList.ToArray();
            this.fishShadow = shadowRenderList.ToArray();
        }

        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A fish that arrives with no life left is dropped from its group at once, but the
            // special-effect setup below still runs.
            if(fish.lifePoint <= 0)
            {
                gb.RemoveFish(this);
            }

            //hard code Ultra special effect
            if (fish.specialType >= 7 && specialEffectObj.Length > 0 && fish.specialType != 9 && specialEffectObj[fish.specialType - 7] != null)
                specialEffectObj[fish.specialType - 7].SetActive(true);
        }

        public void SpeedUpAnimation()
        {
            // Marked dead before the null check, so the fish reads as dead even if nothing else
            // here runs.
            _isDeath = true;
            if(gameObject == null)
            {
                return;
            }
            // Triples animator speed so the current animation finishes quickly within the
            // half-second fade.
            foreach (var anim in this.fishAnimator)
            {
                if (anim != null)
                    anim.speed = 3.0f;
            }

            LeanTween.cancel(tweenId);
            // Disabling every child collider stops further hits on a fish that is leaving.
            var collider = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var col in collider)
            {
                if(gameObject != null)
                    col.enabled = false;
            }
            
            

            // Fades bodies and shadows from opaque to clear over 0.5 s, and only then removes the
            // fish from its group.
            LeanTween.value(this.gameObject, 1.0f, 0.0f, 0.5f).setOnUpdate((float value) =>
            {
                foreach (var spr in this.fishImage)
                {
                    spr.color = new Color(1.0f, 1.0f, 1.0f, value);
                }

                foreach (var spr in this.fishShadow)
                {
                    spr.color = new Color(0.0f, 0.0f, 0.0f, value);
                }
            }).setOnComplete(() =>
            {
                gb.RemoveFish(this);
            });
        }

        /// <summary>
        /// Releases the type and the group slot now but defers the visible death. SpecialDie later
        /// calls Death with the saved killer and fish, so calling SpecialDie before StoreDeathInfo
        /// passes the field defaults.
        /// </summary>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish) {
            pv.gameArea.RemoveType(deathFish.targetId);
            gb.RemoveFish(this);
            _isDeath = true;
            _playerId = playerId;
            _deathFish = deathFish;
        }

        public void SpecialDie()
        {
            Death(_playerId, _deathFish);
        }

        public void OnEnable()
        {
            // gb is set only by InitFish, so this does nothing until InitFish has run. After that,
            // each enable starts the path-move state whose name the group supplies.
            if (getSpecialPath && gb != null)
            {
                string pathId = gb.GetSpecialPathId();
                moveAnimator.Play(pathId);
            }
        }

        public void Death(int playerId, TargetObject.TargetInfo deathFish)
        {
            int seatId;
            // Releases the fish's type and stops any hit tint before anything can return early.
            pv.gameArea.RemoveType(deathFish.targetId);
            _isDeath = true;
            LeanTween.cancel(tweenId);

            if (this.gameObject == null)
            {
                return;
            }

            var collider = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var col in collider)
                col.enabled = false;

            // Resets body sprites to white, clearing a hit tint that was cut off midway.
            foreach(var spr in this.fishImage)
            {
                spr.color = Color.white;
            }

            // With an unknown killer the fish stays marked dead and without colliders, and no
            // payout is shown.
            if (!pv.playerDict.ContainsKey(playerId))
            {
                return;
            }
            // Seat ids are one-based while gunList and userList are zero-based, so seat 1 maps to
            // index 0.
            seatId = pv.playerDict[playerId].seatId - 1;

            // For special type fish to change to ultra fish
            if (fish.specialType >= 6 && specialEffectObj.Length > 0)
            {
                // A specialType of 6 or more is passed to the killer's gun, and its effect child
                // is hidden using the same indexing as InitFish.
                pv.gunList[seatId].SendSpecialFish(fish.specialType);
                if (fish.specialType >= 7 && specialEffectObj.Length > 0 && fish.specialType != 9 && specialEffectObj[fish.specialType - 7] != null)
                    specialEffectObj[fish.specialType - 7].SetActive(false);
            }

            // Target types 201, 202 and 203 end at once. The killer's gun receives a drill, a
            // laser gun or a bomb burst at the fish's position, and the fish is destroyed without
            // payout text or coins.
            if (deathFish.targetType == 201) //  SpecialFish.DRILL hard code
            {
                pv.gunList[seatId].EquipDrill();
                if (this.gameObject != null)
                {
                    Destroy(this.gameObject);
                }
                return;
            }
            else if (deathFish.targetType == 202)//  SpecialFish.LASER hard code
            {
                pv.gunList[seatId].EquipLaserGun();
                if (this.gameObject != null)
                {
                    Destroy(this.gameObject);
                }
                return;
            }
            else if (deathFish.targetType == 203) //  SpecialFish.BOMB hard code
            {
                pv.gunList[seatId].PreBombExplose(this.gameObject.transform.position, deathFish.specialParam[2].AsInt);
                if (this.gameObject != null)
                {
                    Destroy(this.gameObject);
                }
                return;
            }

            // Position and rotation are captured before reparenting and reapplied afterward, so
            // the death animation plays where the fish was.
            Vector3 position = this.gameObject.transform.position;
            Quaternion rotation = this.gameObject.transform.rotation;
            this.gameObject.name += "_die";
            int numCoin = 3;

            // Rebinding and playing the "null" state stops the path move, while the group animator
            // is restarted at its saved state and normalized time.
            if (moveAnimator != null)
            {
                var animObjState = moveAnimator.GetCurrentAnimatorStateInfo(0);
                float time = animObjState.normalizedTime;
                var hash = animObjState.fullPathHash;
                moveAnimator.Rebind();
                moveAnimator.Play("null");
            }
            
            if (groupMoveAnimator != null)
            {
                var animObjState = groupMoveAnimator.GetCurrentAnimatorStateInfo(0);
                float time = animObjState.normalizedTime;
                var hash = animObjState.fullPathHash;
                groupMoveAnimator.Rebind();
                groupMoveAnimator.Play(hash, 0, time);
            }
            if(ppm != null)
            {
                ppm.isDeath = true;
            }
            


            // Moves the fish out of its group under the shared fishHolder while keeping its world
            // position, so the group can go on without it.
            this.transform.SetParent(pv.fishHolder.transform, true);

            foreach (var anim in this.fishAnimator)
            {
                anim.Play("death");
            }


            this.gameObject.transform.position = position;
            this.gameObject.transform.rotation = rotation;
            GameObject payoutText = null;

            Text text = null;


            // The preset text chosen here serves only as a fallback, since both branches below
            // replace it with a newly created payout text.
            if (payTextsArr.Length > 0)
            {
                if (pv.CheckIsPlayer(playerId))
                {
                    payTextsArr[0].gameObject.SetActive(true);
                    text = payTextsArr[0];
                    payTextsArr[0].transform.rotation = Quaternion.identity;
                }
                else
                {
                    payTextsArr[1].gameObject.SetActive(true);
                    text = payTextsArr[1];
                    payTextsArr[1].transform.rotation = Quaternion.identity;
                }
            }

            

            // For Ultra fish normal special death
            if (fishType >= 14 && fishType < 100)
            {
                // For fish types 14 to 99, an explosion effect lasts 3 s. After 1 s the fish
                // travels for 1 s to the gun's position for its type, where a payout counter
                // appears.
                GameObject tempEffect = Instantiate(pv.coinExplosive);
                tempEffect.transform.localPosition = position;
                if (tempEffect != null)
                {
                    Destroy(tempEffect, 3f);
                }

                LeanTween.delayedCall(this.gameObject, 1.0f, () =>
                {
                    LeanTween.move(this.gameObject, pv.gunList[seatId].GetFishMovePos(this.fishType).position, 1f).setOnComplete(() =>
                    {
                        payoutText = GameObject.Instantiate(pv.ReturnPayoutText(playerId));
                        payoutText.transform.position = this.gameObject.transform.position;
                        payoutText.transform.localRotation = Quaternion.identity;
                        text = payoutText.GetComponentInChildren<Text>();
                        payoutText.transform.SetParent(this.gameObject.transform);
                        text.text = "0";

                        LeanTween.delayedCall(this.gameObject, 0.2f, () =>
                        {
                            // Counts the shown number from 0 up to the payout over 1.5 s. With
                            // payout 1000 and t at 0.25 it reads "250", and the format adds
                            // thousands separators, so 12345 shows as "12,345".
                            LeanTween.value(this.gameObject, 0, 1, 1.5f).setOnUpdate((t) =>
                            {
                                text.text = ((deathFish.payout) * t).ToString("###,###,###,##0");

                            }).setOnComplete(() =>
                            {
                                text.GetComponent<Animator>().Play("play");
                                text.text = deathFish.payout.ToString("###,###,###,##0");
                            });
                        });
                        if (payoutText != null)
                        {
                            // Destroyed 2.7 s after creation, which leaves time for the 0.2 s
                            // delay, the 1.5 s count and the "play" animation.
                            Destroy(payoutText, 2.7f);
                        }
                        // The lambdas capture numCoin, and the assignment of 6 below runs before
                        // this callback, so large fish send 6 coins.
                        this.StartCoroutine(EnableDieEffect(numCoin, position, playerId, seatId, deathFish.payout));
                    });

                });
                numCoin = 6;
            }
            else
            {
                // All other fish show the final payout at once, and types below 14 get the text at
                // 70% scale.
                payoutText = GameObject.Instantiate(pv.ReturnPayoutText(playerId));
                payoutText.transform.position = this.gameObject.transform.position;
                payoutText.transform.localRotation = Quaternion.identity;
                text = payoutText.GetComponentInChildren<Text>();

                if(fishType < 14)
                    payoutText.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                text.text = deathFish.payout.ToString("###,###,###,##0");

                text.GetComponent<Animator>().Play("play1");

                // After delayFadeOutTime (2.5 s by default), three coins fly and the fish fades
                // over 0.5 s. The fish is destroyed 6 s after death and the text after 3 s.
                LeanTween.delayedCall(this.gameObject, this.delayFadeOutTime, () =>
                {
                    for (int i = 0; i < numCoin; i++)
                    {
                        StartCoroutine(flyCoin(i, position, playerId, seatId, deathFish.payout));
                    }

                    LeanTween.value(this.gameObject, 1.0f, 0.0f, 0.5f).setOnUpdate((float value) =>
                    {
                        foreach (var spr in this.fishImage)
                        {
                            spr.color = new Color(1.0f, 1.0f, 1.0f, value);
                        }

                        foreach (var spr in this.fishShadow)
                        {
                            spr.color = new Color(0.0f, 0.0f, 0.0f, value);
                        }
                    });
                });

                if (gameObject != null)
                {
                    Destroy(this.gameObject, 6f);
                }
                if (payoutText != null)
                {
                    Destroy(payoutText, 3f);
                }
            }

            // Both endings remove the fish from its group, but the object itself lives on until
            // the timed Destroy calls.
            gb.RemoveFish(this);
        }

        /// <summary>
        /// Coin i starts i times 0.2 s later, at a random x offset of up to 1.5. It bounces up 1,
        /// down, then up 0.5 at 0.3 s per step, and then flies 0.3 s to the seat's coin position.
        /// Only coin 0 triggers the win and add-coin effects, so they play once per death. Each
        /// coin is destroyed 1.3 s after it appears, just after its 1.2 s flight.
        /// </summary>
        IEnumerator flyCoin(int i, Vector3 position, int playerId, int seatId, double payout)
        {
            float delay = i * 0.2f;
            yield return new WaitForSeconds(delay);
            GameObject tempCoin = Instantiate(pv.CheckPlayerCoin(playerId));
            GameObject paytext = pv.ReturnPayoutText(playerId);
            tempCoin.transform.localPosition = new Vector3(position.x + Random.Range(0f, 1.5f), position.y, position.z);
            LeanTween.moveY(tempCoin, position.y + 1f, 0.3f).setOnComplete(() =>
            {
                LeanTween.moveY(tempCoin, position.y, 0.3f).setOnComplete(() =>
                {
                    LeanTween.moveY(tempCoin, position.y + 0.5f, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.move(tempCoin, pv.userList[seatId].coinPos.transform.position, 0.3f).setOnComplete(() =>
                        {
                            if (i == 0)
                            {
                                pv.userList[seatId].PlayWinEffect();
                                pv.userList[seatId].PlayAddCoinEffect(paytext, payout);
                            }
                            tempCoin.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                            LeanTween.cancel(tempCoin);
                        });
                    });
                });
            });
            Destroy(tempCoin, 1.3f);
        }

        public void HitFishEffect()
        {

            // Cancelling the previous tint restarts a fresh 0.7 s tint on each hit instead of
            // stacking tweens.
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(this.gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((t) =>
            {
                float value = hitCurve.Evaluate(t);
                foreach (var spr in fishImage)
                {
                    spr.color = new Color(1.0f, value, value, 1.0f);
                }

            }).id;
        }

        /// <summary>
        /// Coins start from the fish's current position because by now it has moved to the gun.
        /// Rotate then turns it 10 degrees every 0.02 s while its scale and alpha shrink to zero
        /// over 2 s, and the object is destroyed 4 s after these start.
        /// </summary>
        private IEnumerator EnableDieEffect(int numCoin, Vector3 position, int playerId, int seatId, double payout)
        {
            yield return new WaitForSeconds(2.5f);
            for (int i = 0; i < numCoin; i++)
            {
                StartCoroutine(flyCoin(i, this.transform.position, playerId, seatId, payout));
            }
            Vector3 size = this.transform.localScale;
            InvokeRepeating("Rotate", 0.05f, 0.02f);
            LeanTween.value(this.gameObject, 1.0f, 0.0f, 2.0f).setOnUpdate((float value) =>
            {
                this.transform.localScale = new Vector3(size.x * value, size.y * value, size.z * value);
                foreach (var spr in this.fishImage)
                {
                    spr.color = new Color(1.0f, 1.0f, 1.0f, value);
                }

                foreach (var spr in this.fishShadow)
                {
                    spr.color = new Color(0.0f, 0.0f, 0.0f, value);
                }
            });
            if (this.gameObject != null)
            {
                Destroy(this.gameObject, 4.0f);
            }
        }

        private void OnDisable()
        {
            // Stops the repeating Rotate once the fish is disabled or destroyed.
            CancelInvoke("Rotate");
        }

        //To make fish rotate while dying, because some fish cannot be rotate.
        public void Rotate()
        {
            this.transform.Rotate(Vector3.back * 10);
        }
    }
}
