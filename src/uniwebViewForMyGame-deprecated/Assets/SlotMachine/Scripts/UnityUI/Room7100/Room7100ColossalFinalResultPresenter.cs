/*
 * Runs the colossal final calculation at the end of a respin sequence, or resumes a colossal state
 * that already existed at login. On the first pre-presentation it asks the reel presenter whether
 * the player logged in mid-colossal. If so, completion waits for the presenter's continue button,
 * followed by a half-second delay. Otherwise the final calculation runs only when the feature
 * triggered and no respin remains.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100ColossalFinalResultPresenter : CustomResultPresentCandidate 
    {
        [SerializeField]
        private SlotMachineController smc;
        
        [SerializeField]
        private Room7100ColossalReelPresenter reelPresenter;
        /// <summary>
        /// Makes the login check happen once, on the first pre-presentation only.
        /// </summary>
        private bool firstCheckBool = false;
        private bool loginFromExistColossal = false;

        private void Awake()
        {
            if (smc == null)
            {
                smc = FindObjectOfType<SlotMachineController>();
            }
            // reelPresenter has no lookup fallback like smc, so it must be assigned in the
            // inspector.
            reelPresenter.eventTrigger.onContinueButtonClicked.AddListener(ReelPresentPanelContinueButtonClicked);
        }

        protected override void ExecutePrePresentation()
        {
            if (!firstCheckBool)
            {
                loginFromExistColossal = reelPresenter.OnLoggedInChecking();
            }
            firstCheckBool = true;
        }
        
        protected override void ExecutePresentation()
        {
            // In the logged-in case nothing runs here; completion comes from the continue button
            // handler.
            if (!loginFromExistColossal)
            {
                if (reelPresenter.Triggered && smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
                {
                    reelPresenter.DoFinalCalculation(NotifyPresentationCompleted);    
                }
                else
                {
                    NotifyPresentationCompleted();
                }
            }
        }
        
        protected override bool IsPresentationAvailable()
        {
            return loginFromExistColossal || reelPresenter.Triggered;
        }

        private void ReelPresentPanelContinueButtonClicked()
        {
            if (loginFromExistColossal)
            {
                // Cleared so later spins take the normal calculation path.
                loginFromExistColossal = false;
                CommonFunction.DelayCall(this, 0.5f, NotifyPresentationCompleted);
            }
        }
    }
}
