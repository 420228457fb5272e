namespace MinoDex.Fish
{
    // Gun types sent to and received from the fish server: the normal guns are 0 to 2,
    // the special weapons follow.
    public enum Fish_GunType
    {
        Lightning = 3,
        Drill = 4,
        Laser = 5,
        BombCrab = 6,
        FireStorm = 9,
    }
}
