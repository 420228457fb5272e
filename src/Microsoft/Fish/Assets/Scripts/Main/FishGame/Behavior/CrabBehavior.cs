/*
 * Controls one crab inside a group. Awake sorts child sprites into body and shadow sets, and
 * InitCrab stores the data. ShowAnimation and HideAnimation play the appear and fadeout states.
 * Death freezes the crab and fades it out before the group object is disabled. Both HideAnimation
 * and Death remove the crab from its group, and hits flash the body red through a tween that
 * restarts on each hit.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class CrabBehavior : MonoBehaviour
    {
        #region Public Fields

        public TargetObject.TargetInfo fish;//鱼信息
        public GameObject dimBg;

        #endregion

        #region Private Fields

        Animator[] crabAnimator;
        SpriteRenderer[] crabImage;
        SpriteRenderer[] crabShadow;
        CrabGroupBehavior gb;
        int tweenId = -1;
        PoolView pv;

        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        bool _isDeath;
        public bool isDeath
        {
            get { return _isDeath; }
        }

        #endregion

        #region Unity

        void Awake()
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>();
            // Collects animators on this object and on all its ancestors, so the appear, fadeout
            // and null states are played along the parent chain as well.
            crabAnimator = GetComponentsInParent<Animator>();

            hitCurve = new AnimationCurve();//controls blood anim when fish be hited
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));

            var crabs = new System.Collections.Generic.List<SpriteRenderer>();
            var shadows = new System.Collections.Generic.List<SpriteRenderer>();

            foreach (var img in sprites)
            {
                // Sprites are split only by the Shadow tag, whatever their object names.
                if (img.tag == "Shadow")
                {
                    shadows.Add(img);
                }
                else
                {
                    crabs.Add(img);
                }
            }

            crabImage = crabs.ToArray();
            crabShadow = shadows.ToArray();
        }

        #endregion

        #region Method

        public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A crab that arrives with no life left is removed from the group straight away.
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
            LeanTween.cancel(tweenId);
            foreach (var ani in crabAnimator)
            {
                ani.speed = 1f;
                ani.Play("appear");
            }
            foreach (var image in crabImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }
            // Walks each direct child and enables the colliders under it. A collider on this
            // object itself is not part of this walk, whereas Hide and Death disable colliders on
            // this object too.
            foreach (Transform trans in gameObject.transform)
            {

                foreach (var coll in trans.GetComponentsInChildren<Collider2D>())
                {
                    coll.enabled = true;
                }
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            gb.RemoveCrab(this);

            foreach (var coll in gameObject.GetComponentsInChildren<Collider2D>())
            {
                coll.enabled = false;
            }

            foreach (var ani in crabAnimator)
            {
                ani.speed = 1f;
                ani.Play("fadeout");
            }

            // Colours are reset to opaque white so a hit flash in progress does not leave the crab
            // red during the fade.
            foreach (var image in crabImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }

            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
            {
                foreach (var ani in crabAnimator)
                {
                    ani.speed = 1f;
                    ani.Play("null");
                    gb.DisableGameObject();
                }
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            foreach (var coll in gameObject.GetComponentsInChildren<Collider2D>())
            {
                coll.enabled = false;
            }

            foreach (var image in crabImage)
            {
                image.color = Color.white;
            }

            foreach (var ani in crabAnimator)
            {
                // Setting speed to 0 holds each animator on its current frame while the fade runs.
                ani.speed = 0f;
            }

            // Over one second alpha drops from 1 to 0, with the body kept white and the shadows
            // kept black. The animators are then restarted in the null state, and the group object
            // is disabled once per animator.
            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float t) =>
            {
                foreach (var image in crabImage)
                {
                    image.color = new Color(1f, 1f, 1f, t);
                }

                foreach (var image in crabShadow)
                {
                    image.color = new Color(0f, 0f, 0f, t);
                }
            }).setOnComplete(() =>
            {
                foreach (var ani in crabAnimator)
                {
                    ani.speed = 1f;
                    ani.Play("null");
                    gb.DisableGameObject();
                }
            });
            // The payout is reported together with the winning player id, and then the crab leaves
            // the group.
            pv.ShowCrabPayout(deathInfo.payout, playerId);
            gb.RemoveCrab(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue climb from 0 to 1 over 0.7 s, so the flash runs from red back to
            // white. Each new hit cancels the previous flash.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var img in crabImage)
                {
                    img.color = new Color(1, t, t, 1);
                }
            }).id;
        }
        #endregion
    }
}
