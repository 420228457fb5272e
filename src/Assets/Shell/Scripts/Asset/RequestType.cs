namespace Shell.Asset {
	/// <summary>What a content request downloads: a game's scene bundles.</summary>
	public enum RequestType {
		scene
	}
}
