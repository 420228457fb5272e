namespace MinoDex.BranoNex
{
    // Target types of the weapon fish.
    public enum TargetItem : uint
    {
        DRILL_ITEM = 201,
        LASER_ITEM = 202,
        BOMB_ITEM = 203,
    }
}
