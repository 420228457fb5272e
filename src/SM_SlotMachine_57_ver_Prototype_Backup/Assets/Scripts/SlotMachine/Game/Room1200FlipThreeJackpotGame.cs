/*
 * Customizes the shared FlipThreeJackpotGame flow for room 1200 by overriding its hooks. It sets
 * the selection child indices and its own clickable fade and collectable particle. It hides a
 * collectable's first child before the base progress-bar display. The win goes to
 * JackpotWinAnimationRoom1200, whose exit callback hides the game, restores default audio and
 * updates the total-win text.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1200FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public GameObject particleEffect;

        protected override void SetSelectionChildrenIndex()
        {
            this.SetupSelection(1, 0, -1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(true);
            clickable.GetComponent<UnityEngine.UI.Image>().TweenAlpha(1, 0, 1);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            // The effect is parented to the collectable, centered at unit local scale, and
            // destroyed after 5 s whatever its own duration.
            GameObject tmpObj = Instantiate(particleEffect);
            tmpObj.transform.parent = collectable.transform;
            tmpObj.transform.localPosition = Vector3.zero;
            tmpObj.transform.localScale = Vector3.one;
            GameObject.Destroy(tmpObj,5);
        }

        /// <summary>
        /// Polls once per frame until layer 0's current state short name matches stopState, then
        /// runs the callback. If that state is never reached, the coroutine never ends.
        /// </summary>
        protected IEnumerator AnimationStopCallBack(Animator targetAnimator, string stopState, System.Action callBackAction = null)
        {
            while (targetAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash(stopState))
            {
                yield return null;
            }

            if (callBackAction != null)
                callBackAction();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.transform.GetChild(0).gameObject.SetActive(false);
            base.ShowCollectableAtProgressionBar(collectable);
        }

        protected override void DoJackpotWinHandler()
        {
           jackpotAnimation.GetComponent<JackpotWinAnimationRoom1200>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            });
            // The callback is set on the same component just before activation, so it is in place
            // when the animation exits.
            jackpotAnimation.GetComponent<JackpotWinAnimationRoom1200>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount,onCompleteAction);
        }
    }
}
