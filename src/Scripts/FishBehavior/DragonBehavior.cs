/*
 * Drives one dragon target's visuals and lifecycle within a group. Awake sorts child sprites into
 * image and shadow sets by the "Shadow" tag and builds a hit-flash curve. InitDragon then supplies
 * the fish info, group and pool view that the other methods use. ShowAnimation turns colliders
 * back on and plays "appear". HitFishEffect, HideAnimation and Death share tweenId, so a newer hit
 * or a removal cancels a running flash. Death and HideAnimation both mark the dragon dead, disable
 * colliders and remove it from the group, while Update hides the lock icon shortly after
 * EnableLockIcon shows it.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

namespace MinoDex.MicroFish {
	public class DragonBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;

        SpriteRenderer[] dragonImage;
        SpriteRenderer[] dragonShadow;
        Animator[] dragonAnimator;
        DragonGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;
        private bool _isDeath = false;
        public bool isDeath { get { return _isDeath;}}
        public GameObject dimBg;
        public GameObject lockIcon;
        private float lockTimer = 0f;
        void Awake()
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            // Green and blue stay at 0.3 for the first 60% of the flash, then rise to 1, so
            // sprites read red and end white; for example t = 0.8 lands partway between 0.3 and 1.
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0, 0));
            List<SpriteRenderer> imageList = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowList = new List<SpriteRenderer>();
            foreach (var item in spriteRenderers) {
                // Shadow sprites are kept separate because Death fades them as black, while every
                // other sprite is tinted or faded as white.
                if (item.tag == "Shadow") {
                    shadowList.Add(item);
                } else {
                    imageList.Add(item);
                }
            }

            dragonImage = imageList.ToArray();
            dragonShadow = shadowList.ToArray();
            lockIcon.SetActive(false);
        }

        public void InitDragon(TargetObject.TargetInfo fishInfo,DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            lockIcon.SetActive(false);
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A fish that arrives with no life points is removed from the group at once, though
            // its fields have still been assigned above.
            if (fish.lifePoint <= 0) {
                gb.RemoveDragon(this);
            }
        }
        public void ShowAnimation()
        {
            if (dimBg != null)
                dimBg.SetActive(false);
            _isDeath = false;
            lockIcon.SetActive(false);
            foreach (var item in dragonAnimator)
            {
                item.speed = 1f;
                item.Play("appear");
            }
            foreach (var item in dragonImage)
            {
                item.color = new Color(1f, 1f, 1f, 1f);
            }
            var allCollider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in allCollider)
            {
                item.enabled = true;
            }
        }
        public void HideAnimation()
        {
            _isDeath = true;
            // Stops any running hit flash so it cannot recolor sprites after the dragon is gone.
            LeanTween.cancel(tweenId);
            var allCollider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in allCollider)
            {
                item.enabled = false;
            }
            foreach (var item in dragonAnimator)
            {
                item.speed = 1f;
            }
            gb.DisableGameObject();
            gb.RemoveDragon(this);
        }
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            var allCollider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var item in allCollider)
            {
                item.enabled = false;
            }
            foreach (var item in dragonImage)
            {
                item.color = Color.white;
            }
            foreach (var item in dragonAnimator)
            {
                // Animators are frozen at speed zero so the dragon holds its pose while it fades;
                // ShowAnimation and HideAnimation set speed back to 1.
                item.speed = 0f;
            }

            // The player's seatId is reduced by one before being passed to BurstCoin.
            int seat = pv.playerDict[playerId].seatId - 1;
            GameObject target = this.gameObject;
            // One coin burst is created under each grandchild of every active direct child and
            // placed at that part's origin.
            foreach(Transform child in target.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    foreach (Transform part in child)
                    {
                        GameObject tempBurst = Instantiate(pv.BurstCoin(seat));
                        tempBurst.transform.parent = part;
                        tempBurst.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
            }
            // Fades alpha from 1 to 0 over one second; shadows keep their black color while they
            // fade.
            LeanTween.value(this.gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
            {
                foreach (var item in dragonImage)
                {
                    item.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var item in dragonShadow)
                {
                    item.color = new Color(0f, 0f, 0f, t);
                }
            });

            pv.ShowDragonPayout(deathInfo.payout, playerId);
            // This two-second timer outlasts the one-second fade. When it completes, it destroys
            // every object under each part of the still-active children, which includes the coin
            // bursts, and then disables the group object.
            LeanTween.value(this.gameObject, 0f, 1f, 2f).setOnComplete(()=>
            {
                foreach (Transform child in target.transform)
                {
                    if (child.gameObject.activeInHierarchy)
                    {
                        foreach (Transform part in child)
                        {
                            foreach (Transform childPart in part)
                            {
                                Destroy(childPart.gameObject);
                            }
                        }
                    }
                }
                gb.DisableGameObject();
            });
            // Removal happens right away, before the fade or timer finish, so the group drops this
            // dragon while it is still visible.
            gb.RemoveDragon(this);
        }

        int tweenId = -1;
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // The tween id is kept so the next hit or a removal can cancel this flash.
            tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f).setOnUpdate((t) =>
            {
                float hitValue = hitCurve.Evaluate(t);
                foreach (var item in dragonImage)
                {
                    item.color = new Color(1f, hitValue, hitValue, 1f);
                }
            }).id;
        }

        public Transform ActiveGragonPart()
        {
            // Looks up a child named "HitTarget" by name and returns null when there is none.
            return this.gameObject.transform.Find("HitTarget");
        }
        public void EnableLockIcon()
        {
            // Resetting the timer means each new lock keeps the icon visible for another 0.35
            // seconds.
            lockTimer = 0f;
            lockIcon.SetActive(true);
        }

        private void Update()
        {
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;
                if(lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }
        }
    }
}
