namespace MinoDex.BranoNex
{
    public static class MiniGame
    {
        // Weapon ids of the fish status update.
        public enum Weapon
        {
            LIGHTNING = 3,
            BOMB = 6,
            LUCKYROCK = 10,
            LUCKYLOTOSFLOWER = 11,
        }
    }
}
