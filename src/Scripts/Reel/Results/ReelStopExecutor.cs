/*
 * Abstract base for components that stage the stopping of the reels. Setup stores the callbacks
 * that subclasses invoke when a reel's stop matures, when it finishes, and when all reels have
 * stopped, then runs subclass setup. PreStopSetup must run before each stop sequence; it records
 * the reel count and the speed and resets the finished counter. HandleReelStop then forwards each
 * reel with a stop variant derived from its flags.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public abstract class ReelStopExecutor : MonoBehaviour
    {
        /// <summary>
        /// Set by PreStopSetup and passed to ExecuteReelStop as expectedSpinSpeed.
        /// </summary>
        private float expectedMaxSpeed;
        protected float ExpectedMaxSpeed;
        protected System.Action allReelsStopFinished;
        protected System.Action<ReelObject> onReelStopMatured;
        protected System.Action<ReelObject> onReelStopFinished;

        protected int reelCount;

        /// <summary>
        /// Reset to zero on every PreStopSetup.
        /// </summary>
        protected int stopFinishedCount;

        public void Setup(System.Action allReelsStopFinished, System.Action<ReelObject> onReelStopMatured,
            System.Action<ReelObject> onReelStopFinished)
        {
            this.allReelsStopFinished = allReelsStopFinished;
            this.onReelStopMatured = onReelStopMatured;
            this.onReelStopFinished = onReelStopFinished;
            
            ExecuteSetup();
        }

        public void PreStopSetup(int reelCount, float expectedMaxSpeed)
        {
            this.expectedMaxSpeed = expectedMaxSpeed;
            this.reelCount = reelCount;
            stopFinishedCount = 0;
            ExecutePreStopSetup();
        }

        public void HandleReelStop(ReelObject reelObject, bool skipping, bool isQuickSpin)
        {
            // Skipping takes precedence: skipping true and isQuickSpin true gives Skipping; both
            // false gives NormalSpinStop.
            ExecuteReelStop(reelObject, skipping, expectedMaxSpeed,
                skipping ? ReelStopVariant.Skipping : isQuickSpin ? ReelStopVariant.QuickSpinStop : ReelStopVariant.NormalSpinStop);
        }

        public void CancelPresentation()
        {
            ExecuteCancelPresentation();
        }

        public void OnSkip()
        {
            ExecuteOnSkip();
        }

        public abstract float DurationUntilCurrentPresentationStop();
        
        protected abstract void ExecuteSetup();
        protected abstract void ExecutePreStopSetup();
        protected abstract void ExecuteCancelPresentation();
        protected abstract void ExecuteReelStop(ReelObject reelObject, bool skipping, float expectedSpinSpeed, ReelStopVariant variant);
        /// <summary>
        /// Optional hook; by default a skip does nothing.
        /// </summary>
        protected virtual void ExecuteOnSkip()
        {
        }
        
        public enum ReelStopVariant
        {
            NormalSpinStop,
            QuickSpinStop,
            Skipping
        }
    }
}
