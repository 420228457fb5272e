/*
 * Controls one crocodile inside a group. Awake sorts child sprites into body and shadow sets, and
 * InitCrocodile stores the data. ShowAnimation plays appear and schedules a bite on the child
 * animators five seconds later. HideAnimation and Death cancel both the hit tween and that pending
 * bite, mark the crocodile dead and remove it from the group, and the group object is disabled
 * after a delay. Death also plays the child death state, picks the coin display for the winning
 * player and reports the payout. A lock icon is shown on demand, and Update hides it after 0.35 s.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class CrocodileBehavior : MonoBehaviour
    {
        #region Public Fields

        public TargetObject.TargetInfo fish;//鱼信息
        Animator[] crocodileAnimator;
        SpriteRenderer[] crocodileImage;
        SpriteRenderer[] crocodileShadow;
        CrocodileGroupBehavior gb;
        int tweenId = -1;
        int childTweenId = -1;
        PoolView pv;

        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        bool _isDeath;
        public bool isDeath
        {
            get { return _isDeath; }
        }
        /// <summary>
        /// Awake does not fill this array; its contents come from whatever assigns this public
        /// field.
        /// </summary>
        public Animator[] crocodileChildAnimator;

        #endregion

        #region Private Fields

        #endregion

        #region Unity

        void Awake()
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>();
            // Only animators on this object are collected, not those on its children.
            crocodileAnimator = GetComponents<Animator>();

            hitCurve = new AnimationCurve();//controls blood anim when fish be hited
            hitCurve.AddKey(new Keyframe(0,   0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1,   1f,   0, 0));

            var crocodiles = new System.Collections.Generic.List<SpriteRenderer>();
            var shadows    = new System.Collections.Generic.List<SpriteRenderer>();

            foreach (var img in sprites)
            {
                if (img.tag == "Shadow")
                {
                    shadows.Add(img);
                }
                else
                {
                    crocodiles.Add(img);
                }
            }

            crocodileImage  = crocodiles.ToArray();
            crocodileShadow = shadows.ToArray();
        }

        #endregion

        #region Method

        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            lockIcon.SetActive(false);
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            if (fish.lifePoint <= 0)
            {
                // A crocodile that arrives with no life left is removed from the group straight
                // away.
                gb.RemoveCrocodile(this);
            }
        }

        public void ShowAnimation()
        {
            lockIcon.SetActive(false);
            _isDeath = false;

            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }

            LeanTween.cancel(tweenId);
            foreach (var ani in crocodileAnimator)
            {
                ani.enabled = true;
                ani.speed = 1f;
                ani.Play("appear");
            }
            // The bite fires once, five seconds after the crocodile appears. Its id is kept so
            // that a hide or death before then can cancel it.
            childTweenId = LeanTween.delayedCall(gameObject, 5f, () =>
            {
                foreach (var ani in crocodileChildAnimator)
                {
                    ani.speed = 1f;
                    ani.Play("bite");
                }
            }).id;
            foreach (var image in crocodileImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }
            foreach (var coll in gameObject.GetComponentsInChildren<Collider2D>())
            {
                coll.enabled = true;
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);
            // Both tweens are cancelled so that neither a late bite nor a hit flash can act on a
            // crocodile that is leaving.
            LeanTween.cancel(childTweenId);

            gb.RemoveCrocodile(this);

            foreach (var coll in gameObject.GetComponentsInChildren<Collider2D>())
            {
                coll.enabled = false;
            }
            foreach (var image in crocodileImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }

            // After one second the group object is disabled once per animator on this object. No
            // animator state is played here.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
            {
                foreach (var ani in crocodileAnimator)
                {
                    ani.speed = 1f;
                    gb.DisableGameObject();
                }
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            foreach (var coll in gameObject.GetComponentsInChildren<Collider2D>())
            {
                coll.enabled = false;
            }

            foreach (var image in crocodileImage)
            {
                image.color = Color.white;
            }
            foreach (var ani in crocodileChildAnimator)
            {
                ani.Play("death");
            }
            // The own animators are disabled after the children have started their death state.
            foreach (var ani in crocodileAnimator)
            {
                ani.enabled = false;
            }

            // This five second tween only delays the reset. When it ends, the animators play null
            // and the group object is disabled once per animator.
            LeanTween.value(gameObject, 1, 0, 5).setOnUpdate((float t) =>
            {
            }).setOnComplete(() =>
            {
                foreach (var ani in crocodileAnimator)
                {
                    ani.speed = 1f;
                    ani.Play("null");
                    gb.DisableGameObject();
                }
            });
            // The local player's win shows myCoins and any other player's shows otherCoins, so
            // exactly one of them is active.
            if (playerId == pv.ThisPlayerId)
            {
                myCoins.SetActive(true);
                otherCoins.SetActive(false);
            }
            else
            {
                otherCoins.SetActive(true);
                myCoins.SetActive(false);
            }
            pv.ShowCrocodilePayout(deathInfo.payout, playerId);
            gb.RemoveCrocodile(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 s, turning the body from red back to white.
            // A new hit cancels and restarts the flash.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var img in crocodileImage)
                {
                    img.color = new Color(1, t, t, 1);
                }
            }).id;
        }
        #endregion

        #region Lok Related
        public GameObject dimBg;
        public GameObject lockIcon;
        public GameObject myCoins;
        public GameObject otherCoins;
        float lockTimer = 0;

        /// <summary>
        /// 鎖定圖示的表演
        /// </summary>
        public void EnableLockIcon()
        {
            // Resetting the timer keeps the icon visible until 0.35 s after the most recent call.
            lockTimer = 0;
            lockIcon.SetActive(true);
        }

        void Update()
        {
            //Timer if LockIcon exist
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;

                if (lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }
        }
        #endregion
    }
}
