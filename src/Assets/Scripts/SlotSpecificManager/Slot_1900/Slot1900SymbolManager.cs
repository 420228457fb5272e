/*
 * Adjusts how symbols look for one slot. Icon animation is skipped during a big win. The highlight
 * pass keeps a symbol at full brightness when it is special for the current mode, is a jackpot
 * icon with a jackpot to pay, or is winning, and dims it to half otherwise.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot1900SymbolManager : SymbolManager
    {
        #region Animation
        /// <summary>
        /// The early return skips base.AnimateIcon completely, so none of the base class's
        /// animation handling runs for that call.
        /// </summary>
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

        #region Symbol
        public override void HighLightWinAndSpecialSymbol()
        {
            //check if icon is free spin, (and fade out if number of free spin = 0)
            Color colors = new Color(1, 1, 1, 1);
            // The branches are tested in order and the first match wins. Each of the first five
            // sets plain white, so only a symbol matching none of them reaches the dim branch.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 2)
            {
                colors = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE && Icon == 23 && currentSlotMachine.spinManager.slotdata.freeSpinAdd > 0)
            {
                colors = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.BONUS && Icon == 3)
            {
                colors = new Color(1, 1, 1, 1);
            }
            else if (currentSlotMachine.spinManager.slotdata.jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && currentSlotMachine.spinManager.slotdata.jackpotAmount > 0 && Icon == 5)
            {
                colors = new Color(1, 1, 1, 1);
            }
            else if (isWinningSymbol)
            {
                colors = new Color(1, 1, 1, 1);
            }
            else
            {
                // Halving red, green and blue while keeping alpha at 1 darkens the sprite without
                // making it see-through.
                colors = new Color(0.5f, 0.5f, 0.5f, 1);
            }

            // The tint goes on the tk2dSprite of the object that GetSymbolObject returns.
            GetSymbolObject().GetComponent<tk2dSprite>().color = colors;
        }
        #endregion
    }
}
