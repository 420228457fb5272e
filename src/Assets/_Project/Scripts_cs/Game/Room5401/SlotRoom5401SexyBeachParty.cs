/*
 * Slot machine class for room 5401 built on SlotMachineP055. DoSpin logs a warning, then runs the
 * base spin. The free-spin, pre-free-spin and focus hooks are overridden with empty bodies.
 */
using UnityEngine;
using DrataVik;
using DrataVik.Slot;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5401SexyBeachParty : SlotMachineP055, ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }

        #region ISlotGame implementation

        public override void DoFreeSpin()
        {
        }
  
        public override void DoPreFreeSpin()
        {
        }

        public override void RequestFocus(SlotGameBehaviour slotGameBehaviour)
        {
        }

        #endregion
    }
}
