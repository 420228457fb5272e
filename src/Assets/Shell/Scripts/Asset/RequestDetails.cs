namespace Shell.Asset {
	/// <summary>The version and the bundle urls of a content to download.</summary>
	public class RequestDetails {
		public string version;
		public string[] urls;

		public RequestDetails(string version, string[] urls) {
			this.version = version;
			this.urls = urls;
		}
	}
}
