namespace MinoDex.Fish
{
    // A fish's specialType as the server sends it (specialEffectObj[specialType - 7] shows its effect).
    public enum SpecialType
    {
        Dynamite = 7,
        Boom = 8,
    }
}
