/*
 * Runs a room-specific jackpot selection game, adding a fade-in, sounds and particle effects to
 * the base flow. InitializeJackpot either calls back at once or stores the jackpot type, amount
 * and callback, then sets up the board and fades it in. DoJackpotWinHandler later hands those
 * stored values to the win animation. The per-pick reactions use delayed LeanTween calls, and
 * ChangeLanguage swaps collectable sprites between the English and Chinese sets.
 */
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1500FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        /// <summary>
        /// These set the wait after InitializeJackpot before the fade-in starts, and the length of
        /// that fade.
        /// </summary>
        [Header("Customization")]
        public float fadeDelayTime;
        public float fadeDuration;

        public Image mask;
        public ParticleSystem particle;
        public AudioClip explosionSfx;
        public GameObject revealEffect;
        /// <summary>
        /// Language-specific sprite sets; ChangeLanguage copies one of them into the inherited
        /// collectableSprite.
        /// </summary>
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        /// <summary>
        /// The particle is stopped here so that it only runs once InitializeJackpot plays it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (particle != null)
            {
                particle.Stop();
            }
        }

        /// <summary>
        /// Restores each collectable's alpha to its selection's defaultClickableAlpha while keeping
        /// its RGB, which undoes the alpha changes made by the reveal methods below.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            base.ResetSelectionObject();
            for (int i = 0; i < selection.Length; i++)
            {
                Color c = selection[i].collectable.GetComponent<Image>().color;
                c.a = selection[i].defaultClickableAlpha;
                selection[i].collectable.GetComponent<Image>().color = c;
            }
        }

        /// <summary>
        /// A NONE type or a non-positive amount skips the game and calls onFinishedAction
        /// immediately; for example, any type with an amount of 0 just calls back.
        /// </summary>
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
            }
            else
            {
                this.jackpotType = jackpotType;
                this.jackpotWinAmount = jackpotWinAmount;
                this.onCompleteAction = onFinishedAction;
                PrepareJackpotGame(jackpotType, 12, 3);
                PlayJackpotBGM();
                if (jackpotIntroSfx != null)
                {
                    audioManager.PlaySfx(jackpotIntroSfx);
                }
                audioManager.EnterJackpot();
                jackpotBackground.SetActive(true);
                jackpotGame.SetActive(true);

                if (particle != null)
                {
                    particle.Play();
                }

                // This object must have a CanvasGroup. Its alpha is forced to 0 so nothing shows
                // during fadeDelayTime, and then it rises from 0 to 1 over fadeDuration; for
                // example, a delay of 0.5 and a duration of 1 reach full opacity 1.5 seconds after
                // the call.
                CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
                group.alpha = 0;
                LeanTween.delayedCall(gameObject, fadeDelayTime, () =>
                {
                    LeanTween.value(jackpotGame, 0f, 1f, fadeDuration).setOnUpdate((float modifier) =>
                    {
                        group.alpha = modifier;
                    });
                });
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(2, 1, 0);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            audioManager.PlaySfx(explosionSfx);
            CommonFunction.TweenAlpha(clickable.GetComponent<Image>(), 1f, 0f, 1f, 0f);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // Timeline from the call: at 0.5 seconds the collectable is enabled, its Animator is
            // turned on and its alpha is set to 0 so the tween starts invisible; at 1.5 seconds
            // the Animator is turned off.
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                collectable.SetActive(true);
                collectable.GetComponent<Animator>().enabled = true;
                collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0, 1f, 0.5f, 0f);
                LeanTween.delayedCall(this.gameObject, 1f, () =>
                {
                    collectable.GetComponent<Animator>().enabled = false;
                });
            });
        }

        protected override void EffectRespond(GameObject effect)
        {
            // The effect object stays visible from 0.5 to 2.0 seconds after the call, while the
            // reveal particles below start at once.
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                effect.SetActive(true);
                LeanTween.delayedCall(this.gameObject, 1.5f, () =>
                {
                    effect.SetActive(false);
                });
            });
            // A fresh revealEffect copy is placed at the effect's world position under this
            // object, scaled to 1 locally, and destroyed after 5 seconds. The prefab needs a
            // ParticleSystem on itself or on a child.
            GameObject r = Instantiate(revealEffect);
            r.transform.parent = gameObject.transform;
            r.transform.position = effect.transform.position;
            r.transform.localScale = Vector3.one;
            r.GetComponentInChildren<ParticleSystem>().Play();
            Destroy(r, 5f);
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Alpha is zeroed before activation so the collectable never appears at full opacity
            // before TweenAlpha takes over.
            collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            collectable.SetActive(true);
            CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0, 1f, 0.2f, 0.6f);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            effect.transform.localScale = Vector3.one;
            return effect;
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before ActivateJackpotAnimation so it is in place
            // when the animation runs. On exit it hides the game and its background, restores
            // default audio, and passes jackpotWinAmount to UpdateTotalWinTxt.
            jackpotAnimation.GetComponent<Room1500JackpotWinAnimation>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            });
            jackpotAnimation.GetComponent<Room1500JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        public override void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            base.ChangeLanguage(data);

            // Only EN and CN choose a set; for any other locale code, chosenLanguage stays null.
            CollectableSprite chosenLanguage = null;
            switch (data.localeCode)
            {
                case ValbeTia.Utils.LocaleCode.EN:
                    chosenLanguage = englishCollectableSprite;
                    break;
                case ValbeTia.Utils.LocaleCode.CN:
                    chosenLanguage = chineseCollectableSprite;
                    break;
            }

            // Each image is matched by sprite name against the currently active set. For example,
            // when switching to CN, an English grand sprite becomes the Chinese grand sprite; an
            // image that matches no tier keeps its sprite.
            for (int i = 0; i < selection.Length; i++)
            {
                Image img = selection[i].collectable.GetComponent<Image>();
                if (img.sprite.name == collectableSprite.grandSprite.name)
                {
                    img.sprite = chosenLanguage.grandSprite;
                }
                else if (img.sprite.name == collectableSprite.majorSprite.name)
                {
                    img.sprite = chosenLanguage.majorSprite;
                }
                else if (img.sprite.name == collectableSprite.minorSprite.name)
                {
                    img.sprite = chosenLanguage.minorSprite;
                }
                else if (img.sprite.name == collectableSprite.miniSprite.name)
                {
                    img.sprite = chosenLanguage.miniSprite;
                }
            }

            // This is assigned after the loop because the loop must compare against the previous
            // set's names; updating it first would make no image match.
            collectableSprite = chosenLanguage;
        }
    }
}
