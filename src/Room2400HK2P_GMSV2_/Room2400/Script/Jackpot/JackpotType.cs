using ValbeTia.SlotMachine;

/// <summary>
/// The server's jackpot type of a won jackpot as the jackpot games and win animations read it (numbers as
/// GameConstants.Jackpot).
/// </summary>
public static class JackpotType
{
    public const int Grand = GameConstants.Jackpot.GRAND;
    public const int Major = GameConstants.Jackpot.MAJOR;
    public const int Minor = GameConstants.Jackpot.MINOR;
    public const int Mini = GameConstants.Jackpot.MINI;

    public const int GRAND_JACKPOT = Grand;
    public const int MAJOR_JACKPOT = Major;
    public const int MINOR_JACKPOT = Minor;
    public const int MINI_JACKPOT = Mini;

    public const int GRAND = Grand;
    public const int MAJOR = Major;
    public const int MINOR = Minor;
    public const int MINI = Mini;
}
