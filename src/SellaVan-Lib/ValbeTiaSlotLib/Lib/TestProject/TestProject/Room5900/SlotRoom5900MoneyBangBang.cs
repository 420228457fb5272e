/*
 * Slot game class that logs a warning on every spin, then runs the base spin.
 */
using DrataVik.Slot;
namespace ValbeTia.SlotMachine
{
    public class SlotRoom5900MoneyBangBang : SlotMachineP060, ISlotGame
    {
        public override void DoSpin()
        {
            UnityEngine.Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
