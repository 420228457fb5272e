using ValbeTia.SlotMachine;

/// <summary>
/// The server's game mode of the round (SpinManager.currentMode) as the card bonus game reads it:
/// a bonus pick, or a pick that wins the jackpot game.
/// </summary>
public static class GAMEMODE_TYPE
{
    public const int BONUSMODE = GameConstants.GameMode.BONUS;
    public const int JACKPOTMODE = GameConstants.GameMode.JACKPOT;
}
