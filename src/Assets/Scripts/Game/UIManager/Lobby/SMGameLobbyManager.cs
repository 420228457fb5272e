/*
 * Drives the slot-machine lobby. When room data arrives, it fills the lobby buttons with games,
 * new ones first, then marks each room as playable, updatable or needing a download, and starts a
 * download if none is playable. Scrolling moves a whole page at a time: the navigate buttons and
 * drag releases on the scroll background both end in ScrollToPage, which tweens the content to an
 * entry of positionXforPages. Player, jackpot and statement data received through the base class
 * go to the data manager, the top and bottom panels and the statement manager. The popup flags and
 * the camera blur are shared state, reset when the lobby is populated and when a download starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;
using UnityStandardAssets.ImageEffects;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class SMGameLobbyManager : LobbyManager
    {
        /// <summary>
        /// Lobby slots in display order. Each entry must carry a SlotGameRoom component, and index
        /// 0 is the room queued for download when nothing is playable.
        /// </summary>
        public GameObject[] roomButton;

        [Header("Parts")]
        public SlotMachine.LobbyBottomManager lobbyBottomPanelManager;

        [Header("Scroll")]
        public float lobbyScrollValue;
        public GameObject scrollContentObject;
        public tk2dUIScrollableArea scrollArea;
        public tk2dUIItem navigateLeft, navigateRight;

        [Header("Page Positions")]
        public float[] positionXforPages;

        private static SMGameLobbyManager instance;
        /// <summary>
        /// Lazy lookup: when the cached instance is null or destroyed, the scene is searched with
        /// FindObjectOfType, so this returns null if no SMGameLobbyManager exists.
        /// </summary>
        public static SMGameLobbyManager Instance
        {
            get
            {
                if (!instance && !instance)
                {
                    instance = FindObjectOfType(typeof(SMGameLobbyManager)) as SMGameLobbyManager;
                }
                return instance;
            }
        }

        protected SlotMachine.Sound.LobbyAudioManager audioManager;
        private LobbyStatementManager statementManager;
        /// <summary>
        /// inPopUp is cleared when the lobby screen is ready; inGamePopUp is cleared on population
        /// and when a room download starts.
        /// </summary>
        public bool inPopUp = false, inGamePopUp = false;

        private string postGetBalanceData;

        private long totalCoins;
        private int currentMode;
        private int totalFreeSpins;
        private int currentFreeSpins;

        private int betValue;
        private int lineBet;
        private int totalLines;
        private int bonusAmount;
        private int reSpin;
        private int totalBonusCount;

        /// <summary>
        /// Pairing press and release on the scroll background turns a drag into a whole-page move:
        /// the press records where the content was, and the release compares against it.
        /// </summary>
        private void OnEnable()
        {
            scrollArea.backgroundUIItem.OnDown += SaveScrollContentPosition;
            scrollArea.backgroundUIItem.OnRelease += CalculateScrollDirection;
        }

        protected override void Awake()
        {
            base.Awake();
            SetupScrollingView();

            navigateLeft.OnClick += () => { NavigateTo(DIRECTION_LEFT); };
            navigateRight.OnClick += () => { NavigateTo(DIRECTION_RIGHT); };

            audioManager = FindObjectOfType<SlotMachine.Sound.LobbyAudioManager>();
            statementManager = FindObjectOfType<LobbyStatementManager>();
        }

        Vector3 previousScrollContentPosition;
        private void SaveScrollContentPosition()
        {
            previousScrollContentPosition = scrollContentObject.transform.localPosition;
        }

        public const int DIRECTION_LEFT = -1;
        public const int DIRECTION_RIGHT = 1;
        private void CalculateScrollDirection()
        {
            // Negated so that content moved left gives a positive distance; e.g. from x=-100 to
            // x=-180 the distance is 80 and the lobby pages right. A zero distance, a tap without
            // a drag, moves nothing.
            float distance = -(scrollContentObject.transform.localPosition.x - previousScrollContentPosition.x);
            if (distance > 0)
            {
                // Moves started by a drag pass false, so no click sound plays.
                NavigateTo(DIRECTION_RIGHT, false);
            }
            else if (distance < 0)
            {
                NavigateTo(DIRECTION_LEFT, false);
            }
        }

        /// <summary>
        /// Unused assets are freed before the rooms are rebuilt, and the popup and blur state is
        /// reset after the rooms are filled.
        /// </summary>
        protected override void OnPopulateLobby(GameData[] roomInfo)
        {
            Resources.UnloadUnusedAssets();
            PopulateGameRooms(roomInfo);
            ResetGameLobbyStatus();
        }

        private void SetupScrollingView()
        {
            if (lobbyScrollValue <= 0.0f)
            {
                // Example: a visible length of 800 and a content length of 2000 give 1 - 0.4 =
                // 0.6, which is then rounded to one decimal.
                lobbyScrollValue = 1.0f - scrollArea.VisibleAreaLength / scrollArea.ContentLength;
                lobbyScrollValue = Mathf.Round(lobbyScrollValue * 10f) / 10f;
            }
        }

        private void ResetGameLobbyStatus()
        {
            // Camera.main must have a BlurOptimized component, otherwise GetComponent returns null
            // and this line throws.
            Camera.main.GetComponent<BlurOptimized>().enabled = false;
            inGamePopUp = false;
        }

        public void RunSelectedRoom(SlotGameRoom gameRoom)
        {
            // The game id is recorded before branching, so it is set whether the room plays or is
            // queued for download.
            DataManager.Instance.gameId = gameRoom.gameData.id;
            if (gameRoom.state == GameRoomState.Playable)
            {
                Debug.Log("isPlayable");
                PlayGame(gameRoom.gameData);
            }
            else //Download
            {
                inGamePopUp = false;
                Camera.main.GetComponent<BlurOptimized>().enabled = false;
                DownloadManager.AddToDownload(gameRoom);
            }
        }
        private bool ValidateBeforeEnteringRoomSelection()
        {
            if (inPopUp == true)
                return false;
            return true;
        }

        /// <summary>
        /// Returns null or empty input unchanged and adds a trailing slash only when one is
        /// missing, e.g. "host/bundles" becomes "host/bundles/".
        /// </summary>
        private string CheckAppendSeparatorToServerPath(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            if (url.EndsWith("/", StringComparison.Ordinal))
                return url;
            return url + "/";
        }

        /// <summary>
        /// Runs as the last step of PopulateGameRooms, inside its try, so a NullReferenceException
        /// thrown here also ends in OnError.
        /// </summary>
        void CheckCacheRoom()
        {
            int countPlayableGames = 0;
            OnLoading();
            for (int i = 0; i < roomButton.Length; i++)
            {
                var gameRoom = roomButton[i].GetComponent<SlotGameRoom>();

                // Badges are exclusive with priority special, then new, then hot; a room flagged
                // both new and hot shows only the new badge.
                if (gameRoom.gameData.isSpecial)
                {
                    gameRoom.MarkAsSpecial(true);
                }
                else if (gameRoom.gameData.isNew)
                {
                    gameRoom.MarkAsNew(true);
                }
                else if (gameRoom.gameData.isHot)
                {
                    gameRoom.MarkAsHot(true);
                }

                // Rooms that are not yet playable show an update prompt only when a stored version
                // is older than the server's; otherwise they show a download prompt.
                if (gameRoom.IsDownloadedPlayable)
                {
                    gameRoom.ShowAsPlayable();
                    countPlayableGames++;
                }
                else
                {
                    //Check version to see if we need to update
                    if (isUpdateAvailable(gameRoom))
                    {
                        gameRoom.ShowUpdateAvailable();
                    }
                    else
                    {
                        gameRoom.ShowDownloadRequired();
                    }
                }
            }

            Debug.Log("<color=orange>there are " + countPlayableGames + " game(s) available to play</color>");

            PrepareLobbyScreen();

            if (countPlayableGames <= 0) //Instantly download if the user hasn't downloaded anything at all
            {
                // With no playable game at all, the first lobby button is queued at once.
                DownloadManager.AddToDownload(roomButton[0].GetComponent<SlotGameRoom>());
            }
        }
        private void PrepareLobbyScreen()
        {
            // Hides the loading indicator shown by PopulateGameRooms and CheckCacheRoom.
            OnLoading(false);
            inPopUp = false;
        }
        private bool isUpdateAvailable(SlotGameRoom roomMgr)
        {
            // Versions are stored in PlayerPrefs keyed by the bundle URL. -1 means no stored
            // version, which counts as no update. Example: stored 3 with server version 4 gives
            // true; stored 4 with version 4 gives false.
            int playerPrefsVersion = PlayerPrefs.GetInt(roomMgr.gameData.GetBundleUrl(), -1);
            if (playerPrefsVersion <= -1) return false;
            return roomMgr.gameData.version > playerPrefsVersion;
        }
        private void PopulateGameRooms(GameData[] allRoomInfo)
        {
            OnLoading();
            try
            {
                int allRoomInfoLength = allRoomInfo.Length; //the amount of games available on the server
                int roomButtonsLength = roomButton.Length; //the amount of buttons available in the lobby

                int gameRoomEndingIndex = 0;

                //Populate only the buttons available on the lobby with games
                for (int i = 0; i < allRoomInfoLength; i++)
                {
                    if (gameRoomEndingIndex >= roomButtonsLength)
                        break;

                    // Two passes over the same data put new games first and keep server order
                    // within each group. Example with 3 buttons and data A, B(new), C, D(new): the
                    // buttons get B, D, A, and C is left out.
                    if (allRoomInfo[i].isNew)
                    {
                        roomButton[gameRoomEndingIndex].GetComponent<SlotGameRoom>().SetGameData(allRoomInfo[i]);
                        gameRoomEndingIndex++;
                    }
                }

                for (int i = 0; i < allRoomInfoLength; i++)
                {
                    if (gameRoomEndingIndex >= roomButtonsLength)
                        break;


                    if (allRoomInfo[i].isNew == false)
                    {
                        roomButton[gameRoomEndingIndex].GetComponent<SlotGameRoom>().SetGameData(allRoomInfo[i]);
                        gameRoomEndingIndex++;
                    }
                }

                //For the remaining empty button in the lobby, display it as 'coming soon'
                Debug.Log(String.Format("setting up the remaining empty room as 'coming soon', starts from: {0} to: {1}", gameRoomEndingIndex, roomButton.Length));
                for (int i = gameRoomEndingIndex; i < roomButton.Length; i++)
                {
                    roomButton[i].GetComponent<SlotGameRoom>().ShowComingSoon();
                }

                CheckCacheRoom();
            }
            catch (NullReferenceException)
            {
                //The room is NOT initialised from the START scene, therefore, we need to perform an additional steps. In detail, we need to load the START scene and resume from there
                string msg = "Room Online length is unknown here, thus <color=red>we reload the SPLASH scene</color>";
                OnError(msg);
            }
        }


        protected override void OnLoading(bool isRunning = true)
        {
            // true shows the shared loading indicator, false hides it.
            if (isRunning)
                LoadingIndicatorManager.Show();

            else
                LoadingIndicatorManager.Hide();
        }

        void NavigateTo(int direction, bool isPlayNavigationSound = true)
        {
            if (isPlayNavigationSound)
            {
                audioManager.PlaySfx(audioManager.clipClick);
            }
            ScrollToPage(direction);
        }

        /// <summary>
        /// Clamps the value to 0..1, maps it to a content offset and tweens there over 0.2 s,
        /// writing the normalized value to the scroll area only when the tween ends. Example:
        /// content 2000, visible 800 and value 0.5 move x to -600.
        /// </summary>
        private void ScrollGalleryFor(float value)
        {
            float newPosition = Mathf.Clamp01(value);
            float moveX = (scrollArea.ContentLength - scrollArea.VisibleAreaLength) * newPosition;
            Debug.Log("target value, we're moving to? " + moveX);
            LeanTween.moveLocalX(scrollArea.contentContainer, -moveX, 0.2f).setOnComplete(delegate
            {
                scrollArea.Value = newPosition;
            });

        }

        /// <summary>
        /// Picks a page target by absolute X. Left scans from the last page down for the first
        /// target smaller in magnitude than the current position; right scans upward for the first
        /// larger one. Example with {0, -1000, -2000} and x=-1500: left goes to -1000, right to
        /// -2000. At either end no target matches and nothing moves.
        /// </summary>
        void ScrollToPage(int direction)
        {
            Vector3 localPosition = scrollContentObject.transform.localPosition;

            //negative means going left (moving to the right hand side)
            if (direction == SMGameLobbyManager.DIRECTION_LEFT)
            {
                for (int i = (positionXforPages.Length - 1); i >= 0; i--)
                {
                    if (Math.Abs(localPosition.x) > Math.Abs(positionXforPages[i]))
                    {
                        LeanTween.moveLocalX(scrollArea.contentContainer, positionXforPages[i], 0.2f);
                        return;
                    }
                }
                return;
            }
            if (direction == SMGameLobbyManager.DIRECTION_RIGHT)
            {
                for (int i = 0; i < positionXforPages.Length; i++)
                {
                    if (Math.Abs(localPosition.x) < Math.Abs(positionXforPages[i]))
                    {
                        LeanTween.moveLocalX(scrollArea.contentContainer, positionXforPages[i], 0.2f);
                        return;
                    }
                }
            }

        }

        protected override void OnReceivedUserData(Lobby.Model.PlayerData playerData)
        {
            // Coins are kept in DataManager as a long, and the top bar is refreshed with the name
            // and both balances.
            DataManager.Instance.totalCoins = (long)playerData.CoinBalance;
            DataManager.Instance.currencyBalance = playerData.CurrencyBalance;
            LobbyTopManager.Instance.SetData(playerData.Username, playerData.CoinBalance, playerData.CurrencyBalance);
        }
        protected override void OnReceivedJackpotData(Dictionary<string, JackpotData> allJackpotDataDictionary)
        {
            // Jackpot values are passed to the bottom panel as received.
            lobbyBottomPanelManager.SetAllJackpotData(allJackpotDataDictionary);
        }

        /// <summary>
        /// Announcements are ignored in this lobby.
        /// </summary>
        protected override void OnReceivedAnnouncement(AnnouncementData announcement)
        {
            return;
        }

        /// <summary>
        /// Balance replies and their errors get no handling here; the coins in DataManager are set
        /// only in OnReceivedUserData.
        /// </summary>
        protected override void OnReceivedUserBalance(PlayerData playerData)
        {
        }

        protected override void OnUserBalanceRequestError(string response)
        {
        }

        protected override void OnReceivedStatement(List<StatementData> statementDataList)
        {
            statementManager.PopuplateStatement(statementDataList);
        }

        /// <summary>
        /// Logout results and casino selector launches trigger nothing in this lobby.
        /// </summary>
        protected override void OnReceivedLogout(bool isSuccess)
        {
        }

        protected override void OnLaunchingCasinoSelector()
        {
        }
    }
}
