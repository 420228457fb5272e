/*
 * Uses SlotMachineP055 unchanged, except that each spin logs a warning before the base spin runs.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5402LaughingBuddha : SlotMachineP055, DrataVik.Slot.ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
