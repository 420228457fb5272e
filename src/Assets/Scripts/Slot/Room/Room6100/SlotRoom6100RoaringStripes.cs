/*
 * A room slot game that reuses SlotMachineP062, logging a warning before every spin.
 */
using DrataVik.Slot;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom6100RoaringStripes : SlotMachineP062, ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
