/*
 * Controls one bulb-fish target inside its group. Awake splits the child sprites into body images
 * and shadows and hides the coin effects. InitBulbFish stores the target data and the objects it
 * reports to. ShowAnimation, HideAnimation, Death and HitFishEffect then change colours, the
 * collider and the animators. HideAnimation and Death both mark the fish dead, remove it from the
 * group, and after a one-second tween reset the animators and call DisableGameObject. Death also
 * shakes the view, vibrates, and either starts a boss bomb or shows a coin burst with a counting
 * payout. EnableLockIcon shows an icon that Update hides after 0.35 s.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class BulbFishBehavior : MonoBehaviour
    {
        /// <summary>
        /// Id of the running hit-flash tween. Show, Hide, Death and each new hit cancel it first,
        /// so a flash cannot keep writing colours after them.
        /// </summary>
        private int tweenId = -1;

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
            // GetComponents reads Animators on this object only, not on its children.
            bulbFishAnimator = GetComponents<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1, 1));
            var image = new List<SpriteRenderer>();
            var shadow = new List<SpriteRenderer>();
            foreach (var a in renderers)
            {
                // Renderers on objects named Light are left out of both lists, so the fades and
                // the hit tint never change them.
                if (a.gameObject.name != "Light")
                {
                    // Shadow-tagged renderers fade as black in Death. Every other renderer counts
                    // as a body image and takes the tint and the fade.
                    if (a.tag == "Shadow")
                    {
                        shadow.Add(a);
                    }
                    else
                    {
                        image.Add(a);
                    }
                }
            }

            bulbFishImage = image.ToArray();
            bulbFishShadow = shadow.ToArray();

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(false);
        }

        public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives with zero or less life is removed from the group at once, but
            // the rest of init still runs.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveBulbFish(this);
            }

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(false);
        }

        public void ShowAnimation()
        {
            // Clears the dead flag and restores full white opacity, so a reused fish starts clean
            // after a previous death or hit.
            _isDeath = false;
            LeanTween.cancel(tweenId);
            foreach (var a in bulbFishImage)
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
            gb.RemoveBulbFish(this);
            if (bossCollider != null)
            {
                bossCollider.enabled = false;
            }
            foreach (var a in bulbFishImage)
            {
                // Keeps each image's current alpha and resets only the colour, which clears any
                // red hit tint.
                a.color = new Color(1f, 1f, 1f, a.color.a);
            }
            // Waits one second with no per-frame work, then resets every animator.
            // DisableGameObject is called once for each animator in the loop.
            LeanTween.value(gameObject, 0f, 1f, 1.0f).setOnComplete(() =>
            {
                foreach (var a in bulbFishAnimator)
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
            foreach (var a in bulbFishImage)
            {
                a.color = Color.white;
            }
            // Freezes the animation so the fade plays on the pose at the moment of death. The
            // completion callback sets the speed back to 1.
            foreach (var a in bulbFishAnimator)
            {
                a.speed = 0f;
            }

            // Alpha goes from 1 to 0 over one second. Images stay white and shadows stay black
            // while both fade together.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
            {
                foreach (var a in bulbFishImage)
                {
                    a.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var a in bulbFishShadow)
                {
                    a.color = new Color(0f, 0f, 0f, t);
                }
            }).setOnComplete(() =>
            {
                foreach (var a in bulbFishAnimator)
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
            // read as an int and 103 as the last argument. These types get no coin burst or payout
            // text from this method.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 103);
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
                LeanTween.value(gameObject, 0f, 1f, 1f)
                    .setOnUpdate((t) =>
                    {
                        // Counts the shown payout up with t. For example, a payout of 12500 at t =
                        // 0.5 shows 6,250. The trailing 0 in the format makes zero show as 0
                        // instead of an empty string.
                        text.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                    })
                    .setOnComplete(() =>
                    {
                        // Writes the unscaled payout so the text finishes on the exact value.
                        text.text = deathInfo.payout.ToString("###,###,###,##0");
                    });
                // Type 0 is passed for the local player's win and 1 for anyone else's. The coin
                // effect starts 0.8 s in, near the end of the one-second count.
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
                    // The payout text lives 5 s, longer than the count-up and coin effect.
                    Destroy(score, 5f);
                }
            }

            // Removal from the group comes after all effects are started. The coin blast objects
            // shown next stay on until Show, Hide or Init hides them again.
            gb.RemoveBulbFish(this);

            for (var i = 0; i < coinBlast.Length; i++)
                coinBlast[i].SetActive(true);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 s, so the body flashes red and eases back
            // to white. A new hit restarts the flash from red.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
                {
                    foreach (var a in bulbFishImage)
                    {
                        a.color = new Color(1f, t, t, 1f);
                    }
                }
            ).id;
        }

        public void EnableLockIcon()
        {
            // Each call resets the timer, so repeated locks keep the icon visible until 0.35 s
            // after the last call.
            lockTimer = 0f;
            lockIcon.SetActive(true);
        }

        private void Update()
        {
            // The timer advances only while the icon is active in the hierarchy, so it pauses when
            // a parent is inactive.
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
