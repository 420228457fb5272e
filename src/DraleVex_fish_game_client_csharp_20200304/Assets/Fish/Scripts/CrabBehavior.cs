/*
 * Drives one crab's on-screen life cycle for a CrabGroupBehavior. InitCrab binds the target info,
 * the group and the pool view; ShowAnimation puts the crab back into a live, hittable state;
 * HitFishEffect flashes it; HideAnimation or Death takes it out. Awake splits the sprite renderers
 * into body and "Shadow"-tagged sets so the death fade can treat them differently. Both exit paths
 * set isDeath, disable colliders and remove the crab from the group. After a one-second LeanTween
 * they play "null" and ask the group to disable its object.
 */
namespace MinoDex.Fish
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CrabBehavior : MonoBehaviour
    {
        /// <summary>
        /// Set only by InitCrab, and its lifePoint is read only there.
        /// </summary>
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// Stays -1 until the first hit flash. Show, hide and death cancel it so a running flash
        /// cannot overwrite the colours they set.
        /// </summary>
        private int tweenId = -1;
        private Animator[] crabAnimator;
        private SpriteRenderer[] crabImage;
        private SpriteRenderer[] crabShadow;
        private CrabGroupBehavior gb;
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
            // GetComponentsInParent searches this object and its ancestors, not its children, so
            // parent Animators also receive appear, fadeout and null.
            crabAnimator = GetComponentsInParent<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

            List<SpriteRenderer> imgSr = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowSr = new List<SpriteRenderer>();

            foreach (var item in sr)
            {
                // Shadow-tagged renderers go only into crabShadow and every other renderer goes
                // into crabImage. Death fades shadows as black and body sprites as white.
                if (item.tag == "Shadow")
                {
                    shadowSr.Add(item);
                    continue;
                }
                else
                    imgSr.Add(item);
            }

            crabImage = imgSr.ToArray();
            crabShadow = shadowSr.ToArray();
        }

        public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target that arrives with zero or negative life is dropped from the group at once,
            // while its visuals and colliders are left as they are.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrab(this);
            }
        }

        public void ShowAnimation()
        {
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }

            _isDeath = false;
            // The hit flash is cancelled before the colour reset below, otherwise its next update
            // would tint the sprites again.
            LeanTween.cancel(tweenId);

            foreach (var anim in crabAnimator)
            {
                anim.speed = 1;
                anim.Play("appear");
            }

            foreach (var img in crabImage)
            {
                img.color = new Color(1f, 1f, 1f, 1f);
            }

            // Re-enables colliders on each direct child and that child's descendants. Colliders on
            // the root object itself are not touched here, although HideAnimation and Death
            // disable those too.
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

            // Removal from the group happens immediately; only the object disable waits for the
            // tween below.
            gb.RemoveCrab(this);

            //disable collider
            foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider2D.enabled = false;
            }
            foreach (var anim in crabAnimator)
            {
                anim.speed = 1;
                anim.Play("fadeout");
            }

            foreach (var img in crabImage)
            {
                img.color = new Color(1f, 1f, 1f, 1f);
            }

            // This 0-to-1 value tween is used only as a one-second timer while fadeout plays. On
            // completion, every animator plays null and gb.DisableGameObject is called once per
            // animator.
            LeanTween.value(gameObject, 0, 1, 1f)
                .setOnComplete(() =>
                    {
                        foreach (var anim in crabAnimator)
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

            //disable collider
            foreach (Collider2D collider2D in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider2D.enabled = false;
            }

            foreach (var img in crabImage)
            {
                img.color = Color.white;
            }

            foreach (var anim in crabAnimator)
            {
                // Freezing the animators holds the current pose while the tween below fades alpha
                // from 1 to 0. For example, at t = 0.5 the body sprites are half-transparent white
                // and the shadows half-transparent black.
                anim.speed = 0;
            }

            LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
            {
                foreach (var img in crabImage)
                {
                    img.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var img in crabShadow)
                {
                    img.color = new Color(0, 0, 0, t);
                }
            })
                .setOnComplete(() =>
                {
                    foreach (var anim in crabAnimator)
                    {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });

            // The payout display and group removal run right away; they do not wait for the
            // one-second fade to finish.
            pv.ShowCrabPayout(deathInfo.payout, playerId);

            gb.RemoveCrab(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Over 0.7 s, green and blue rise from 0 to 1 while red stays at 1, so the crab turns
            // red and eases back to white. A new hit cancels the running flash and restarts it
            // from red.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var img in crabImage)
                {
                    img.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
