using System.Collections.Generic;

namespace Shell.Data {
    /// <summary>
    /// The build's configuration: app key, platform, environment, languages, and the mobile
    /// service each environment uses. The service URLs are settings: they point at this machine.
    /// </summary>
    public class Configuration {
        public static string lobbyLandingUrl = "http://127.0.0.1:8080/lobby";
        public static string assetDownloadUrl = "http://127.0.0.1:8080";
        public static string roomDownloadPath = "/rooms";

        private static Configuration instance;

        public static Configuration Instance {
            get {
                if (instance == null) {
                    instance = new Configuration();
                }
                return instance;
            }
        }

        public Dictionary<Environment, string> serverUrls = new Dictionary<Environment, string> {
            { Environment.DEV, "http://127.0.0.1:8080" },
            { Environment.UAT, "http://127.0.0.1:8080" },
            { Environment.PROD, "http://127.0.0.1:8080" }
        };

        public AppKey CurrentAppKey { get; set; } = AppKey._calmebex;
        public Environment CurrentEnvironment { get; set; } = Environment.DEV;
        public GameClientPlatform ClientPlatform { get; set; } = GameClientPlatform.Android;
        public string[] CurrentSupportedLanguage { get; set; } = { "en-us", "zh-cn" };
        public string CurrentDefaultLanguage { get; set; } = "en-us";

        public string CurrentAppKeyString {
            get { return CurrentAppKey.ToString().TrimStart('_'); }
        }

        public string PlatformPrefix {
            get { return ClientPlatform.ToString().ToLowerInvariant(); }
        }

        /// <summary>The mobile service of an environment; UNASSIGNED stands for the current one.</summary>
        public string GetServerUrl(Environment environment) {
            if (environment == Environment.UNASSIGNED) {
                environment = CurrentEnvironment;
            }
            return serverUrls[environment];
        }
    }
}
