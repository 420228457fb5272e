/*
 * Abstract lobby tile for one game. It works out which status to show from the game data and
 * Unity's bundle cache, and leaves all drawing to subclasses through the abstract Show* and
 * MarkAs* methods. CheckAvailability reads IsDownloadedPlayable before IsPartiallyDownloaded
 * because the first refreshes the cached-bundle count that the second divides. The status found is
 * kept in previousState so RestorePreviousState can revert a cancelled download. RoomClicked
 * either cancels a pending download or raises onClickGameRoom.
 */
using DrataVik.StarterPack.Net;
using DrataVik.StarterPack.Service;
using System;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.Lobby.Model
{
    public abstract class GameRoom : MonoBehaviour, ILanguageManager
    {
        [Header("Game Data - Setting")]
        public GameData gameData;

        [Space(10)]
        public GameRoomState state;
        /// <summary>
        /// Status last found by CheckAvailability, kept apart from the public state field that
        /// UpdateToDownloading sets.
        /// </summary>
        protected GameRoomState previousState;

        public event System.Action<GameRoom> onClickGameRoom;
        public System.Action<GameRoom, bool> onMarkFavourite;

        [SerializeField] protected int totalBundleDownloaded = 0;

        [Header("Labels")]
        [SerializeField]
        protected GameObject devLabel;
        [SerializeField]
        protected GameObject newLabel;
        [SerializeField]
        protected GameObject hotLabel;
        [SerializeField]
        protected GameObject specialLabel;

        #region UNITY

        void Awake()
        {
            // Labels start hidden, and CheckAvailability then asks for at most one of special, new
            // or hot.
            devLabel.SetActive(false);
            newLabel.SetActive(false);
            hotLabel.SetActive(false);
            specialLabel.SetActive(false);
        }

        #endregion

        #region OVERRIDE
        public abstract void SetGameData(GameData data);
        public abstract void SetDownloadProgress(int percentage);
        public abstract void MarkAsNew(bool isNew = true);
        public abstract void MarkAsHot(bool isHot = true);
        public abstract void MarkAsSpecial(bool isHot = true);
        public abstract void MarkAsFavourite(bool isFavourite = true);
        public abstract void ShowComingSoon();
        public abstract void ShowDownloadRequired();
        public abstract void ShowAsPlayable();
        public abstract void ShowPendingDownload();
        public abstract void ShowUpdateAvailable();

        public abstract void ChangeLanguage(LanguageData data);
        #endregion

        #region METHODS

        /// <summary>
        /// Label priority is special, then new, then hot, so a game flagged both new and hot only
        /// gets MarkAsNew. The editor-scene path shows the tile as playable and returns before
        /// previousState is set.
        /// </summary>
        public void CheckAvailability()
        {
            // special label
            if (gameData.isSpecial)
                MarkAsSpecial(true);
            // new label
            else if (gameData.isNew)
                MarkAsNew(true);
            // hot label
            else if (gameData.isHot)
                MarkAsHot(true);

            if (ValbeTia.SlotMachine.DataManager.Instance.IsLaunchEditorScene)
            {
                Debug.Log("is to launch editor scene, made playable");
                ShowAsPlayable();
                return;
            }

            if (IsDownloadedPlayable)
            {
                ShowAsPlayable();
                previousState = GameRoomState.Playable;
            }
            else if (IsUpdateAvailable)
            {
                previousState = GameRoomState.NeedUpdate;
                ShowDownloadRequired();
            }
            else if (IsPartiallyDownloaded) // check status is downloading
            {
                // A partial cache count means a download is under way, so the display is left
                // unchanged.
                previousState = GameRoomState.Downloading;
                return; // do nothing
            }
            else
            {
                previousState = GameRoomState.NeedDownload;
                ShowDownloadRequired();
            }
        }

        // check is game is downloaded and ready to play
        public bool IsDownloadedPlayable
        {
            get
            {
                // if it is a table game, return true early
                // always playable
                if (gameData.type != GameData.Type.SLOTGAME
                    || gameData.category == GameData.Category.LIVE_CASINO
                    || gameData.category == GameData.Category.CASINO_SELECTOR)
                {
                    return true;
                }

                int bundleCount = gameData.platformBundles.Length;

                totalBundleDownloaded = 0;
                var allCompleted = true;

                for (int i = 0; i < bundleCount; i++)
                {
                    // The URL gets "?" plus the version, so bundle URL u at version 3 is checked
                    // as "u?3", and an older cached version does not count.
                    var loaded = Caching.IsVersionCached(gameData.GetBundleUrl(i) + "?" + gameData.version, gameData.version);
                    if (loaded)
                    {
                        totalBundleDownloaded++;
                    }
                    // The loop checks every bundle even after a miss, so the count is complete.
                    // With 2 of 3 cached it returns false and leaves the count at 2, and with zero
                    // bundles it returns true.
                    allCompleted &= loaded;
                }

                return allCompleted;
            }
        }
        bool IsPartiallyDownloaded
        {
            get
            {
                // With 2 of 3 bundles this is about 0.67 and counts as partial, while none or all
                // does not. Zero bundles gives NaN, which fails both tests.
                var percentage = (totalBundleDownloaded * 1.0f) / (gameData.platformBundles.Length);
                return (percentage > 0f && percentage < 1f);
            }
        }

        bool IsUpdateAvailable
        {
            get
            {
                // The stored version is keyed by the bundle URL at index 0, and -1 is the default
                // when nothing is stored. A stored 2 against gameData.version 3 means an update is
                // available.
                int version = PlayerPrefs.GetInt(gameData.GetBundleUrl(0), -1);

                // meaning does not have any game info
                if (version <= -1)
                    return false;

                return (gameData.version > version);
            }
        }

        #endregion

        #region CALLBACKS

        /// <summary>
        /// Clicks are ignored without listeners or for coming-soon games. During PendingDownload a
        /// click cancels the download and reverts the display, during Downloading it does nothing,
        /// and otherwise it raises onClickGameRoom.
        /// </summary>
        public void RoomClicked()
        {
            if (onClickGameRoom != null)
            {
                if (gameData.isComingSoon)
                    return;

                // cancel download
                if (this.state == GameRoomState.PendingDownload)
                {
                    DownloadManager.CancelDownload(this);
                    RestorePreviousState();
                }
                // not downloading? then go for it
                else if (this.state != GameRoomState.Downloading)
                {
                    onClickGameRoom(this);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only NeedUpdate and NeedDownload change the display, and a Playable or Downloading
        /// previous status leaves the tile as it is.
        /// </summary>
        public virtual void RestorePreviousState()
        {
            if (previousState == GameRoomState.NeedUpdate)
            {
                ShowDownloadRequired();
            }
            else if (previousState == GameRoomState.NeedDownload)
            {
                ShowDownloadRequired();
            }

        }

        public virtual void UpdateToDownloading()
        {
            state = GameRoomState.Downloading;
        }
    }
}
