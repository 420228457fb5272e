namespace ValbeTia.SlotMachine.UnityUI
{
}
