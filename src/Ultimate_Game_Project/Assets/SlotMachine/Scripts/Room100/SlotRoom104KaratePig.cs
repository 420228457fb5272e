/*
 * Slot room with no members of its own; SlotMachineCoconut provides all behavior.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom104KaratePig : SlotMachineCoconut
    {

    }
}
