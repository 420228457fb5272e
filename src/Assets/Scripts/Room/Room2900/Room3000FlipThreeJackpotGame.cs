/*
 * Runs a pick-to-reveal jackpot for one room: the canvas starts hidden and fades in when a jackpot
 * starts, each tile holds clickable, effect and collectable children, and each click reveals an
 * outcome drawn from the jackpot handler. InitializeJackpot must run first, since it stores the
 * jackpot type, amount and finish callback and prepares the game. Clicks count toward the
 * handler's total, and once it is reached further clicks are ignored. A language change swaps
 * revealed collectable sprites to the matching locale set by comparing sprite names, and a reset
 * hides revealed collectables and effects again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3000FlipThreeJackpotGame : FlipThreeJackpotGame {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        [Space(10)]
        public CollectableSprite effectSprite;
        public GameObject[] continueButton;

        protected override void Awake()
        {
            base.Awake();
            // The canvas starts fully transparent, so nothing shows until InitializeJackpot fades
            // it in.
            GetComponent<CanvasGroup>().alpha = 0;
        }
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // With no jackpot type or a non-positive amount, the callback runs at once and nothing
            // is shown or stored.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0) {
                onFinishedAction();
                return;
            }
            HelpManagerV1.GetInstance().Show(7, true);
            if (jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            // Alpha is reset to 0 before the one-second 0 to 1 tween, so a repeat start fades in
            // from hidden instead of jumping from a leftover value.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0, 1, 1).
                setOnUpdate((float alpha) =>
                {
                    gameObject.GetComponent<CanvasGroup>().alpha = alpha;
                });

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();
        }
        protected override void ResetSelectionObject()
        {
            // Only re-attaches click listeners; the per-tile visual reset happens in
            // ResetCollectable.
            AddClickListener();
        }
        protected override void SetSelectionChildrenIndex()
        {
            // Child 0 of each holder is the clickable, child 2 the collectable and child 1 the
            // effect.
            SetupSelection(0, 2, 1);
        }
        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // The array is rebuilt from scratch, so earlier clicked flags are lost. An
            // out-of-range index leaves that slot null; for example, a holder with only two
            // children gets no collectable when collectableIndex is 2.
            selection = new GameSpaceObject[selectionHolder.Length];
            int count;
            for (int i = 0; i < selection.Length; i++)
            {
                count = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < count)
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                if (collectableIndex >= 0 && collectableIndex < count)
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;
                if (effectIndex >= 0 && effectIndex < count)
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
            }
        }
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            // The collectable starts invisible so the fade can reveal it.
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            Vector3 defaultPosition = collectable.transform.localPosition;
            // It starts 6 units up, and after a 1s delay the tween fades alpha from 0 to 1 while
            // moving it back down; at value 0.5 it sits 3 units above its default position at half
            // alpha.
            Vector3 effectStartingPost = new Vector3(0, 6, 0);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                LeanTween.value(this.gameObject, 0, 1, 1).setOnUpdate((float value) =>
                {
                    CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                    collectable.transform.localPosition = defaultPosition + effectStartingPost * (1 - value);
                }).setOnComplete(() =>
                {
                    // Places it exactly at its original position once the eased tween ends.
                    collectable.transform.localPosition = defaultPosition;
                }).setEase(CommonFunction.CreateAnimationCurve());
            });
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Ignores repeat clicks on a tile and all clicks once the limit has been reached.
            if (selection[index].hasClicked || disableClick) {
                return;
            }
            selection[index].hasClicked = true;
            //removes the listener immediately in case user tap on it again
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // The counter is pre-incremented; with totalClickNeeded 3, the third click sets
            // disableClick, so that click still resolves but later ones return early.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded;
            // The outcome is drawn once per click and then drives both sprites and the progression
            // bar.
            JackpotGameManagerV2.CollectableType collect = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if (selection[index].collectable != null)
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collect);
            if (selection[index].effect != null)
                selection[index].effect.GetComponent<Image>().sprite = effectSprite.GetSprite(collect);
            ClickableRespond(selection[index].clickable);
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);
            if(onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);
            UpdateProgressionBar(collect);
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The collectable appears 2s later, matching the 1s delay plus the 1s reveal in
            // CollectableRespond.
            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                collectable.SetActive(true);
            });
        }
        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Scale is fixed at 0.15 on x and y.
            effect.transform.localScale = new Vector3(0.15f, 0.15f, 1f);
            return effect;
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            //change collectable
            CollectableSprite collectSprite = null;
            // Locales other than EN and CN leave collectSprite null.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectSprite = chineseCollectableSprite;
                    break;
            }
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null)
                    continue;
                Image image = selection[i].collectable.GetComponent<Image>();
                // Sprites are matched by name against the current set, so only sprites from the
                // set in use are swapped; any other sprite is left as it is.
                if (image.sprite.name == collectableSprite.grandSprite.name)
                {
                    image.sprite = collectSprite.grandSprite;
                }
                else if (image.sprite.name == collectableSprite.majorSprite.name)
                {
                    image.sprite = collectSprite.majorSprite;
                }
                else if (image.sprite.name == collectableSprite.minorSprite.name)
                {
                    image.sprite = collectSprite.minorSprite;
                }
                else if (image.sprite.name == collectableSprite.miniSprite.name)
                {
                    image.sprite = collectSprite.miniSprite;
                }
            }
            // The new set becomes current, so later reveals and the next language change use it.
            collectableSprite = collectSprite;
        }
        protected override void ResetGame()
        {
            base.ResetGame();
            ResetCollectable();
        }
        void ResetCollectable()
        {
            // Hides each tile's revealed collectable and effect and clears its clicked flag so it
            // can be picked again.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].collectable.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].effect.SetActive(false);
            }
        }
    }
}
