namespace MinoDex.Fish
{
    // Target types of the weapon fish: killing one hands its weapon to the shooter.
    public enum SpecialFishType
    {
        Drill = 201,
        LaserGun = 202,
        BombGun = 203,
    }
}
