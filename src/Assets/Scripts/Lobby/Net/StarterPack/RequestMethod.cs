namespace DrataVik.StarterPack.Net {
    /// <summary>The HTTP method a connector sends its request with.</summary>
    public enum RequestMethod {
        GET,
        POST
    }
}
