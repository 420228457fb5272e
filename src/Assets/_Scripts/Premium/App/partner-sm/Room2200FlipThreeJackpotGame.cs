/*
 * Runs this room's pick-style jackpot bonus on top of FlipThreeJackpotGame. InitializeJackpot
 * either calls the completion callback at once when there is no jackpot, or fades the game in,
 * stores the type, amount and callback, prepares the base game with 12 chances and a maxChoice of
 * 3, and shows an instruction popup that any continue button dismisses. The overrides set this
 * room's look: which child of each selection holder is the clickable, the collectable and the
 * effect, and the LeanTween animations that play when a pick is revealed. On a win,
 * DoJackpotWinHandler passes the stored values to a win animation and hides the game when that
 * animation exits. ChangeLanguage swaps revealed collectable sprites between the English and
 * Chinese sets by matching sprite names.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2200FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        [Space(10)]
        public GameObject popUpObject;
        /// <summary>
        /// Each entry needs a tk2dUIItem, because Awake subscribes every one of them to close the
        /// popup.
        /// </summary>
        public GameObject[] continueButton;

        protected override void Awake()
        {
            base.Awake();

            // Any continue button dismisses the popup. These handlers are only added here, so they
            // stay attached for as long as the buttons exist.
            foreach (GameObject go in continueButton)
                go.GetComponent<tk2dUIItem>().OnClick += CloseInstructionPopup;

            popUpObject.transform.parent.localPosition = Vector3.zero;
            popUpObject.SetActive(false);
        }

        private void CloseInstructionPopup()
        {
            // Dismisses the popup by playing an Animator state by name, so a state with exactly
            // this name must exist on the popup's controller.
            Animator animator = popUpObject.GetComponent<Animator>();
            animator.Play("Room1700_JackpotPopup");
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction)
        {
            // With no jackpot type, or an amount of 0 or less (for example 0), the caller's
            // callback runs straight away and none of the game setup happens.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            // The popup is hidden here and shown again at the end, so it is re-enabled once for
            // each jackpot game.
            popUpObject.SetActive(false);

            if (jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            // Starts fully transparent, then tweens alpha from 0 to 1 over one second. The tween
            // is keyed to jackpotGame but writes this object's CanvasGroup, so this object must
            // have one.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0f, 1f, 1f)
                .setOnUpdate((float alpha) =>
                {
                    gameObject.GetComponent<CanvasGroup>().alpha = alpha;
                });

            // Stored in fields so DoJackpotWinHandler can later hand this round's type, amount and
            // callback to the win animation.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType, chances: 12, maxChoice: 3);
            PlayJackpotBGM();

            popUpObject.SetActive(true);
        }

        protected override void ResetSelectionObject()
        {
            // Returns every slot to its unpicked state. The clickable is shown again at alpha 1,
            // which undoes ClickableRespond's fade to 0 and deactivation. The collectable and
            // effect are hidden, the click flag is cleared, and then the listeners are attached
            // again.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                selection[i].clickable.GetComponent<CanvasGroup>().alpha = 1;
                selection[i].collectable.SetActive(false);
                selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;
            }

            AddClickListener();
        }

        protected override void SetSelectionChildrenIndex()
        {
            // In this room's prefab, the clickable is child 0, the effect is child 1 and the
            // collectable is child 2.
            SetupSelection(0, 2, 1);
        }

        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // The array is rebuilt from scratch with one entry per holder. An index that is
            // negative or not below the child count leaves that part null. For example, with 2
            // children a collectableIndex of 2 is skipped, and ChangeLanguage then skips that
            // slot.
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int childCount = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < childCount)
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                if (collectableIndex >= 0 && collectableIndex < childCount)
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;
                if (effectIndex >= 0 && effectIndex < childCount)
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
            }
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            // The collectable starts transparent and 6 units above its rest position. After a 1 s
            // delay it fades in and slides down over 1 s; at tween value 0.5 the offset is
            // (0,3,0). onComplete snaps it exactly to the rest position.
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            Vector3 defaultPosition = collectable.transform.localPosition;
            Vector3 effectStartingPost = new Vector3(0, 6, 0);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;

            //Do animations
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                LeanTween.value(gameObject, 0f, 1f, 1f)
                    .setOnUpdate((float value) =>
                    {
                        CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                        collectable.transform.localPosition = defaultPosition + (effectStartingPost) * (1 - value);
                    }).setOnComplete(() =>
                    {
                        collectable.transform.localPosition = defaultPosition;
                    }).setEase(CommonFunction.CreateAnimationCurve());
            });
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            //Create temporary effect
            GameObject tempEffect = Instantiate(clickable);
            // The parent is set with worldPositionStays true, and then scale and position are
            // overwritten so the copy sits exactly on its source.
            tempEffect.transform.SetParent(clickable.transform, true);
            tempEffect.transform.localScale = Vector3.one;
            tempEffect.transform.localPosition = Vector3.zero;
            Vector3 defaultScale = tempEffect.transform.localScale;

            //Do animations
            CanvasGroup tempCg = tempEffect.GetComponent<CanvasGroup>();
            LeanTween.value(gameObject, 0f, 1f, 0.4f)
                .setOnUpdate((float value) =>
                {
                    tempEffect.transform.localScale = defaultScale * (1 + (value * 0.3f));
                    tempCg.alpha = 1 - value;
                })
                .setOnComplete(() =>
                {
                    Destroy(tempEffect);
                });

            // After 1 s the real clickable fades out over 0.2 s and is deactivated.
            // ResetSelectionObject restores both its alpha and its active state.
            CanvasGroup cg = clickable.GetComponent<CanvasGroup>();
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                LeanTween.value(gameObject, 1f, 0f, 0.2f)
                    .setOnUpdate((float value) =>
                    {
                        cg.alpha = value;
                    }).setOnComplete(() =>
                    {
                        clickable.SetActive(false);
                    });
            });
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            // The effect grows from zero height to its authored height over 1 s on the shared
            // curve, while the width stays fixed. At tween value 0.5, a 100x200 effect is 100x100.
            RectTransform rt = effect.GetComponent<RectTransform>();
            Vector2 defaultSize = rt.sizeDelta;
            rt.sizeDelta = new Vector2(defaultSize.x, 0);

            //Do animations
            LeanTween.value(gameObject, 0f, 1f, 1f)
                .setOnUpdate((float value) =>
                {
                    rt.sizeDelta = new Vector2(defaultSize.x, value * defaultSize.y);
                })
                .setOnComplete(() =>
                {

                }).setEase(CommonFunction.CreateAnimationCurve());
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The 2 s delay matches the end of CollectableRespond's reveal, which is a 1 s delay
            // plus a 1 s fade.
            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                collectable.SetActive(true);
            });
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Overrides whatever scale the base method set, shrinking x and y to 0.15.
            effect.transform.localScale = new Vector3(0.15f, 0.15f, 1f);
            return effect;
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before the animation starts, so it is already in
            // place when the animation ends. It hides the game, returns the audio to its default
            // state and passes the win amount to the total-win text.
            jackpotAnimation.GetComponent<Room2200JackpotWinAnimation>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            });

            // The stored completion callback is handed to the animation here instead of being
            // called by this class.
            jackpotAnimation.GetComponent<Room2200JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            CollectableSprite tempSprite = null;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    tempSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    tempSprite = chineseCollectableSprite;
                    break;
            }

            // Each revealed collectable is matched by sprite name against the current set and
            // given the same tier from the new set. For example, an image showing the current
            // grand sprite gets tempSprite.grandSprite. Images that match none of the four names
            // keep their sprite.
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null)
                    continue;
                Image img = selection[i].collectable.GetComponent<Image>();
                if (img.sprite.name == collectableSprite.grandSprite.name)
                    img.sprite = tempSprite.grandSprite;
                else if (img.sprite.name == collectableSprite.majorSprite.name)
                    img.sprite = tempSprite.majorSprite;
                else if (img.sprite.name == collectableSprite.minorSprite.name)
                    img.sprite = tempSprite.minorSprite;
                else if (img.sprite.name == collectableSprite.miniSprite.name)
                    img.sprite = tempSprite.miniSprite;
            }
            // This is set last because the loop above compares names against the previous set.
            collectableSprite = tempSprite;
        }
    }
}
