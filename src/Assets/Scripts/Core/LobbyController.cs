/*
 * Hosts the web lobby in a UniWebView and links it to native asset downloads and game launches.
 * The page sends "shell" messages that name an action. The handler then registers games with
 * AssetDownloadManager, queues scene bundle requests, answers cache checks, and passes session
 * data to AdaptiveGameManager through LaunchGame before changing scene. Replies go back to the
 * page as JavaScript calls on window.shellListener, built by NotifyCocosLobby. A shared download
 * counter starts and stops a single progress-reporting coroutine. Preload and TestLoadTournament
 * drive the same launch path from fixed inputs in place of page messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Shell;
using Shell.Asset;
using Shell.Data;
using Shell.Stucture;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Shell.Lobby {
	public class LobbyController : MonoBehaviour {
		/// <summary>
		/// Set in the inspector; Awake falls back to the first UniWebView found in the scene when
		/// this is left empty.
		/// </summary>
		[SerializeField] private UniWebView webView;

		/// <summary>
		/// Game ids checked by exact string equality in IsShowBarBlackBarGame; a listed id launches
		/// with the black bar off, and any other id launches with it on.
		/// </summary>
		private string[] hideBlackBarIds = { 
			"810002", 
			"810001",
			"AC005",
			"820001", 
			"AC004",
			"AC007",
			"AC009", 
			"AC008", 
			"AC013", 
			"AC010",
			"AC011", 
			"AC012", 
			"AC014",
			"AC015", 
			"AC001", 
		};

		/// <summary>
		/// Game ids for which LaunchGame tells SceneLoader to hide the loading screen on its own;
		/// unlisted ids pass false. Matching is exact, so "0" does not match "00".
		/// </summary>
		private string[] autoHideLoadingIds = {
			"810002",
			"810001",
			"AC005",
			"820001",
			"AC004",
			"AC007",
			"AC009",
			"AC008",
			"AC013",
			"AC010",
			"AC011",
			"AC012",
			"AC014",
			"AC015",
			"AC001",
			"0",
			"1",
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"100",
			"101",
			"102",
			"103",
			"104",
			"105",
			"106",
			"107",
			"200",
			"201",
			"300",
			"301",
			"302",
			"303",
			"304",
			"2700",
			"2900"
		};

		/// <summary>
		/// Count of downloadGame requests whose completion callback has not yet run. Going from 0
		/// to 1 starts downloadCR and returning to 0 stops it, so only one progress loop runs at a
		/// time.
		/// </summary>
		private int ongoingDownloadCount = 0;

		/// <summary>
		/// Handle to the running ReportDownloadProgress coroutine, kept so that the last finished
		/// download can stop it.
		/// </summary>
		private Coroutine downloadCR;

		/// <summary>
		/// Holds the "t" query value that TestTourLogin returns.
		/// </summary>
		private string testTourRawData;

		private void Awake() {
			if (webView == null) {
				webView = FindObjectOfType<UniWebView>();
			}
		}

		/// <summary>
		/// Builds the landing URL from the configured base plus the m7 and ct query values and
		/// loads it. It also turns off back navigation, sends links to the external browser and
		/// hooks the message, page-finished and error handlers. Show is called only once the page
		/// sends notifyReady.
		/// </summary>
		private void Start() {
			if (webView != null) {
				// Example: with app key _live22cash and a ClientPlatform enum value of 2, the
				// query becomes "?m7=gKd2&ct=ybb2".
				var url = Configuration.lobbyLandingUrl + "?m7=" + GetM7Mapping() + "&ct=" + GetCTMapping();
				webView.Load(url);
				webView.SetBackButtonEnabled(false);
				webView.SetAllowBackForwardNavigationGestures(false);
				webView.SetOpenLinksInExternalBrowser(true);
				webView.SetContentInsetAdjustmentBehavior(UniWebViewContentInsetAdjustmentBehavior.Never);
				webView.OnMessageReceived += OnWebViewReceivedMessage;
				webView.OnPageFinished += OnWebViewLoadCompleted;

				webView.OnPageErrorReceived += WebView_OnPageErrorReceived;
			}
		}

		private void WebView_OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage) {
			Debug.LogError("code: " + errorCode + ", message: " + errorMessage);
		}

		/// <summary>
		/// After every page load, defines a global responseCheckGameCached function that forwards
		/// to window.shellListener, so page scripts can call it by its bare name.
		/// </summary>
		private void OnWebViewLoadCompleted(UniWebView _webView, int _status, string _message) {
			webView.AddJavaScript("function responseCheckGameCached(a, b) { window.shellListener.responseCheckGameCached(a, b); }", payload => { });
		}

		/// <summary>
		/// Maps the current app key to the m7 query value; any key not listed falls back to the
		/// same value as _calmebex.
		/// </summary>
		private string GetM7Mapping() {
			var result = "";
			switch (Configuration.Instance.CurrentAppKey) {
				case AppKey._calmebex:
					result = "N9ic";
					break;
				case AppKey._live22cash:
					result = "gKd2";
					break;
				case AppKey._live22gbl:
					result = "w6HT";
					break;
				case AppKey._belsavio:
					result = "16Sy";
					break;
				default:
					result = "N9ic";
					break;
			}
			return result;
		}

		/// <summary>
		/// ct is "ybb" followed by the numeric value of the ClientPlatform enum; for example, value
		/// 1 gives "ybb1".
		/// </summary>
		private string GetCTMapping() {
			return "ybb" + (int)Configuration.Instance.ClientPlatform;
		}

		/// <summary>
		/// Acts only on messages whose path is "shell" and dispatches on the "action" arg. Args is
		/// indexed directly, so a shell message without "action" throws KeyNotFoundException.
		/// </summary>
		private void OnWebViewReceivedMessage(UniWebView webview, UniWebViewMessage message) {
			if (message.Path.Equals("shell")) {
				Debug.LogError("action: " + message.Args["action"]);
				// notifyReady is tested in its own if and is not part of the else-if chain below.
				// The loading overlay is hidden 0.3 s after the view is shown.
				if (message.Args["action"] == "notifyReady") {
					webView.Show();
					StartCoroutine(DelayHideLoading(0.3f));
				}

				if (message.Args["action"] == "downloadGame") {
					if (message.Args.ContainsKey("gameId") && message.Args.ContainsKey("fileName")) {
						string downloadingGameId = message.Args["gameId"];
						string downloadingFilename = message.Args["fileName"];
						// A game that AssetDownloadManager does not yet know is first registered
						// with an empty entry built from its id and file name, so that the request
						// below has bundle URLs to fetch.
						if (!AssetDownloadManager.Instance.GetIsIdInsideDictionary(downloadingGameId)) {
							GameData gameData = new GameData(downloadingGameId, downloadingFilename, 506);
							AssetDownloadManager.Instance.AddEmptyRequestContent(gameData);
						}
						// Completion callback: tells the page which request id finished, then
						// decrements the shared counter and stops the progress coroutine once the
						// counter reaches zero.
						System.Action<string, RequestData> requestDataAction = (requestId, requestData) => {
							NotifyCocosLobby("notifyGameDownloadCompleted", new string[] { "'" + requestId + "'" });
							ongoingDownloadCount--;
							if (ongoingDownloadCount == 0) {
								StopCoroutine(downloadCR);
								downloadCR = null;
							}
						};
						AssetDownloadManager.Instance.CreateAssetContentRequest(downloadingGameId, RequestType.scene, requestDataAction);
						// Example: two downloads started back to back take the count to 1 and then
						// 2. Only the first starts ReportDownloadProgress, and the loop stops when
						// the second completion brings the count back to 0.
						ongoingDownloadCount++;
						if (ongoingDownloadCount == 1) {
							downloadCR = StartCoroutine(ReportDownloadProgress());
						}
					}
				}

				else if (message.Args["action"] == "loadGame") {
					// loadGame needs all five args. tMethod defaults to "none", which keeps the
					// token unchanged, and tourData and gameMode default to null. The launch runs
					// inside the request's completion callback.
					if (AllArgsExists(message.Args, new string[] { "gameId", "fileName", "serverUrl", "token", "playerName" })) {
						AssetDownloadManager.Instance.CreateAssetContentRequest(message.Args["gameId"], RequestType.scene, (requestId, requestData) => {
							Debug.Log("Load scene " + message.Args["fileName"]);
							LaunchGame(message.Args["gameId"], message.Args["fileName"], message.Args["serverUrl"], message.Args["token"], message.Args.ContainsKey("tMethod") ? message.Args["tMethod"] : "none", message.Args["playerName"], (message.Args.ContainsKey("tourData")) ? message.Args["tourData"] : null, (message.Args.ContainsKey("gameMode")) ? message.Args["gameMode"] : null);
						});
					}
				}

				else if (message.Args["action"] == "checkGameCached") {
					if (message.Args.ContainsKey("gameId") && message.Args.ContainsKey("fileName")) {
						string checkGameId = message.Args["gameId"];
						string checkFilename = message.Args["fileName"];
						if (!AssetDownloadManager.Instance.GetIsIdInsideDictionary(checkGameId)) {
							GameData gameData = new GameData(checkGameId, checkFilename, 505);
							AssetDownloadManager.Instance.AddEmptyRequestContent(gameData);
						}
						// A game counts as cached when the manager reports that no scene download
						// is needed. The bool is lowercased because C# prints "True"/"False" and
						// the page expects the JavaScript literals true/false.
						bool result = !AssetDownloadManager.Instance.GetIsRequiredDownload(RequestType.scene, checkGameId);
						NotifyCocosLobby("responseCheckGameCached", new string[] { checkGameId, result.ToString().ToLower() });
					}
				}

				else if (message.Args["action"] == "checkGamesCached") {
					if (message.Args.ContainsKey("data")) {
						// Batch form: data is a URI-escaped JSON array of {gameId, fileName}
						// objects. Each entry is registered if it is unknown and answered with
						// {gameId, status}. The reply array is URI-escaped and wrapped in single
						// quotes so the page receives it as one string literal; an empty input
						// array still gets a reply, the escaped form of [].
						JSONNode datas = JSON.Parse(Uri.UnescapeDataString(message.Args["data"])).AsArray;
						JSONArray responseObject = new JSONArray();
						for (int i = 0; i < datas.Count; i++) {
							string checkId = (string)datas[i]["gameId"];
							string checkPath = (string)datas[i]["fileName"];
							if (!AssetDownloadManager.Instance.GetIsIdInsideDictionary(checkId)) {
								GameData gameData = new GameData(checkId, checkPath, 505);
								AssetDownloadManager.Instance.AddEmptyRequestContent(gameData);
							}
							bool result = !AssetDownloadManager.Instance.GetIsRequiredDownload(RequestType.scene, checkId);
							JSONObject obj = new JSONObject();
							obj.Add("gameId", checkId);
							obj.Add("status", result);
							responseObject.Add(obj);
						}
						string jsonResult = "'" + Uri.EscapeDataString(responseObject.ToString()) + "'";
						NotifyCocosLobby("responseCheckGamesCached", new string[] { jsonResult });
					}
				}
				else if (message.Args["action"] == "reportError") {
					Debug.LogError(message.Args["sozai"]);
				}
				else if (message.Args["action"] == "launchExternal") {
					if (AllArgsExists(message.Args, new string[] { "url" })) {
						// The url arrives URI-escaped and is unescaped before it is opened outside
						// the app.
						Application.OpenURL(Uri.UnescapeDataString(message.Args["url"]));
					}
				}
			}
		}

		/// <summary>
		/// Runs after notifyReady; hides the shared loading overlay once the delay has passed.
		/// </summary>
		private IEnumerator DelayHideLoading(float delay) {
			yield return new WaitForSeconds(delay);
			LoadingController.Instance.HideLoading();
		}

		/// <summary>
		/// Every 0.5 s, reports the current scene request's operation id (quoted as a JS string)
		/// and its progress to the page. The loop never ends by itself; only the counter logic in
		/// the downloadGame callback stops it.
		/// </summary>
		private IEnumerator ReportDownloadProgress() {
			while (true) {
				yield return new WaitForSeconds(0.5f);
				StreamedContentReference streamedContentReference = AssetDownloadManager.Instance.GetStreamedContentReference(RequestAssetType.scene);
				NotifyCocosLobby("notifyDownloadProgress", new string[] { "'" + streamedContentReference.currentRequestData.operationId + "'", streamedContentReference.GetDownloadProgress().ToString() });
			}
		}
		
		/// <summary>
		/// Builds "window.shellListener.method(p1,p2);" by joining the parameters with commas,
		/// without quoting or escaping them, so callers must pass ready-made JavaScript literals.
		/// Example: "responseCheckGameCached" with {"7","true"} gives
		/// window.shellListener.responseCheckGameCached(7,true);. A success is logged only when the
		/// result code is "0".
		/// </summary>
		private void NotifyCocosLobby(string method, string[] parameters) {
			string evaluateMethod = "window.shellListener." + method + "(";
			for (int i = 0; i < parameters.Length; i++) {
				evaluateMethod += parameters[i];
				if (i < parameters.Length - 1) {
					evaluateMethod += ",";
				}
			}
			evaluateMethod += ");";
			webView.EvaluateJavaScript(evaluateMethod, payload => {
				if (payload.resultCode.Equals("0")) {
					Debug.Log("calling cocos lobby suceess: " + method);
				}
			});
		}

		/// <summary>
		/// Returns true only if every key is present; an empty key list returns true.
		/// </summary>
		private bool AllArgsExists(Dictionary<string, string> oriDict, string[] argKeys) {
			for (int i = 0; i < argKeys.Length; i++) {
				if (!oriDict.ContainsKey(argKeys[i])) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Points asset downloads at a fixed server and room path, picks a game id and file name
		/// from index, then registers and requests that game's scene bundles. It then runs
		/// LoginToLobby to get credentials and launch. An index outside 0–8 keeps the defaults "0"
		/// and "SM_SlotRoom01". The changed static Configuration paths also apply to every later
		/// GetBundleUrls call.
		/// </summary>
		public void Preload(int index) {
			Configuration.assetDownloadUrl = "https://assets-uat.example";
			Configuration.roomDownloadPath = "/android/rooms";
			string gameId = "0";
			string filename = "SM_SlotRoom01";
			if (index == 0) {
				gameId = "0";
				filename = "SM_SlotRoom01";
			}

			if (index == 1) {
				gameId = "1";
				filename = "SM_SlotRoom02";
			}

			if (index == 2) {
				gameId = "2";
				filename = "SM_SlotRoom03";
			}

			if (index == 3) {
				gameId = "3";
				filename = "SM_SlotRoom04";
			}

			if (index == 4) {
				gameId = "4";
				filename = "SM_SlotRoom05";
			}

			if (index == 5) {
				gameId = "5";
				filename = "SM_SlotRoom06";
			}

			if (index == 6) {
				gameId = "6";
				filename = "SM_SlotRoom07";
			}
			if (index == 7) {
				gameId = "7";
				filename = "SM_SlotRoom08";
			}

			if (index == 8) {
				gameId = "100";
				filename = "SM_SlotRoom100";
			}

			if (index == 0) {
				gameId = "100";
				filename = "SM_SlotRoom100";
			}

			if (index == 1) {
				gameId = "101";
				filename = "SM_SlotRoom101";
			}
			if (index == 2) {
				gameId = "103";
				filename = "SM_SlotRoom103";
			}

			if (index == 3) {
				gameId = "104";
				filename = "SM_SlotRoom104";
			}

			if (index == 4) {
				gameId = "105";
				filename = "SM_SlotRoom105";
			}
			if (index == 5) {
				gameId = "106";
				filename = "SM_SlotRoom106";
			}
			if (index == 6) {
				gameId = "107";
				filename = "SM_SlotRoom107";
			}

			if (index == 7) {
				gameId = "200";
				filename = "SM_SlotRoom200";
			}

			if (index == 8) {
				gameId = "201";
				filename = "SM_SlotRoom201";
			}
			// The completion of this preload request only logs; the launch happens in
			// LoginToLobby.
			System.Action<string, RequestData> requestDataAction = (requestId, requestData) => {
				Debug.LogError("completed liao");
			};
			if (!AssetDownloadManager.Instance.GetIsIdInsideDictionary(gameId)) {
				GameData gameData = new GameData(gameId, filename, 506);
				AssetDownloadManager.Instance.AddEmptyRequestContent(gameData);
			}
			AssetDownloadManager.Instance.CreateAssetContentRequest(gameId, RequestType.scene, requestDataAction);
			StartCoroutine(LoginToLobby(gameId, filename, null));
		}

		/// <summary>
		/// Runs the tournament login chain, stores the value it returns, then preloads index 0.
		/// </summary>
		public void TestLoadTournament() {
			StartCoroutine(TestTourLogin((rawdata) => {
				testTourRawData = rawdata;
				Preload(0);
			}));
		}

		/// <summary>
		/// Two chained POSTs: a lobby login whose operator id and token feed a game login. The game
		/// login's URL and game token are then used to launch the game.
		/// </summary>
		IEnumerator LoginToLobby(string gameId, string fileName, string tourRawData) {
			JSONObject requestObject = new JSONObject();
			requestObject.Add("playerLoginId", "TEST_LOGIN_ID_1");
			requestObject.Add("playerPassword", "TEST_PASSWORD_1");
			requestObject.Add("appKey", "calmebex");
			requestObject.Add("clientType", 2);
			string url = "https://lobby.example/MobileLobbyWS.svc/login";
			UnityWebRequest request = new UnityWebRequest(url, "POST");
			byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			JSONNode responseObject = JSON.Parse(request.downloadHandler.text);
			JSONObject requestObject2 = new JSONObject();
			requestObject2.Add("clientType", 2);
			requestObject2.Add("gameId", gameId);
			requestObject2.Add("lang", "en-us");
			requestObject2.Add("opId", responseObject["player"]["operatorId"]);
			requestObject2.Add("token", responseObject["details"]["token"]);
			url = "https://lobby.example/mobilelobbyws.svc/gamelogin";
			request = new UnityWebRequest(url, "POST");
			jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject2.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			responseObject = JSON.Parse(request.downloadHandler.text);
			Debug.LogError(request.responseCode);
			string gameUrl = (string)responseObject["gameLogin"]["url"];
			// Decodes only when an escape is present. WebUtility.UrlDecode also turns '+' into a
			// space, so a plain URL that contains '+' keeps it.
			if (gameUrl.Contains("%")) {
				gameUrl = System.Net.WebUtility.UrlDecode(gameUrl);
			}
			yield return new WaitForSeconds(2);
			// Keeps only the first name of a bundle list that uses ", " as its separator. For
			// example, "A, B" splits on ',' into "A" and " B", and "A" is loaded. "A,B" with no
			// space stays unchanged.
			if (fileName.Contains(", ")) {
				fileName = fileName.Split(',')[0];
			}
			// The launch runs in the completion callback of a further request for the same scene.
			AssetDownloadManager.Instance.CreateAssetContentRequest(gameId, RequestType.scene, (requestId, requestData) => {
				LaunchGame(gameId, fileName, gameUrl, (string)responseObject["gameLogin"]["gameToken"], "none", "testplayer", null, null);
			});
		}

		/// <summary>
		/// Six chained POSTs: lobby login, game login for a fixed game id, tournament login,
		/// current session lookup, room lookup and room join. The "t" query value of the join
		/// response's GameUrl is passed to the callback.
		/// </summary>
		IEnumerator TestTourLogin(Action<string> callback) {
			JSONObject requestObject = new JSONObject();
			requestObject.Add("playerLoginId", "TEST_LOGIN_ID_2");
			requestObject.Add("playerPassword", "TEST_PASSWORD_2");
			requestObject.Add("appKey", "calmebex");
			requestObject.Add("clientType", 2);
			string url = "https://lobby-uat.example/LobbyService/MobileLobbyWS.svc/login";
			UnityWebRequest request = new UnityWebRequest(url, "POST");
			byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			JSONNode responseObject = JSON.Parse(request.downloadHandler.text);
			string opToken = (string)responseObject["details"]["token"];
			string operatorId = (string)responseObject["player"]["operatorId"];
			requestObject = new JSONObject();
			requestObject.Add("clientType", 2);
			requestObject.Add("lang", "en-us");
			requestObject.Add("opId", operatorId);
			requestObject.Add("token", opToken);
			requestObject.Add("gameId", "700009");
			url = "https://lobby-uat.example/LobbyService/mobilelobbyws.svc/gamelogin";
			request = new UnityWebRequest(url, "POST");
			jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			responseObject = JSON.Parse(request.downloadHandler.text);
			Debug.LogError(request.responseCode);
			string gameLoginToken = (string)responseObject["gameLogin"]["gameToken"];
			requestObject = new JSONObject();
			requestObject.Add("GameId", "700009");
			requestObject.Add("Token", gameLoginToken);
			url = "https://tournament-uat.example/TournamentEvent/Game/Login";
			request = new UnityWebRequest(url, "POST");
			jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			responseObject = JSON.Parse(request.downloadHandler.text);
			Debug.LogError(request.downloadHandler.text);
			requestObject = new JSONObject();
			requestObject.Add("Token", gameLoginToken);
			requestObject.Add("Type", 1);
			url = "https://tournament-uat.example/TournamentEvent/Game/CurrentSessionInfo";
			request = new UnityWebRequest(url, "POST");
			jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			responseObject = JSON.Parse(request.downloadHandler.text);
			string sessionId = (string)responseObject["Session"]["Id"];
			Debug.LogError(request.downloadHandler.text);
			// With no current session, waits 5 s, restarts the whole chain in a new coroutine and
			// ends this one. The callback therefore runs only from a run that finds a session.
			if (sessionId == null) {
				yield return new WaitForSeconds(5f);
				StartCoroutine(TestTourLogin(callback));
				yield break;
			}
			requestObject = new JSONObject();
			requestObject.Add("SessionId", sessionId);
			requestObject.Add("Token", gameLoginToken);
			url = "https://tournament-uat.example/TournamentEvent/Game/CurrentRoomInfo";
			request = new UnityWebRequest(url, "POST");
			jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			responseObject = JSON.Parse(request.downloadHandler.text);
			Debug.LogError(request.downloadHandler.text);
			// The room id is the integer before the first '|' of the first room's Info string, so
			// "12|x" gives 12. int.Parse throws if that part is not numeric.
			int roomid = int.Parse(((string)responseObject["Rooms"].AsArray[0]["Info"]).Split('|')[0]);
			requestObject = new JSONObject();
			requestObject.Add("SessionId", sessionId);
			requestObject.Add("RoomId", roomid);
			requestObject.Add("Token", gameLoginToken);
			requestObject.Add("TargetPlatform", 2);
			url = "https://tournament-uat.example/TournamentEvent/Game/JoinRoom";
			request = new UnityWebRequest(url, "POST");
			jsonToSend = new System.Text.UTF8Encoding().GetBytes(requestObject.ToString());
			request.uploadHandler = new UploadHandlerRaw(jsonToSend);
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/json");
			yield return request.SendWebRequest();
			responseObject = JSON.Parse(request.downloadHandler.text);
			Uri uri= new Uri((string)responseObject["GameUrl"]);
			// ParseQueryString decodes the query, and Get returns null when "t" is absent.
			callback(System.Web.HttpUtility.ParseQueryString(uri.Query).Get("t"));
		}

		/// <summary>
		/// Unescapes the server URL and decodes the token according to tokenMethod: "base64" turns
		/// Base64 into UTF-8 text, "euri" URI-unescapes, and any other value leaves the token as it
		/// is. It then works out the game mode and remaining seconds from the optional mode JSON,
		/// stores everything on AdaptiveGameManager and changes to the scene named by fileName.
		/// With no mode data, the mode stays -99 and the remaining time stays 0.
		/// </summary>
		private void LaunchGame(string gameId, string fileName, string rawServerUrl, string rawToken, string tokenMethod, string playerName, string tournamentRawData, string gameModeRawData) {
			int gameMode = -99;
			long gameModeRemainingTime = 0;
			string serverUrl = Uri.UnescapeDataString(rawServerUrl);
			string token = rawToken;
			if (tokenMethod == "base64") {
				token = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(rawToken));
			} else if (tokenMethod == "euri") {
				token = Uri.UnescapeDataString(token);
			}
			string modeString = null;
			if (gameModeRawData != null) {
				modeString = Uri.UnescapeDataString(gameModeRawData);
			}
			if (modeString != null) {
				JSONNode response = JSON.Parse(modeString);
				gameMode = response["mode"].AsInt;
				// Remaining time is endTs minus the current Unix time in seconds. For example,
				// endTs 1000 with a current time of 940 gives 60, and an endTs already in the past
				// gives a negative value.
				TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
				int timestampInSecond = (int)t.TotalSeconds;
				gameModeRemainingTime = response["endTs"].AsInt - timestampInSecond;
				Debug.LogError(gameModeRemainingTime);
			}

			Integrate.AdaptiveGameManager.Instance.CurrentGameMode = gameMode;
			Integrate.AdaptiveGameManager.Instance.CurrentGameModeRemainingTime = gameModeRemainingTime;
			Integrate.AdaptiveGameManager.Instance.TournamentRawData = tournamentRawData;

			Integrate.PlayerData playerData = new Integrate.PlayerData();
			playerData.playerName = playerName;
			Integrate.AdaptiveGameManager.Instance.LoginGameUrl = serverUrl;
			Integrate.AdaptiveGameManager.Instance.LoginGameToken = token;
			Integrate.GameData gameData = new Integrate.GameData();
			gameData.gameId = gameId;
			gameData.Scene = fileName;
			Integrate.AdaptiveGameManager.Instance.loginData = playerData;
			Integrate.AdaptiveGameManager.Instance.CurrentRunningGameData = gameData;
			// The black-bar flag is true unless the id is in hideBlackBarIds.
			// AnticipateLoadGameScene receives it before the scene change starts.
			bool showBlackBar = IsShowBarBlackBarGame(gameId);
			Integrate.AdaptiveGameManager.Instance.AnticipateLoadGameScene(showBlackBar);
			SceneLoader.ChangeScene(gameData.Scene, true, IsAutoHideLoadingGame(gameId));
		}

		private bool IsShowBarBlackBarGame(string gameId) {
			for (int i = 0; i < hideBlackBarIds.Length; i++) {
				if (hideBlackBarIds[i] == gameId) {
					return false;
				}
			}
			return true;
		}

		private bool IsAutoHideLoadingGame(string gameId) {
			for (int i = 0; i < autoHideLoadingIds.Length; i++) {
				if (autoHideLoadingIds[i] == gameId) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Describes one game's scene bundles to AssetDownloadManager: its id, a version string and
		/// its file names expanded per platform. Bundle URLs are built from the static
		/// Configuration paths each time they are requested, not at construction, so they reflect
		/// whatever those paths hold at that moment.
		/// </summary>
		public class GameData : IStreamableAsset {
			private string gameId;
			private int version;
			private string[] platformBundles;

			public GameData(string gameId, string gameFileName, int version) {
				this.gameId = gameId;
				this.version = version;
				platformBundles = ProcessDelimiterString(gameFileName, Configuration.Instance.PlatformPrefix);
			}

			string IStreamableAsset.GetId() {
				return gameId;
			}

			RequestDetails IStreamableAsset.GetRequestAssetDetails(RequestType _type) {
				return new RequestDetails(version.ToString(), GetBundleUrls());
			}

			RequestType IStreamableAsset.GetRequestType() {
				return RequestType.scene;
			}

			/// <summary>
			/// Appends each bundle to assetDownloadUrl + roomDownloadPath, adding a '/' between
			/// them if one is missing. For example, "base/rooms" and "android_A.unity3d" give
			/// "base/rooms/android_A.unity3d". Returns null when the file name was null.
			/// </summary>
			public string[] GetBundleUrls() {
				string serverPath = Configuration.assetDownloadUrl + Configuration.roomDownloadPath;
				if (platformBundles != null) {
					string[] bundleFullPathUrls = new string[platformBundles.Length];
					for (int i = 0; i < platformBundles.Length; i++) {
						bundleFullPathUrls[i] = CheckAppendSeparatorToServerPath(serverPath) + platformBundles[i];
					}
					return bundleFullPathUrls;
				} else {
					return null;
				}
			}

			private string[] ProcessDelimiterString(string data) {
				if (data == null) {
					return null;
				}
				return Regex.Split(data, @"\s*,\s*");
			}

			/// <summary>
			/// Returns null or empty input unchanged; otherwise makes sure the path ends with a
			/// slash.
			/// </summary>
			private string CheckAppendSeparatorToServerPath(string url) {
				if (string.IsNullOrEmpty(url)) {
					return url;
				}

				if (url.EndsWith("/", StringComparison.Ordinal)) {
					return url;
				}
				return url + "/";
			}

			/// <summary>
			/// Splits on commas, dropping the whitespace around them, and turns each name into
			/// prefix_name.unity3d, adding '_' to the prefix if it lacks one. For example, prefix
			/// "android" with "RoomA , RoomB" gives "android_RoomA.unity3d" and
			/// "android_RoomB.unity3d". A trailing comma gives an empty piece, which becomes just
			/// the prefix plus the extension.
			/// </summary>
			private string[] ProcessDelimiterString(string data, string platformPrefix) {
				if (data == null) {
					return null;
				}
				if (!platformPrefix.EndsWith("_", StringComparison.Ordinal)) {
					platformPrefix = platformPrefix + "_";
				}

				const string extension = ".unity3d";
				string[] strComponents = Regex.Split(data, @"\s*,\s*");
				for (int i = 0; i < strComponents.Length; i++) {
					strComponents[i] = string.Format("{0}{1}{2}", platformPrefix, strComponents[i], extension);
				}
				return strComponents;
			}
		}
	}
}
