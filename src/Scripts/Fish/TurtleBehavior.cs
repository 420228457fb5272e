/*
 * Runs the visual life cycle of one creature in a group. Awake caches the animators and splits the
 * child sprites into body and shadow lists, and InitCrocodile links the creature to its
 * TurtleGroupBehavior and PoolView. ShowAnimation then makes it visible and hittable, while
 * HitFishEffect briefly tints it. Death and HideAnimation both turn off its colliders and call
 * gb.RemoveCrocodile, and after a one-second tween they reset the animators and call
 * gb.DisableGameObject. Death also sends the payout or bomb effect through the PoolView. The tween
 * in tweenId is cancelled at each state change so a running tint can't overwrite the new colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    public class TurtleBehavior : MonoBehaviour
    {
        /// <summary>
        /// Target data stored by InitCrocodile; Death takes its payout data from its own deathInfo
        /// argument, not from this field.
        /// </summary>
        public TargetObject.TargetInfo fish;
        private Animator[] crocodileAnimator;
        private Animator[] crocodileChildAnimator;
        private SpriteRenderer[] crocodileImage;
        private SpriteRenderer[] crocodileShadow;
        private TurtleGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        private bool _isDeath = false;
        public GameObject dimBg;

        /// <summary>
        /// Id of the running hit-tint tween, -1 until HitFishEffect first starts one.
        /// </summary>
        int tweenId = -1;
        int childTweenId = -1;
        /// <summary>
        /// True after HideAnimation or Death, false again after ShowAnimation.
        /// </summary>
        public bool isDeath
        {
            get { return _isDeath; }
        }


        private void Awake()
        {
            SpriteRenderer[] allCrocodileImage;
            // Includes renderers on this object itself as well as on all its descendants.
            allCrocodileImage = GetComponentsInChildren<SpriteRenderer>();
            // Only animators on this object itself, not its children; these are the ones Death
            // freezes and the completion callbacks reset.
            crocodileAnimator = GetComponents<Animator>();
            crocodileChildAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve(new Keyframe(0f, 0.3f, 0f, 0f),
                new Keyframe(0.6f, 0.3f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f));

            List<SpriteRenderer> crocodileImageList = new List<SpriteRenderer>();
            List<SpriteRenderer> crocodileShadowList = new List<SpriteRenderer>();

            foreach (SpriteRenderer image in allCrocodileImage)
            {
                // Renderers tagged "Shadow" go to the shadow list, which Death fades toward black
                // instead of white.
                if (image.tag == "Shadow")
                {
                    crocodileShadowList.Add(image);
                }
                else
                {
                    crocodileImageList.Add(image);
                }

            }

            crocodileImage = crocodileImageList.ToArray();
            crocodileShadow = crocodileShadowList.ToArray();

        }


        /// <summary>
        /// A target that arrives with lifePoint of 0 or less is taken out of the group at once,
        /// though its references are still stored first.
        /// </summary>
        public void InitCrocodile(TargetObject.TargetInfo fishInfo, TurtleGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrocodile(this);
            }
        }

        /// <summary>
        /// Restores the alive state: cancels any hit tint, makes body sprites opaque white again
        /// after a death fade, and re-enables the colliders under each direct child and that
        /// child's descendants.
        /// </summary>
        public void ShowAnimation()
        {
            _isDeath = false;

            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
            LeanTween.cancel(tweenId);

            foreach (SpriteRenderer image in crocodileImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }

            foreach (Transform child in gameObject.transform)
            {
                foreach (Collider2D childCollider in child.GetComponentsInChildren<Collider2D>())
                {
                    childCollider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Removes the creature without a fade or payout, and leaves its sprites opaque while it
        /// waits to be disabled.
        /// </summary>
        public void HideAnimation()
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            gb.RemoveCrocodile(this);

            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            foreach (SpriteRenderer image in crocodileImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }

            // A 0-to-1 value tween with no update callback, used only as a one-second delay before
            // resetting the animators to speed 1 and playing "null".
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnComplete(() =>
            {
                foreach (Animator anima in crocodileAnimator)
                {
                    anima.speed = 1;
                    anima.Play("null");
                    gb.DisableGameObject();
                }
            });
        }

        /// <summary>
        /// Setting animator speed to 0 holds the current pose while the sprites fade out.
        /// </summary>
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {

            _isDeath = true;

            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            foreach (SpriteRenderer image in crocodileImage)
            {
                image.color = Color.white;
            }
            foreach (Animator anima in crocodileAnimator)
            {
                anima.speed = 0;
            }

            // Alpha runs from 1 to 0 over one second, so at t = 0.5 the body sprites are
            // half-transparent white and the shadows half-transparent black.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate(t =>
            {
                foreach (SpriteRenderer image in crocodileImage)
                {
                    image.color = new Color(1f, 1f, 1f, t);
                }
                foreach (SpriteRenderer image in crocodileShadow)
                {
                    image.color = new Color(0f, 0f, 0f, t);
                }
            }).setOnComplete(() =>
            {
                foreach (Animator anima in crocodileAnimator)
                {
                    anima.speed = 1;
                    anima.Play("null");
                    gb.DisableGameObject();
                }
            });
            // Seat ids start at 1 and gunList starts at 0, so seatId 3 selects gunList[2].
            int localId = pv.playerDict[playerId].seatId - 1;

            // Target types above 300, such as 301, go to the gun's PreBossBombExplose with
            // specialParam[2]. Every other type, including 300, shows a plain payout.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[localId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 106);
            }
            else
            {
                pv.ShowTurtlePayout(deathInfo.payout, playerId);
            }
            gb.RemoveCrocodile(this);
        }

        /// <summary>
        /// Cancelling first makes a repeated hit restart the tint instead of running two tweens at
        /// once. Color (1, t, t, 1) goes from pure red at t = 0, through (1, 0.5, 0.5) halfway, to
        /// white after 0.7 seconds.
        /// </summary>
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate(t =>
            {
                foreach (SpriteRenderer image in crocodileImage)
                {
                    image.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
