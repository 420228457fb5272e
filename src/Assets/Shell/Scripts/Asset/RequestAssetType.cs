namespace Shell.Asset {
	/// <summary>The kind of streamed content whose download progress is followed (one stream a kind).</summary>
	public enum RequestAssetType {
		scene
	}
}
