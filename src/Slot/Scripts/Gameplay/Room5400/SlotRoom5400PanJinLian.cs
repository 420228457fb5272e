/*
 * A Room5400 slot machine that logs a warning on each spin and then spins exactly as
 * SlotMachineP055 does.
 */
using UnityEngine;
using UnityEngine.UI;
using DrataVik;
using DrataVik.Slot;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5400PanJinLian : SlotMachineP055, ISlotGame
    {
        public override void DoSpin()
        {
            UnityEngine.Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
