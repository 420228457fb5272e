/*
 * Base class for the lobby service connectors that gives them shared access to the lobby token.
 * The LobbyServiceToken property does not store the token itself; it reads and writes
 * DataManager.Instance.lobbyToken. Every subclass therefore sees the value most recently set
 * there, by this property or by any other code.
 */
using DrataVik.StarterPack.Net;
using SimpleJSON;
using Shell.Data;
using ValbeTia.DB;
using ValbeTia.Log;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public abstract class LobbyServiceConnectionManager : BaseConnector
    {
        protected LobbyServiceConnectionManager()
        {

        }
        private static string lobbyServiceToken;
        protected static string LobbyServiceToken {
            get
            {
                return DataManager.Instance.lobbyToken;
            }
            set {
                DataManager.Instance.lobbyToken = value;
            }
        }
    }
}
