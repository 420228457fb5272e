namespace Shell.Asset {
	/// <summary>One content request: the id of the content it downloads.</summary>
	public class RequestData {
		public string operationId;

		public RequestData(string operationId) {
			this.operationId = operationId;
		}
	}
}
