/*
 * Starts every reel at its current speed with no ramp, then reports the spin complete straight
 * away. No reel is reported as matured individually.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// This executor starts the reels without any transition.
    /// </summary>
    public class PlainSpinExecutor : ReelSpinExecutor
    {
        protected override void ExecuteSpinReels(SpinVariant variant, ReelObject[] reelObjects)
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].StartSpin();
            }
            
            // Reported right after starting; the base class delivers the callback at the end of
            // the frame.
            SpinCompleted();
        }

        protected override void ExecuteSkipExecution()
        {
        }

        public override float GetSpinSpeed()
        {
            // Reads the first reel's speed, so SpinReel must have run with at least one reel.
            return reelObjects[0].spinSpeed;
        }

        public override void ForceMaturizeReelExecution(ReelObject reelObject)
        {
        }
    }
}
