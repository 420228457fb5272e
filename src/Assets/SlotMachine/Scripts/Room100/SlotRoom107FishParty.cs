/*
 * Slot room that adds no members; all its behavior comes from SlotMachineCoconut.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom107FishParty : SlotMachineCoconut
    {

    }
}
