/*
 * Drives a Unity game lobby: on Awake it resets shared state, builds one HTTP connector per lobby
 * request and routes every reply back through the IRequester callbacks. Start queues the player
 * info, game asset and jackpot requests on a SequentialWorker, and each reply or failure calls
 * NextTask so the queue moves on. A coroutine then repeats the player info request on a timer.
 * Replies are parsed here or in the nested DataHandler and handed to the abstract On... hooks that
 * a subclass implements for its UI. Launching a game picks a path by category and type, then loads
 * an asset bundle and a scene. Favourites are kept in PlayerPrefs and sent to the server.
 */
using DrataVik.StarterPack;
using DrataVik.StarterPack.Net;
using DrataVik.StarterPack.Net.Model;
using DrataVik.StarterPack.Shell;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Lobby.Model;
using ValbeTia.Net;
using ValbeTia.Net.LobbyService;
using ValbeTia.Net.MobileService;
using ValbeTia.SlotMachine;
using ValbeTia.OneGame.Core;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    /// <summary>
    /// Base class for a lobby screen; a subclass supplies the abstract hooks, and the class itself
    /// is handed to each connector as the object that receives its results.
    /// </summary>
    public abstract class LobbyManager : MonoBehaviour, IRequester
    {
        #region Abstract

        /// <summary>
        /// Called only after a player info reply with status 200 has been parsed and copied into
        /// DataManager.
        /// </summary>
        protected abstract void OnReceivedUserData(PlayerData playerData);

        protected abstract void OnReceivedUserBalance(PlayerData playerData);

        /// <summary>
        /// Receives the description text from a balance reply whose status is not 200; network
        /// failures of the balance request are only logged in OnRequestFailed.
        /// </summary>
        protected abstract void OnUserBalanceRequestError(string response);

        protected abstract void OnReceivedJackpotData(Dictionary<string, JackpotData> allJackpotDataDictionary);

        protected abstract void OnReceivedStatement(List<StatementData> statementDataList);

        /// <summary>
        /// Called with true both after a logout request succeeds and directly by RequestLogout.
        /// </summary>
        protected abstract void OnReceivedLogout(bool isSuccess);

        protected abstract void OnReceivedAnnouncement(AnnouncementData announcement);

        protected abstract void OnPopulateLobby(GameData[] data);

        /// <summary>
        /// Shown while the sequential queue runs and hidden when it finishes, when the game asset
        /// list arrives, and on any request failure.
        /// </summary>
        protected abstract void OnLoading(bool isRunning = true);
        protected abstract void OnLaunchingCasinoSelector();
        #endregion

        protected PlayerInfoConnector playerInfoConnector;
        protected GameAssetConnector gameAssetConnector;
        protected PlayerStatementConnector statementConnector;
        protected PlayerJackpotConnector jackpotConnector;
        protected PlayerLiveCasinoForwardConnector forwardConnector;
        protected PlayerLogoutConnector logoutConnector;
        protected PlayerBalanceConnector playerBalanceConnector;
        /// <summary>
        /// Public, unlike the other connectors; created and wired in Initialize like the rest.
        /// </summary>
        public FavouriteUpdateConnector favouriteConnector;

        /// <summary>
        /// Set by PlayGame and read by LoadGameScene, so a scene load must always follow a PlayGame
        /// call.
        /// </summary>
        private GameData currentSelectedGameData;
        private DataHandler dataHandler;

        [Serializable]
        public class Favourite
        {
            private LobbyManager lobbyManager;
            private string KEY_FAVOURITE = "key_favourite";

            public Favourite(LobbyManager lobbyManager)
            {
                this.lobbyManager = lobbyManager;
            }

            [SerializeField] private List<string> listOfFavouriteGameId = new List<string>();

            public void ReadFavouriteGameId()
            {
                // Ids are stored as one string joined with '|'; a missing key yields the empty
                // default and leaves the current list unchanged.
                string tmpFavouriteData = PlayerPrefs.GetString(KEY_FAVOURITE, "");

                if (!string.IsNullOrEmpty(tmpFavouriteData))
                {
                    string[] tmpListOfFavourie = tmpFavouriteData.Split('|');
                    listOfFavouriteGameId = new List<string>(tmpListOfFavourie);
                }
            }

            /// <summary>
            /// Keeps the caller's list itself rather than a copy, so later UpdateFavourite calls
            /// change the caller's list as well.
            /// </summary>
            public void ReadFavouriteGameId(List<string> listOfFavouriteGameId)
            {
                this.listOfFavouriteGameId = listOfFavouriteGameId;
            }

            public void UpdateFavourite(GameRoom gameRoom, bool isFavourite)
            {
                Debug.Log("update game in the favourite list");

                // Adding skips an id already present, so the list holds no duplicates from this
                // path; removing an absent id does nothing.
                if (isFavourite)
                {
                    if (!listOfFavouriteGameId.Contains(gameRoom.gameData.id))
                    {
                        listOfFavouriteGameId.Add(gameRoom.gameData.id);
                    }
                }
                else
                {
                    listOfFavouriteGameId.Remove(gameRoom.gameData.id);
                }

                // The room's own marker is updated even when the list was already in the requested
                // state.
                gameRoom.MarkAsFavourite(isFavourite);

                string tmpAllFavourite = "";
                // An empty list is written as "-" instead of an empty string, and that same text
                // is what goes to the server.
                if (listOfFavouriteGameId.Count > 0)
                {
                    tmpAllFavourite = string.Join("|", listOfFavouriteGameId.ToArray());
                }
                else
                {
                    tmpAllFavourite = "-";
                }

                PlayerPrefs.SetString(KEY_FAVOURITE, tmpAllFavourite);
                PlayerPrefs.Save();

                lobbyManager.UpdateFavouriteToServer(tmpAllFavourite);
            }

            /// <summary>
            /// Returns a new list on each read, so callers cannot change the stored ids through it.
            /// </summary>
            public List<string> FavouriteList => new List<string>(listOfFavouriteGameId);


            public bool IsFavouriteGame(string id)
            {
                // Matches ids by exact, case-sensitive string equality.
                return listOfFavouriteGameId.FindIndex(x => x == id) != -1;
            }
        }

        [SerializeField] protected Favourite favouriteHandler;

        [Header("Internal Counter")]
        [Tooltip("interval until the next player info api call")] [SerializeField]
        private float periodicWaitInternal = 30f; //Periodic refreshing per 30 second. isContinuePlayerInfoUpdate = true;

        /// <summary>
        /// When false, the repeat loop keeps waiting but skips the request.
        /// </summary>
        public bool isContinuePlayerInfoUpdate = true; //Used to LogOut in PlayerProfileView

        /// <summary>
        /// Runs the start-up requests one after another; it is created in Start, so callbacks that
        /// call NextTask rely on Start having run.
        /// </summary>
        private SequentialWorker sequenceWorker;
        protected LobbyRecentlyPlayedManager recentlyPlayedManager;
        private AGameHelper gameHelper;

        #region Lifecycle

        protected virtual void Awake()
        {
            // Initialize runs before CleanUp, so the connectors and favourites exist before asset
            // bundles are unloaded and any leftover SoundManager is destroyed.
            Initialize();
            CleanUp();
        }

        protected virtual void Start()
        {
            // These wrap the whole queue: the loading indicator shows when the first task starts
            // and hides when the last one finishes.
            Action startTask = () =>
            {
                OnLoading(true);
            };
            Action finishTask = () =>
            {
                OnLoading(false);
            };

            sequenceWorker = new SequentialWorker();
            sequenceWorker.SetStartEndTask(startTask, finishTask);
            
            // No lobby service URL means the app did not come through its start scene; either the
            // app returns to the AppStart scene, or only the game asset list is fetched and the
            // balance and jackpot requests are skipped.
            if (string.IsNullOrEmpty(DataManager.Instance.serviceManager.lobbyServiceUrl))
            {
                Debug.LogWarning(
                    "This is NOT started from First Scene, is this Editor Mode?. We skipped some networkings [UserBalance,Jackpot,Statement].");

                if(DataManager.Instance.IsUsingAppStartScene)
                {
                    SceneManager.LoadSceneAsync("AppStart");
                    // Returning here skips StartTask, so nothing queued runs while the start scene
                    // loads.
                    return;
                }
                else
                {
                    sequenceWorker.AddTask(GetGameAssetsData);
                }
            }
            else
            {
                // GetUserBalance sends the player info request, so the queue runs player info,
                // then game assets, then jackpots, each started when the previous one replies or
                // fails.
                sequenceWorker.AddTask(GetUserBalance);
                sequenceWorker.AddTask(GetGameAssetsData);
                sequenceWorker.AddTask(GetJackpotData);

                // The repeated refresh only starts when a service URL is set.
                StartCoroutine(RepeatedlyCall(GetUserBalance));
            }

            sequenceWorker.StartTask();
        }

        /// <summary>
        /// Loops until the coroutine is stopped, for example when this object is destroyed; the
        /// wait uses real time, so a timeScale of 0 does not pause it. With the default 30 s the
        /// first repeat fires 30 s after Start, not right away.
        /// </summary>
        private IEnumerator RepeatedlyCall(Action callFunction)
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(periodicWaitInternal);
                if (isContinuePlayerInfoUpdate == false)
                    continue;

                callFunction.Invoke();
            }
        }
        #endregion

        #region Custom Functions

        private void Initialize()
        {
            // Both static flags record that the lobby was entered before any game scene.
            AGameHelper.hasEnteredLobby = true;
            DataManager.hasGoneThroughGameLobby = true;

            DataManager.Instance.Reset();
            gameHelper = AGameHelper.FindGameHelper();
            // DataHandler keeps a reference to this manager so it can call the abstract hooks and
            // the protected gameHelper.
            dataHandler = new DataHandler(this);

            favouriteHandler = new Favourite(this);
            favouriteHandler.ReadFavouriteGameId();

            gameAssetConnector = new GameAssetConnector();
            playerInfoConnector = new PlayerInfoConnector();
            playerBalanceConnector = new PlayerBalanceConnector();
            statementConnector = new PlayerStatementConnector();
            jackpotConnector = new PlayerJackpotConnector();
            forwardConnector = new PlayerLiveCasinoForwardConnector();
            logoutConnector = new PlayerLogoutConnector();
            favouriteConnector = new FavouriteUpdateConnector();

            //  optional when using IUnity Proxy
            gameAssetConnector.SetRequester(this);
            // Setting the requester sends each connector's success and failure to OnRequestSuccess
            // and OnRequestFailed below, where the connector Id picks the handler.
            playerInfoConnector.SetRequester(this);
            playerBalanceConnector.SetRequester(this);
            statementConnector.SetRequester(this);
            jackpotConnector.SetRequester(this);
            forwardConnector.SetRequester(this);
            logoutConnector.SetRequester(this);
            favouriteConnector.SetRequester(this);

            // May be null if the scene has no such component; AddGameToRecentlyPlayed checks for
            // that.
            recentlyPlayedManager = GameObject.FindObjectOfType<LobbyRecentlyPlayedManager>();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
        }

        protected void CleanUp()
        {
            // Unloads asset bundles left from an earlier game scene before the lobby loads its
            // own.
            AssetBundleManager.Unload();

            var menuSound = FindObjectOfType<SoundManager>();
            if (menuSound != null)
            {
                Destroy(menuSound.gameObject);
                menuSound = null;
                Debug.Log("CLEAN: SoundManager");
            }
        }

        #endregion Custom Functions

        #region IRequester implementation

        /// <summary>
        /// Routes a reply by comparing connectorId with each connector's Id; an id matching none of
        /// them is ignored.
        /// </summary>
        public void OnRequestSuccess(string response, string connectorId)
        {
            if (connectorId == jackpotConnector.Id)
            {
                // The queue is advanced before the jackpot reply is resolved, so the next task
                // starts even when Resolve returns false and no jackpot data is sent on.
                sequenceWorker.NextTask();
                bool isSuccess = jackpotConnector.Resolve(response);

                if (isSuccess)
                {
                    OnReceivedJackpotData(jackpotConnector.AllJackpotDataDictionary);
                }
            }
            else if (connectorId == forwardConnector.Id)
            {
                ProcessDataAndLaunchApp(response);
            }
            else if (connectorId == gameAssetConnector.Id)
            {
                sequenceWorker.NextTask();
                List<GameData> processedGameData = gameAssetConnector.ProcessCommonRespond(response);
                OnPopulateLobby(processedGameData.ToArray());
                // Hides the loading indicator as soon as the game list is shown, without waiting
                // for the rest of the queue.
                OnLoading(false);
            }
            else if (connectorId == playerInfoConnector.Id)
            {
                // The repeated balance refresh uses this same connector, so its replies also call
                // NextTask.
                sequenceWorker.NextTask();
                dataHandler.ProcessPlayerInfo(response);
            }
            else if (connectorId == statementConnector.Id)
            {
                sequenceWorker.NextTask();
                dataHandler.ProcessStatement(response);
            }
            else if (connectorId == favouriteConnector.Id)
            {
                Debug.Log("Favourite Data sent to server");
            }
            else if (connectorId == playerBalanceConnector.Id)
            {
                // The balance connector is not part of the start-up queue, so its reply does not
                // advance it.
                dataHandler.ProcessPlayerBalanceInfo(response);
            }
            else if (connectorId == logoutConnector.Id)
            {
                OnReceivedLogout(true);
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            OnLoading(false);
            // A code of -1 has its message replaced with the localized timeout title before the
            // error is reported.
            if (code == -1)
            {
                message = string.Format(LanguageManager.CurrentLocaleData().titleWWWTimeOut);
            }

            gameHelper.ReportError(code, message, "-1");

            // Only the four connectors used by the queue advance it on failure, so one failed
            // request does not stop the rest; the forward, favourite, logout and balance requests
            // are left out.
            if (connectorId == playerInfoConnector.Id ||
                connectorId == jackpotConnector.Id ||
                connectorId == statementConnector.Id ||
                connectorId == gameAssetConnector.Id
            )
            {
                sequenceWorker.NextTask();
            }

            if (connectorId == playerBalanceConnector.Id)
            {
                Debug.LogError("Refresh Balance error: " + message);
            }
        }
        #endregion

        #region LOBBY MANAGER FUNCS

        /// <summary>
        /// Checks in a fixed order: live casino, casino selector, HTML5, then native games; each
        /// earlier match returns, so a live casino game never reaches the download path.
        /// </summary>
        public void LaunchGame(GameRoom gameRoom)
        {
            if (gameRoom.gameData.category == GameData.Category.LIVE_CASINO)
            {
                if(gameRoom.gameData.webContentHandle == GameData.WebContentHandling.OpenExternal)
                {
                    WebContentOpenExternal(gameRoom.gameData);
                }
                else if(gameRoom.gameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
                {
                    // A live casino game with any other handling value does nothing.
                    WebContentOpenInApp(gameRoom.gameData);
                }
                return;
            }

            if (gameRoom.gameData.category == GameData.Category.CASINO_SELECTOR)
            {
                OnLaunchingCasinoSelector();
                return;
            }

            if (gameRoom.gameData.type == GameData.Type.HTML5)
            {
                // HTML5 games go to recently played and the in-app web path, whatever the room
                // state.
                AddGameToRecentlyPlayed(gameRoom.gameData);
                WebContentOpenInApp(gameRoom.gameData);
                return;
            }    
            else
            {
                // Native games play only once their content is marked playable; otherwise the room
                // shows a pending state and is queued for download.
                if (gameRoom.state == GameRoomState.Playable)
                {
                    Debug.Log("Load Game Room");

                    // The game id is stored before PlayGame so the loaded scene can read which
                    // game was chosen.
                    DataManager.Instance.gameId = gameRoom.gameData.id;
                    AddGameToRecentlyPlayed(gameRoom.gameData);
                    PlayGame(gameRoom.gameData);
                }
                else
                {
                    gameRoom.ShowPendingDownload();
                    DownloadManager.AddToDownload(gameRoom);
                }
            }
        }

        private void AddGameToRecentlyPlayed(GameData gameData)
        {
            if (!recentlyPlayedManager) return;

            recentlyPlayedManager.AddRecentlyPlayedGame(gameData);
        }

        /// <summary>
        /// Shows the loading indicator and asks the server for a forward link for the game's
        /// provider; the reply is handled in ProcessDataAndLaunchApp.
        /// </summary>
        public void WebContentOpenExternal(GameData gameData)
        {
            LoadingIndicatorManager.Show();
            forwardConnector.SetProvider(gameData.GetCasinoProviderCode());
            StartCoroutine(forwardConnector.Connect());
        }

        public void WebContentOpenInApp(GameData gameData)
        {
            // Only records the game id in DataManager; nothing else happens here.
            DataManager.Instance.gameId = gameData.id;
        }

        private void ProcessDataAndLaunchApp(string response)
        {
            JSONNode responseJson = JSON.Parse(response);
            // A missing status reads as 0 through AsInt, so it is handled the same as any non-200
            // reply.
            int status = responseJson["details"]["status"].AsInt;

            if (status != 200)
            {
                LoadingIndicatorManager.Hide();
                // English locales get the description field; every other locale gets
                // description_cn, both under error code 2901.
                if (LanguageManager.CurrentLocaleData().localeCode == (int) LocaleCode.EN)
                {
                    gameHelper.ReportError(2901,
                        responseJson["details"]["description"], "");
                }
                else
                {
                    gameHelper.ReportError(2901,
                        responseJson["details"]["description_cn"], "");
                }

                return;
            }

            string downloadLink = responseJson["forwardLogin"]["downloadLink"];
            string urlScheme = string.Empty;
            string appPackage = responseJson["forwardLogin"]["appId"];

            // The fH5Url value is URL-unescaped before being handed to the operating system to
            // open.
            urlScheme = WWW.UnEscapeURL(responseJson["forwardLogin"]["fH5Url"]);

            Application.OpenURL(urlScheme);
            Debug.Log("launch OTHER app with urlScheme: " + urlScheme);
            LoadingIndicatorManager.Hide();
        }

        /// <summary>
        /// Asks the Android package manager through JNI for all installed packages and compares
        /// names without regard to case; any exception, such as running on a platform without
        /// Android classes, gives false.
        /// </summary>
        private bool CheckPackageAppIsPresent(string package)
        {
            bool found = false;

            try
            {
                AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);

                int appCount = appList.Call<int>("size");
                for (int i = 0; i < appCount; i++)
                {
                    AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
                    string packageNew = appInfo.Get<string>("packageName");
                    // The loop goes on after a match, so every package is checked; found stays
                    // true once set.
                    if (String.Compare(packageNew, package, StringComparison.OrdinalIgnoreCase) ==
                        0) //match found 
                    {
                        found = true;
                    }
                }
            }
            catch (Exception)
            {
                found = false;
            }

            return found;
        }

        /// <summary>
        /// Loads the scene named by the game selected in PlayGame.
        /// </summary>
        private void LoadGameScene()
        {
            var targetSceneName = currentSelectedGameData.Scene;

            Scene currentScene = SceneManager.GetSceneByName(targetSceneName);
            // The lobby and start scenes, an empty name and "-1" all stop and destroy the
            // persistent SoundManager first.
            if (Equals("AppStart", targetSceneName) || Equals("AppLobby", targetSceneName) ||
                string.IsNullOrEmpty(targetSceneName) || targetSceneName == "-1")
            {
                SoundManager.Stop();
                Destroy(SoundManager.Instance.gameObject);
                Debug.Log("destroy Sound manager");

                // For an empty name or "-1", the lobby is reloaded instead of a game scene;
                // AppStart and AppLobby fall through and are loaded by name.
                if (string.IsNullOrEmpty(targetSceneName) || targetSceneName == "-1")
                {
                    Debug.Log("<color=red>Target scene is undefined! </color> Returning to <color=red>Lobby</color>.");
                    SceneManager.LoadSceneAsync("AppLobby");
                    return;
                }
            }

            Debug.Log("<color=orange>CHANGE SCENE >> " + targetSceneName + "</color>");
            SceneManager.LoadSceneAsync(targetSceneName);
        }

        /// <summary>
        /// Starts at -180 so the first statement request always passes: at time 0, 0 - (-180) = 180
        /// meets the 180 s limit.
        /// </summary>
        private float _lastAccessTime = -180f;

        /// <summary>
        /// Reading this property has a side effect: a true result resets the timer. With a last
        /// access at 100 s, a read at 250 s gives 150 and false; one at 280 s gives 180 and true.
        /// </summary>
        private bool StatementRequiredRefresh
        {
            get
            {
                currentTime = Time.realtimeSinceStartup;
                if (currentTime - _lastAccessTime >= requiredSeconds)
                {
                    _lastAccessTime = currentTime;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Three minutes, in seconds, between statement requests.
        /// </summary>
        private const float requiredSeconds = 3 * 60;

        private float currentTime = 0;

        public void GetJackpotData()
        {
            StartCoroutine(jackpotConnector.Connect());
        }

        /// <summary>
        /// Calls made less than 180 s after the last accepted one are logged and dropped, so no
        /// reply or OnReceivedStatement follows them.
        /// </summary>
        public void GetStatement()
        {
            if (StatementRequiredRefresh)
            {
                Debug.Log("Started Statement Request");
                StartCoroutine(statementConnector.Connect());
            }
            else
            {
                Debug.Log("a bit too early to call the get statement again");
            }
        }

        public void GetGameAssetsData()
        {
            StartCoroutine(gameAssetConnector.Connect());
        }

        /// <summary>
        /// Sends the player info request, not the balance request; its reply goes to
        /// DataHandler.ProcessPlayerInfo.
        /// </summary>
        public void GetUserBalance()
        {
            StartCoroutine(playerInfoConnector.Connect());
        }

        /// <summary>
        /// Virtual so a subclass can change how the balance-only refresh is started; its reply goes
        /// to ProcessPlayerBalanceInfo.
        /// </summary>
        public virtual void RefreshUserBalance()
        {
            StartCoroutine(playerBalanceConnector.Connect());
        }


        #region handler re response

        /// <summary>
        /// A lat resulting function from http request, if anything goes wrong please explore this function
        /// </summary>
        /// <param name="message"></param>
        public void OnError(string message)
        {
            Debug.Log(message);
            OnLoading(false);
            // Any error passed here returns the app to its start scene.
            SceneManager.LoadSceneAsync("AppStart");
        }

        #endregion

        protected void PlayGame(GameData gameData)
        {
            currentSelectedGameData = gameData;
            LoadingIndicatorManager.Show();
            // Dev-mode games clear the flag that records a pass through the lobby; all others set
            // it.
            DataManager.hasGoneThroughGameLobby = gameData.isDevMode ? false : true;
            
            // With the editor scene flag set, the scene loads directly; otherwise the game's asset
            // bundle is loaded first and LoadGameScene runs as its callback.
            if (DataManager.Instance.IsLaunchEditorScene)
            {
                LoadGameScene();
            }
            else
            {
                StartCoroutine(DownloadManager.LoadAssetBundleFor(gameData, LoadGameScene));
            }
        }

        /// <summary>
        /// Clears pending downloads and reports a logout right away; no server call is made here,
        /// as SendLogOutRequestToServer is separate.
        /// </summary>
        public void RequestLogout()
        {
            Debug.Log("Request to logout");
            DownloadManager.ClearDownload();
            OnReceivedLogout(true);
        }

        #endregion LOBBY MANAGER FUNCS

        #region FAVOURITE

        /// <summary>
        /// Sends the whole favourite list as one string, either '|'-joined or "-", together with
        /// the lobby token, operator id and client platform; a success only logs.
        /// </summary>
        public void UpdateFavouriteToServer(string favouriteList)
        {
            FavouriteUpdateConnector.Request requestParam = new FavouriteUpdateConnector.Request();
            requestParam.token = gameHelper.lobbyToken;
            requestParam.opId = gameHelper.operatorId;
            // The platform enum is sent as its integer value in text form.
            requestParam.clientType = ((int) Shell.Data.Configuration.Instance.ClientPlatform).ToString();
            requestParam.favourites = favouriteList;
            favouriteConnector.SetParam(requestParam);

            StartCoroutine(favouriteConnector.Connect());
        }

        public void SendLogOutRequestToServer()
        {
            PlayerLogoutConnector.Request param = new PlayerLogoutConnector.Request();
            param.token = gameHelper.lobbyToken;
            param.opId = gameHelper.operatorId;
            param.clientType = ((int) Shell.Data.Configuration.Instance.ClientPlatform).ToString();

            logoutConnector.SetParam(param);

            StartCoroutine(logoutConnector.Connect());
        }

        #endregion

        /// <summary>
        /// Parses lobby replies as JSON and passes the results to the owning manager's hooks; each
        /// method checks details.status first and treats anything but 200 as an error.
        /// </summary>
        public class DataHandler
        {
            private LobbyManager lobbyManager;

            public DataHandler(LobbyManager lobbyManager)
            {
                this.lobbyManager = lobbyManager;
            }

            public void ProcessPlayerInfo(string response)
            {
                JSONNode responseJson = JSON.Parse(response);
                int status = responseJson["details"]["status"].AsInt;

                // On success every field is read from the player object; missing numbers read as
                // 0.
                if (status == 200)
                {
                    double coinBalance = responseJson["player"]["coinsBalance"].AsDouble;
                    double fundBalance = responseJson["player"]["fundBalance"].AsDouble;

                    string displayName = responseJson["player"]["displayName"];
                    PlayerData playerData = new PlayerData(displayName, coinBalance, fundBalance);
                    playerData.Currency = responseJson["player"]["currency"];
                    playerData.ExchangeRate = responseJson["player"]["coinsRate"].AsFloat;
                    playerData.OperatorId = responseJson["player"]["operatorId"];
                    playerData.PlayerId = responseJson["player"]["playerId"];
                    playerData.SecondaryLoginId = responseJson["player"]["secondaryLoginId"];
                    // The raw favourites node is handed to PlayerData, which does its own parsing.
                    playerData.ReadFavouriteGameId(responseJson["player"]["favourites"]);

                    // The player values are copied into the DataManager singleton before the hook
                    // runs, so the hook and later scenes see the same data.
                    DataManager.Instance.playerName = displayName;
                    DataManager.Instance.currencyName = playerData.Currency;
                    DataManager.Instance.currencyRate = playerData.ExchangeRate;
                    DataManager.Instance.currencyBalance = playerData.CurrencyBalance;
                    DataManager.Instance.operatorId = playerData.OperatorId;
                    ProcessDailyQuestForPlayer(response, coinBalance);

                    lobbyManager.OnReceivedUserData(playerData);
                }
                else
                {
                    string error = responseJson["details"]["description"];
                    // Player info errors are reported through the game helper, not a hook, so
                    // OnReceivedUserData is not called.
                    lobbyManager.gameHelper.ReportError(status, error, "");
                }
            }

            /// <summary>
            /// Like ProcessPlayerInfo but reads no display name, so a different PlayerData
            /// constructor is used; DataManager's player name is left as it was.
            /// </summary>
            public void ProcessPlayerBalanceInfo(string response)
            {
                JSONNode responseJson = JSON.Parse(response);
                int status = responseJson["details"]["status"].AsInt;

                if (status == 200)
                {
                    double coinBalance = responseJson["player"]["coinsBalance"].AsDouble;
                    double fundBalance = responseJson["player"]["fundBalance"].AsDouble;
                    string playerId = responseJson["player"]["playerId"];

                    PlayerData playerData = new PlayerData(coinBalance, fundBalance, playerId);
                    playerData.ExchangeRate = responseJson["player"]["coinsRate"].AsFloat;
                    playerData.Currency = responseJson["player"]["currency"];
                    playerData.OperatorId = responseJson["player"]["operatorId"];

                    DataManager.Instance.currencyName = playerData.Currency;
                    DataManager.Instance.currencyRate = playerData.ExchangeRate;
                    DataManager.Instance.currencyBalance = playerData.CurrencyBalance;
                    DataManager.Instance.operatorId = playerData.OperatorId;

                    lobbyManager.OnReceivedUserBalance(playerData);
                }
                else
                {
                    string error = responseJson["details"]["description"];
                    // Balance errors go to the subclass hook instead of the game helper.
                    lobbyManager.OnUserBalanceRequestError(error);
                }
            }

            private void ProcessDailyQuestForPlayer(string response, double coinBalance)
            {
            }

            public void ProcessStatement(string response)
            {
                List<StatementData> tmpList = new List<StatementData>();
                JSONNode responseJson = JSON.Parse(response);
                int status = responseJson["details"]["status"].AsInt;

                if (status == 200)
                {
                    // Two statement lists may come back; only the longer one is used, and a tie
                    // goes to the "statement" list.
                    int tmpCamsQty = responseJson["jStatement"].Count;
                    int tmpNonCamsQty = responseJson["statement"].Count;

                    // For example, jStatement with 15 entries and statement with 2 gives 15, so
                    // the jStatement branch runs and keeps the first 10.
                    int tmpMaxQty = tmpCamsQty > tmpNonCamsQty ? tmpCamsQty : tmpNonCamsQty;

                    if (tmpCamsQty > tmpNonCamsQty)
                    {
                        // At most 10 rows are built in either branch.
                        for (int i = 0, l = Mathf.Min(tmpMaxQty, 10); i < l; i++)
                        {
                            StatementData sData = new StatementData();

                            sData.isCamsData = true;
                            sData.Date = responseJson["jStatement"][i]["Date"];

                            sData.camsData.balance = responseJson["jStatement"][i]["Balance"].AsDouble;
                            sData.camsData.commission = responseJson["jStatement"][i]["Commission"].AsDouble;
                            sData.camsData.deposit = responseJson["jStatement"][i]["Deposit"].AsDouble;
                            sData.camsData.winlose = responseJson["jStatement"][i]["Winlose"].AsDouble;
                            sData.camsData.withdrawal = responseJson["jStatement"][i]["Withdrawal"].AsDouble;
                            sData.camsData.turnover = responseJson["jStatement"][i]["TurnOver"].AsDouble;
                            sData.camsData.validturnover = responseJson["jStatement"][i]["ValidTurnOver"].AsDouble;
                            sData.camsData.settlement = responseJson["jStatement"][i]["Settlement"].AsDouble;

                            tmpList.Add(sData);
                        }
                    }
                    else
                    {
                        for (int i = 0, l = Mathf.Min(tmpMaxQty, 10); i < l; i++)
                        {
                            StatementData sData = new StatementData();

                            // These amounts are kept as the node's text; only TotalGames is parsed
                            // as a number.
                            sData.Date = responseJson["statement"][i]["Date"];
                            sData.BetsAmount = responseJson["statement"][i]["TotalBetsAmount"];
                            sData.WinsAmount = responseJson["statement"][i]["TotalWinsAmount"];
                            sData.WinLose = responseJson["statement"][i]["WinLose"];
                            sData.TotalGames = responseJson["statement"][i]["TotalGames"].AsInt;

                            tmpList.Add(sData);
                        }
                    }
                }
                else
                {
                    string error = responseJson["details"]["description"];
                    lobbyManager.gameHelper.ReportError(status, error, "");
                }

                // The hook is called even after an error, then with an empty list, so the view
                // always gets a result.
                lobbyManager.OnReceivedStatement(tmpList);
            }
        }
    }
}
