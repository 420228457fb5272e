/*
 * Logs a warning on every spin, then runs the inherited spin unchanged.
 */
using DrataVik.Slot;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5100Gorilla : SlotMachineP052, ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
