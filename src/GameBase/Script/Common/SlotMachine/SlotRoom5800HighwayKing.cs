/*
 * Slot machine that takes all behavior from SlotMachineP059 and only logs a warning before each
 * spin.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5800HighwayKing : SlotMachineP059, DrataVik.Slot.ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
