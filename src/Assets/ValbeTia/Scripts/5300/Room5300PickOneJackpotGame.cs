/*
 * Runs a single-pick jackpot game in which a paw animation opens the chosen tile.
 * InitializeJackpot shows a transition overlay, waits 5 seconds, and fades it out over 1 second.
 * Only then does it store the type, amount and callback and prepare the board. A click draws the
 * collectable type from jackpotHandler, and PlayPawAnimation swaps the tile for its collectable
 * one second later. The other tiles are not revealed, and most respond hooks are empty, so the
 * coroutine makes the visible change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

// this room is basically same as room5400, there's no big difference. However maybe we will implement more design that's different. so i seperate room5300 from room5400.
namespace ValbeTia.SlotMachine.Game
{
    public class Room5300PickOneJackpotGame : PickOneJackpotGame
    {
        public Animator pawAnimator;
        public AudioClip winPopUpSfx;

        public float idleAnimationDistanceX = 6;
        public float destinationX = 5;
        public float destinationTimeMin = 2;
        public float destinationTimeMax = 3;

        public JackpotTransition5300 jpTransition = null;

        protected override void Awake()
        {
            base.Awake();
            // Starts invisible; InitializeJackpot sets the alpha to 1 when a jackpot begins.
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            pawAnimator.GetComponent<Animator>().Play("Idle");
        }

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // The help page is shown before the base prepares the board.
            HelpManagerV3.GetInstance().Show(1, true);
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // A single pick: the first click sets disableClick, so every later click returns here.
            if (disableClick)
                return;

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            // play paw animation
            StartCoroutine(PlayPawAnimation(index));

            // set the collectable
            var collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            // The sprite is set at once while the collectable is still inactive; it becomes
            // visible when PlayPawAnimation activates it.
            selection[index].collectable.GetComponent<Image>().overrideSprite = collectableSprite.GetSprite(collectableType);

            // ClickableRespond and CollectableRespond are empty in this class, so these calls
            // change nothing.
            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);
         
            // RevealOtherCollectable here only waits, so the other tiles stay closed.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        IEnumerator PlayPawAnimation(int index)
        {
            // Animator states are 1-based, so tile index 0 plays Paw_1. The tile opens after one
            // second.
            pawAnimator.GetComponent<Animator>().Play("Paw_" + (index + 1));
            yield return new WaitForSeconds(1);

            selection[index].clickable.SetActive(false);           
            selection[index].collectable.SetActive(true);
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                // The negative x scale mirrors the clickable horizontally, and each reset sets it
                // again.
                selection[i].clickable.transform.localScale = new Vector2(-0.16f, 0.16f);
               
                if (selection[i].collectable != null) selection[i].collectable.SetActive(false);
                if (selection[i].effect != null) selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;

                //reset alpha
                if(selection[i].clickable.GetComponent<Image>() != null)
                {
                    Color clickableColor = selection[i].clickable.GetComponent<Image>().color;
                    clickableColor.a = selection[i].defaultClickableAlpha;
                    selection[i].clickable.GetComponent<Image>().color = clickableColor;
                }
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }
        }

        /// <summary>
        /// Only a 2 second pause; no other tile is revealed.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(2.0f);
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        // move clickable unintractable animation to the paw animation before showing collectable directly
        protected override void ClickableRespond(GameObject clickable)
        {
        }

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
            // This method has no yield, so it runs as a plain method. The sound plays when it is
            // called, before the base coroutine takes its first step.
            audioManager.PlaySfx(winPopUpSfx);
            return base.ShowJackpotWin();
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // reset the game when no JP or jp amount <= 0
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                // With no jackpot or a zero or negative amount, the callback runs at once and no
                // game is shown.
                if (onFinishedAction != null)
                    onFinishedAction();
                return;
            }

            // The overlay becomes visible and blocks input while the transition plays.
            jpTransition.GetComponent<CanvasGroup>().alpha = 1;
            jpTransition.GetComponent<CanvasGroup>().blocksRaycasts = true;
            jpTransition.Play();

            // Earlier round state is cleared before the game becomes visible.
            ResetGame(); 
            gameObject.GetComponent<CanvasGroup>().alpha = 1;

            // After 5 seconds the game objects turn on and the overlay fades from 1 to 0 over 1
            // second. jackpotType, jackpotWinAmount and onCompleteAction keep their previous
            // values until the fade completes.
            LeanTween.delayedCall(gameObject, 5, () => {
                jackpotBackground.SetActive(true);
                jackpotGame.SetActive(true);
                LeanTween.value(gameObject, 1,0, 1).setOnUpdate((float alpha) => jpTransition.GetComponent<CanvasGroup>().alpha = alpha).setOnComplete(() =>
                    {
                        if (jackpotIntroSfx != null) audioManager.PlaySfx(jackpotIntroSfx);
                        jpTransition.GetComponent<CanvasGroup>().blocksRaycasts = false;
                        jpTransition.GetComponent<JackpotTransition5300>().DestroyPrefab();
                        this.jackpotType = jackpotType;
                        this.jackpotWinAmount = jackpotWinAmount;
                        this.onCompleteAction = onFinishedAction;
                        
                        // The parameter defaults give a board size of 12 and 3 clicks needed.
                        PrepareJackpotGame(jackpotType);
                        PlayJackpotBGM();
                    }
                    );
            });
        }
    }
}
