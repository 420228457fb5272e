/*
 * Runs one room's variant of a pick-a-tile jackpot bonus on top of FlipThreeJackpotGame.
 * InitializeJackpot fades the bonus in, stores the win type and amount, and sets up the board.
 * Each tile click then draws a result from jackpotHandler, shows its matching sprite and calls
 * CheckJackpotWin. When the win is shown, the tiles that were not picked are revealed one by one.
 * DoJackpotWinHandler plays the win animation, and that animation's exit callback hides the bonus
 * and returns the machine to normal mode. ChangeLanguage swaps the tier sprites, including those
 * already on the board, to the current locale's set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2300FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        public Sprite[] instructionSprite;
        public Image instructionObj;

        public AudioClip OnRevealSfx;

        /// <summary>
        /// Skips the bonus and calls onFinishedAction at once when there is no jackpot type or the
        /// amount is zero or negative. Otherwise the callback is stored, and it is handed to the
        /// win animation later.
        /// </summary>
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }
                return;
            }

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx, null);
            }

            audioManager.EnterJackpot();

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            // The alpha is set to 0 first so the one-second tween that follows fades the panel in
            // from fully transparent.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            LeanTween.value(jackpotGame, 0, 1, 1f).setOnUpdate((float alpha) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });

            PlayJackpotBGM();


            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;

            onCompleteAction = onFinishedAction;

            // Fields must be set before this call, because board setup and later clicks read
            // jackpotType, jackpotWinAmount and onCompleteAction.
            PrepareJackpotGame(jackpotType);
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 2, 0);
        }

        /// <summary>
        /// The exit callback is registered before the animation starts, so teardown runs when the
        /// animation exits. Teardown hides the panels, restores default audio, adds the win to the
        /// total display and switches the game mode from JACKPOT to NORMAL.
        /// </summary>
        protected override void DoJackpotWinHandler()
        {
            jackpotAnimation.GetComponent<Room2300JackpotWinAnimation>().SetCallBackOnExit(() => {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();

                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });

            jackpotAnimation.GetComponent<Room2300JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        #region ChangeLanguage

        /// <summary>
        /// Only EN and CN are handled. Instruction sprite index 0 is English and index 1 is
        /// Chinese.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite currentLanguageSprite = null;

            switch (data.localeCode)
            {
                case LocaleCode.EN:

                    currentLanguageSprite = englishCollectableSprite;
                    instructionObj.sprite = instructionSprite[0];
                    break;
                case LocaleCode.CN:

                    currentLanguageSprite = chineseCollectableSprite;
                    instructionObj.sprite = instructionSprite[1];
                    break;
            }

            // Tiles that are already revealed are matched by sprite name against the old set,
            // still held in collectableSprite, and given the same tier from the new set. For
            // example, a tile showing the old major sprite gets currentLanguageSprite.majorSprite.
            // This is why collectableSprite is only replaced after the loop.
            for (int i = 0; i < selection.Length; i++)
            {
                var coinImage = selection[i].collectable.GetComponentInChildren<Image>();
                if (coinImage.sprite.name == collectableSprite.grandSprite.name)
                {
                    coinImage.sprite = currentLanguageSprite.grandSprite;
                }
                else if (coinImage.sprite.name == collectableSprite.majorSprite.name)
                {
                    coinImage.sprite = currentLanguageSprite.majorSprite;
                }
                else if (coinImage.sprite.name == collectableSprite.minorSprite.name)
                {
                    coinImage.sprite = currentLanguageSprite.minorSprite;
                }
                else if (coinImage.sprite.name == collectableSprite.miniSprite.name)
                {
                    coinImage.sprite = currentLanguageSprite.miniSprite;
                }
            }

            collectableSprite = currentLanguageSprite;
        }

        #endregion

        private bool enableClick = true;

        /// <summary>
        /// Handles one tile pick. The tile is marked as clicked and its listeners are removed, so
        /// it cannot fire again.
        /// </summary>
        protected override void OnClickSelectionRespond(int index)
        {
            if (!enableClick) return;
            if (selection[index].hasClicked == true || disableClick) { return; }

            selection[index].hasClicked = true;

            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Counts this pick. Once clickCounter reaches jackpotHandler.totalClickNeeded,
            // disableClick blocks any further picks.
            disableClick = (++clickCounter >= jackpotHandler.totalClickNeeded);

            // The result comes from jackpotHandler, not from the tile, so which tile is clicked
            // does not affect the outcome.
            var result = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();


            if (selection[index].collectable != null)
            {
                switch (result)
                {
                    case JackpotGameManagerV2.CollectableType.Grand:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.grandSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Major:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.majorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Minor:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.minorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Mini:
                        selection[index].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.miniSprite;
                        break;
                }
            }


            // After the result sprite is set, the tile cover fades, the collectable is revealed,
            // the effect is hidden and the click sound plays. CheckJackpotWin then decides whether
            // the pick ends the game.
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

            CheckJackpotWin();
        }

        /// <summary>
        /// Puts every tile back to its unpicked state. The cover is shown at its default alpha with
        /// its RGB unchanged, the collectable is hidden, the effect is shown and hasClicked is
        /// cleared.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {

                selection[i].clickable.SetActive(true);


                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }


                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(true);
                }

                selection[i].hasClicked = false;


                Color toColor = selection[i].clickable.GetComponent<Image>().color;
                toColor.a = selection[i].defaultClickableAlpha;
                selection[i].clickable.GetComponent<Image>().color = toColor;
            }
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(false);    
        }

        /// <summary>
        /// Fades the cover's alpha from 1 to 0.5 over one second. The tween is attached to the
        /// clickable object.
        /// </summary>
        protected override void ClickableRespond(GameObject clickable)
        {
            LeanTween.value(clickable, 1f, 0.5f, 1.0f).setOnUpdate((float a) =>
            {
                clickable.GetComponent<Image>().color = new Color(255, 255, 255, a);
            });
        }

        /// <summary>
        /// Ignores the size and clickNeeded arguments and always prepares a board of 10 tiles with
        /// 1 click needed.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, 10, 1);   
        }

        /// <summary>
        /// Plays the reveal sound before the base reveal behaviour runs.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            if (OnRevealSfx != null)
            {
                audioManager.PlaySfx(OnRevealSfx);
            }
            base.CollectableRespond(collectable);
        }

        /// <summary>
        /// Schedules the reveal of the unpicked tiles 2 seconds from now, then returns the base win
        /// coroutine unchanged. The reveal therefore runs alongside that coroutine.
        /// </summary>
        protected override IEnumerator ShowJackpotWin()
        {
            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                for (int i = 0; i < selection.Length; i++)
                {
                    if (selection[i].hasClicked == false)
                    {
                        // Only tiles with hasClicked false are revealed, so picked tiles keep the
                        // result they showed.
                        StartCoroutine(RevealResultJackpot(i));
                    }
                }
            });

            return base.ShowJackpotWin();
        }

        /// <summary>
        /// Reveals one unpicked tile after a delay based on its index, not on its place among the
        /// unpicked tiles. For example, tile 5 waits 1.0 s and tile 9 waits 1.8 s, even if earlier
        /// tiles were skipped.
        /// </summary>
        IEnumerator RevealResultJackpot(int i)
        {

            yield return new WaitForSeconds(i * 0.2f);

            selection[i].collectable.SetActive(true);
            if (OnRevealSfx != null)
            {
                audioManager.PlaySfx(OnRevealSfx);
            }

            // The reveal uses a named animator state and fades the cover the same way a click
            // does.
            selection[i].collectable.GetComponent<Animator>().Play("Room2300JackpotCollectable2");
            ClickableRespond(selection[i].clickable);
            EffectRespond(selection[i].effect);


            // Each revealed tile draws a further result from jackpotHandler, in the order the
            // coroutines finish their delays.
            var result = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[i].collectable != null)
            {
                switch (result)
                {
                    case JackpotGameManagerV2.CollectableType.Grand:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.grandSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Major:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.majorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Minor:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.minorSprite;
                        break;
                    case JackpotGameManagerV2.CollectableType.Mini:
                        selection[i].collectable.GetComponentInChildren<Image>().sprite = collectableSprite.miniSprite;
                        break;
                }
            }
        }
    }
}
