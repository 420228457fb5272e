namespace Shell.Data {
    /// <summary>The client platform; its number is the clientType the services take.</summary>
    public enum GameClientPlatform {
        PC = 1,
        Android = 2,
        IOS = 3,
        Mac = 4
    }
}
