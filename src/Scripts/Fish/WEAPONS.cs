namespace MinoDex.Fish
{
    // The bullet type each normal gun of the offline round fires.
    public enum WEAPONS
    {
        NORMAL = 0,
        SPECIAL = 1,
        VIP = 2,
    }
}
