/*
 * A slot game whose spin logs a warning and then runs the inherited SlotMachineP056 spin
 * unchanged.
 */
using DrataVik;
using DrataVik.Slot;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5500GodOfWealth : SlotMachineP056, ISlotGame
    {
        public override void DoSpin()
        {
            UnityEngine.Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
