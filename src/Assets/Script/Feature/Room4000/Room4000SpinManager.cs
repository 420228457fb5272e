namespace ValbeTia.SlotMachine
{
    /// <summary>The spin manager of Room4000: the free spin type of the server (FreeType) picks the reels that turn wild.</summary>
    public class Room4000SpinManager : ReelSpinManagerV3
    {
    }
}
