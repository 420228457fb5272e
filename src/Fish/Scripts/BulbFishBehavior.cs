/*
 * Manages one bulb fish's on-screen life cycle for a BulbFishGroupBehavior. InitBulbFish binds the
 * target info, the group and the pool view; ShowAnimation makes the fish live and hittable;
 * HitFishEffect flashes it; HideAnimation or Death takes it out. Alongside the body sprites it
 * toggles two optional objects: selfLight is on while the fish is shown and off on either exit,
 * and dimBg is switched the opposite way. Both exits set isDeath, disable colliders and remove the
 * fish from the group. After one second they play "null" and ask the group to disable its object.
 */
namespace MinoDex.Fish
{
    using System.Collections.Generic;
    using UnityEngine;

    public class BulbFishBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        public GameObject selfLight;
        /// <summary>
        /// Holds the hit-flash tween, -1 until the first hit. Show, hide and death cancel it before
        /// changing colours.
        /// </summary>
        private int tweenId = -1;
        private Animator[] bulbFishAnimator;
        private SpriteRenderer[] bulbFishImage;
        private SpriteRenderer[] bulbFishShadow;
        private BulbFishGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        public GameObject dimBg;

        private bool _isDeath = false;
        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }

        void Awake()
        {
            SpriteRenderer[] sr = GetComponentsInChildren<SpriteRenderer>();
            // Only Animators on this object are collected; child Animators do not receive appear,
            // fadeout or null.
            bulbFishAnimator = GetComponents<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

            List<SpriteRenderer> imgSr = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowSr = new List<SpriteRenderer>();

            foreach (var item in sr)
            {
                // A renderer whose GameObject is named Light goes into neither list, so colour
                // resets, hit flashes and the death fade leave it alone. Its visibility is handled
                // only through selfLight.
                if (item.gameObject.name == "Light")
                    continue;

                if (item.tag == "Shadow")
                {
                    shadowSr.Add(item);
                    continue;
                }
                else
                    imgSr.Add(item);
            }

            bulbFishImage = imgSr.ToArray();
            bulbFishShadow = shadowSr.ToArray();
        }

        public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A fish that arrives with zero or negative life is removed from the group straight
            // away, and its visuals are left as they are.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveBulbFish(this);
            }
        }

        public void ShowAnimation()
        {
            _isDeath = false;
            // The flash is cancelled before the white reset so that its update does not re-tint
            // the sprites.
            LeanTween.cancel(tweenId);

            foreach (var anim in bulbFishAnimator)
            {
                anim.speed = 1;
                anim.Play("appear");
            }

            foreach (var img in bulbFishImage)
            {
                img.color = new Color(1f, 1f, 1f, 1f);
            }

            // Enables colliders on each direct child and its descendants. Colliders on the root
            // object are left as they are here.
            foreach (Transform child in gameObject.transform)
            {
                Collider2D[] colliders = child.GetComponentsInChildren<Collider2D>();
                foreach (var collider in colliders)
                {
                    collider.enabled = true;
                }
            }

            // selfLight and dimBg are optional and are null-checked on every toggle.
            if (selfLight != null)
            {
                selfLight.SetActive(true);
            }

            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            // The fish leaves the group at once; only the object disable waits for the timer
            // below.
            gb.RemoveBulbFish(this);

            //disable collider
            foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider2D.enabled = false;
            }
            foreach (var anim in bulbFishAnimator)
            {
                anim.speed = 1;
                anim.Play("fadeout");
            }

            foreach (var img in bulbFishImage)
            {
                // Unlike the other resets, this one keeps each sprite's current alpha and returns
                // only its RGB to white, so a partly faded sprite stays at that alpha.
                img.color = new Color(1f, 1f, 1f, img.color.a);
            }

            // A one-second timer for the fadeout clip. On completion, every Animator plays null
            // and gb.DisableGameObject is called once per Animator.
            LeanTween.value(gameObject, 0, 1, 1f)
                .setOnComplete(() =>
                    {
                        foreach (var anim in bulbFishAnimator)
                        {
                            anim.speed = 1;
                            anim.Play("null");
                            gb.DisableGameObject();
                        }
                    });

            if (selfLight != null)
            {
                selfLight.SetActive(false);
            }

            // dimBg turns on as the fish leaves, which reverses what ShowAnimation did.
            if (dimBg != null)
            {
                dimBg.SetActive(true);
            }
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            //disable collider
            foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider2D.enabled = false;
            }

            foreach (var img in bulbFishImage)
            {
                img.color = Color.white;
            }

            foreach (var anim in bulbFishAnimator)
            {
                // Freezing the Animators holds the pose while alpha drops from 1 to 0. At t = 0.5,
                // body sprites are half-transparent white and shadows half-transparent black.
                anim.speed = 0;
            }

            LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
            {
                foreach (var img in bulbFishImage)
                {
                    img.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var img in bulbFishShadow)
                {
                    img.color = new Color(0, 0, 0, t);
                }
            })
                .setOnComplete(() =>
                {
                    foreach (var anim in bulbFishAnimator)
                    {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });

            // The payout, group removal and light and dim toggles all take effect immediately
            // rather than after the fade.
            pv.ShowBulbFishPayout(deathInfo.payout, playerId);

            gb.RemoveBulbFish(this);

            if (selfLight != null)
            {
                selfLight.SetActive(false);
            }

            if (dimBg != null)
            {
                dimBg.SetActive(true);
            }
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Over 0.7 s, green and blue rise from 0 to 1 with red fixed at 1, so the fish flashes
            // red and returns to white. A new hit restarts the flash.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var img in bulbFishImage)
                {
                    img.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
