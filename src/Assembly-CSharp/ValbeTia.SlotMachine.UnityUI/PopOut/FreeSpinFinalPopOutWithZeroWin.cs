/*
 * Routes a free-spin result to one of two child panels: a zero-win panel when the amount in the
 * first parameter is 0, otherwise the normal panel. Both children are set up together and start
 * inactive. Only the chosen one is prepared and activated. Completion of either child completes
 * this pop-out and deactivates both.
 */
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinFinalPopOutWithZeroWin : PopOutBase {
        [UnityEngine.SerializeField] private PopOutPanel normalWinPopOutPanel, zeroWinPopOutPanel;

        protected override void ExecuteSetup( object[] parameters)
        {
            base.ExecuteSetup( parameters);

            // Custom messages from the child are forwarded through this pop-out; the second
            // callback passed to the child does nothing.
            normalWinPopOutPanel.Setup( FireCustomMessage, () => {}, parameters);
            normalWinPopOutPanel.EventTriggerReference.completed.AddListener( PopOutCompleted);

            zeroWinPopOutPanel.Setup( FireCustomMessage, () => {}, parameters);
            zeroWinPopOutPanel.EventTriggerReference.completed.AddListener( PopOutCompleted);

            zeroWinPopOutPanel.gameObject.SetActive( false);
            normalWinPopOutPanel.gameObject.SetActive( false);
        }

        long winAmount;

        protected override void ExecutePreActiveSetup( object[] parameters)
        {
            base.ExecutePreActiveSetup( parameters);

            // Stored so that ExecuteActive activates the same child that was prepared here; the
            // parameter must be a boxed long.
            winAmount = (long)parameters[0];

            if ( winAmount == 0) {
                zeroWinPopOutPanel.PreActiveSetup( parameters);
            }else{
                normalWinPopOutPanel.PreActiveSetup( parameters);
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if ( winAmount == 0) {
                zeroWinPopOutPanel.gameObject.SetActive( true);
                zeroWinPopOutPanel.Active();
            }else{
                normalWinPopOutPanel.gameObject.SetActive( true);
                normalWinPopOutPanel.Active();
            }
        }

        /// <summary>
        /// Completion is reported before the children are deactivated.
        /// </summary>
        private void PopOutCompleted()
        {
            Completed();
            zeroWinPopOutPanel.gameObject.SetActive( false);
            normalWinPopOutPanel.gameObject.SetActive( false);

        }
    }
}
