/*
 * Base component for starting the reels of a presenter. Setup stores two callbacks, and SpinReel
 * stores the reels and hands them to the subclass's ExecuteSpinReels. Subclasses report each reel
 * reaching full speed through IndividualReelSpinMatured, and the end of the start phase through
 * SpinCompleted.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Servers as a executor for spinning the Reel Object in a Reel Presentor.
    /// </summary>
    public abstract class ReelSpinExecutor: MonoBehaviour
    {
        public enum SpinVariant
        {
            NormalSpin, QuickSpin
        }
        
        protected ReelObject[] reelObjects;
        private Action onReelSpinCompletedCallback;
        private Action<ReelObject> onIndividualReelSpinMaturedCallback;
        
        protected abstract void ExecuteSpinReels(SpinVariant variant, ReelObject[] reelObjects);
        protected abstract void ExecuteSkipExecution();

        public abstract float GetSpinSpeed();
        public abstract void ForceMaturizeReelExecution(ReelObject reelObject);
        
        public void Setup(Action onReelSpinCompletedCallback, Action<ReelObject> onIndividualReelSpinMaturedCallback)
        {
            this.onReelSpinCompletedCallback = onReelSpinCompletedCallback;
            this.onIndividualReelSpinMaturedCallback = onIndividualReelSpinMaturedCallback;
        }

        public void SpinReel(SpinVariant spinVariant, ReelObject[] reelObjects)
        {
            this.reelObjects = reelObjects;
            this.ExecuteSpinReels(spinVariant, reelObjects);
        }

        public void SkipExecution()
        {
            this.ExecuteSkipExecution();
        }

        protected void IndividualReelSpinMatured(ReelObject reelObject)
        {
            // Called without a null check, so Setup must be called before any subclass reports a
            // matured reel.
            onIndividualReelSpinMaturedCallback(reelObject);
        }
        
        protected void SpinCompleted()
        {
            // The completion callback is not run synchronously; it is deferred by a coroutine on
            // this component.
            StartCoroutine(ExecuteSpinCompleted());
        }

        private IEnumerator ExecuteSpinCompleted()
        {
            // The callback fires at the end of the current frame.
            yield return new WaitForEndOfFrame();
            if (onReelSpinCompletedCallback != null)
            {
                onReelSpinCompletedCallback();
            }
        }
    }
}
