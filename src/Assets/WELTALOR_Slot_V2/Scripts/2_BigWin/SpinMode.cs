using ValbeTia.SlotMachine;

/// <summary>
/// The spin manager's current mode (SpinManager.currentMode) as the classic big win reads it.
/// </summary>
public static class SpinMode
{
    public const int MODE_FREESPIN = GameConstants.GameMode.FREE_SPIN;
}
