/*
 * Runs a flip-three jackpot bonus. Each pick plays a flip animation on the tile's parent and takes
 * a result from jackpotHandler. It shows that result's sprite on the tile and passes it to the
 * progression bar. Clicking stops once clickCounter reaches the handler's totalClickNeeded. The
 * revealed sprite and its effect each appear after a one-second LeanTween delay, with the sprite
 * fading in while rising from 6 units below its spot. ChangeLanguage swaps the active
 * CollectableSprite set between the English and Chinese sets and rewrites sprites already shown by
 * matching their names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using I2.Loc;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.Game  {
    public class Room3700FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        [Space(10)]
        public string[] effectAnimation;
        public GameObject[] continueButton;

        //change this in sec
        public float delayProgressSprite = 2f;

        protected override void Awake()
        {
            base.Awake();

            // Starts invisible and at Z -2000; InitializeJackpot fades the CanvasGroup in.
            GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector3(0, 0, -2000);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
                       
            // No jackpot, or an amount of zero or less, calls onFinishedAction straight away and
            // shows nothing.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(11);

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);

            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            // Fades this object's CanvasGroup from 0 to 1 over one second.
            LeanTween.value(jackpotGame, 0f, 1f, 1f).setOnUpdate((float alpha) =>
            {

                gameObject.GetComponent<CanvasGroup>().alpha = alpha;

            });


            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType);

            PlayJackpotBGM();
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }


        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            // Made visible at zero alpha and moved 6 units down. After a one-second delay it fades
            // in while sliding up. At value 0.5 it sits 3 units below defaultPosition at half
            // opacity.
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            Vector3 defaultPosition = collectable.transform.localPosition;
            Vector3 effectStartingPost = new Vector3(0, -6, 0);

            collectable.transform.localPosition = defaultPosition + effectStartingPost;

            LeanTween.delayedCall(this.gameObject, 1, () =>
            {

                LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((float value) => {

                    CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                    collectable.transform.localPosition = defaultPosition + (effectStartingPost * (1 - value));
                }).setOnComplete(() =>
                {
                    // Ends exactly at the captured defaultPosition.
                    collectable.transform.localPosition = defaultPosition;
                }).setEase(CommonFunction.CreateAnimationCurve(0, 0));

            });

        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Ignores repeat clicks on the same tile and any click after the last allowed pick.
            if (selection[index].hasClicked || disableClick)
            {
                return;
            }


            selection[index].hasClicked = true;
           
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            clickCounter++;
            // With totalClickNeeded 3, the third pick sets disableClick so later clicks return
            // early. The third pick itself still runs to the end.
            disableClick = clickCounter >= jackpotHandler.totalClickNeeded;

            
            // The flip animation is played on the clickable's parent, so the parent needs an
            // Animator.
            selection[index].clickable.transform.parent.GetComponent<Animator>().Play("click");


            // The result comes from jackpotHandler whichever tile was picked. Its sprite is set
            // before CollectableRespond makes the collectable visible.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[index].collectable != null)
            {
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
            }

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            // Each pick is reported to the progression bar with its type.
            UpdateProgressionBar(collectableType);
        }

        protected override void EffectRespond(GameObject effect)
        {
            // Waits one second, the same delay as the collectable's fade-in, before switching the
            // effect on.
            LeanTween.delayedCall(this.gameObject, 1, () =>
            {

                effect.SetActive(true);

            });
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            var effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Shrinks progression-bar effects to half size in X and Y.
            effect.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            return effect;
        }
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Saves the intended scale, starts from zero and grows back to it over 0.5 seconds
            // after the base class places the collectable.
            Vector3 holder = collectable.transform.localScale;

            collectable.transform.localScale = new Vector3(0f, 0f, 0f);
            base.ShowCollectableAtProgressionBar(collectable);

            LeanTween.scale(collectable, holder, 0.5f);



        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite newSprite = null;
            switch (data.localeCode)
            {
                case LocaleCode.EN:

                    newSprite = englishCollectableSprite;
                    break;

                case LocaleCode.CN:

                    newSprite = chineseCollectableSprite;
                    break;
            }

            for (var i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null) continue;
                Image image = selection[i].collectable.GetComponent<Image>();
                if (image.sprite == null) continue;
                // Sprites already shown are matched by name against the current set, so each keeps
                // the same jackpot tier in the new language. A tile showing the current grand
                // sprite gets newSprite.grandSprite. Sprites that match no tier are left as they
                // are.
                if (image.sprite.name == collectableSprite.grandSprite.name)
                {
                    image.sprite = newSprite.grandSprite;
                }
                else if (image.sprite.name == collectableSprite.majorSprite.name)
                {
                    image.sprite = newSprite.majorSprite;
                }
                else if (image.sprite.name == collectableSprite.minorSprite.name)
                {
                    image.sprite = newSprite.minorSprite;
                }
                else if (image.sprite.name == collectableSprite.miniSprite.name)
                {
                    image.sprite = newSprite.miniSprite;
                }
            }

            // Assigned after the loop, because the loop compares against the old set's names.
            collectableSprite = newSprite;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
    }
}
