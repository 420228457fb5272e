/*
 * Controls one dragon target's visuals, hit flash and death payout for a DragonGroupBehavior that
 * decides when it is on screen. Awake caches every child Animator and splits child sprites into
 * body and Shadow-tagged lists. ShowAnimation plays "appear" and enables all child 2D colliders.
 * HideAnimation and Death disable those colliders, unregister from the group and, after a timer
 * tween, switch the group object off. Death also places coin explosions on the active child parts,
 * positions the payout text on the last of them, and removes those parts' great-grandchildren two
 * seconds later.
 */
using UnityEngine;

namespace MinoDex.Fish5 {
    public class DragonBehavior : MonoBehaviour {

        public TargetObject.TargetInfo fish;

        private SpriteRenderer[] dragonImage;
        private SpriteRenderer[] dragonShadow;
        private Animator[] dragonAnimator;
        private DragonGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        private bool _isDeath;

        public GameObject dimBg;
        private int tweenId = -1;

        public bool isDeath
        {
            get { return _isDeath; }
        }

        public GameObject lockIcon;
        float lockTimer;

        private void Awake()
        {
            var images = GetComponentsInChildren<SpriteRenderer>();
            // Animators on child objects are included, so every part plays appear, death and null
            // together.
            dragonAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0.0f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0, 0));

            var dragonList = new System.Collections.Generic.List<SpriteRenderer>();
            var dragonShadowList = new System.Collections.Generic.List<SpriteRenderer>();

            foreach (var image in images)
            {
                if (image.tag == "Shadow")
                {
                    dragonShadowList.Add(image);
                }
                else
                {
                    dragonList.Add(image);
                }
            }

            dragonImage = dragonList.ToArray();
            dragonShadow = dragonShadowList.ToArray();
        }

        public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // Zero-life targets are unregistered at once, before the group registers them with
            // PoolView.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveDragon(this);
            }

        }

        public void ShowAnimation()
        {
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }

            _isDeath = false;

            foreach (var anim in dragonAnimator)
            {
                anim.speed = 1;
                anim.Play("appear");
            }
            foreach (var imageRenderer in dragonImage)
            {
                imageRenderer.color = new Color(1f, 1f, 1f, 1f);
            }
            // Colliders are looked up fresh on each call, so any Collider2D under this object at
            // that moment is enabled.
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = true;
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);

            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = false;
            }
            foreach (var anim in dragonAnimator)
            {
                anim.speed = 1;
            }
            // A one-second timer tween: when it finishes, every animator moves to the "null" state
            // and the group object is switched off.
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnComplete(() => {
                foreach (var anim in dragonAnimator)
                {
                    anim.Play("null");
                }                gb.DisableGameObject();
            });
            gb.RemoveDragon(this);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = false;
            }

            foreach (var image in dragonImage)
            {
                image.color = Color.white;
            }

            foreach (var anim in dragonAnimator)
            {
                // With speed 0 the death state is entered but does not advance, so the dragon
                // holds still while the alpha fade below runs.
                anim.speed = 0;
                anim.Play("death");
            }

            var go = gameObject;
            var gopos = gameObject.transform;
            // Only active parts get explosions: one per grandchild, attached at its local origin
            // so it follows the part. gopos ends as the transform of the last explosion made, or
            // stays the root if no part is active, and it places the payout text.
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    foreach (Transform grandChild in child)
                    {
                        var coinExplose = Instantiate(pv.coinExplosive);
                        coinExplose.transform.parent = grandChild;
                        coinExplose.transform.localPosition = new Vector3(0, 0, 0);
                        gopos = coinExplose.transform;
                        Destroy(coinExplose, 2);
                    }
                }
            }

            // Fades both sprite lists from alpha 1 to 0 over one second; this tween has no
            // completion callback, and the two-second tween below does the disabling.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) => {
                foreach (var image in dragonImage)
                {
                    image.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var image in dragonShadow)
                {
                    image.color = new Color(0f, 0f, 0f, t);
                }
            }
            );

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Converts the seat id, which starts at one, into the zero-based index used by gunList
            // and userList.
            int seatId = pv.playerDict[playerId].seatId - 1;
            // Boss types above 300 hand the explosion and payout to the gun with specialParam[2],
            // skipping the text and coin effect below.
            if (deathInfo.targetType > 300)
            {
                //only for boss
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 102);
            }
            else
            {
                GameObject payoutText = Instantiate(pv.ReturnPayoutText(playerId));
                payoutText.transform.position = gopos.position;
                payoutText.transform.localRotation = Quaternion.identity;
                // The payout text is drawn at 1.5 times normal scale.
                payoutText.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                var text = payoutText.GetComponentInChildren<UnityEngine.UI.Text>();
                // Counts up from 0 to the payout over one second, then writes the exact value; for
                // example, 12000 reads 3,000 at t = 0.25.
                LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float t) =>
                {
                    text.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    text.text = deathInfo.payout.ToString("###,###,###,##0");
                });

                // Type 0 marks the local player's own kill and 1 another player's; the coin effect
                // starts 0.8 s later.
                int type = 1;
                if (isMySelf)
                {
                    type = 0;
                }

                LeanTween.delayedCall(gameObject, 0.8f, () => pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type));
                if (payoutText != null)
                {
                    Destroy(payoutText, 5);
                }
            }

            // After two seconds, destroys every object three levels below the active parts, the
            // depth where the explosions were attached, then switches the group object off.
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() => {
                foreach (Transform child in go.transform)
                {
                    if (child.gameObject.activeInHierarchy)
                    {
                        foreach (Transform grandChild in child)
                        {
                            foreach (Transform grand4Child in grandChild)
                            {
                                Destroy(grand4Child.gameObject);
                            }
                        }
                    }
                }
                gb.DisableGameObject();
            });
            // Unregisters immediately, while the fade and cleanup tweens are still running.
            gb.RemoveDragon(this);
        }


        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // hitCurve holds green and blue at 0.3 for the first 60% of the 0.7 s tween, then
            // eases them to 1; with flat tangents, t = 0.8 gives 0.65, so the red flash fades back
            // to white.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                float hitColor = hitCurve.Evaluate(t);
                foreach (var image in dragonImage)
                {
                    image.color = new Color(1, hitColor, hitColor, 1);
                }
            }).id;
        }

        /// <summary>
        /// Transform.Find matches a child by name, so this returns the direct child called
        /// HitTarget, or null if there is none.
        /// </summary>
        public Transform ActiveGragonPart()
        {
            Transform shootPos;
            shootPos = gameObject.transform.Find("HitTarget");

            return shootPos;
        }

        public void EnableLockIcon()
        {
            lockTimer = 0f;
            lockIcon.SetActive(true);
        }

        void Update()
        {
            // Hides the lock icon about 0.35 s after the latest EnableLockIcon call.
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;
                if (lockTimer > 0.35f)
                    lockIcon.SetActive(false);
            }
        }
    }
}
