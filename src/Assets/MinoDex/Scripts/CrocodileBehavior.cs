/*
 * Controls one crocodile target's visuals and its death payout, under a CrocodileGroupBehavior
 * that decides when it is on screen. Awake splits child sprites into body and Shadow-tagged lists
 * and caches the animators. The group calls InitCrocodile, then ShowAnimation when its time window
 * opens and HideAnimation when it closes. Death is the kill path: it fades the sprites, pays out
 * or hands off to the boss routine, and unregisters from the group. HideAnimation and Death both
 * end with a delayed callback that resets the root animators and disables the group object.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class CrocodileBehavior : MonoBehaviour {

        public TargetObject.TargetInfo fish;

        private Animator[] crocodileAnimator;
        private Animator[] crocodileChildAnimator;
        private SpriteRenderer[] crocodileImage;
        private SpriteRenderer[] crocodileShadow;
        private CrocodileGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        private bool _isDeath;

        public GameObject dimBg;
        private int tweenId = -1;
        private int childTweenId = -1;

        public bool isDeath
        {
            get { return _isDeath; }
        }

		public CapsuleCollider2D bossCollider;

        public GameObject[] coinBlast;
        public FishSfxController sfx;
        public GameObject lockIcon;
        float lockTimer;

        private void Awake()
        {
            var images = GetComponentsInChildren<SpriteRenderer>();
            // Only Animator components on this object itself; these are the ones frozen on death
            // and returned to the "null" state when the object is retired.
            crocodileAnimator = GetComponents<Animator>();
            crocodileChildAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0.0f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0, 0));

            var crocodileList = new System.Collections.Generic.List<SpriteRenderer>();
            var crocodileShadowList = new System.Collections.Generic.List<SpriteRenderer>();

            // On death, sprites tagged Shadow fade to transparent black and the rest to
            // transparent white, so they are kept in separate arrays.
            foreach (var image in images)
            {
                if (image.tag == "Shadow")
                {
                    crocodileShadowList.Add(image);
                }
                else
                {
                    crocodileList.Add(image);
                }
            }

            crocodileImage = crocodileList.ToArray();
            crocodileShadow = crocodileShadowList.ToArray();
        }

        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives already at zero life is unregistered at once; the group
            // registers with PoolView only after this call returns, so the group's exist flag is
            // already false when its first time check runs.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrocodile(this);
            }
            
            for (int i = 0; i < coinBlast.Length; ++i)
            {
                coinBlast[i].SetActive(false);
            }
        }

        public void ShowAnimation()
        {
            _isDeath = false;
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
            // Cancels any running hit tint so it cannot overwrite the full-white colour set next.
            LeanTween.cancel(tweenId);
            foreach (var imageRenderer in crocodileImage)
            {
                imageRenderer.color = new Color(1f, 1f, 1f, 1f);
            }

            if(bossCollider != null)
            {
                bossCollider.enabled = true;
            }

            for (int i = 0; i < coinBlast.Length; ++i)
            {
                coinBlast[i].SetActive(false);
            }

			sfx.PlayBoss3 ();
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);
            gb.RemoveCrocodile(this);
			if(bossCollider != null)
			{
				bossCollider.enabled = false;
			}
            foreach (var imageRenderer in crocodileImage)
            {
                imageRenderer.color = new Color(1f, 1f, 1f, 1f);
            }

            // A one-second tween used only as a timer: when it completes, the root animators go
            // back to the "null" state and the group object is switched off.
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnComplete(()=> {
                foreach (var anim in crocodileAnimator)
                {
                    anim.speed = 1;
                    anim.Play("null");
                    gb.DisableGameObject();
                }
            });

            for (int i = 0; i < coinBlast.Length; ++i)
            {
                coinBlast[i].SetActive(false);
            }

			sfx.StopBoss3 ();
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);
			sfx.StopBoss3 ();
			if(bossCollider != null)
			{
				bossCollider.enabled = false;
			}
            foreach (var image in crocodileImage)
            {
                image.color = Color.white;
            }

            foreach (var anim in crocodileAnimator)
            {
                anim.speed = 0;
            }

            // Fades alpha from 1 to 0 over one second; the animators were frozen above, so the
            // body fades in its last pose.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) => {
                foreach (var image in crocodileImage)
                {
                    image.color = new Color(1f, 1f, 1f, t);
                }

                foreach (var image in crocodileShadow)
                {
                    image.color = new Color(0f, 0f, 0f, t);
                }

            }
            ).setOnComplete(()=> {
                foreach (var anim in crocodileAnimator)
                {
                    anim.speed = 1;
                    anim.Play("null");
                    gb.DisableGameObject();
                }
            });
            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seat ids start at one, while gunList and userList are indexed from zero; for
            // example, seat 2 maps to index 1.
            int seatId = pv.playerDict[playerId].seatId - 1;
            // Types above 300 are bosses; their explosion and payout go to the player's gun with
            // specialParam[2], so no coin text is made here.
            if (deathInfo.targetType > 300)
            {
                //only for boss
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 104);
            }
            else
            {
                var coinExplose = Instantiate(pv.coinExplosive);
                coinExplose.transform.position = gameObject.transform.position;
                Destroy(coinExplose, 2);

                GameObject payoutText = Instantiate(pv.ReturnPayoutText(playerId));
                payoutText.transform.position = gameObject.transform.position;
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.transform.localScale = Vector3.one;
                var text = payoutText.GetComponentInChildren<UnityEngine.UI.Text>();
                // Counts the shown payout up from 0 over one second, so a payout of 12000 reads
                // 6,000 at t = 0.5. The format groups thousands and prints 0 for zero, and the
                // completion callback writes the exact payout as the final text.
                LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float t) =>
                {
                    text.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    text.text = deathInfo.payout.ToString("###,###,###,##0");
                });

                // Type 0 marks a coin effect for the local player's own kill, 1 for another
                // player's.
                int type = 1;
                if (isMySelf)
                {
                    type = 0;
                }

                // The coin effect on the player's panel starts 0.8 s later, partway through the
                // count-up.
                LeanTween.delayedCall(gameObject, 0.8f, () => pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type));
                if (payoutText != null)
                {
                    Destroy(payoutText, 5);
                }
            }
            

            gb.RemoveCrocodile(this);

            // Coin blast objects are switched off by every other path and switched on only here,
            // on a kill.
            for (int i = 0; i < coinBlast.Length; ++i)
            {
                coinBlast[i].SetActive(true);
            }
        }


        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Raises green and blue from 0 to 1 over 0.7 s, so a hit flashes red and eases back to
            // white; the tween id is kept so the next hit or state change can cancel it.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var renderer in crocodileImage)
                {
                    renderer.color = new Color(1, t, t, 1);
                }
            }).id;
        }

        public void EnableLockIcon()
        {
            lockTimer = 0f;
            lockIcon.SetActive(true);
        }

        /// <summary>
        /// The lock icon stays on for about 0.35 s after the latest EnableLockIcon call, which
        /// resets the timer.
        /// </summary>
        void Update()
        {
            if(lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;
                if (lockTimer > 0.35f)
                    lockIcon.SetActive(false);
            }
        }
    }
}
