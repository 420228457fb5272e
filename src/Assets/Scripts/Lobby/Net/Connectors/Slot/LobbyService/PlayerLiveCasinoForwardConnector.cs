/*
 * Builds the GET URL used to forward the player to a live casino provider. It joins the lobby
 * service base URL, the path stored under jCasinoForward and a query with token, locale and
 * provider code. If looking up that path throws, a warning is logged and the path is left empty,
 * so a URL is still returned.
 */
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerLiveCasinoForwardConnector : LobbyServiceConnectionManager
    {
        /// <summary>
        /// Static, so a value set through SetProvider on any instance is used by all instances
        /// until set again; it starts at 0.
        /// </summary>
        static int providerCode;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            string joinCasinoLink = "";
            try
            {
                joinCasinoLink = DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.jCasinoForward];
            }
            catch
            {
                Debug.LogWarning("Missing LobbyServiceAPI url, default to none");
                joinCasinoLink = "";
            }

            return DataManager.Instance.serviceManager.lobbyServiceUrl + joinCasinoLink + AppendToken();
        }

        public override string InitParameters()
        {
            return "";
        }

        public void SetProvider(int provider)
        {
            providerCode = provider;
        }

        string AppendToken()
        {
            // Example: token "abc", locale "en" and provider 3 give "?t=abc&lang=en&prov=3".
            return string.Format("?t={0}&lang={1}&prov={2}", LobbyServiceToken, LanguageManager.LocaleString, providerCode);
        }


    }
}
