/*
 * Slot room with an empty body; all behavior is inherited from SlotMachineCoconut.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom106DolphinQuest : SlotMachineCoconut
    {

    }
}
