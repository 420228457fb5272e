namespace MinoDex.Fish4
{
    public static class P8Code
    {
        // Target types of the group fish; a target type above BOSS_TARGET is a boss that explodes as a bomb.
        public static class TARGET_TYPE
        {
            public const int DRAGON_1 = 102;
            public const int CROCODILE = 105;
            public const int DRAGON_2 = 107;
            /// <summary>
            /// The test is "above", so a target type equal to BOSS_TARGET is not a boss.
            /// </summary>
            public const int BOSS_TARGET = 300;
        }
    }
}
