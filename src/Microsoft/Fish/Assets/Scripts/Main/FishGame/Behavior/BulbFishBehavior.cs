/*
 * Controls one bulb fish inside a group. Awake sorts its sprites into body and shadow sets, and
 * InitBulbFish stores the fish data, group and pool view. ShowAnimation returns the fish to a live
 * state, and HitFishEffect flashes the body red on a hit. HideAnimation and Death mark it dead,
 * remove it from the group and, after a delay, ask the group to disable its object. Death also
 * shows which player won the coins and sends the payout to the pool view. A lock icon shown by
 * EnableLockIcon is hidden by Update shortly afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.MicroFish
{
    public class BulbFishBehavior : MonoBehaviour
    {
        #region Public Fields

        public TargetObject.TargetInfo fish;//鱼信息
        public GameObject selfLight;//自身的光
        public Animator[] bulbFishAnimator;
        Animator[] bulbChildAnimator;

        #endregion

        #region Private Fields

        SpriteRenderer[] bulbFishImage;
        SpriteRenderer[] bulbFishShadow;
        BulbFishGroupBehavior gb;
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
            var sprites = base.GetComponentsInChildren<SpriteRenderer>();
            bulbFishAnimator = base.GetComponents<Animator>();
            // Includes animators on this object itself as well as on its children.
            bulbChildAnimator = base.GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();//controls blood anim when fish be hited
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));

            List<SpriteRenderer> bulbFishs = new List<SpriteRenderer>();
            List<SpriteRenderer> bulbFishShadows = new List<SpriteRenderer>();

            foreach (var img in sprites)
            {
                //if image's name is "light" don't include it 
                if (img.gameObject.name != "Light")
                {
                    if (img.tag == "Shadow")
                    {
                        bulbFishShadows.Add(img);
                    }
                    else
                    {
                        bulbFishs.Add(img);
                    }
                }
            }

            bulbFishImage = bulbFishs.ToArray();
            bulbFishShadow = bulbFishShadows.ToArray();
        }

        #endregion

        #region Method

        public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId)
        {
            lockIcon.SetActive(false);
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A fish that arrives with no life left is removed from the group straight away.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveBulbFish(this);
            }
        }

        public void ShowAnimation()
        {
            _isDeath = false;
            lockIcon.SetActive(false);
            // Cancelling the stored hit tween stops an ongoing flash from recolouring the body
            // after it is reset to white.
            LeanTween.cancel(tweenId);
            foreach (var ani in bulbFishAnimator)
            {
                ani.enabled = true;
                ani.speed = 1f;
            }
            foreach (var image in bulbFishImage)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }
            // Only colliders on this object are enabled here, the same ones HideAnimation and
            // Death turn off.
            foreach (var coll in gameObject.GetComponents<Collider2D>())
            {
                coll.enabled = true;
            }
            if (selfLight != null)
            {
                selfLight.SetActive(true);
            }
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            gb.RemoveBulbFish(this);

            foreach (var coll in gameObject.GetComponents<Collider2D>())
            {
                coll.enabled = false;
            }

            // The one second wait comes before the group object is disabled. DisableGameObject
            // runs once per animator on this object, and never if there are none.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
            {
                foreach (var ani in bulbFishAnimator)
                {
                    ani.speed = 1f;
                    gb.DisableGameObject();
                }
            });
            if (selfLight != null)
            {
                selfLight.SetActive(false);
            }
            if (dimBg != null)
            {
                dimBg.SetActive(true);
            }
        }
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            foreach (var coll in gameObject.GetComponents<Collider2D>())
            {
                coll.enabled = false;
            }

            foreach (var image in bulbFishImage)
            {
                image.color = Color.white;
            }

            foreach (var ani in bulbFishAnimator)
            {
                ani.enabled = false;
            }
            foreach (var ani in bulbChildAnimator)
            {
                ani.Play("death");
            }

            // This five second tween does nothing per frame; it only delays the reset. When it
            // ends, the animators play the null state and the group object is disabled.
            LeanTween.value(gameObject, 1, 0, 5).setOnUpdate((float t) =>
            {
            }).setOnComplete(() =>
            {
                foreach (var ani in bulbFishAnimator)
                {
                    ani.speed = 1f;
                    ani.Play("null");
                    gb.DisableGameObject();
                }
            });
            // A win by the local player shows myCoins and a win by anyone else shows otherCoins,
            // so exactly one of the two ends up active.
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
            pv.ShowBulbFishPayout(deathInfo.payout, playerId);
            gb.RemoveBulbFish(this);
            if (selfLight != null)
            {
                selfLight.SetActive(false);
            }
            if (dimBg != null)
            {
                dimBg.SetActive(true);
            }
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 s, so the body starts pure red and fades
            // back to white. A new hit cancels this tween and starts the flash again.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var img in bulbFishImage)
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
            // Because the timer resets, repeated calls keep the icon visible until 0.35 s after
            // the last call.
            lockTimer = 0;
            lockIcon.SetActive(true);
        }

        void Update()
        {
            //Timer if LockIcon exist
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;

                // Time only accumulates while the icon is active in the hierarchy, so none builds
                // up while it is hidden.
                if (lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }
        }
        #endregion
    }
}
