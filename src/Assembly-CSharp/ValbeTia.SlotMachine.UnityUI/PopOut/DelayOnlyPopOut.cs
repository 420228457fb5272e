/*
 * Pop-out with no visuals of its own: on activation it optionally raises "Start" on an external
 * trigger handler, then reports completion after delayDuration seconds.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class DelayOnlyPopOut : PopOutBase {
        [SerializeField] private float  delayDuration;

        [SerializeField] private GenericUnityEventTriggerHandler  externalEventTriggerer;

        protected override void ExecuteSetup( object[] parameters)
        {
            
        }

        protected override void ExecutePreActiveSetup( object[] parameters)
        {
            
        }

        protected override void ExecuteActive()
        {
            // Cancelling first leaves only one pending completion if the pop-out is activated
            // again before the delay ends.
            CancelInvoke("CallComplete");
            Invoke("CallComplete", delayDuration);

            if( externalEventTriggerer != null){
                externalEventTriggerer.TriggerEvent( "Start");
            }
        }

        private void CallComplete()
        {
            Completed();
        }
    }
}
