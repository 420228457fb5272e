namespace MinoDex.Fish10
{
    // Target types of the special fish (22 to 99) that the gun needs to tell apart.
    public enum TargetFishType
    {
        LightingGroupFish = 23,
    }
}
