/*
 * Slot room with an empty body; every behavior is inherited from SlotMachineCoconut.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom101GeorgiePorgie : SlotMachineCoconut
    {

    }
}
