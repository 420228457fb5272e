/*
 * Customizes the pick-to-reveal jackpot mini-game on top of FlipThreeJackpotGame, using uGUI
 * Images and a CanvasGroup for display. InitializeJackpot either finishes at once or fades the
 * canvas in, stores the jackpot type, amount and callback, and calls PrepareJackpotGame. Each
 * selection holder's children are mapped by child index into GameSpaceObject entries. A click
 * takes the next piece from jackpotHandler, sets the collectable and effect sprites, plays the
 * clickable, collectable and effect animations and updates the progression bar. ChangeLanguage
 * swaps already revealed pieces to the new locale's sprite set, and ResetGame hides the pieces and
 * returns the effects to idle.
 */
using System;
using UnityEngine;
using ValbeTia.Utils;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3200FlipThreeJackpotGame : FlipThreeJackpotGame
    {

        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        [Space(10)]
        public CollectableSprite effectSprite;
        public GameObject[] continueButton;
        public Sprite originalSprite;

        protected override void Awake()
        {
            base.Awake();
            // The canvas starts fully transparent and only becomes visible through the fade in
            // InitializeJackpot.
            GetComponent<CanvasGroup>().alpha = 0;
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // With no jackpot type or an amount of zero or less, the game is skipped and the
            // callback runs immediately, before any sound or object is touched.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV1.GetInstance().Show(6);

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }

            audioManager.EnterJackpot();

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);

            // Alpha is reset to 0 before the 1 s fade to 1, so a later jackpot starts transparent
            // even if an earlier one ended at full alpha.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            LeanTween.value(jackpotGame, 0, 1, 1).setOnUpdate((alpha) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });
          
            PlayJackpotBGM();

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType, 3 * 4, 3);
        }

        /// <summary>
        /// This only re-attaches click listeners. Hiding the revealed pieces and resetting clicked
        /// flags happens in ResetCollectable, which ResetGame calls.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            AddClickListener();
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Child 0 of each holder is the clickable, child 2 the collectable and child 1 the
            // effect.
            this.SetupSelection(0, 2, 1);
        }


        /// <summary>
        /// Builds one GameSpaceObject per selection holder. A negative index, or one at or past the
        /// holder's child count, leaves that field null: a holder with two children gets no
        /// collectable for index 2, and the default -1 always leaves the field unset.
        /// </summary>
        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int childCount = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < childCount)
                {
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                }

                if (collectableIndex >= 0 && collectableIndex < childCount)
                {
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;
                }

                if (effectIndex >= 0 && effectIndex < childCount)
                {
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
                }
            }
        }
        /// <summary>
        /// The piece is made active but transparent and raised 6 units. After 1 s it fades in over
        /// 1 s while sliding back down, e.g. at value 0.25 the offset is 6 * 0.75 = 4.5 units. On
        /// completion it snaps to its stored position.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            Vector2 defaultPosition = collectable.GetComponent<RectTransform>().anchoredPosition;
            Vector2 effectStartingPost = new Vector2(0, 6.0f);
            collectable.GetComponent<RectTransform>().anchoredPosition = defaultPosition + effectStartingPost;

            LeanTween.delayedCall(gameObject, 1.0f, ()=>
            {
                LeanTween.value(gameObject, 0, 1, 1f)
                    .setOnUpdate((float value) => {
                        CommonFunction.SetAlpha(collectable.GetComponent<Image>(), value);
                        collectable.GetComponent<RectTransform>().anchoredPosition = defaultPosition + effectStartingPost * (1.0f - value);
                    }).setOnComplete(()=> {
                        collectable.GetComponent<RectTransform>().anchoredPosition = defaultPosition;
                    }).setEase(CommonFunction.CreateAnimationCurve(0, 0));
            }) ;
        }

        /// <summary>
        /// Each slot responds once: hasClicked is set and its button listeners are removed.
        /// disableClick becomes true when clickCounter reaches totalClickNeeded; with 3 needed, the
        /// third click locks every remaining slot.
        /// </summary>
        protected override void OnClickSelectionRespond(int index) {
            JackpotGameManagerV2.CollectableType collectable;
            if(!selection[index].hasClicked && !disableClick) {
                selection[index].hasClicked = true;
                selection[index].buttonComponent.onClick.RemoveAllListeners();
                // The pre-increment counts this click before the comparison.
                disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;
                collectable = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                Debug.LogWarning(collectable);

	            if(selection[index].collectable != null) {
	                // collectableSprite is the set that ChangeLanguage last chose, so revealed
	                // pieces use the current locale's art.
	                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectable);
	            }

	            if(selection[index].effect != null) {
	                selection[index].effect.GetComponent<Image>().sprite = effectSprite.GetSprite(collectable);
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

				UpdateProgressionBar(collectable);
            }
        }

        /// <summary>
        /// Restarts the effect from its click state at normal speed, undoing the speed 0 set by
        /// ResetCollectable.
        /// </summary>
        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("click");
            effect.GetComponent<Animator>().speed = 1;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The bar copy appears after 2 s, which is once CollectableRespond's 1 s delay and 1 s
            // fade have finished.
            LeanTween.delayedCall(gameObject, 2.0f, ()=> { collectable.SetActive(true); });
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // The effect from the base class is shrunk to 0.15 scale on x and y; z stays 1.
            effect.transform.localScale = new Vector3(0.15f, 0.15f, 1);
            return effect;
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            // Revealed pieces are found by comparing sprite names with the current set's four tier
            // sprites. Each match is replaced by the same tier from the new set, and pieces with
            // any other sprite are left alone.
            CollectableSprite lang = null;

            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    lang = englishCollectableSprite;
                    break;

                case LocaleCode.CN:
                    lang = chineseCollectableSprite;
                    break;
            }

            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].collectable == null)
                    continue;
                Image targetImage = selection[i].collectable.GetComponent<Image>();
                if (targetImage.sprite.name == collectableSprite.grandSprite.name)
                {
                    targetImage.sprite = lang.grandSprite;
                }
                else if (targetImage.sprite.name == collectableSprite.majorSprite.name)
                {
                    targetImage.sprite = lang.majorSprite;
                }
                else if (targetImage.sprite.name == collectableSprite.minorSprite.name)
                {
                    targetImage.sprite = lang.minorSprite;
                }
                else if (targetImage.sprite.name == collectableSprite.miniSprite.name)
                {
                    targetImage.sprite = lang.miniSprite;
                }
            }

            // The set is switched only after the loop, so the comparisons above use the old
            // locale's sprite names.
            collectableSprite = lang;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            ResetCollectable();
        }

        /// <summary>
        /// Hides each piece and clears hasClicked. Each effect is toggled off and on, which resets
        /// its Animator, then played in idle at speed 0 so it holds still, and its sprite goes back
        /// to originalSprite.
        /// </summary>
        private void ResetCollectable()
        {
            for(int i = 0; i < selection.Length; i++)
            {
                selection[i].collectable.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].effect.SetActive(false);
                selection[i].effect.GetComponent<Animator>().speed = 0f;
                selection[i].effect.SetActive(true);
                selection[i].effect.GetComponent<Animator>().Play("idle");
                selection[i].effect.GetComponent<Image>().sprite = originalSprite;

            }

        }

    }
}
