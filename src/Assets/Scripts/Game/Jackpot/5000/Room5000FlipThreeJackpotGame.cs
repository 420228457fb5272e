/*
 * Runs a pick-a-tile jackpot round on top of FlipThreeJackpotGame. The view starts transparent and
 * pushed back on Z, and InitializeJackpot fades it in when there is a real jackpot, after storing
 * the type, amount and finish callback. Each click draws a collectable type from jackpotHandler,
 * shows its sprite with a rise-and-fade animation and feeds that type to the progression bar.
 * Clicks lock once clickCounter reaches totalClickNeeded. ChangeLanguage swaps between the English
 * and Chinese sprite sets and remaps sprites already revealed.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5000FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        #region Input
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        [Space(10)]
        public string[] effectAnimation;
        public GameObject[] continueButton;

        public float delayProgressSprite = 2f;
        #endregion
        protected override void Awake()
        {
            base.Awake();
            // Keeps the view invisible until InitializeJackpot fades it in.
            GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector3(0f, 0f, -2000f);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
        {
            // With no jackpot type or a non-positive amount, the callback runs at once and nothing
            // is shown or stored.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            HelpManagerV3.GetInstance().Show(HelpManagerV3.Type.GetOne, true);

            if (jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            // Alpha is reset to 0 first so the one-second tween always runs from fully transparent
            // to opaque.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0, 1, 1).setOnUpdate(delegate (float alpha)
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;

            // PrepareJackpotGame runs only after the type, amount and callback are stored, and it
            // also receives the type directly.
            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();

        }

        #region Input
        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }
        #endregion
        #region Helpers
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            Vector3 defaultPosition = collectable.transform.localPosition;
            // The collectable starts transparent, 6 units below its rest position. A tween value
            // of 0.5 puts it 3 units low at half alpha, and 1 puts it at rest and opaque.
            Vector3 effectStartingPost = new Vector3(0f, -6f, 0f);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate(delegate (float value)
            {
                CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                collectable.transform.localPosition = (defaultPosition + effectStartingPost * (1 - value));
            }).setOnComplete(delegate ()
            {
                // Snaps to the exact rest position so the end of the tween leaves no leftover
                // offset.
                collectable.transform.localPosition = defaultPosition;
            }).setEase(CommonFunction.CreateAnimationCurve(0f, 0f));
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Repeat clicks on the same tile, and any click after the limit, are ignored. Removing
            // the listeners also stops this button from firing again.
            if (selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;

            selection[index].buttonComponent.onClick.RemoveAllListeners();


            // Because of the pre-increment, when totalClickNeeded is 3 the third click sets
            // disableClick, yet that click still resolves fully below.
            if (++clickCounter >= jackpotHandler.totalClickNeeded)
            {
                disableClick = true;
            }

            // A result is drawn on every accepted click, even when the tile has no collectable to
            // show it.
            JackpotGameManagerV2.CollectableType result = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if (selection[index].collectable != null)
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(result);

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            // random effects
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            UpdateProgressionBar(result);

            // The tile's clickable is hidden only after all the response animations have started.
            selection[index].clickable.SetActive(false);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject instantiatedEffect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Effects spawned at the progression bar are shown at half size in X and Y.
            instantiatedEffect.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            return instantiatedEffect;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The prefab's scale is captured and then zeroed before the base call, so the
            // collectable grows from nothing back to its original scale over 0.5 seconds.
            Vector3 targetScale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0f, 0f, 0f);

            base.ShowCollectableAtProgressionBar(collectable);


            LeanTween.scale(collectable, targetScale, .5f);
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

            // Revealed sprites are matched by name against the current set and swapped for the
            // same tier in the new set. Sprites that match no tier are left unchanged.
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null)
                    continue;
                Image img = selection[i].collectable.GetComponent<Image>();
                if (img.sprite.name == collectableSprite.grandSprite.name)
                    img.sprite = newSprite.grandSprite;
                else if (img.sprite.name == collectableSprite.majorSprite.name)
                    img.sprite = newSprite.majorSprite;
                else if (img.sprite.name == collectableSprite.minorSprite.name)
                    img.sprite = newSprite.minorSprite;
                else if (img.sprite.name == collectableSprite.miniSprite.name)
                    img.sprite = newSprite.miniSprite;
            }

            // The set is replaced only after the loop, because the comparisons above need the old
            // set.
            collectableSprite = newSprite;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
        }
        #endregion
    }
}
