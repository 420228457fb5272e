namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols of the Room3700 reels as its spin and reel managers test them: wild 1, the bomb (free spin) 2,
    /// the characters 201-203 and their 6201-6203 twins (the Christopher sprites are 201), the shield 204.
    /// No caller shows the scatter's number: GameConstants.Symbol.SCATTER.
    /// </summary>
    public enum Icon3700
    {
        Wild3700 = GameConstants.Symbol.WILD,
        Bomb3700 = 2,
        Scatter3700 = GameConstants.Symbol.SCATTER,
        BlackChristopher = 201,
        BlackBrody = 202,
        BlackAnthoty = 203,
        ShieldBlack = 204,
        RedChristopher = 6201,
        RedBrody = 6202,
        RedAnthoty = 6203
    }
}
