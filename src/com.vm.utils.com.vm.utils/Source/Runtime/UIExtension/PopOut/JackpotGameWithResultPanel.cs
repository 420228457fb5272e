/*
 * Chains two child pop-outs inside one panel. The game pop-out is enabled and prepared during
 * pre-active setup, then activated only once the panel's own reveal finishes. When the game
 * reports completion, a coroutine waits resultTriggerDelay seconds and then enables and activates
 * the result pop-out. The result's completion hides the whole panel. Both children get the same
 * parameters and random generator as the panel.
 */
using UnityEngine;
using System.Collections;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class JackpotGameWithResultPanel : PopOutPanel
    {
        [SerializeField]
        PopOutBase gamePopOut = null;

        [SerializeField]
        PopOutBase resultPopOut = null;

        [SerializeField]
        float resultTriggerDelay = 0f;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
            // Setup replaces the child's completed callback with the empty delegate, and the next
            // line adds this panel's handler to it. Repeating ExecuteSetup therefore still leaves
            // only one handler, as long as the registration comes after Setup.
            gamePopOut.Setup(delegate (object[] Param) { }, delegate () { }, parameters);
            gamePopOut.RegisterCompletedCallback(OnGamePopOutCompleted);

            resultPopOut.Setup(delegate (object[] Param) { }, delegate () { }, parameters);
            resultPopOut.RegisterCompletedCallback(OnResultPopoutCompleted);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
            // Only the game is enabled here; the result pop-out stays hidden until TriggerResult
            // turns it on.
            gamePopOut.gameObject.SetActive(true);
            gamePopOut.PreActiveSetup(parameters);
            resultPopOut.PreActiveSetup(parameters);
        }

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
        }

        protected override void DoReveal()
        {
            base.DoReveal();
            // DoReveal is reached from the base panel's OnRevealed, so the game starts only after
            // the show transition has finished.
            gamePopOut.Active();
        }

        protected override void ExecuteCompleted()
        {
            base.ExecuteCompleted();
            // Both children are disabled so that the next showing starts with neither of them
            // visible.
            gamePopOut.gameObject.SetActive(false);
            resultPopOut.gameObject.SetActive(false);
        }

        protected override void OnRandomerSetted(System.Random randomer)
        {
            base.OnRandomerSetted(randomer);
            gamePopOut.SetRandomer(randomer);
            resultPopOut.SetRandomer(randomer);
        }

        void OnGamePopOutCompleted()
        {
            StartCoroutine(TriggerResult());
        }

        IEnumerator TriggerResult()
        {
            yield return new WaitForSeconds(resultTriggerDelay);
            resultPopOut.gameObject.SetActive(true);
            resultPopOut.Active();
        }

        void OnResultPopoutCompleted()
        {
            // Hide plays this panel's out transition, which ends in Completed and this panel's own
            // completion callbacks.
            Hide();
        }
    }
}
