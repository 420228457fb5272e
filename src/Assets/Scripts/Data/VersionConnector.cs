/*
 * Requests the mobile service's app version record with a GET and spreads the JSON answer into
 * DataManager. The URL comes from the environment set through SetEnvironment, and a "?lobby=y"
 * query is added when RequestLobbyInfo is true. OnSuccess always stores the theme and event ids,
 * and with RequestLobbyInfo also fills the download, asset and lobby service endpoints.
 * IsUpdateNeeded reads the same response to set the maintenance flag and decide whether the client
 * must update. It builds the update URL from endpoints that OnSuccess only stores when lobby info
 * was requested.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrataVik.StarterPack;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using Shell.Data;
using DrataVik.StarterPack.Util;



namespace ValbeTia.Net.MobileService {
	public class VersionConnector : BaseConnector {

		public string UpdateUrl { get; set; }
		public int LatestVersion { get; set; }

        public bool RequestLobbyInfo{ get; set; }

        public VersionConnector() : base(null) {
        }

        public override RequestMethod GetRequestMethod() {
			return RequestMethod.GET;
		}

        /// <summary>
        /// Stays UNASSIGNED until SetEnvironment is called, so that call has to come before the URL
        /// is built.
        /// </summary>
        private Shell.Data.Environment target = Shell.Data.Environment.UNASSIGNED;
        public override string GetUrl() {
            return Configuration.Instance.GetServerUrl(target) + "/mobileservice/app/version"+AppendQueries();
		}

        public void SetEnvironment(Shell.Data.Environment target)
        {
            this.target = target;
        }

		public override string InitParameters() {
			return "";
		}      

		/// <summary>
		/// Parses the whole response and writes straight into the shared DataManager instance.
		/// Getting that instance can create it if none exists yet. base.OnSuccess runs last, so all
		/// DataManager fields are set before the base handling continues.
		/// </summary>
		protected override void OnSuccess(string response) {

			var jsonResult = JSON.Parse(response);

            //grabbing endpoint code from mobileService. you can use any code here to change server up on mobile service side
            DataManager.Instance.themeId = (string)jsonResult["meta"]["theme"];
            DataManager.Instance.specialEventIds = ReadAllCode(jsonResult["meta"]["event"].AsArray);

            // Gated by the same flag that adds "?lobby=y" to the URL, so the "version", "api" and
            // "lobby" blocks are read only when they were asked for.
            if (RequestLobbyInfo)
            {
                //grabbing download endpoints from lobby
                DataManager.Instance.serviceManager.downloadUrl = WWW.UnEscapeURL((string)jsonResult["version"]["downloadUrl"]);
                DataManager.Instance.serviceManager.appUrl = WWW.UnEscapeURL((string)jsonResult["version"]["appUrl"]);
                DataManager.Instance.serviceManager.roomUrl = WWW.UnEscapeURL((string)jsonResult["version"]["roomUrl"]);
                DataManager.Instance.serviceManager.iosPlistAPI = WWW.UnEscapeURL((string)jsonResult["api"]["iosPlist"]);
                DataManager.Instance.serviceManager.assetAPI = WWW.UnEscapeURL((string)jsonResult["api"]["asset"]);

                //grabbing service endpoints from lobby
                DataManager.Instance.serviceManager.lobbyServiceUrl = WWW.UnEscapeURL((string)jsonResult["lobby"]["serviceUrl"]);
                // A fresh dictionary on each success keeps the Add calls below from throwing on
                // keys that an earlier response already added. Each enum name doubles as the JSON
                // key under "lobby".
                DataManager.Instance.serviceManager.lobbyServiceApiDict = new Dictionary<DataManager.GameServicesManager.LobbyServiceAPI, string>();
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                    DataManager.GameServicesManager.LobbyServiceAPI.login,
                    (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.login.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                    DataManager.GameServicesManager.LobbyServiceAPI.balance,
                    (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.balance.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                   DataManager.GameServicesManager.LobbyServiceAPI.createShortLogin,
                   (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.createShortLogin.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                   DataManager.GameServicesManager.LobbyServiceAPI.logout,
                   (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.logout.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                  DataManager.GameServicesManager.LobbyServiceAPI.status,
                  (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.status.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                DataManager.GameServicesManager.LobbyServiceAPI.statement,
                (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.statement.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                DataManager.GameServicesManager.LobbyServiceAPI.jackpot,
                (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.jackpot.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                DataManager.GameServicesManager.LobbyServiceAPI.gamelist,
                (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.gamelist.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                DataManager.GameServicesManager.LobbyServiceAPI.gamelogin,
                (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.gamelogin.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
                DataManager.GameServicesManager.LobbyServiceAPI.playerinfo,
                (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.playerinfo.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
               DataManager.GameServicesManager.LobbyServiceAPI.jCasinoForward,
               (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.jCasinoForward.ToString()]);
                DataManager.Instance.serviceManager.lobbyServiceApiDict.Add(
               DataManager.GameServicesManager.LobbyServiceAPI.cashOut,
               (string)jsonResult["lobby"][DataManager.GameServicesManager.LobbyServiceAPI.cashOut.ToString()]);
            }

            base.OnSuccess(response);
		}

        /// <summary>
        /// Turns each element of the event array into its string value, keeping the array order; an
        /// empty array gives an empty list.
        /// </summary>
        private List<string> ReadAllCode(JSONArray jsonArray )
        {
            List<string> result = new List<string>();
            foreach (KeyValuePair<string, JSONNode> kv in jsonArray)
            {
                JSONNode valuePair = (JSONNode)kv;
                result.Add((string)valuePair);
            }
            return result;
        }

		/**This method checks if an update is needed against <i>GameVersionManager</i>. Use <i>IMobileConnector.UpdateUrl</i> if true. */
		public bool IsUpdateNeeded(string response, Action onNoErrorFinishFunction) {
			var jsonResult = JSON.Parse(response);

            var result = jsonResult["version"]["needUpdate"].AsBool;
            var buildNumber = jsonResult["version"]["latestBuildNumber"].AsInt;

			bool isOffline = jsonResult["version"]["isOffline"].AsBool;
			// The maintenance flag is written before any branching, so DataManager reflects the
			// service state whatever this method returns.
			DataManager.Instance.isMaintenance = isOffline;

			if(!isOffline) {
				Debug.Log ( string.Format("Mobile Service (latest) version: <color=orange>{0}</color> Client version <color=orange>{1}</color>", buildNumber, GameVersionManager.VersionCode) );
				if (result || buildNumber > GameVersionManager.VersionCode) {
					string urlUpdate = string.Empty;
					urlUpdate =  DataManager.Instance.serviceManager.downloadUrl+DataManager.Instance.serviceManager.appUrl;

					// Set explicitly because the build-number test alone may be what reached this
					// branch.
					result = true;

					Debug.Log ("<color=orange>Update url: </color>" + urlUpdate);
					UpdateUrl = urlUpdate;
					LatestVersion = buildNumber;
				} else {
					result = false;
					onNoErrorFinishFunction();
				}
			} else {
				// When offline, a maintenance error is reported and the callback is not called.
				// The returned value is the raw "needUpdate" flag from the response.
				AGameHelper.FindGameHelper().ReportError(-1, LanguageManager.CurrentLocaleData().titleMaintenance, "");
			}
			
			return result;
		}

        /// <summary>
        /// Gives an empty string when RequestLobbyInfo is false, so GetUrl then adds nothing after
        /// the path.
        /// </summary>
        public string AppendQueries()
        {
            String result = string.Format("");
            if(RequestLobbyInfo)
            {
                result += "?lobby=y";
            }
            return result;
        }

    }
}
