/*
 * Queues asset bundle downloads for game rooms and works through them one at a time, on a single
 * object kept across scene loads. AddToDownload adds one entry per bundle URL of a game and starts
 * the Download coroutine only when nothing is downloading. Download takes the head of the queue
 * and, on success, saves the bundle version under its URL in PlayerPrefs, tells the room and
 * restarts itself for the next entry. FixedUpdate polls the shared AssetBundleManager's WWW to
 * push a percentage to the room and disposes that WWW once downloading stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Lobby.Model;
using ValbeTia.OneGame.Core;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class DownloadManager : UtilityBox.Singleton<DownloadManager>
    {
        [Header("Active Status")]

        [SerializeField]
        private bool isDownloading;

        [SerializeField]
        private int currentDownloadPercentage = -1;

        [Header("Queue List")]

        [SerializeField]
        private List<DownloadData> downloadList = new List<DownloadData>();

        [SerializeField]
        private DownloadData currentDownloadingData;

        private AssetBundleManager assetBundleManager = new AssetBundleManager();

        public const int NO_DOWNLOAD = -1;

        private Coroutine downloadCoroutine;

        private DownloadManagerDelegate _onDownloadComplete;
        private DownloadManagerDelegate _onDownloadStart;

        private LobbyContentManager lobbyContentManager;

        void Awake()
        {
            // A second instance, for example one in a newly loaded scene, destroys its own object
            // so only the first survives. The first is kept across scene loads.
            if (Instance && Instance.gameObject != gameObject)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        void FixedUpdate()
        {
            if (isDownloading)
            {
                if (assetBundleManager.downloadGameWWW != null)
                {
                    // progress runs from 0 to 1 and is truncated to an int, so 0.456 becomes 45.
                    currentDownloadPercentage = (int)(assetBundleManager.downloadGameWWW.progress * 100);
                }

                // The Equals(null) check also catches a GameRoom whose Unity object has been
                // destroyed, which the plain null comparison does not.
                if (currentDownloadingData.targetGameRoom != null && !currentDownloadingData.targetGameRoom.Equals(null))
                {
                    currentDownloadingData.targetGameRoom.SetDownloadProgress(currentDownloadPercentage);
                }
                else if (IsLobbyScene && GetLobbyContentManager)
                {
                    currentDownloadingData.targetGameRoom = lobbyContentManager.FindGameRoomWithId(currentDownloadingData.id);
                    if (currentDownloadingData.targetGameRoom != null)
                    {
                        Debug.Log("<color=cyan>DownloadManager found the GameRoom for id:</color>" + currentDownloadingData.id);
                        foreach (DownloadData data in downloadList)
                        {
                            data.targetGameRoom = lobbyContentManager.FindGameRoomWithId(data.id);
                            if (data.targetGameRoom)
                            {
                                data.targetGameRoom.ShowPendingDownload();
                            }
                        }
                    }
                }
            }
            else
            {
                // Once no download is running, the finished WWW is disposed and cleared on the
                // next fixed step, and the progress resets to NO_DOWNLOAD.
                if (assetBundleManager.downloadGameWWW != null)
                {
                    assetBundleManager.downloadGameWWW.Dispose();
                    assetBundleManager.downloadGameWWW = null;
                    currentDownloadPercentage = NO_DOWNLOAD;
                }
            }
        }

        /// <summary>
        /// Finds the LobbyContentManager on first use and caches it. The search runs again only
        /// while the cached reference is null or destroyed.
        /// </summary>
        private LobbyContentManager GetLobbyContentManager
        {
            get {
                if (lobbyContentManager)
                {
                    return lobbyContentManager;
                }
                lobbyContentManager =  FindObjectOfType<LobbyContentManager>();
                return lobbyContentManager;
            }
        }

        private bool IsLobbyScene
        {
            get {
                return false;
            }
        }

        [System.Serializable]
        public class DownloadData
        {
            public string id;

            public string url;

            public string desc;

            public int version;

            public GameRoom targetGameRoom;

            public DownloadData(string id, string url, string desc, int version, GameRoom targetGameRoom)
            {
                this.id = id;
                this.url = url;
                this.desc = desc;
                this.version = version;
                this.targetGameRoom = targetGameRoom;
            }
        } //end of DownloadData class


        #region Static Download Methods

        /// <summary>
        /// Shows the room as pending and appends an entry for each bundle URL. If a download is
        /// already running, the new entries wait in the queue.
        /// </summary>
        public static void AddToDownload(GameRoom targetGameRoom)
        {
            Debug.Log("<color=yellow>room " + targetGameRoom.gameData.id + " added to download queue</color>");
            targetGameRoom.ShowPendingDownload();
            GameData data = targetGameRoom.gameData;
            string[] urls = data.GetBundleUrls();

            foreach(string url in urls)
            {
                Instance.downloadList.Add(new DownloadData(data.id, url, data.originalTitle, data.version, targetGameRoom));
            }

            if (!Instance.isDownloading)
            {
                Instance.StartCoroutine(Instance.Download());
            }
        }

        public static void CancelDownload(GameRoom targetGameRoom)
        {
            Debug.Log("clear pending download: " + targetGameRoom.gameData);

            // A room that is already downloading is left alone. Otherwise every entry with its
            // game ID is removed and the room returns to its previous state.
            if (targetGameRoom.state != GameRoomState.Downloading)
            {
                List<DownloadData> linkedData = Instance.downloadList.FindAll(
                    delegate (DownloadData x)
                    {
                        return x.id == targetGameRoom.gameData.id;
                    }
                    );

                foreach (DownloadData data in linkedData)
                {
                    Instance.downloadList.Remove(data);
                }

                linkedData.Clear();
                linkedData = null;

                targetGameRoom.RestorePreviousState();
            }
        }

        public static bool HasDownloads
        {
            get { return Instance.downloadList.Count > 0; }
        }

        public static void ClearDownload()
        {
            Instance.downloadList.Clear();
        }

        /// <summary>
        /// Replaces both callbacks rather than adding to them, so only the latest caller is
        /// notified.
        /// </summary>
        public static void AddDelegates(DownloadManagerDelegate downloadBegins, DownloadManagerDelegate downloadCompletes)
        {
            Instance._onDownloadStart = downloadBegins;
            Instance._onDownloadComplete = downloadCompletes;
        }

        public delegate void DownloadManagerDelegate();

        /// <summary>
        /// Waits for the cache system, then loads each platform bundle in order, each one finishing
        /// before the next starts. The callback runs once all have loaded.
        /// </summary>
        public static IEnumerator LoadAssetBundleFor(GameData gameData, System.Action finishLoadingAssetBundle)
        {
            yield return new WaitUntil(()=>Caching.ready);

            for(int i = 0; i<gameData.platformBundles.Length; i++)
            {
                yield return Instance.StartCoroutine(Instance.assetBundleManager.LoadOrDownloadAssetBundle(gameData.GetBundleUrl(i),gameData.version, AssetBundleManager.ActionType.load));
            }

            Debug.Log("Retrieved AssetBundle is there == " + gameData.GetBundleUrl(0));
            finishLoadingAssetBundle();
        }

        /// <summary>
        /// The bundle URL is the PlayerPrefs key and the version is its value, so a later version
        /// for the same URL overwrites the earlier one.
        /// </summary>
        public static void SaveDownloadInfo(string url, int version)
        {
            PlayerPrefs.SetInt(url, version);
            PlayerPrefs.Save();
        }

        #endregion Static Download Methods

        /// <summary>
        /// Expects at least one queued entry, since it reads index 0 at once. The head is captured
        /// before the wait for the cache to become ready.
        /// </summary>
        IEnumerator Download()
        {
            Debug.Log("<color=yellow>Number of Download in queue == " + Instance.downloadList.Count + " </color>");
            DownloadData downloadData = Instance.downloadList[0];
            while (!Caching.ready)
            {
                yield return new WaitForEndOfFrame();
            }
            isDownloading = true;
            if (_onDownloadStart != null)
            {
                _onDownloadStart();
            }

            currentDownloadingData = downloadData;
            if (currentDownloadingData.targetGameRoom && (!currentDownloadingData.targetGameRoom.Equals(null)))
            {
                currentDownloadingData.targetGameRoom.UpdateToDownloading();
            }

            downloadCoroutine = StartCoroutine(assetBundleManager.LoadOrDownloadAssetBundle(downloadData.url, downloadData.version, AssetBundleManager.ActionType.download));
            yield return downloadCoroutine;

            // A non-null WWW after the load counts as success: the version is saved, the room
            // rechecks its availability, the complete callback runs and the head is removed.
            // Otherwise the head stays queued and the restart below tries it again.
            if (assetBundleManager.downloadGameWWW != null)
            {
                currentDownloadingData = null;
                isDownloading = false;
                SaveDownloadInfo(downloadData.url, downloadData.version);
                GameRoom targetRoom = downloadData.targetGameRoom;
                Debug.Log("Completed Download for [" + downloadData.url + "] with gameRoom?" + downloadData.targetGameRoom);

                if (targetRoom && (!targetRoom.Equals(null)))
                {
                    Debug.Log("mark " + targetRoom.gameData.id + " as playable");
                    targetRoom.CheckAvailability();
                }

                if (_onDownloadComplete != null)
                {
                    Debug.Log("OnDownloadComplete");
                    _onDownloadComplete();
                }

                Instance.downloadList.RemoveAt(0);
            }

            // Each entry gets a fresh Download coroutine, started only after the previous one has
            // finished its work. The queue therefore runs one entry at a time until it is empty.
            if (Instance.downloadList.Count > 0)
            {
                Debug.Log("continue download");
                StartCoroutine(Download());
            }
            else
            {
                currentDownloadingData = null;
                Instance.downloadList.Clear();
            }
        }
    } //end of DownloadManager class
} //end of ValbeTia.Lobby namespace
