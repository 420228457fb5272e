using UnityEngine;

namespace MinoDex.BranoNex{
	/// <summary>
	/// 用於集中存放系統變數的公用class。
	/// </summary>
	public class ArcadeConfiguration {
		/// <summary>
		/// 測試版本檢查更新的網址
		/// </summary>
		public const string UAT_VERSION_URL = "http://203.0.113.20:8080/func/jsx/sixflower_check_mobile_version";
		/// <summary>
		/// 遊戲大廳hall場景名稱
		/// </summary>
		public const string SCENE_LOBBY = "FishLobby";
		/// <summary>
		/// 遊戲登入login場景名稱
		/// </summary>
		public const string SCENE_LOGIN = "FishLogin";
	}
	
}
