namespace ValbeTia.SlotMachine
{
    /// <summary>The special symbols of room 5600 (GameConstants.Symbol): the free spin symbol, the picker (bonus) symbol, the jackpot symbol.</summary>
    public enum IconCode
    {
        Free = GameConstants.Symbol.FREESPIN,
        Picker = GameConstants.Symbol.BONUS,
        Jackpot = GameConstants.Symbol.JACKPOT
    }
}
