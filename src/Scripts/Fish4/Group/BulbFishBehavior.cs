/*
 * Controls one bulb-fish target. Awake sorts the child sprite renderers into body and shadow sets,
 * leaving out any renderer named Light. InitBulbFish then binds the target data, the group and the
 * pool view. ShowAnimation, HideAnimation, Death and HitFishEffect switch colliders, sprite
 * colors, animator states, this fish's light and a dim background. The group is told through
 * RemoveBulbFish and, after a one-second tween, through DisableGameObject. Only the hit flash
 * stores its tween id, so each state change cancels a running flash first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    public class BulbFishBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        
        public GameObject selfLight;

        private Animator[] bulbFishAnimator;
        private SpriteRenderer[] bulbFishImage;
        private SpriteRenderer[] bulbFishShadow;
        private BulbFishGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        private bool _isDeath;
        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }
        private int tweenId = -1;

        public GameObject dimBg;

        private void Awake()
        {
            var spriteRenderer = GetComponentsInChildren<SpriteRenderer>();
            // Only animators on this object itself are collected, while the renderers below
            // include all descendants.
            bulbFishAnimator = GetComponents<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1, 0, 0));

            List<SpriteRenderer> temptImage = new List<SpriteRenderer>();
            List<SpriteRenderer> temptShadow = new List<SpriteRenderer>();

            foreach (var sr in spriteRenderer)
            {// 把光拿掉
                if (sr.gameObject.name != "Light")
                {
                    // The Shadow tag decides the set: shadows fade as black in Death, and body
                    // sprites are set to white or tinted red.
                    if (sr.tag == "Shadow")
                        temptShadow.Add(sr);
                    else temptImage.Add(sr);
                }
            }
            bulbFishImage = temptImage.ToArray();
            bulbFishShadow = temptShadow.ToArray();
        }

        public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives with no life points is dropped from the group at once; its
            // visuals are not changed here.
            if (fish.lifePoint <= 0)
                gb.RemoveBulbFish(this);
        }

        public void ShowAnimation()
        {
            _isDeath = false;
            LeanTween.cancel(tweenId);

            foreach (var ba in bulbFishAnimator)
            {
                ba.speed = 1;
                ba.Play("appear");
            }

            foreach(var sr in bulbFishImage)
            {
                sr.color = new Color(1, 1, 1, 1);
            }
            
            // Colliders are re-enabled per direct child and its descendants, so a collider on this
            // object itself is not touched here.
            foreach (Transform fish in gameObject.transform)
            {
               var cols =  fish.GetComponentsInChildren<Collider2D>();
                foreach (var col in cols)
                    col.enabled = true;
            }

            if (selfLight != null)
                selfLight.SetActive(true);

            if(dimBg!=null)
                dimBg.SetActive(false);
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            gb.RemoveBulbFish(this);

            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;
            
            foreach (var sr in bulbFishImage)
            {
                // Red and green are set back to 1 and the current alpha is kept, which clears any
                // tint left by HitFishEffect.
                sr.color = new Color(1, 1, 1, sr.color.a);
            }

            // A one-second tween with no update callback serves as a timer; when it completes, the
            // animators go to the null state and the group is disabled.
            LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() =>
            {
                 foreach (Animator ba in bulbFishAnimator)
                 {
                     ba.speed = 1;
                     ba.Play("null");
                     gb.DisableGameObject();
                 }
            });

            if(selfLight!=null)
                selfLight.SetActive(false);

            if (dimBg != null)
                dimBg.SetActive(true);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            // remove collider
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
                collider.enabled = false;

            foreach (var sr in bulbFishImage)
            {
                sr.color = Color.white;
            }

            // stop animation
            foreach (var ba in bulbFishAnimator)
            {
                ba.speed = 0;
            }

            // Alpha fades from 1 to 0 over one second while body sprites stay white and shadows
            // stay black; at t = 0.5 a shadow is (0, 0, 0, 0.5).
            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float t) =>
            {
                foreach (var sr in bulbFishImage)
                {
                    sr.color = new Color(1, 1, 1, t);
                }
                foreach (var sr in bulbFishShadow)
                {
                    sr.color = new Color(0, 0, 0, t);
                }
            }).setOnComplete(() =>
            {
                foreach (Animator ba in bulbFishAnimator)
                {
                    ba.speed = 1;
                    ba.Play("null");
                    gb.DisableGameObject();
                }
            });

            // pop up
            var seatId = pv.playerDict[playerId].seatId - 1;
            // Seat ids are 1-based, so subtracting one gives the gunList index. Target types above
            // 300 start the gun's bomb routine with the third special parameter, and all other
            // types show a plain payout.
            if(deathInfo.targetType>300)
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 104);
            else
                pv.ShowBulbFishPayout(deathInfo.payout, playerId);

            gb.RemoveBulbFish(this);

            if (selfLight != null)
                selfLight.SetActive(false);

            if (dimBg != null)
                dimBg.SetActive(true);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // The flash runs green and blue from 0 up to 1 over 0.7 seconds, so each sprite starts
            // pure red and returns to white. The stored id lets later state changes cancel the
            // flash.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var sr in bulbFishImage)
                {
                    sr.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
