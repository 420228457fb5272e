/*
 * Controls one crab target inside its group. Awake splits all child sprites into body images and
 * Shadow-tagged renderers and hides the coin effects. InitCrab stores the target data and the
 * objects it reports to. ShowAnimation, HideAnimation, Death and HitFishEffect then change
 * colours, the collider and the animators. HideAnimation and Death both mark the crab dead, remove
 * it from the group, and after a one-second tween reset the animators and call DisableGameObject.
 * Death also shakes the view, vibrates, and either starts a boss bomb or shows a coin burst with a
 * counting payout. EnableLockIcon shows an icon that Update hides after 0.35 s.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class CrabBehavior : MonoBehaviour
    {
        /// <summary>
        /// Id of the running hit-flash tween. Show, Hide, Death and each new hit cancel it first,
        /// so a flash cannot overwrite the colours they set.
        /// </summary>
        private int tweenId = -1;

        public TargetObject.TargetInfo fish;
        private Animator[] crabAnimator;
        private SpriteRenderer[] crabImage;
        private SpriteRenderer[] crabShadow;

        private CrabGroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private AnimationCurve hitCurve;
        private bool _isDeath = false;
        public bool isDeath => _isDeath;

        public GameObject dimBg;
        public CapsuleCollider2D bossCollider;
        public GameObject[] coinBlast;
        public GameObject lockIcon;

        private float lockTimer;

        private void Awake()
        {
            var renderers = GetComponentsInChildren<SpriteRenderer>();
            // GetComponentsInParent collects Animators on this object and every ancestor, so Death
            // freezes and later resets all of them.
            crabAnimator = GetComponentsInParent<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1, 1));
            var image = new List<SpriteRenderer>();
            var shadow = new List<SpriteRenderer>();
            foreach (var a in renderers)
            {
                // Shadow-tagged renderers fade as black in Death. Every other renderer counts as a
                // body image for tint and fade.
                if (a.tag == "Shadow")
                {
                    shadow.Add(a);
                }
                else
                {
                    image.Add(a);
                }
            }

            crabImage = image.ToArray();
            crabShadow = shadow.ToArray();

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(false);
        }

        public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives with zero or less life is removed from the group at once, but
            // init still finishes.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrab(this);
            }

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(false);
        }

        public void ShowAnimation()
        {
            // Hides the dim background, if one is set, whenever the crab is shown again.
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
            // Clears the dead flag and restores opaque white, so a reused crab does not keep a hit
            // tint or a death fade.
            _isDeath = false;
            LeanTween.cancel(tweenId);
            foreach (var a in crabImage)
            {
                a.color = new Color(1f, 1f, 1f, 1f);
            }

            if (bossCollider != null)
            {
                bossCollider.enabled = true;
            }
            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(false);
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            // Removal happens at once, before the one-second delay below.
            gb.RemoveCrab(this);
            if (bossCollider != null)
            {
                bossCollider.enabled = false;
            }
            foreach (var a in crabImage)
            {
                // Forces full opacity as well as white, which clears both the hit tint and any
                // fade.
                a.color = new Color(1f, 1f, 1f, 1f);
            }
            // Waits one second, then resets every animator. DisableGameObject is called once for
            // each animator in the loop.
            LeanTween.value(gameObject, 0f, 1f, 1.0f).setOnComplete(() =>
            {
                foreach (var a in crabAnimator)
                {
                    a.speed = 1f;
                    a.Play("null");
                    gb.DisableGameObject();
                }
            });

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(false);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            if (bossCollider != null)
            {
                bossCollider.enabled = false;
            }
            foreach (var a in crabImage)
            {
                a.color = Color.white;
            }
            // Freezes the animators so the fade plays on the death pose. The completion callback
            // sets the speed back to 1.
            foreach (var a in crabAnimator)
            {
                a.speed = 0f;
            }

            // Alpha goes from 1 to 0 over one second. Images stay white and shadows stay black
            // while fading together.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
            {
                foreach (var a in crabImage)
                {
                    a.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var a in crabShadow)
                {
                    a.color = new Color(0f, 0f, 0f, t);
                }
            }).setOnComplete(() =>
            {
                foreach (var a in crabAnimator)
                {
                    a.speed = 1f;
                    a.Play("null");
                    gb.DisableGameObject();
                }
            });

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Player seat ids are 1-based, so subtracting one gives the index into gunList and
            // userList. A playerId missing from playerDict throws here.
            int seatId = pv.playerDict[playerId].seatId - 1;
            // Target types above 300 go to the boss bomb at this position, with specialParam[2]
            // read as an int and 101 as the last argument. These types get no coin burst or payout
            // text from this method.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 101);
            }
            else
            {
                var coin = Instantiate(pv.coinExplosive);
                coin.transform.position = gameObject.transform.position;
                Destroy(coin, 2f);

                var score = Instantiate(pv.ReturnPayoutText(playerId));
                score.transform.position = gameObject.transform.position;
                score.transform.localRotation = Quaternion.identity;
                score.transform.localScale = Vector3.one;
                var text = score.GetComponentInChildren<Text>();
                LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                {
                    // Counts the shown payout up with t. For example, a payout of 8000 at t = 0.25
                    // shows 2,000. The trailing 0 in the format makes zero show as 0.
                    text.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    // Writes the unscaled payout so the text ends on the exact value.
                    text.text = deathInfo.payout.ToString("###,###,###,##0");
                });

                // Type 0 is passed for the local player's win and 1 for anyone else's. The coin
                // effect runs 0.8 s later, near the end of the count.
                var type = 1;
                if (isMySelf)
                {
                    type = 0;
                }

                LeanTween.delayedCall(gameObject, 0.8f, () =>
                {
                    pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type);
                });

                if (score != null)
                {
                    // The payout text lives 5 s, outlasting the count and the coin effect.
                    Destroy(score, 5f);
                }
            }

            // Removal comes after the effects start. The coin blast objects shown next stay on
            // until Show, Hide or Init hides them.
            gb.RemoveCrab(this);

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(true);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 s, so the crab flashes red and returns to
            // white. Each new hit restarts from red.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
                 {
                     foreach (var a in crabImage)
                     {
                         a.color = new Color(1f, t, t, 1f);
                     }
                 }
            ).id;
        }

        public void EnableLockIcon()
        {
            // Each call resets the timer, so the icon stays up until 0.35 s after the last lock.
            lockTimer = 0f;
            lockIcon.SetActive(true);
        }

        private void Update()
        {
            // The timer advances only while the icon is active in the hierarchy, so it pauses when
            // a parent is disabled.
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;
                if (lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }
        }
    }
}
