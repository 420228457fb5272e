namespace MinoDex.Fish
{
    // The weapon fish of the data manager's offline round: killing the ice fish hands the drill (gun 4),
    // the bomb fish the laser (gun 5); the others pay out.
    public enum FISH_TYPE
    {
        ICE_FISH = 201,
        BOMB_FISH = 202,
    }
}
