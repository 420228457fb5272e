/*
 * Drives one taco target's lifecycle. The group hands it fish data and a pool view through
 * InitTaco, ShowAnimation plays the appear clips, and HitFishEffect tints it on each hit.
 * HideAnimation or Death then retires it. Both retirement paths set the death flag, cancel the hit
 * tint, disable the child 2D colliders, remove the taco from its group and disable the group
 * object.
 */
using UnityEngine;

namespace  MinoDex.Fish4 {
    public class TacoBehavior : MonoBehaviour 
    {
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// True once HideAnimation or Death starts; ShowAnimation resets it to false.
        /// </summary>
        public bool isDeath
        {
            get { return _isDeath; }
        }
        
        public GameObject dimBg;

        private SpriteRenderer tacoImage;
        private Animator[] tacoAnimator;
        private TacoGroupBehavior gb;
        private PoolView pv;
        private int tweenId = -1;
        
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        
        private bool _isDeath;

        private void Awake()
        {
            tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
            tacoAnimator = GetComponentsInChildren<Animator>();

            // Green and blue stay at 0.3 until 60% of the tween, then ramp to 1, so a hit shows
            // solid red that fades back to white.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
        }

        public Transform GetTarget()
        {
            return tacoImage.transform;
        }

        public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv, int fishId) {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A fish that arrives with no life left is dropped from the group at once.
            if (fish.lifePoint <= 0) {
                gb.RemoveTaco(this);    
            }

        }

        public void ShowAnimation()
        {
            if(dimBg != null)
                dimBg.SetActive(false);
            _isDeath = false; 
            tacoImage.color = new Color(1f, 1f, 1f, 1f);
            for (var i = 0 ; i < tacoAnimator.Length ; i++)
            {
                tacoAnimator[i].speed = 1f;
                tacoAnimator[i].Play("appear");
            }            
        }

        public void HideAnimation() 
        {
            _isDeath = true;
            // Cancelling the hit tint first stops its update from recolouring the sprite after the
            // reset to white below.
            LeanTween.cancel(tweenId);
            var colliders = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D each in colliders) {
                each.enabled = false;
            }

            tacoImage.color = new Color(1f, 1f, 1f, 1f);
            for (var i = 0 ; i < tacoAnimator.Length ; i++) {
                tacoAnimator[i].speed = 1f;
                tacoAnimator[i].Play("hide");
            }

            // This one-second value tween only acts as a delay, so the hide clip plays before the
            // taco leaves its group.
            LeanTween.value(gameObject, 0f, 1, 1f).setOnComplete(() => {
                for (var i = 0 ; i < this.tacoAnimator.Length ; i++) {
                    tacoAnimator[i].Play("null");
                    gb.RemoveTaco(this);
                }
                gb.DisableGameObject();
            });

        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo) {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            var colliders = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D each in colliders) {
                each.enabled = false;
            }

            tacoImage.color = Color.white;
            for (var i = 0 ; i < tacoAnimator.Length ; i++) {
                tacoAnimator[i].speed = 0f;
            }

            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) => {
                tacoImage.color = new Color(1f, 1f, 1f, t);
            });
            for (var i = 0 ; i < tacoAnimator.Length ; i++) {
                tacoAnimator[i].speed = 1f;
                tacoAnimator[i].Play("null");
            }
            
            // Seat ids are one higher than gunList indexes, so seat 1 maps to gunList[0].
            var seatId = pv.playerDict[playerId].seatId - 1;

            // Target types above 300 pay out as a boss bomb from the killer's gun at this
            // position; lower types show the regular taco payout.
            if(deathInfo.targetType > 300){
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 103);
            }
            else{
                pv.ShowTacoPayout(deathInfo.payout, playerId);
            }

            gb.RemoveTaco(this);
            gb.DisableGameObject();
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Keeping the id lets the next hit, HideAnimation or Death cancel this tint; of the
            // 0.7 s, the solid red part lasts about 0.42 s.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                float newColor = hitCurve.Evaluate(t);
                tacoImage.color = new Color(1f,newColor, newColor, 1f);
            }).id;
        }
    }
}
