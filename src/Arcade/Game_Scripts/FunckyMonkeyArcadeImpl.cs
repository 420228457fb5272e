/*
 * Connects the arcade game to a host helper and to the data manager. Awake picks a default server
 * address and port from the inspector selection. InitGame must then be called with the data
 * manager; it finds the tagged metadata object, takes its helper and registers this object with
 * it. OnInitialize stores audio and language settings, may replace the endpoint by environment
 * number, and starts the data manager. Later callbacks reconnect, clean up, or ask the helper for
 * a new ticket or the lobby.
 */
using DrataVik.StarterPack;
using Fenrivia.Arcade;
using UnityEngine;
using UnityEngine.Networking;

namespace Fenrivia.Arcade
{
    public class FunckyMonkeyArcadeImpl : MonoBehaviour, IGame
    {
        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL
        }
        public serverSelection server;
        public string url = "";
        public int port;

        ArcadeDataManager dataManager;
        IGameHelper gameHelper;
        bool loadFromOnes = false;

        private void Awake()
        {
            if(server == serverSelection.PROD)
            {
                url = "game.server.example";
                port = 8800;
            }
            else if(server == serverSelection.UAT)
            {
                url = "203.0.113.20";
                port = 8989;
            }
            else
            {
                url = "203.0.113.20";
                port = 8800;
            }
            
        }
#pragma warning disable 67

        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }

        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            // Keeps this object alive across scene loads until OnCleanup destroys it.
            DontDestroyOnLoad(this);

            // Only environments 1 and 2 override the endpoint; any other value keeps the one
            // chosen in Awake.
            switch(environment)
            {
                case 1:
                    url = "203.0.113.20";
                    port = 8800;
                    break;
                case 2:
                    url = "game.server.example";
                    port = 8800;
                    break;

            }

           

            Debug.Log("On Init : " + code);
            // Needs dataManager, which only InitGame assigns.
            dataManager.InitGame(url, port, ticket, environment);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reuses the endpoint already chosen, changing only the ticket.
            dataManager.ReconnectToGame(url, port, ticket);

        }

        public void OnCleanup()
        {
            dataManager.CleanUp();
            Destroy(this.gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        public void InitGame(ArcadeDataManager dataManager)
        {
            this.dataManager = dataManager;

            // Without an object tagged GameMetadata this returns early, leaving gameHelper null
            // for Disconnect and the other helper calls.
            GameObject go = GameObject.FindWithTag("GameMetadata");

            if (go == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }

            gameHelper = go.GetComponent<IGameHelper>(); //getting the script component required to comminiucate with dratavik

            loadFromOnes = true;
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
        }
        public void Disconnect()
        {
            gameHelper.RequestGameTicket();

        }

        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }

        public void RequestNewToken()
        {
            gameHelper.RequestGameTicket();
        }
    }
}
