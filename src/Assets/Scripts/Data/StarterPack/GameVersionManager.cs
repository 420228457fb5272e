namespace DrataVik.StarterPack.Util {
    /// <summary>The client's build number, which the version service's latest build is held against.</summary>
    public static class GameVersionManager {
        public static int VersionCode = 1;
    }
}
