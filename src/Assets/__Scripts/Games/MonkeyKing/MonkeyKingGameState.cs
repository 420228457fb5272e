namespace ValbeTia.Arcade.MonkeyKing
{
    // The round as the game controller tells its views: betting closed, betting open, the result shown.
    public enum MonkeyKingGameState
    {
        Waiting,
        Ready,
        Result
    }
}
