/*
 * Controls one taco target. It caches its sprite and animators on wake, plays the appear and hide
 * animations, tints the sprite red when hit, and on death fades the sprite, reports the payout to
 * the PoolView and hands itself back to its TacoGroupBehavior. InitTaco stores the group and view
 * that HideAnimation and Death call later, so it must run before either of them. tweenId holds the
 * running hit-flash tween so that hiding, death or a new hit can cancel it.
 */
using UnityEngine;
using MinoDex.Fish5;

namespace MinoDex.Fish5 {
    public class TacoBehavior : MonoBehaviour {

        [SerializeField]
        public TargetObject.TargetInfo fish;
        SpriteRenderer tacoImage;
        Animator[] tacoAnimator;

        TacoGroupBehavior gb;
        PoolView pv;

        public bool isDeath {
            get {
                return _isDeath;
            }
        }

        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        private bool _isDeath = false;
        public GameObject dimBg;

        void Awake() {
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            tacoAnimator = transform.GetComponentsInChildren<Animator>();

            // The curve stays at 0.3 from time 0 to 0.6 and then rises to 1 at time 1.
            // HitFishEffect uses it for the green and blue channels, so the sprite stays red for
            // most of the flash and then returns to white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1, 1));
        }

        public Transform GetTarget() {
            return tacoImage.transform;
        }

        public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv, int fishId) {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A taco that arrives with no life left goes straight back to the group.
            if (fish.lifePoint <= 0) {
                gb.RemoveTaco(this);
            }
        }

        /// <summary>
        /// This is -1 until the first hit flash starts, and it is passed to LeanTween.cancel on
        /// hide, on death and on every new hit.
        /// </summary>
        int tweenId = -1;
        public void ShowAnimation() {
            if (dimBg != null) {
                dimBg.SetActive(false);
            }

            _isDeath = false;
            tacoImage.color = new Color(1, 1, 1, 1);
            foreach (Animator animator in tacoAnimator) {
                animator.speed = 1;
                animator.Play("appear");
            }
        }

        public void HideAnimation() {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            // The colliders are switched off so a taco that is leaving can no longer be hit.
            foreach (Collider2D collider in gameObject.GetComponentsInChildren<Collider2D>()) {
                collider.enabled = false;
            }

            tacoImage.color = new Color(1, 1, 1, 1);
            foreach (Animator animator in tacoAnimator) {
                animator.speed = 1;
                animator.Play("hide");
            }

            // This one-second value tween only serves as a delay before the animators are reset to
            // the "null" state and the group removes this taco and disables itself.
            LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() => {
                foreach (Animator animator in tacoAnimator) {
                    animator.Play("null");
                    gb.RemoveTaco(this);
                }
                gb.DisableGameObject();
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo) {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            foreach (Collider2D collider in gameObject.GetComponentsInChildren<Collider2D>()) {
                collider.enabled = false;
            }

            tacoImage.color = Color.white;
            foreach (Animator animator in tacoAnimator) {
                animator.speed = 0;
            }

            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float t) => {                
                tacoImage.color = new Color(1, 1, 1, t);
            });

            foreach (Animator animator in tacoAnimator) {
                animator.speed = 1;
                animator.Play("null");
            }

            // The payout shown comes from deathInfo and not from the stored fish info.
            pv.ShowTacoPayout(deathInfo.payout, playerId);

            gb.RemoveTaco(this);
            gb.DisableGameObject();
        }

        public void HitFishEffect() {
            LeanTween.cancel(tweenId);

            // For example, at t=0.3 the curve gives 0.3, so the colour is (1,0.3,0.3,1), and at
            // t=1 it gives 1, which is plain white.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) => {
                float v = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1, v, v, 1);
            }).id;
        }
    }

}
