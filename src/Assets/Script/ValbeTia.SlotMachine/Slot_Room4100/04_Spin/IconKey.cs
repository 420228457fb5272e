namespace ValbeTia.SlotMachine
{
    /// <summary>The symbol codes of room 4100 (GameConstants.Symbol: the scatter starts the free spins).</summary>
    public static class IconKey
    {
        public enum Icon_Key
        {
            Scatter = GameConstants.Symbol.FREESPIN
        }
    }
}
