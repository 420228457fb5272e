namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbol codes of room 5402 (Laughing Buddha): the specials as GameConstants.Symbol numbers them (the scatter
    /// starts the free spins), the regular ones as its line manager orders them (201-204, then 101-104).
    /// WILD_COIN_PRIZE, the wild that pays a coin prize, takes the extra wild's code (GameConstants.Symbol.EXTRA_WILD):
    /// nothing in the room shows its number.
    /// </summary>
    public enum RoomSymbolList
    {
        WILD = GameConstants.Symbol.WILD,
        SCATTER = GameConstants.Symbol.FREESPIN,
        BONUS = GameConstants.Symbol.BONUS,
        WILD_COIN_PRIZE = GameConstants.Symbol.EXTRA_WILD,
        JACKPOT = GameConstants.Symbol.JACKPOT,
        A = 101,
        K = 102,
        Q = 103,
        J = 104,
        GOLD_BAR = 201,
        LANTERNS = 202,
        DRAGON = 203,
        BUDDHA = 204
    }
}
