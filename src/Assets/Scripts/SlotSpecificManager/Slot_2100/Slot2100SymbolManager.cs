using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot2100SymbolManager : SymbolManager
    {
        #region Animation
        public override void AnimateIcon()
        {
            //Don't play animation when the win multiplier is showing
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            base.AnimateIcon();
        }
        #endregion
    }
}
