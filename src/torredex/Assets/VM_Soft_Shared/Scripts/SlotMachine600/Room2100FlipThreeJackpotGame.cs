/*
 * Pick-style jackpot mini-game for one room, built on FlipThreeJackpotGame. InitializeJackpot
 * returns at once when there is no jackpot. Otherwise it freezes the animator, blocks clicks,
 * fades the canvas in, prepares the board, and one second later opens the instruction panel.
 * Closing that panel through EnableInstruction(true) resumes the animator and allows clicks again
 * two seconds later. Each accepted click draws a collectable type from jackpotHandler, sets its
 * sprite, moves the main character onto the picked slot and advances the progression bar. When the
 * win animation exits, its callback tears the game down and switches the mode back to normal.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2100FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        /// <summary>
        /// Per-language sprite sets; ChangeLanguage copies one of them into the inherited
        /// collectableSprite.
        /// </summary>
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        public GameObject mainCharacter;
        public GameObject[] mainCharacterLayer;
        public Sprite resetSprite;
        /// <summary>
        /// Captured after base.Awake() and restored each time the instruction panel closes, so
        /// every round starts with the character at this spot.
        /// </summary>
        Vector3 mainCharacterOriginalPos;
        public GameObject instructionObj;
        public AudioClip transitionSFX;
        public AudioClip popUpSFX;
        /// <summary>
        /// Cooldown flag: set on each accepted pick and cleared 2.1 s later by a delayed call.
        /// </summary>
        public bool delayClickRespond = false;
        public float characterMoveDelayTime = 0.05f;
        public float characterFinishAnimateTime = 0.2f;
        /// <summary>
        /// Cleared in InitializeJackpot only when the game has an Animator, and set back to true
        /// two seconds after the instruction panel closes.
        /// </summary>
        bool enableClick = true;
        protected override void Awake()
        {
            base.Awake();

            mainCharacterOriginalPos = mainCharacter.transform.position;
        }


        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A NONE type or a non-positive amount such as 0 ends the call here: the callback runs
            // if one was given, and nothing is shown.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction?.Invoke();
                return;
            }

            // Speed 0 freezes the intro animation until the instruction panel closes. Without an
            // Animator, clicks stay enabled from the start.
            if (jackpotGame.GetComponent<Animator>() != null)
            {
                jackpotGame.GetComponent<Animator>().speed = 0;
                enableClick = false;

            }

            // Passing false opens the instruction panel, because EnableInstruction treats false as
            // "show" and true as "close".
            LeanTween.delayedCall(base.gameObject, 1f, () =>
            {
                EnableInstruction(false);
            });
            if (jackpotIntroSfx != null)
                audioManager.PlaySfx(jackpotIntroSfx);
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            // The canvas group starts fully transparent and tweens to alpha 1 over one second.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0f, 1f, 1f)
                .setOnUpdate((float alpha) =>
                {
                    gameObject.GetComponent<CanvasGroup>().alpha = alpha;
                });

            // Stored before the game starts because DoJackpotWinHandler later reads jackpotType,
            // jackpotWinAmount and onCompleteAction.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType, 12, 3);

            PlayJackpotBGM();
        }
        /// <summary>
        /// The flag is inverted. False plays the pop-up sound and scales child 1 from zero to one
        /// over 0.5 s; true scales it back down, then deactivates the panel and resumes the game.
        /// Either way, instructionObj needs at least two children.
        /// </summary>
        public void EnableInstruction(bool isEnable)
        {
            if (!isEnable)
            {
                if (audioManager != null)
                {
                    audioManager.PlayMultiSfx(popUpSFX, audioManager.asMultiSource);
                }
                instructionObj.SetActive(true);
                instructionObj.transform.GetChild(1).transform.localScale = Vector3.zero;
                LeanTween.scale(instructionObj.transform.GetChild(1).gameObject, Vector3.one, 0.5f);
            }
            else
            {
                if (audioManager != null)
                {
                    if (audioManager.clip.popUpBtnClick != null)
                        audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                }
                LeanTween.scale(instructionObj.transform.GetChild(1).gameObject, Vector3.zero, 0.2f).setOnComplete(() =>
                {
                    instructionObj.SetActive(false);
                });
                // The character returns to its Awake position. At 0.5 s the transition sound plays
                // and the animator resumes, and at 2 s clicks are allowed again.
                mainCharacter.transform.position = mainCharacterOriginalPos;
                LeanTween.delayedCall(jackpotGame, 0.5f, () =>
                {
                    audioManager.PlaySfx(transitionSFX);
                    jackpotGame.GetComponent<Animator>().speed = 1;
                });
                LeanTween.delayedCall(jackpotGame, 2f, () =>
                {
                    enableClick = true;
                });
            }
        }
        /// <summary>
        /// After the base reset, every clickable shows resetSprite with its animator off, so its
        /// animation only plays again once ClickableRespond re-enables it.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            base.ResetSelectionObject();
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.GetComponent<Image>().sprite = resetSprite;
                selection[i].clickable.GetComponent<Animator>().enabled = false;

            }
            mainCharacter.GetComponentInChildren<Animator>().enabled = false;
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 2);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Picks the draw layer: a clickable whose grandparent is named "Selections1" goes to
            // layer 0, and any other goes to layer 1. When the array is non-empty it needs at
            // least two entries.
            if (mainCharacterLayer.Length != 0)
            {
                if (clickable.transform.parent.parent.name == "Selections1")
                {
                    mainCharacter.transform.SetParent(mainCharacterLayer[0].transform);

                }
                else//layer2
                {
                    mainCharacter.transform.SetParent(mainCharacterLayer[1].transform);
                }
            }
            mainCharacter.GetComponentInChildren<Animator>().enabled = true;
            mainCharacter.GetComponentInChildren<Animator>().Play("Start");
            // Timing chain: the character plays "Start", jumps to the clickable's parent after
            // characterMoveDelayTime (0.05 s by default), then after another
            // characterFinishAnimateTime (0.2 s) the clickable's own animator is enabled.
            LeanTween.delayedCall(mainCharacter, characterMoveDelayTime, () =>
            {
                mainCharacter.transform.position = clickable.transform.parent.transform.position;
                LeanTween.delayedCall(mainCharacter, characterFinishAnimateTime, () =>
                {
                    clickable.GetComponent<Animator>().enabled = true;

                });
            });
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The prize appears 1.3 s after the click, well after the 0.25 s character chain has
            // enabled the clickable's animator.
            LeanTween.delayedCall(1.3f, () =>
            {
                collectable.SetActive(true);
            });
        }

        protected override void EffectRespond(GameObject effect)
        {
        }
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Activated at alpha 0 so the tween fades it in rather than showing it at full opacity
            // first.
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            collectable.SetActive(true);
            CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0f, 1f, 0.2f, 0.6f);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Resets the scale to one after the base places the effect.
            effect.transform.localScale = Vector3.one;
            return effect;
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before the animation starts. It hides the character,
            // moves it up to its layer's parent, closes the game, restores the default audio,
            // shows the win total and reports the change from JACKPOT to NORMAL mode.
            jackpotAnimation.GetComponent<Room2100JackpotWinAnimation>().SetCallBackOnExit(() =>
            {
                mainCharacter.SetActive(false);
                mainCharacter.transform.SetParent(mainCharacter.transform.parent.parent);
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });
            jackpotAnimation.GetComponent<Room2100JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            CollectableSprite langClickableSprite = null;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    langClickableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    langClickableSprite = chineseCollectableSprite;
                    break;
            }
            // Revealed collectables are matched by sprite name against the current set and swapped
            // to the same tier in the new set. Sprites that match no tier are left unchanged. The
            // new set then becomes current, so the next change matches against it.
            for (int i = 0; i < selection.Length; i++)
            {
                Image thisIm = selection[i].collectable.GetComponentInChildren<Image>();
                if (thisIm.sprite.name == collectableSprite.grandSprite.name)
                {
                    thisIm.sprite = langClickableSprite.grandSprite;
                }
                else if (thisIm.sprite.name == collectableSprite.majorSprite.name)
                {
                    thisIm.sprite = langClickableSprite.majorSprite;

                }
                else if (thisIm.sprite.name == collectableSprite.minorSprite.name)
                {
                    thisIm.sprite = langClickableSprite.minorSprite;

                }
                else if (thisIm.sprite.name == collectableSprite.miniSprite.name)
                {
                    thisIm.sprite = langClickableSprite.miniSprite;
                }
            }
            collectableSprite = langClickableSprite;

        }
        protected override void OnClickSelectionRespond(int index)
        {
            // Gates are checked in order: the intro lock, then the slot already being clicked, all
            // picks used, or the 2.1 s cooldown still running.
            if (!enableClick)
            {
                return;
            }
            if (selection[index].hasClicked == true || disableClick == true || delayClickRespond)
            {
                return;
            }
            delayClickRespond = true;
            LeanTween.delayedCall(gameObject, 2.1f, () =>
            {
                delayClickRespond = false;
            });
            selection[index].hasClicked = true;
            // Removing the listeners stops this button from firing again during the round.
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // The pre-increment counts this pick: with totalClickNeeded at 3, the third pick sets
            // disableClick, so a fourth pick is refused.
            disableClick = (++clickCounter >= jackpotHandler.totalClickNeeded);
            // The type is drawn from the handler on each click rather than fixed per slot. A value
            // outside the four cases leaves the sprite unchanged.
            var collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if (selection[index].collectable != null)
            {
                switch (collectableType)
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
                audioManager.PlaySfx(onClickClickableSfx);

            // The progression bar receives the type even when the slot has no collectable object.
            UpdateProgressionBar(collectableType);
        }

    }
}
