/*
 * Drives a kiosk game lobby. When the base LobbyManager delivers game data, OnPopulateLobby
 * creates one thumbnail per game and wires its click and favourite events. FilterGames then shows
 * only the thumbnails that match the chosen category and highlights that category's button. Server
 * replies arrive through the overridden OnReceived callbacks, which fill in the balance, user
 * name, favourites, statement and running jackpot total. lastFiltered and lastHighlightedButton
 * are static, so the chosen category carries over when the lobby scene loads again. The balance
 * refresh button is disabled while a request is running and re-enabled by the balance, user-data
 * or error callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.Lobby
{
    public class KioskLobbyManager : LobbyManager
    {
        #region declaration

        [Header("Prefabs")]
        [SerializeField]
        private GameObject gameThumb;

        [Header("Objects")]
        [SerializeField]
        private GameObject gameContainer;

        [SerializeField]
        private Text coinBalanceText;

        [SerializeField]
        private Text currBalanceText;

        [SerializeField]
        private Text userNameText;

        [SerializeField]
        private Text totalJackpotText;

        [SerializeField]
        private GameObject dimBackground;

        [SerializeField]
        private GameObject emptyIndicator;

        [SerializeField]
        private GameObject emptyFavourite;

        [Header("Main Components")]
        [SerializeField]
        private GameObject dimmer;

        [SerializeField]
        private GameObject statementCanvas;

        [SerializeField]
        private LobbyPlayerStatement statementManager;

        [Header("CategoryButtons")]
        [SerializeField]
        private Button[] categoryButtons;

        [SerializeField]
        private Button refreshBalanceButton;

        [SerializeField]
        private GameObject logOutButton;

        [SerializeField]
        private GameObject cashOutButton;

        /// <summary>
        /// Holds every room built by OnPopulateLobby; FindGameRoomWithId searches it, and the first
        /// downloadable entry in it is queued for download.
        /// </summary>
        [SerializeField]
        private List<GameRoom> allGameRooms;

        /// <summary>
        /// Public so LobbyRecentlyPlayedManager can look up full thumbnails by game id; FilterGames
        /// goes through it to show or hide each one.
        /// </summary>
        public List<OneSGameRoom> gameThumbObjectList = new List<OneSGameRoom>();
        /// <summary>
        /// Collects only CASINO_SELECTOR and LIVE_CASINO rooms, so the Hot filter can choose
        /// between showing the selector or the individual live-casino rooms.
        /// </summary>
        private List<GameRoom> gameRoomCasinoList = new List<GameRoom>();

        private KioskLobbyPagePanel pagePanel;
        private NewLobbyAudioManager audioManager;
        private LobbyRunningJackpot runningJackpot;
        private CashOutController cashOutController;

        // filter
        public enum GameFilter
        {
            None,		    // 0: no category selected
            Hot,            // 1: gameData.isHot, isNew or CASINO_SELECTOR
            Favourite,	    // 2: gameData.isFavourite = true
            Casino,         // 3: gameData.category == LIVE_CASINO
            Slot,           // 4: gameData.category == SLOT
            Arcade,         // 5: gameData.category == ARCADE
            Table,          // 6: gameData.category == TABLE
        }
        /// <summary>
        /// Static, so it outlives a scene reload; OnPopulateLobby reapplies it and falls back to
        /// Hot only while it is still None.
        /// </summary>
        public static GameFilter lastFiltered = GameFilter.None;
        /// <summary>
        /// Also static; Unity's implicit bool test in HighlightFilterButton is false once the
        /// referenced button has been destroyed, so a reference left over from an unloaded scene is
        /// skipped.
        /// </summary>
        private static Button lastHighlightedButton;

        /// <summary>
        /// True while the statement panel is shown; only ToggleStatement flips it after setup.
        /// </summary>
        private bool toggleStatement;

        #endregion declaration

        // general ---------------------------------------------------------------------

        protected override void Awake()
        {
            base.Awake();
            // Removes any children already placed under the container, so only thumbnails created
            // in OnPopulateLobby remain; Destroy takes effect at the end of the frame.
            CleanGameObjectContent(gameContainer);

            SetupPopup();

            pagePanel = FindObjectOfType<KioskLobbyPagePanel>();
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            runningJackpot = FindObjectOfType<LobbyRunningJackpot>();
            cashOutController = FindObjectOfType<CashOutController>();
            // After a successful cash-out request the controller calls OnCashOutRequestSuccess,
            // which logs the user out.
            cashOutController.SetCallBack(OnCashOutRequestSuccess);

            // Hidden here, so Start below wires the click listener only if the button is active
            // again by the time Start runs.
            refreshBalanceButton.gameObject.SetActive(false);

            // Kiosk UI
            logOutButton.SetActive(true);
            cashOutButton.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            if (refreshBalanceButton.gameObject.activeInHierarchy && refreshBalanceButton.isActiveAndEnabled)
            {
                // Clearing listeners first keeps a repeated registration from calling
                // RefreshUserBalance twice per click.
                refreshBalanceButton.onClick.RemoveAllListeners();
                refreshBalanceButton.onClick.AddListener(RefreshUserBalance);
            }


        }

        private void CleanGameObjectContent(GameObject targetGameObject)
        {
            foreach (Transform child in targetGameObject.transform)
            {
                Destroy(child.gameObject);
            }
            Debug.Log("<color=green>clean</color> " + targetGameObject + " ");
        }

        // utility ---------------------------------------------------------------------

        //  filter by CategoryButton component
        public void FilterGames(int filter)
        {
            // Takes the raw enum value from a UI button's OnClick: 1 is Hot, 2 is Favourite, and
            // so on up to 6 for Table.
            GameFilter i = (GameFilter)filter;
            FilterGames(i);
        }

        private void FilterGames(GameFilter filter)
        {
            audioManager.PlaySfx(audioManager.generalClick);

            // Buttons are indexed one below the enum value because None has no button: Hot (1)
            // uses categoryButtons[0], Favourite (2) uses categoryButtons[1], and Table (6) uses
            // categoryButtons[5].
            int index = ((int)filter - 1);
            HighlightFilterButton(categoryButtons[index]);

            int numOfVisibleGame = 0;
            emptyIndicator.SetActive(false);
            emptyFavourite.SetActive(false);

            // Every thumbnail is checked again, so switching categories hides the thumbnails from
            // the previous filter.
            foreach (var thumb in gameThumbObjectList)
            {
                bool toShow = false;

                switch (filter)
                {
                    case GameFilter.None:
                        toShow = false;
                        break;
                    // Hot shows hot or new games plus casino selectors; LIVE_CASINO rooms are not
                    // matched here and are handled afterwards by
                    // ProcessLiveCasinoItemDisplayLogic.
                    case GameFilter.Hot:
                        toShow = thumb.gameData.isHot;
                        toShow = toShow || thumb.gameData.isNew;
                        toShow = toShow || thumb.gameData.category == GameData.Category.CASINO_SELECTOR;
                        break;
                    case GameFilter.Favourite:
                        toShow = thumb.gameData.isFavourite;
                        break;
                    case GameFilter.Casino:
                        toShow = thumb.gameData.category == GameData.Category.LIVE_CASINO;
                        break;
                    case GameFilter.Slot:
                        toShow = thumb.gameData.category == GameData.Category.SLOT;
                        break;
                    case GameFilter.Arcade:
                        toShow = thumb.gameData.category == GameData.Category.ARCADE;
                        break;
                    case GameFilter.Table:
                        toShow = thumb.gameData.category == GameData.Category.TABLE;
                        break;
                    default:
                        toShow = false;
                        break;
                }

                thumb.gameObject.SetActive(toShow);
                if (toShow)
                {
                    // A thumbnail that has just become visible is asked for its image.
                    PostGameRoomActiveHandler(thumb);
                    numOfVisibleGame++;
                }
            }

            // Favourites have their own empty message; every other filter uses the generic empty
            // indicator.
            if (filter == GameFilter.Favourite)
            {
                emptyFavourite.SetActive(numOfVisibleGame == 0);
            }
            else
            {
                emptyIndicator.SetActive(numOfVisibleGame == 0);
            }

            if (filter == GameFilter.Hot)
            {
                ProcessLiveCasinoItemDisplayLogic();
            }


            // The dim background appears only when no thumbnail matched, for example the Favourite
            // filter with nothing marked.
            dimBackground.SetActive(numOfVisibleGame == 0);
            lastFiltered = filter;
        }

        private void ProcessLiveCasinoItemDisplayLogic()
        {
            // Count - 1 > 1 holds only for three or more entries. With 3, the selector is shown
            // and individual live-casino rooms are hidden; with 2 or fewer, the live-casino rooms
            // are shown and the selector is hidden. The count includes the selector entries
            // themselves.
            if ((gameRoomCasinoList.Count - 1) > 1)
            {
                foreach (var gr in gameRoomCasinoList)
                {
                    if (gr.gameData.category == GameData.Category.LIVE_CASINO)
                    {
                        gr.gameObject.SetActive(false);
                    }

                    if (gr.gameData.category == GameData.Category.CASINO_SELECTOR)
                    {
                        gr.gameObject.SetActive(true);
                        PostGameRoomActiveHandler(gr);
                    }
                }
            }
            else
            {
                foreach (var gr in gameRoomCasinoList)
                {
                    if (gr.gameData.category == GameData.Category.LIVE_CASINO)
                    {
                        gr.gameObject.SetActive(true);
                        PostGameRoomActiveHandler(gr);
                    }

                    if (gr.gameData.category == GameData.Category.CASINO_SELECTOR)
                    {
                        gr.gameObject.SetActive(false);
                    }
                }
            }
        }

        // filter by CategoryButton component
        private void HighlightFilterButton(Button button)
        {
            // The previous button gets the disabledSprite from the new button's sprite state, and
            // the new button gets its own pressedSprite, so one button at a time shows as pressed.
            if (lastHighlightedButton)
            {
                // switch to defaultSprite
                lastHighlightedButton.GetComponent<Image>().sprite = button.spriteState.disabledSprite;
            }

            // switch to pressedSprite
            button.GetComponent<Image>().sprite = button.spriteState.pressedSprite;
            lastHighlightedButton = button;

            // The page panel is optional; its highlight is updated only when Awake found one.
            if (pagePanel)
            {
                pagePanel.SetButtonIconHighlighted(button);
            }
        }


        // to eliminate complex if
        private void PostGameRoomActiveHandler(GameRoom gameRoom)
        {
            // Only OneSGameRoom components have a thumbnail to fetch; other GameRoom types are
            // left as they are.
            if (gameRoom.GetComponent<OneSGameRoom>() != null)
            {
                gameRoom.GetComponent<OneSGameRoom>().GetThumbnailImage();
            }
        }

        // favourite -------------------------------------------------------------------

        private void UpdateFavouriteItem(GameRoom gameRoom, bool isFavourite)
        {
            favouriteHandler.UpdateFavourite(gameRoom, isFavourite);

            // if we are currently in favourite filter, then refresh the view
            int filterIndex = 1;
            // Index 1 is the Favourite button (enum value 2 minus 1), so the list is filtered
            // again only while favourites are on screen, and an unmarked game disappears at once.
            if (lastHighlightedButton == categoryButtons[filterIndex])
            {
                FilterGames(GameFilter.Favourite);
            }
        }

        /// <summary>
        /// Returns the first room whose id matches, or null when no lobby has been populated yet or
        /// nothing matches.
        /// </summary>
        public GameRoom FindGameRoomWithId(string gameId)
        {
            if (allGameRooms != null)
            {
                return allGameRooms.Find(x => x.gameData.id == gameId);
            }

            return null;
        }

        // valueChanged ----------------------------------------------------------------

        protected override void OnLoading(bool isRunning = true)
        {
            Debug.Log("onLoading:" + isRunning);
            if (isRunning)
            {
                LoadingIndicatorManager.Show();
            }
            else
            {
                LoadingIndicatorManager.Hide();
            }
        }

        public override void RefreshUserBalance()
        {
            // Starts the balance request and disables the button; OnReceivedUserBalance or
            // OnUserBalanceRequestError re-enables it.
            StartCoroutine(playerBalanceConnector.Connect());
            RefreshButtonStateActive(false);
        }

        protected override void OnUserBalanceRequestError(string response)
        {
            RefreshButtonStateActive();
            Debug.LogWarning("Balance refresh Failed: " + response);
        }

        // population and action -------------------------------------------------------

        protected override void OnPopulateLobby(GameData[] data)
        {
            Debug.Log("OnPopulateLobby");

            // A fresh list is created on every population.
            allGameRooms = new List<GameRoom>();
            List<GameData> dataList = new List<GameData>(data);
            foreach (GameData gameData in dataList)
            {
                OneSGameRoom gameThumbTemp = Instantiate(gameThumb, gameContainer.transform, false).GetComponent<OneSGameRoom>();
                gameThumbTemp.SetGameData(gameData);

                // set default visibility
                gameThumbTemp.IsWithinVisibility = true;
                gameThumbTemp.thumbnailSize = OneSGameRoom.ThumbnailSize.Big;
                gameThumbTemp.FlexibleThumbnailAdjustment();

                // favourite button on
                if (gameThumbTemp.favouriteToggle != null)
                {
                    gameThumbTemp.favouriteToggle.gameObject.SetActive(true);
                }

                // Casino selectors and live-casino rooms never show the favourite toggle,
                // overriding the line above.
                if (gameThumbTemp.favouriteToggle != null && (gameThumbTemp.gameData.category == GameData.Category.CASINO_SELECTOR || gameThumbTemp.gameData.category == GameData.Category.LIVE_CASINO))
                {
                    gameThumbTemp.favouriteToggle.gameObject.SetActive(false);
                }

                // temp fix
                if (gameThumbTemp.gameData.category == GameData.Category.CASINO_SELECTOR || gameThumbTemp.gameData.category == GameData.Category.LIVE_CASINO)
                {
                    gameRoomCasinoList.Add(gameThumbTemp);
                }

                // listen for user clicking
                gameThumbTemp.onClickGameRoom += KioskPlayGame;
                // A click plays a sound and launches the game; toggling favourite saves the change
                // and may re-filter the view.
                gameThumbTemp.onMarkFavourite += UpdateFavouriteItem;

                if (!allGameRooms.Contains(gameThumbTemp))
                {
                    allGameRooms.Add(gameThumbTemp);
                }

                // favourite update
                bool hasFavouriteGame = favouriteHandler.IsFavouriteGame(gameThumbTemp.gameData.id);
                // Sets the mark from what favouriteHandler already holds; OnReceivedUserData
                // repeats this after reading the server's list.
                gameThumbTemp.MarkAsFavourite(hasFavouriteGame);

                gameThumbTemp.CheckAvailability();

                // async bg worker
                gameThumbTemp.GetThumbnailImage();

                // The recently-played manager, initialized at the end of this method, keeps only
                // ids it finds in this list, so every thumbnail must be added before that call.
                gameThumbObjectList.Add(gameThumbTemp);
            } // populate lobby end

            // default filter to show
            if (lastFiltered == GameFilter.None)
            {
                lastFiltered = GameFilter.Hot;
            }
            // Runs only after every thumbnail exists, since the filter goes through
            // gameThumbObjectList.
            FilterGames(lastFiltered);

            // download download!
            if (allGameRooms.Count > 0)
            {
                // simple download, only enqueue one
                foreach (var gameRoom in allGameRooms)
                {
                    // The break stops after the first downloadable room, so at most one room is
                    // queued per population.
                    if (gameRoom.gameData.isDownloadable)
                    {
                        DownloadManager.AddToDownload(gameRoom.GetComponent<GameRoom>());
                        break;
                    }
                }
            }

            // update recentlyPlayedManager
            recentlyPlayedManager.InitializeRecentlyPlayedData();
        }

        private void KioskPlayGame(GameRoom gameRoom)
        {
            audioManager.PlaySfx(audioManager.clipAction);
            LaunchGame(gameRoom);
        }

        /// <summary>
        /// Disabling the button enables its SM_RotateManager component, and enabling the button
        /// disables it; nothing changes while the button is inactive in the hierarchy.
        /// </summary>
        private void RefreshButtonStateActive(bool isActive = true)
        {
            if (refreshBalanceButton.gameObject.activeInHierarchy)
            {
                refreshBalanceButton.interactable = isActive;
                refreshBalanceButton.transform.GetComponent<SM_RotateManager>().enabled = !isActive;
            }
        }

        protected override void OnReceivedAnnouncement(AnnouncementData announcement)
        {
            Debug.Log("OnReceivedAnnouncement");
        }
        protected override void OnReceivedJackpotData(Dictionary<string, JackpotData> allJackpotDataDictionary)
        {
            Debug.Log("OnReceivedJackpotData");

            // Each TotalJackpot is cast to long before it is added, which drops the fractions:
            // 10.7 and 5.2 sum to 15.
            double totalJackpotAmount = 0;
            foreach (var item in allJackpotDataDictionary)
            {
                totalJackpotAmount += (long)item.Value.TotalJackpot;
            }
            // LobbyRunningJackpot uses this total as the ceiling its displayed amount climbs
            // toward.
            runningJackpot.SetJackpotAmount(totalJackpotAmount);
        }
        protected override void OnReceivedLogout(bool isSuccess)
        {
            Debug.Log("OnReceivedLogout");
            // Clearing the auto-login flag and token, then loading AppStart, happens whatever the
            // value of isSuccess.
            DataManager.isReadyAutoLogin = false;
            DataManager.Instance.lobbyToken = "";
            SceneManager.LoadSceneAsync("AppStart");
        }

        protected override void OnReceivedStatement(List<StatementData> statementDataList)
        {
            Debug.Log("OnReceivedStatement");
            statementManager.Setup(statementDataList);
        }

        protected override void OnReceivedUserData(PlayerData playerData)
        {
            Debug.Log("OnReceivedUserData");
            // Re-enables the refresh button, like the balance callbacks do.
            RefreshButtonStateActive();
            if (playerData != null)
            {
                coinBalanceText.text = playerData.CoinBalance.ToString();
                // The format adds group separators and two decimals: 1234.5 becomes "1,234.50" and
                // 0 becomes "0.00". The separators follow the current culture.
                currBalanceText.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString("###,###,###,##0.00");
                userNameText.text = playerData.Username;
            }

            // get favourite
            Debug.Log("Updating the favourite game");

            if (playerData != null)
            {
                // Loads the server's favourite ids into favouriteHandler before the loop below
                // marks every thumbnail again from that handler.
                favouriteHandler.ReadFavouriteGameId(playerData.listOfFavouriteGameId);
            }
            foreach (var gameRoom in gameThumbObjectList)
            {
                bool hasFavouriteGame = favouriteHandler.IsFavouriteGame(gameRoom.gameData.id);
                gameRoom.MarkAsFavourite(hasFavouriteGame);
            }
        }
        protected override void OnReceivedUserBalance(PlayerData playerData)
        {
            Debug.Log("OnReceivedUserBalance: " + playerData);

            // Note: ini diupdate kalo dapet informasi user balance aja
            if (playerData != null)
            {
                coinBalanceText.text = playerData.CoinBalance.ToString();
                currBalanceText.text = playerData.Currency + " " + playerData.CurrencyBalance.ToString("###,###,###,##0.00");
            }

            // Runs even when playerData is null, so the button is re-enabled after any reply.
            RefreshButtonStateActive();
        }

        /// <summary>
        /// Launching the casino selector switches the lobby to the Casino filter, which lists the
        /// individual LIVE_CASINO rooms.
        /// </summary>
        protected override void OnLaunchingCasinoSelector()
        {
            // Note: Set the selected magnet to live casino
            FilterGames(GameFilter.Casino);
        }

        // popup -----------------------------------------------------------------------

        private void SetupPopup()
        {
            toggleStatement = false;
            // The dimmer behind the statement is itself a button, so tapping outside the panel
            // closes it again.
            dimmer.GetComponent<Button>().onClick.AddListener(ToggleStatement);
        }

        public void ToggleStatement()
        {
            toggleStatement = !toggleStatement;
            // Statement data is requested only on opening, not on closing.
            if (toggleStatement)
            {
                GetStatement();
            }

            Debug.Log("toggle statement: " + toggleStatement);
            dimmer.SetActive(toggleStatement);
            // The canvas stays active; the CanvasGroup alpha, interactability and raycast blocking
            // hide it, so a hidden panel ignores taps.
            statementCanvas.GetComponent<CanvasGroup>().alpha = toggleStatement ? 1 : 0;
            statementCanvas.GetComponent<CanvasGroup>().interactable = toggleStatement;
            statementCanvas.GetComponent<CanvasGroup>().blocksRaycasts = toggleStatement;
        }

        public void CashOutButtonClicked()
        {
            cashOutController.RequestCashOut();
        }

        private void OnCashOutRequestSuccess()
        {
            RequestLogout();
        }
    }
}
