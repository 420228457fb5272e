/*
 * Slot room that adds no members, so SlotMachineCoconut supplies all its behavior.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom100SantaSurprise : SlotMachineCoconut
    {

    }
}
