/*
 * Hosts two child pop-outs in sequence: a game pop-out that shows first, and a result pop-out that
 * appears resultTriggerDelay seconds after the game completes. Both children receive this panel's
 * setup parameters and random source. The panel hides itself once the result pop-out completes.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BonusGameWithResultPanel : PopOutPanel
    {
        [SerializeField] PopOutBase gamePopOut;
        [SerializeField] PopOutBase resultPopOut;
        [SerializeField] float resultTriggerDelay;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            // The children get no-op callbacks, so their completion reaches this panel only
            // through the registered completed callbacks.
            gamePopOut.Setup((Param) => { }, () => { }, parameters);
            gamePopOut.RegisterCompletedCallback(OnGamePopOutCompleted);

            resultPopOut.Setup((Param) => { }, () => { }, parameters);
            resultPopOut.RegisterCompletedCallback(OnResultPopoutCompleted);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // Game PopOut will start popup process directly
            gamePopOut.gameObject.SetActive(true);

            // The result pop-out is prepared up front so that it only needs activating when the
            // game ends.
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

            // Game popout will start presentation
            gamePopOut.Active();
        }

        protected override void ExecuteCompleted()
        {
            base.ExecuteCompleted();

            // Deactivating both children here leaves them hidden until the next showing, where the
            // game is reactivated in ExecutePreActiveSetup and the result after its delay.
            gamePopOut.gameObject.SetActive(false);
            resultPopOut.gameObject.SetActive(false);
        }

        /// <summary>
        /// Passing the same instance makes both children draw from one random sequence.
        /// </summary>
        protected override void OnRandomerSetted(System.Random randomer)
        {
            base.OnRandomerSetted(randomer);

            gamePopOut.SetRandomer(randomer);
            resultPopOut.SetRandomer(randomer);
        }

        void OnGamePopOutCompleted()
        {
            StartCoroutine(TriggerResult());

            FireBlankCustomFunction();
        }

        System.Collections.IEnumerator TriggerResult()
        {
            yield return new UnityEngine.WaitForSeconds(resultTriggerDelay);

            resultPopOut.gameObject.SetActive(true);
            resultPopOut.Active();
        }

        void OnResultPopoutCompleted()
        {
            Hide();
        }
    }
}
