namespace ValbeTia.SlotMachine
{
    /// <summary>The spin manager of Room5200: the free spin type of the server (FreeType) sets the pre-free-spin selection's game.</summary>
    public class Room5200SpinManager : ReelSpinManagerV3
    {
    }
}
