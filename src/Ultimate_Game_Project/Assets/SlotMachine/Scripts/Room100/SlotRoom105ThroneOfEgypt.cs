/*
 * Slot room that adds nothing and takes all its behavior from SlotMachineCoconut.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom105ThroneOfEgypt : SlotMachineCoconut
    {

    }
}
