namespace Shell.Data {
    /// <summary>The server environment a build talks to; its number is the environment code the games receive.</summary>
    public enum Environment {
        UNASSIGNED = -1,
        DEV = 0,
        UAT = 1,
        PROD = 2
    }
}
