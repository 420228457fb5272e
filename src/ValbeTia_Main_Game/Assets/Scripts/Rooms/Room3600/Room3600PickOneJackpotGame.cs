/*
 * Runs a pick-one jackpot bonus in which the selectable items swim back and forth. Each item gets
 * a random start direction and idle frame, then a LeanTween move that starts the next leg when it
 * ends and flips the sprite. InitializeJackpot fades the canvas in, stores the jackpot data and
 * calls PrepareJackpotGame, which shows help, lets the base class set up the board and restarts
 * the swimming. One click stops all swimming, takes the result from jackpotHandler, shows its
 * sprite in categeoryObj and checks the win. The reveal of the other items is only a zero-second
 * wait, and the win coroutine opens PopupObj with its sound first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.Game  {
    public class Room3600PickOneJackpotGame : PickOneJackpotGame
    {
        //Jackpot Complete Popup
        public GameObject PopupObj;
        public GameObject categeoryObj;
        public AudioClip winPopUpSfx;

        
        protected override void Awake()
        {
            base.Awake();

            // Starts fully transparent; InitializeJackpot fades the CanvasGroup in.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
        }

        public float idleAnimationDistanceX = 6f;
        /// <summary>
        /// Each swim leg goes to plus or minus destinationX and takes a random time between
        /// destinationTimeMin and destinationTimeMax seconds.
        /// </summary>
        public float destinationX = 5f;
        public float destinationTimeMin = 2f;
        public float destinationTimeMax = 3f;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            HelpManagerV3.GetInstance().Show(6);

            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // Clears tweens left from an earlier round before starting new ones, so each item has
            // a single self-restarting move.
            StopAllFish();
            FishStartMoving();
        }

        public void StopAllFish()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Cancelling an item's tweens also ends its StartDirection chain, because each leg
                // is started only from the completion of the one before.
                LeanTween.cancel(selection[i].clickable.gameObject);
            }
        }

        public void FishStartMoving()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // The int overload of Range excludes 2, so randomX is 0 or 1. A 1 sends the item
                // toward -destinationX and mirrors its X scale to face that way.
                int randomX = UnityEngine.Random.Range(0, 2);
                float posX = destinationX;

                if (randomX == 1)
                {
                    posX = -(destinationX);
                    selection[i].clickable.transform.localScale = new Vector2(-selection[i].clickable.transform.localScale.x, selection[i].clickable.transform.localScale.y);
                }


                // A random normalized start time keeps the idle animations out of step with each
                // other.
                selection[i].clickable.GetComponent<Animator>().Play("Idle", 0, UnityEngine.Random.Range(0f, 1f));

                StartDirection(selection[i].clickable, posX);
            }
        }

        public void StartDirection(GameObject obj, float _destX)
        {

            float randomTime = UnityEngine.Random.Range(destinationTimeMin, destinationTimeMax);

            // Each leg reverses the target when it completes and starts the next (5, then -5, then
            // 5) and mirrors the X scale to face the new way. The chain runs until the tweens on
            // obj are cancelled.
            LeanTween.moveLocalX(obj, _destX, randomTime).setOnComplete(() => {
                            
                _destX = -_destX;
                StartDirection(obj, _destX);

                obj.transform.localScale = new Vector2(-obj.transform.localScale.x, obj.transform.localScale.y);

            });
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // A single pick ends the game: disableClick is set below, and every later click
            // returns here.
            if (disableClick)
            {
                return;
            }


            selection[index].hasClicked = true;
            
            // Drops the button's listeners, so the same item cannot fire again.
            selection[index].buttonComponent.onClick.RemoveAllListeners();


            disableClick = true;

            // The result comes from jackpotHandler, not from which item was clicked. categeoryObj
            // shows its sprite when it is assigned.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (categeoryObj != null)
            {
                categeoryObj.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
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

           

            // Kept in a field so it can be stopped; RevealOtherCollectable here only waits a
            // zero-second yield.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            

            CheckJackpotWin();

        }

        protected override void ResetSelectionObject()
        {
            // Restores every item for a new round. Items are set active with a fixed mirrored 0.16
            // scale, which undoes any flips left from swimming. Collectables and effects are
            // hidden, and hasClicked is cleared.
            for (var i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                //Fish Scale
                selection[i].clickable.transform.localScale = new Vector2(-0.16f, 0.16f);


                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }

                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;

                if (selection[i].clickable.GetComponent<Image>() != null)
                {
                    Color clickableColor = selection[i].clickable.GetComponent<Image>().color;
                    clickableColor.a = selection[i].defaultClickableAlpha;
                    selection[i].clickable.GetComponent<Image>().color = clickableColor;
                    
                }

                selection[i].collectable.transform.localScale = Vector3.one;

                selection[i].clickable.GetComponent<Image>().color = UnityEngine.Color.white;
            }
        }

        public override IEnumerator RevealOtherCollectable()
        {
            //Disabled Reval Animation
            yield return new WaitForSeconds(0);
        }


        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Plays the Click state and freezes every item, not just the clicked one.
            clickable.GetComponent<Animator>().Play("Click");
            StopAllFish();
        }

        /// <summary>
        /// Left empty, so the picked item's collectable stays hidden; the result is shown through
        /// categeoryObj instead.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {

       
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            
        }

        protected override IEnumerator ShowJackpotWin()
        {
            // Not an iterator itself, so the sound and popup happen as soon as the method is
            // called. This is before the caller starts iterating the base coroutine.
            audioManager.PlaySfx(winPopUpSfx);
            PopupObj.SetActive(true);

            return base.ShowJackpotWin();

        }


        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            
            // No jackpot, or an amount of zero or less, skips the game and calls onFinishedAction
            // straight away.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            // Hides the popup left over from the last win before a new round starts.
            PopupObj.SetActive(false);
            
            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);

            gameObject.GetComponent<CanvasGroup>().alpha = 0;

            // Fades this object's CanvasGroup from 0 to 1 over one second; the tween is attached
            // to jackpotGame.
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
    }
}
