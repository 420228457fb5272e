namespace MinoDex.Fish
{
    // The environment code that the host hands to GameImpl.OnInitialize.
    public enum GameEnvironment_Fish
    {
        UAT = 0,
        LIVE = 1,
    }
}
