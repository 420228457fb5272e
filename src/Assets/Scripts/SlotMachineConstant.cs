using ValbeTia.SlotMachine;

/// <summary>
/// The classic slot's constants as its bonus managers read them: the server's game mode of the round
/// (Grand: a jackpot game is won) and the status of a successful answer.
/// </summary>
public static class SlotMachineConstant
{
    public enum GameMode
    {
        Normal = GameConstants.GameMode.NORMAL,
        FreeSpin = GameConstants.GameMode.FREE_SPIN,
        Bonus = GameConstants.GameMode.BONUS,
        Grand = GameConstants.GameMode.JACKPOT
    }

    public enum ErrorCode
    {
        SUCCESS = 200
    }
}
