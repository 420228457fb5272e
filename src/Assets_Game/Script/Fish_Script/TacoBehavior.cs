/*
 * Drives the visuals and lifecycle of one taco target inside a TacoGroupBehavior. InitTaco stores
 * the target data, group and pool view, and drops the taco from the group at once if its life
 * point is zero or less. ShowAnimation makes it visible again and HitFishEffect flashes it.
 * HideAnimation and Death both mark it dead, cancel the flash and disable its colliders, then
 * remove it from the group and call the group's DisableGameObject; Death also shows the payout
 * through the pool view.
 */
using UnityEngine;
namespace MinoDex.BranoNex
{
    public class TacoBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        private SpriteRenderer tacoImage;
        private Animator[] tacoAnimator;
        private TacoGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        public GameObject dimBg;
        bool _isDeath = false;
        public bool isDeath
        {
            get { return _isDeath; }
        }
        private void Awake()
        {
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            tacoAnimator = GetComponentsInChildren<Animator>();

            // The curve holds 0.3 until t = 0.6 and then rises to 1. Fed into green and blue, it
            // keeps the sprite red-tinted for most of a flash and returns it to white at the end.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1f, 1f));
        }

        public Transform GetTarget()
        {
            return tacoImage.transform;
        }

        public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            if (fish.lifePoint <= 0)
            {
                gb.RemoveTaco(this);
            }
        }

        public void ShowAnimation()
        {
            if(dimBg!= null)
                dimBg.SetActive(false);

            _isDeath = false;
            tacoImage.color = new Color(1, 1, 1f, 1);
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 1;
                animator.Play("appear");
            }
        }

        /// <summary>
        /// Id of the running hit-flash tween, kept so a new flash, hide or death can cancel it.
        /// </summary>
        int tweenId = -1;

        public void HideAnimation()
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);

            foreach (var collider in this.gameObject.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;

            tacoImage.color = new Color(1, 1, 1, 1);
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 1;
                animator.Play("hide");
            }
            // The animators are cleared and the taco leaves the group only after the one-second
            // tween ends.
            LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(() =>
            {
                foreach (var animator in tacoAnimator)
                {
                    animator.Play("null");
                    gb.RemoveTaco(this);
                }

                gb.DisableGameObject();
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);

            foreach (var collider in this.gameObject.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;

            tacoImage.color = Color.white;
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 0;
            }
            // Fades alpha from 1 to 0 over one second; the animators below switch to the "null"
            // state at once, without waiting for the fade.
            LeanTween.value(this.gameObject, 1f, 0f, 1f).setOnUpdate((float t) =>
            {
                tacoImage.color = new Color(1, 1, 1, t);
            });
            foreach (var animator in tacoAnimator)
            {
                animator.speed = 1f;
                animator.Play("null");
            }

            pv.ShowTacoPayout(deathInfo.payout, playerId);

            gb.RemoveTaco(this);
            
            gb.DisableGameObject();
        }

        public void HitFishEffect()
        {
            // Cancelling first means a new hit restarts the flash instead of running alongside an
            // earlier one.
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(this.gameObject, 0f, 1f, .7f).setOnUpdate((float t) =>
            {
                var hitColor = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1, hitColor, hitColor, 1);
            }).id;
        }
    }
}
