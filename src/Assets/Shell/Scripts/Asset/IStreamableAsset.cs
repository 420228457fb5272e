namespace Shell.Asset {
	/// <summary>Content that the AssetDownloadManager can download: its id, its kind and its bundles.</summary>
	public interface IStreamableAsset {
		string GetId();
		RequestDetails GetRequestAssetDetails(RequestType _type);
		RequestType GetRequestType();
	}
}
