namespace MinoDex.Fish
{
    // The three normal guns of the offline round (gun types 0 to 2, before the special weapons of Fish_GunType).
    public enum GUN_TYPE
    {
        NORMAL = 0,
        SPECIAL = 1,
        VIP = 2,
    }
}
