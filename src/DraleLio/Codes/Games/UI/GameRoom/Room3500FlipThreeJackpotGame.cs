/*
 * Runs this room's pick-style jackpot round on top of FlipThreeJackpotGame, overriding how it
 * opens, how a picked tile reveals its prize, and how a language change swaps the prize art.
 * InitializeJackpot either calls the caller's callback at once or fades the round in and prepares
 * it. Each click then draws a prize type from jackpotHandler, reveals it with a delayed
 * fade-and-rise animation and advances the progression bar. clickCounter and disableClick cap the
 * number of picks at jackpotHandler.totalClickNeeded.
 */
using UnityEngine;
using I2.Loc;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using DG.Tweening;
using System;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3500FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        public float delayProgressSprite = 2f;

        [Space(10)]

        public string[] effectAnimation;
        public GameObject[] continueButton;

        /// <summary>
        /// Starts invisible and pushed back to z -2000; InitializeJackpot later fades the
        /// CanvasGroup in.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            GetComponent<CanvasGroup>().alpha = 0f;
            transform.localPosition = new Vector3(0, 0, -2000);
        }

        /// <summary>
        /// With no jackpot type or a non-positive amount, the callback runs at once and nothing is
        /// shown. Otherwise the callback is stored in onCompleteAction instead of being called
        /// here, and PrepareJackpotGame runs last, after the type and amount are stored.
        /// </summary>
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(8, true);

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            // Fades alpha from 0 to 1 over one second, with the tween tied to jackpotGame.
            LeanTween.value(jackpotGame, 0f, 1f, 1f).setOnUpdate((float alpha) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });

            PlayJackpotBGM();

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType, 12, 3);
        }

        /// <summary>
        /// Child positions inside each selection are prize 0, effect 1 and clickable 2.
        /// SetupSelection takes them in prize, clickable, effect order.
        /// </summary>
        protected override void SetSelectionChildrenIndex()
        {
            const int PRIZE_INDEX = 0;
            const int CLICKABLE_INDEX = 2;
            const int EFFECT_INDEX = 1;

            SetupSelection(PRIZE_INDEX, CLICKABLE_INDEX, EFFECT_INDEX);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            Vector3 defaultPosition = collectable.transform.localPosition;
            Vector3 effectStartingPost = new Vector3(0, -6, 0);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;

            // After a one-second wait, a one-second tween drives both alpha and the offset. At
            // value 0.5 the image is half opaque and sits 3 units below its rest position.
            // Completion snaps it exactly back to that position.
            LeanTween.delayedCall(this.gameObject, 1, () =>
            {
                LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnUpdate((float value) =>
                {
                    collectable.GetComponent<Image>().SetAlpha(value);
                    collectable.transform.localPosition = defaultPosition + (effectStartingPost * (1 - value));

                }).setOnComplete(() =>
                {
                    collectable.transform.localPosition = defaultPosition;

                }).setEase(CommonFunction.CreateAnimationCurve(0f, 0f));
            });
        }

        protected override void OnClickSelectionRespond(int index)
        {
            if (selection[index].hasClicked || disableClick)
            {
                return;
            }

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Pre-increments clickCounter and locks further clicks once the count reaches
            // totalClickNeeded. With 3 needed, the third pick sets disableClick, yet that pick
            // still runs to the end.
            disableClick = (++clickCounter >= jackpotHandler.totalClickNeeded);

            CollectableType type = (CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[index].collectable != null)
            {
                // Takes the sprite from the current language's set, which ChangeLanguage later
                // relies on to match revealed tiles by name.
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(type);
            }

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);

                // effectAnimation is indexed by the picked type's integer value, so it needs an
                // entry for every CollectableType the handler can return.
                selection[index].effect.transform.Find("Flag").GetComponent<Animator>().Play(effectAnimation[(int)type]);
            }

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            UpdateProgressionBar(type);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Halves the width and height of the spawned effect and leaves the z scale at 1.
            effect.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            return effect;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Postpones the base behaviour by delayProgressSprite seconds. The default of 2 equals
            // the one-second wait plus the one-second fade in CollectableRespond.
            LeanTween.delayedCall(collectable, delayProgressSprite, () =>
            {
                base.ShowCollectableAtProgressionBar(collectable);
            });
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            // Only EN and CN select a sprite set here.
            CollectableSprite collectableItem = null;

            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableItem = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableItem = chineseCollectableSprite;
                    break;
            }

            // Revealed tiles are matched by sprite name against the old set and given the same
            // tier from the new set. A sprite that matches no tier is left unchanged.
            // collectableSprite is replaced only after this loop, because the matching needs the
            // old names.
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null)
                    continue;
                Image selected = selection[i].collectable.GetComponent<Image>();

                if (selected.sprite.name == collectableSprite.grandSprite.name)
                {
                    selected.sprite = collectableItem.grandSprite;
                }
                else if (selected.sprite.name == collectableSprite.majorSprite.name)
                {
                    selected.sprite = collectableItem.majorSprite;
                }
                else if (selected.sprite.name == collectableSprite.minorSprite.name)
                {
                    selected.sprite = collectableItem.minorSprite;
                }
                else if (selected.sprite.name == collectableSprite.miniSprite.name)
                {
                    selected.sprite = collectableItem.miniSprite;
                }
            }

            collectableSprite = collectableItem;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
    }
}
