/*
 * Builds the GET URL for the lobby service jackpot endpoint and parses its JSON reply into
 * `JackpotData` records. The URL is the service base URL plus the jackpot API path plus a `?t=`
 * query that carries the current lobby token. `Resolve` checks `details.status`. On 200 it stores
 * the returned token for the next request and rebuilds `AllJackpotDataDictionary`, keyed by
 * jackpot id, from the `jackpots` array. The two static builders read two payload shapes: a
 * positional `Amount` array, or named `SubJackpot` entries.
 */
using System.Collections.Generic;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using ValbeTia.Lobby.Model;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerJackpotConnector : LobbyServiceConnectionManager
    {
		public Dictionary<string, JackpotData> AllJackpotDataDictionary = new Dictionary<string, JackpotData>();
        
        public override string GetUrl()
        {
	        // The token suffix comes from `AppendToken`, so each request uses whatever token the
	        // last successful `Resolve` stored.
	        return  DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.jackpot] + AppendToken();
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string InitParameters()
        {
            // The request is a GET, so no body parameters are sent; all request data travels in
            // the URL.
            return "";
        }

        private string AppendToken()
        {
            return "?t=" + LobbyServiceToken;
        }

        public bool Resolve(string response)
        {
            bool result = false;
            var N = JSON.Parse(response);
            // When the status is anything other than 200, the token and the dictionary stay as
            // they were and the method returns false.
            if (N["details"]["status"].AsInt == 200)
            {
				result = true;
                LobbyServiceToken = N["details"]["token"];
                var _arr = N["jackpots"];
				JSONArray arrNode = _arr.AsArray;

                // The dictionary is cleared first, so jackpots missing from this reply do not
                // linger from an earlier one.
                AllJackpotDataDictionary.Clear();
                foreach (KeyValuePair<string, JSONNode> item in arrNode)
                {
					JackpotData dat = BuildJackpotDataFrom(item);
                    // Removing any entry already stored under this id lets the following `Add`
                    // succeed when the array repeats an id; the later entry wins.
                    if (AllJackpotDataDictionary.ContainsKey(dat.id))
                    {
                        AllJackpotDataDictionary.Remove(dat.id);
                    }
                    AllJackpotDataDictionary.Add(dat.Id, dat);
                }
            }
            return result;
        }

		public static JackpotData BuildJackpotDataFrom(JSONNode node)
        {
			JackpotData toReturn = new JackpotData();
            JSONArray Array_Amount = node["Amount"].AsArray;
            // Amount is read by position: index 0 is grand, 1 major, 2 minor and 3 mini. Each
            // value is read as a double and cast to long, which truncates, so 1234.9 becomes 1234.
            toReturn.grand = (long)Array_Amount[0].AsDouble;
            toReturn.major = (long)Array_Amount[1].AsDouble;
            toReturn.minor = (long)Array_Amount[2].AsDouble;
            toReturn.mini = (long)Array_Amount[3].AsDouble;
            toReturn.id = node["JackpotID"];
            toReturn.name = node["JackpotName"];
            return toReturn;
        }

		public static JackpotData MakeJackpotDataFromLobbyService(JSONNode node)
        {
			JackpotData toReturn = new JackpotData();
            JSONNode n = node["SubJackpot"];
            for (int i = 0; i < n.Count; i++)
            {
                // Each entry sets one tier by its name. A name other than the four listed makes
                // the whole method return null, and a value that is not an integer string makes
                // `long.Parse` throw.
                switch ((string)n[i]["name"])
                {
                    case "Grand":
                        toReturn.grand = long.Parse((string)n[i]["value"]);
                        break;
                    case "Major":
                        toReturn.major = long.Parse((string)n[i]["value"]);
                        break;
                    case "Minor":
                        toReturn.minor = long.Parse((string)n[i]["value"]);
                        break;
                    case "Mini":
                        toReturn.mini = long.Parse((string)n[i]["value"]);
                        break;
                    default:
                        return null;
                }
            }
            return toReturn;
        }
    }
}
