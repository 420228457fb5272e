namespace MinoDex.Fish4
{
    // A fish's specialType as the server sends it: the gold fish is picked by the lock of 300,
    // the silver fish and the obstacle by the lock of 301 (as in the other games' 7 and 8).
    public enum eSpecialFish
    {
        Gold = 7,
        Silver = 8,
        Obstacle = 9,
    }
}
