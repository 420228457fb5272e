/*
 * Slot game that logs a Unity warning, then runs the inherited spin.
 */
using DrataVik.Slot;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5000Buffalo : SlotMachineP051 , ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            // All actual spin behavior comes from the base class.
            base.DoSpin();
        }
    }
}
