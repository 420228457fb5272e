/*
 * Controls one crab in a crab group: a red tint when hit, fade-out and payout display on death,
 * silent removal on hide, and a short-lived lock marker. Awake splits child sprites into shadow
 * sprites (tagged "Shadow") and body sprites, and collects Animators from parents. InitCrab stores
 * the target info, group and pool view. ShowAnimation resets the crab to visible and alive.
 * HideAnimation and Death mark it dead, remove it from the group, and after a one-second tween
 * stop its animators and call the group's DisableGameObject. tweenId lets each new hit or state
 * change cancel a running hit tint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class CrabBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;

        /// <summary>
        /// Gathered from parents, not children. Death sets their speed to 0 to freeze the pose
        /// while the crab fades.
        /// </summary>
        Animator[] crabAnimator;
        SpriteRenderer[] crabImage;
        SpriteRenderer[] crabShadow;
        CrabGroupBehavior gb;
        PoolView pv;

        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        /// <summary>
        /// Holds the id of the running hit-tint tween so that later calls can cancel it.
        /// </summary>
        int tweenId = -1;

        bool _isDeath = false;
        public bool isDeath { get { return _isDeath; } }
        public GameObject dimBg;
        public CapsuleCollider2D bossCollider;

        public GameObject[] coinBlast;

        public GameObject lockIcon;
        /// <summary>
        /// Counts seconds since the lock icon was shown; Update advances it only while the icon is
        /// active in the hierarchy.
        /// </summary>
        float lockTimer = 0;

        void Awake()
        {
            SpriteRenderer[] tempList = GetComponentsInChildren<SpriteRenderer>();
            crabAnimator = GetComponentsInParent<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0.0f, 0.3f, 0.0f, 0.0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0.0f, 0.0f));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0.0f, 0.0f));
            List<SpriteRenderer> imageLists = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowLists = new List<SpriteRenderer>();

            foreach (SpriteRenderer spriteRenderer in tempList)
            {
                // Sprites tagged "Shadow" fade to black during Death; all others are body sprites
                // that take the hit tint and fade white.
                if (spriteRenderer.tag == "Shadow")
                {
                    shadowLists.Add(spriteRenderer);
                }
                else
                {
                    imageLists.Add(spriteRenderer);
                }
            }

            crabImage = imageLists.ToArray();
            crabShadow = shadowLists.ToArray();

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }
        }

        public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A crab that arrives with no life points left is removed from its group at once, but
            // it is still initialised below.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrab(this);
            }

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }
        }

        public void ShowAnimation()
        {
            if (this.dimBg != null)
            {
                this.dimBg.SetActive(false);
            }

            // Clears the dead flag and any hit tint, and re-enables the boss collider, so a reused
            // crab looks and collides like a new one.
            this._isDeath = false;
            LeanTween.cancel(tweenId);

            foreach (SpriteRenderer spriteRenderer in crabImage)
            {
                spriteRenderer.color = new Color(1, 1, 1, 1);
            }

            if(this.bossCollider != null)
            {
                this.bossCollider.enabled = true;
            }

            for(int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }
        }

        public void HideAnimation()
        {
            this._isDeath = true;
            LeanTween.cancel(tweenId);
            gb.RemoveCrab(this);

            if (this.bossCollider != null)
            {
                this.bossCollider.enabled = false;
            }

            foreach (SpriteRenderer spriteRenderer in crabImage)
            {
                spriteRenderer.color = new Color(1,1,1,1);
            }
            // Unlike Death, nothing fades here: the crab keeps full colour for one second before
            // its animators are reset and the group is disabled.
            LeanTween.value(this.gameObject, 0.0f, 1.0f, 1.0f).setOnComplete(() => {
                foreach (Animator animator in crabAnimator)
                {
                    animator.speed = 1;
                    animator.Play("null");
                    gb.DisableGameObject();
                }
            });

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            this._isDeath = true;
            LeanTween.cancel(tweenId);

            if (this.bossCollider != null)
            {
                this.bossCollider.enabled = false;
            }

            foreach (SpriteRenderer spriteRenderer in crabImage)
            {
                spriteRenderer.color = Color.white;
            }
            foreach (Animator animator in crabAnimator)
            {
                animator.speed = 0;
            }
            // Alpha runs from 1 to 0 over one second, on white body sprites and black shadows
            // alike.
            LeanTween.value(this.gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float t) => {
                foreach (SpriteRenderer spriteRenderer in crabImage)
                {
                    spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, t);
                }
                foreach (SpriteRenderer spriteRenderer in crabShadow)
                {
                    spriteRenderer.color = new Color(0.0f, 0.0f, 0.0f, t);
                }
            }).setOnComplete(()=> {
                foreach (Animator animator in crabAnimator)
                {
                    animator.speed = 1;
                    animator.Play("null");
                    gb.DisableGameObject();
                }
            });

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seat ids are 1-based; for example, seatId 1 gives index 0 into gunList and userList.
            int seatId = pv.playerDict[playerId].seatId - 1;
            // A boss kill goes to the shooter's gun as a pre-bomb explosion, using specialParam[2]
            // and the value 101. Any other kill shows a coin explosion and payout text here.
            if (deathInfo.targetType > 300) //is Boss
            {
                pv.gunList[seatId].PreBossBombExplose(this.transform.position, deathInfo.specialParam[2].AsInt, 101);
            }
            else
            {
                GameObject fishBBTemp = GameObject.Instantiate<GameObject>(pv.coinExplosive);
                fishBBTemp.transform.position = this.gameObject.transform.position;
                UnityEngine.Object.Destroy(fishBBTemp, 2.0f);

                GameObject tempDisplayPayoutTextObj = GameObject.Instantiate<GameObject>(pv.ReturnPayoutText(playerId));
                tempDisplayPayoutTextObj.transform.position = this.gameObject.transform.position;
                tempDisplayPayoutTextObj.transform.localRotation = Quaternion.identity;
                tempDisplayPayoutTextObj.transform.localScale = Vector3.one;

                Text displayText = tempDisplayPayoutTextObj.GetComponentInChildren<Text>();

                LeanTween.value(this.gameObject, 0.0f, 1.0f, 1.0f).setOnUpdate((float t) => {
                    // Counts the payout up from 0 over one second. For example, payout 12000 at
                    // t=0.5 shows "6,000", and the trailing "##0" keeps at least "0".
                    displayText.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    // Sets the exact payout at the end, so the final text does not depend on the
                    // last t value the tween reported.
                    displayText.text = deathInfo.payout.ToString("###,###,###,##0");
                });

                // Type 0 marks the local player's own kill and 1 marks another player's. The coin
                // effect runs on that seat's user view 0.8 s later.
                int type = 1;
                if (isMySelf)
                {
                    type = 0;
                }
                LeanTween.delayedCall(this.gameObject, 0.8f, () => {
                    pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type);
                });

                if (tempDisplayPayoutTextObj != null)
                {
                    UnityEngine.Object.Destroy(tempDisplayPayoutTextObj, 5.0f);
                }
            }

            gb.RemoveCrab(this);

            // Coin blasts are shown only here and are hidden again by Awake, InitCrab,
            // ShowAnimation and HideAnimation.
            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(true);
            }
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);

            // Green and blue rise from 0 to 1 over 0.7 s, so the crab flashes red and returns to
            // white. The id is stored so the next hit restarts the flash.
            tweenId = LeanTween.value(this.gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((float t) => {
                foreach (SpriteRenderer spriteRenderer in crabImage)
                {
                    spriteRenderer.color = new Color(1.0f, t, t, 1.0f);
                }
            }).id;
        }

        public void EnableLockIcon()
        {
            // Resetting the timer lets repeated locks keep the icon up for 0.35 s after the latest
            // one.
            lockTimer = 0;
            lockIcon.SetActive(true);
        }

        private void Update()
        {
            if(lockIcon != null)
            {
                if (lockIcon.activeInHierarchy)
                {
                    lockTimer += Time.deltaTime;

                    // The icon hides once it has been active for more than 0.35 s.
                    if (lockTimer > 0.35f)
                    {
                        lockIcon.SetActive(false);
                    }
                }
            }
        }
    }
}
