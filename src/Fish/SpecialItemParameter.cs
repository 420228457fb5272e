namespace MinoDex.Fish10
{
    // Indexes into a weapon fish's specialParam.
    public enum SpecialItemParameter
    {
        Amount = 0,
    }
}
