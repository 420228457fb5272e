namespace Shell.Data
{
    /// <summary>
    /// The platform the client runs on (Configuration.ClientPlatform), sent to the game servers as the client id.
    /// </summary>
    public enum GameClientPlatform
    {
        PC,
        Mac,
        Android,
        IOS
    }
}
