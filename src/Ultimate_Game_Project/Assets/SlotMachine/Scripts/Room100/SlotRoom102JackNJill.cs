/*
 * Slot room that declares nothing new and relies entirely on SlotMachineCoconut.
 */
namespace ValbeTia.SlotMachine
{
    public class SlotRoom102JackNJill : SlotMachineCoconut
    {

    }
}
