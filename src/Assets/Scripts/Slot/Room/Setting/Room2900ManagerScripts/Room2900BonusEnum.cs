namespace ValbeTia.SlotMachine
{
    /// <summary>The feature symbols of room 2900 as its reel manager reads them (GameConstants.Symbol): the free spin and the bonus symbol.</summary>
    public enum Room2900BonusEnum
    {
        Free = GameConstants.Symbol.FREESPIN,
        Bonus = GameConstants.Symbol.BONUS
    }
}
