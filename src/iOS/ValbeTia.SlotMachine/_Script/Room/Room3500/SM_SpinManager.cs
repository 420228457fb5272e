namespace ValbeTia.SlotMachine
{
    /// <summary>The spin manager of Room3500's family, on SM_BaseSpinManager (its GameMode).</summary>
    public class SM_SpinManager : SM_BaseSpinManager
    {
    }
}
