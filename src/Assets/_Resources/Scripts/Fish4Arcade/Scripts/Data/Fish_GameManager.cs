namespace MinoDex.Fish4
{
    public static class Fish_GameManager
    {
        // The round id a Game starts with: Init (-1) means no round is running yet.
        public static class GameStatus
        {
            public const int Init = -1;
            /// <summary>
            /// Start is 1, not 0, so a round id of 0 matches neither state.
            /// </summary>
            public const int Start = 1;
        }
    }
}
