/*
 * Runs one crocodile's on-screen life cycle for a CrocodileGroupBehavior. InitCrocodile stores the
 * target info, the group and the pool view; ShowAnimation restores a live state and schedules a
 * bite; HitFishEffect tints it; HideAnimation or Death removes it. Awake sorts the sprite
 * renderers into body and "Shadow"-tagged sets. Two tween ids are kept, one for the hit tint and
 * one for the delayed bite, and both exit paths cancel both before disabling colliders and
 * removing the crocodile from the group. A one-second tween then plays "null" on the root
 * Animators and asks the group to disable its object.
 */
namespace MinoDex.Fish
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CrocodileBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// Holds the hit-tint tween, -1 until the first hit. It is cancelled on show, hide and
        /// death.
        /// </summary>
        private int tweenId = -1;
        /// <summary>
        /// Holds the pending delayed "bite" call from ShowAnimation so that HideAnimation and Death
        /// can cancel it.
        /// </summary>
        private int childTweenId = -1;
        private Animator[] crocodileAnimator;
        private Animator[] crocodileChildAnimator;
        private SpriteRenderer[] crocodileImage;
        private SpriteRenderer[] crocodileShadow;
        private CrocodileGroupBehavior gb;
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
            // Only Animators on this object receive appear and null. The child search on the next
            // line also returns this object's own Animators, so those Animators receive bite as
            // well.
            crocodileAnimator = GetComponents<Animator>();
            crocodileChildAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

            List<SpriteRenderer> imgSr = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowSr = new List<SpriteRenderer>();

            foreach (var item in sr)
            {
                // Shadow-tagged renderers go only into crocodileShadow, and all other renderers go
                // into crocodileImage.
                if (item.tag == "Shadow")
                {
                    shadowSr.Add(item);
                    continue;
                }
                else
                    imgSr.Add(item);
            }

            crocodileImage = imgSr.ToArray();
            crocodileShadow = shadowSr.ToArray();
        }

        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target with zero or negative life is removed from the group immediately, and its
            // visuals are left untouched.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrocodile(this);
            }
        }

        public void ShowAnimation()
        {
            _isDeath = false;

            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }

            // Cancelling the tint first stops its update from overriding the white reset below.
            LeanTween.cancel(tweenId);

            foreach (var anim in crocodileAnimator)
            {
                anim.speed = 1;
                anim.Play("appear");
            }

            // Three seconds after the crocodile is shown, every Animator in the hierarchy plays
            // bite. Storing the id lets an exit path cancel a bite that is still pending, so it
            // cannot fire on a crocodile that is leaving.
            childTweenId = LeanTween.delayedCall(gameObject, 3f, () =>
             {
                 foreach (var anim in crocodileChildAnimator)
                 {
                     anim.speed = 1;
                     anim.Play("bite");
                 }
             }).id;

            foreach (var img in crocodileImage)
            {
                img.color = new Color(1f, 1f, 1f, 1f);
            }

            // Enables colliders on each direct child and its descendants, but not on the root
            // object, whose colliders are only ever disabled by the exit paths.
            foreach (Transform child in gameObject.transform)
            {
                Collider2D[] colliders = child.GetComponentsInChildren<Collider2D>();
                foreach (var collider in colliders)
                {
                    collider.enabled = true;
                }
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            // The crocodile leaves the group immediately; only the object disable is delayed.
            gb.RemoveCrocodile(this);

            //disable collider
            foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider2D.enabled = false;
            }
            foreach (var img in crocodileImage)
            {
                img.color = new Color(1f, 1f, 1f, 1f);
            }

            // No fadeout clip is started on this path. The one-second tween only delays switching
            // the root Animators to null and calling gb.DisableGameObject, once per root Animator.
            LeanTween.value(gameObject, 0, 1, 1f)
                .setOnComplete(() =>
                {
                    foreach (var anim in crocodileAnimator)
                    {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            //disable collider
            foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider2D.enabled = false;
            }

            foreach (var img in crocodileImage)
            {
                img.color = Color.white;
            }

            foreach (var anim in crocodileAnimator)
            {
                // The pose stays frozen while alpha goes from 1 to 0 on body sprites (white) and
                // shadows (black); at t = 0.25 both are 25 % opaque.
                anim.speed = 0;
            }

            LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
            {
                foreach (var img in crocodileImage)
                {
                    img.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var img in crocodileShadow)
                {
                    img.color = new Color(0, 0, 0, t);
                }
            })
                .setOnComplete(() =>
                {
                    foreach (var anim in crocodileAnimator)
                    {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });

            // The payout display and group removal happen at once, not after the fade.
            pv.ShowCrocodilePayout(deathInfo.payout, playerId);

            gb.RemoveCrocodile(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Over 0.7 s, red stays at 1 while green and blue climb from 0 to 1, so each hit shows
            // red and fades back to white. Repeated hits restart the tint.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var img in crocodileImage)
                {
                    img.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
