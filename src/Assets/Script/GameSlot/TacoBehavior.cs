/*
 * Drives one target sprite through its life. It plays an appear animation when shown, gives a
 * brief red flash when hit, and runs either a hide or a death sequence that removes the target
 * from its TacoGroupBehavior. HitFishEffect stores its tween in tweenId so that a later hit, hide
 * or death can cancel a flash still in progress. Hide and death both set the death flag and turn
 * off every child Collider2D, so the target can no longer be hit. Awake must run before any other
 * method, because they all use the cached sprite and animators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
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
        /// <summary>
        /// Holds the brightness of the green and blue channels during a hit flash; Awake builds it.
        /// </summary>
        private AnimationCurve hitCurve;
        private bool _isDeath;
        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }

        public GameObject dimBg;

        int tweenId = -1;

        void Awake()
        {
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>(false);
            tacoAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            // The keys stay flat at 0.3 up to 0.6 of the flash, then rise to 1. Over the 0.7 s
            // tween, the sprite stays strongly red for about 0.42 s and then fades back to white.
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1, 0, 0));
        }

        public Transform GetTarget()
        {
            return tacoImage.transform;
        }

        public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv, int fishId) {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives with no life points left is removed from its group at once.
            if(fish.lifePoint <= 0) {
                gb.RemoveTaco(this);
            }
        }

        public void ShowAnimation()
        {
            // Resets the sprite colour and animators so a reused target appears fully opaque and
            // untinted.
            if(dimBg != null)
            {
                dimBg.SetActive(false);
            }
            _isDeath = false;
            tacoImage.color = new Color(1, 1, 1, 1);
            foreach(Animator a in tacoAnimator)
            {
                a.speed = 1;
                a.Play("appear");
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach(Collider2D col in this.gameObject.GetComponentsInChildren<Collider2D>()) {
                col.enabled = false;
            }
            
            tacoImage.color = new Color(1, 1, 1, 1);

            foreach (Animator a in tacoAnimator)
            {
                a.speed = 1;
                a.Play("hide");
            }
            // Waits one second so the "hide" animation can play before the target is removed and
            // the group object is disabled.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() => {
                foreach (Animator a in tacoAnimator)
                {
                    a.Play("null");
                    gb.RemoveTaco(this);
                }
                gb.DisableGameObject();
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (Collider2D col in this.gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }

            tacoImage.color = Color.white;

            foreach (Animator a in tacoAnimator)
            {
                a.speed = 0;
            }
            // This fade is not stored in tweenId, so a later cancel call does not stop it.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) =>
            {
                tacoImage.color = new Color(1, 1, 1, t);
            });
            foreach (Animator a in tacoAnimator)
            {
                a.speed = 1;
                a.Play("null");

            }
            // The payout display and removal happen right away and do not wait for the one-second
            // fade to finish.
            pv.ShowTacoPayout(deathInfo.payout, playerId);
            gb.RemoveTaco(this);
            gb.DisableGameObject();
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue follow hitCurve while red and alpha stay at 1, so the sprite turns
            // red and then returns to white.
            tweenId = LeanTween.value(gameObject, 0, 1f, 0.7f).setOnUpdate((float t) =>
            {
                float time = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1, time, time, 1);
            }).id;
        }
    }
}
