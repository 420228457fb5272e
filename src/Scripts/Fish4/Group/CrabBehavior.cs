/*
 * Controls one crab target. Awake sorts the child sprite renderers into body and shadow sets by
 * the Shadow tag. InitCrab binds the target data, the group and the pool view. Animators on this
 * object and its ancestors play the appear, fadeout and null states, while animators found through
 * the children play die. The group is told through RemoveCrab and later through DisableGameObject.
 * Only the hit flash stores its tween id, so state changes cancel a running flash first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    public class CrabBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;

        Animator[] crabAnimator;
        Animator[] crabAnimatorChild;
        SpriteRenderer[] crabImage;
        SpriteRenderer[] crabShadow;

        CrabGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        bool _isDeath;
        public bool isDeath
        {
            get{
                return _isDeath;
            }
        }
        int tweenId = -1;

        public GameObject dimBg;


        void Awake()
        {
            var spriteRenderer = GetComponentsInChildren<SpriteRenderer>();
            // GetComponentsInParent searches this object and its ancestors, so the group's
            // animator can be included in this set.
            crabAnimator = GetComponentsInParent<Animator>();
            crabAnimatorChild = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1, 0, 0));

            List<SpriteRenderer> temptImage = new List<SpriteRenderer>();
            List<SpriteRenderer> temptShadow = new List<SpriteRenderer>();

            foreach (var sr in spriteRenderer)
            {
                // Unlike the bulb fish, no renderer is excluded by name; every child sprite lands
                // in one of the two sets.
                if (sr.tag == "Shadow")
                    temptShadow.Add(sr);
                else temptImage.Add(sr);
            }
            crabImage = temptImage.ToArray();
            crabShadow = temptShadow.ToArray();
        }

        public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives with no life points leaves the group at once, and its visuals
            // are not changed here.
            if (fish.lifePoint <= 0)
                gb.RemoveCrab(this);
        }

        public void ShowAnimation()
        {
            if (dimBg != null)
                dimBg.SetActive(false);

            _isDeath = false;
            LeanTween.cancel(tweenId);

            foreach (var ba in crabAnimator)
            {
                ba.speed = 1;
                ba.Play("appear");
            }

            foreach (var sr in crabImage)
            {
                sr.color = new Color(1, 1, 1, 1);
            }

            // Colliders are re-enabled per direct child and its descendants, so a collider on this
            // object itself is not touched here.
            foreach (Transform fish in gameObject.transform)
            {
                var cols = fish.GetComponentsInChildren<Collider2D>();
                foreach (var col in cols)
                    col.enabled = true;
            }

        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            gb.RemoveCrab(this);
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;

            foreach (var ba in crabAnimator)
            {
                ba.speed = 1;
                // The fadeout animation handles the fade, so the sprite colors are reset to opaque
                // white instead of being faded in code.
                ba.Play("fadeout");
            }
            foreach (var sr in crabImage)
            {
                sr.color = new Color(1, 1, 1, 1);
            }

            LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() =>
            {
                foreach (Animator ba in crabAnimator)
                {
                    ba.speed = 1;
                    ba.Play("null");
                    gb.DisableGameObject();
                }
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            // remove collider
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;

            foreach (var sr in crabImage)
            {
                sr.color = Color.white;
            }

            // stop animation
            foreach (var ba in crabAnimator)
            {
                // The parent-side animators are frozen at speed 0 while the child animators switch
                // to die.
                ba.speed = 0;
            }
            foreach (var ba in crabAnimatorChild)
            {
                ba.Play("die");
            }
            // The fade starts only after a two-second delay and lasts one second, so
            // DisableGameObject is reached about three seconds after Death.
            LeanTween.delayedCall(gameObject, 2, () =>
            {
                LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float t) =>
                {
                    foreach (var sr in crabImage)
                    {
                        sr.color = new Color(1, 1, 1, t);
                    }
                    foreach (var sr in crabShadow)
                    {
                        sr.color = new Color(0, 0, 0, t);
                    }
                }).setOnComplete(() =>
                {
                    foreach (Animator ba in crabAnimator)
                    {
                        ba.speed = 1;
                        ba.Play("null");
                        gb.DisableGameObject();
                    }
                });
            });
            // pop up
            var seatId = pv.playerDict[playerId].seatId-1;
            // Seat ids are 1-based, so subtracting one gives the gunList index. Target types above
            // 300 start the gun's bomb routine with the third special parameter, and others show
            // the crab payout.
            if (deathInfo.targetType > 300) 
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 101);
            else
              pv.ShowCrabPayout(deathInfo.payout, playerId);

            gb.RemoveCrab(this);

        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 seconds, so the crab flashes red and
            // returns to white; the stored id lets later calls cancel the flash.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var sr in crabImage)
                {
                    sr.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
