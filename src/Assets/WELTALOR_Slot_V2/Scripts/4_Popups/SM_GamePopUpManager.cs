/*
 * Controls the lobby's game popup that opens when a slot room button is clicked.
 * OnSlotRoomButtonClick records the room and then either cancels an in-progress download or fills
 * the popup for playing, downloading or updating. In the latter cases it blurs the camera, slides
 * the popup into view and locks the lobby scroll view. The tk2d button handlers wired in OnEnable
 * then either run the room through SMGameLobbyManager or cancel, and each re-enables scrolling.
 * SMGameLobbyManager.Instance.inGamePopUp marks an open popup and blocks further room clicks until
 * a cancel handler clears it. ChangeLanguage, reached via the LanguageManager registration,
 * refreshes the static titles.
 */
using UnityEngine;
using ValbeTia.Lobby;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class SM_GamePopUpManager : MonoBehaviour, ILanguageManager {

    #region Calling From Editor
    [Header("Play Game Popup")]
    public GameObject popUpPlayContent;
	public GameObject titleFreeToPlay;
	public GameObject titlePlay;
	public GameObject titleCancel;
	public GameObject titleDownloadOrUpdate;
	public GameObject titleGameType;
	public GameObject titleSlot;
	public GameObject titleGameLine;
	public GameObject gameDisplayName;
	public GameObject titleDescriptionDownloadMode;
	public GameObject devModeLogin;

	[Header("Pop ups")]
	public GameObject scrollView;
	public GameObject freePlayButton;
	public GameObject realPlayButton;
	public GameObject cancelButton;
	public GameObject downloadButton;
	public GameObject gameDisplayContent;
	public GameObject dataDownloadButton;
	public GameObject dataCancelButton;
	public GameObject textGameLine;
	public GameObject titleDataDownloadMode;
	public GameObject titleDescriptionDataDownloadMode;
	public GameObject titleStartDownload;
	public GameObject titleCancelDownload;
    public GameObject transparentMask;

	private tk2dUIItem realPlay;
	private tk2dUIItem cancel;
	private tk2dUIItem download;
	private tk2dUIItem dataDownload;
	private tk2dUIItem dataCancelDownload;


	/// <summary>
	/// Sprite shown when a game's scene name has no banner in the atlas.
	/// </summary>
	private const string NEW_GAME_BANNER = "new_game_banner";
    #endregion

    #region Business logic process
    LobbyAudioManager audioManager;
	private int tempGameId; // temporary react game id

	private static SM_GamePopUpManager instance;
	/// <summary>
	/// Found lazily on first access and then cached.
	/// </summary>
	public static SM_GamePopUpManager Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType(typeof(SM_GamePopUpManager)) as SM_GamePopUpManager;
            }

            return instance;
        }
    }

    /// <summary>
    /// Awake runs before OnEnable, so the button components cached here already exist when OnEnable
    /// subscribes to them.
    /// </summary>
    void Awake() {
        audioManager = FindObjectOfType<LobbyAudioManager>();

        // Buttons
        realPlay = realPlayButton.GetComponent<tk2dUIItem>();
		cancel = cancelButton.GetComponent<tk2dUIItem>();
		download = downloadButton.GetComponent<tk2dUIItem>();
		dataDownload = dataDownloadButton.GetComponent<tk2dUIItem>();
		dataCancelDownload = dataCancelButton.GetComponent<tk2dUIItem>();
    }

    void Start() {
		LanguageManager.Register(this);
    }

    void OnEnable() {
        realPlay.OnClick += RealPlayMode;
		cancel.OnClick += CancelPlayMode;
		download.OnClick += ComfirmDownloadMode;
		dataDownload.OnClick += ComfirmWifiDownloadMode;
		dataCancelDownload.OnClick += CancelWifiDownloadMode;
        // Clicking the transparent mask cancels, just like the cancel button.
        transparentMask.GetComponent<tk2dUIItem>().OnClick += CancelPlayMode;
    }

    void OnDisable() {
        realPlay.OnClick -= RealPlayMode;
		cancel.OnClick -= CancelPlayMode;
		download.OnClick -= ComfirmDownloadMode;
		dataDownload.OnClick -= ComfirmWifiDownloadMode;
		dataCancelDownload.OnClick -= CancelWifiDownloadMode;
        transparentMask.GetComponent<tk2dUIItem>().OnClick -= CancelPlayMode;
    }

    /// <summary>
    /// Room from the latest click; the play and download handlers pass it to RunSelectedRoom.
    /// </summary>
    private SlotGameRoom targetGameRoom;
	/// <summary>
	/// This code is called when a slot machine button has been clicked
	/// </summary>
	/// <param name="roomButton">Room button.</param>
	public void OnSlotRoomButtonClick(SlotGameRoom roomButton) {
        // The click sound plays even when the guard below ignores the click.
        audioManager.PlaySfx(audioManager.clipBtn04);
        targetGameRoom = roomButton;
        // [3] - Game Download State
        if (!SMGameLobbyManager.Instance.inGamePopUp && !SMGameLobbyManager.Instance.inPopUp) {
            ValbeTia.SlotMachine.DataManager.Instance.gameId = roomButton.gameData.id;
            // Game on the desired scene
            string scene = roomButton.gameData.Scene;

            // process the content on UI
            if (roomButton.gameData.slotGameData.lines == 0) {
                titleGameLine.GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titleGameWay;
                textGameLine.GetComponent<EasyFontTextMesh>().Text = roomButton.gameData.slotGameData.ways.ToString();
            } else {
                titleGameLine.GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titleGameLine;
                textGameLine.GetComponent<EasyFontTextMesh>().Text = roomButton.gameData.slotGameData.lines.ToString();
            }

            switch (targetGameRoom.state) {
                // Clicking a room that is downloading or queued cancels its download and returns
                // before the scroll view is locked.
                case GameRoomState.Downloading:
                case GameRoomState.PendingDownload:
                    // cancel current downloading
                    DownloadManager.CancelDownload(targetGameRoom);
                    return;
                case GameRoomState.Playable:
                    SMGameLobbyManager.Instance.inGamePopUp = true;
                    LobbyTopManager.Instance.CloseAllPopUp();
                    // The GetComponent result is used directly, so Camera.main must carry a
                    // BlurOptimized component.
                    Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
                    // Process the visual UI - Just Play mode apply
                    PreparePlayPopup();
                    gameDisplayName.GetComponent<EasyFontTextMesh>().Text = roomButton.gameData.TitleLocalized;
                    SetBannerImage(gameDisplayContent, scene);

                    ShowPopUpPlayContent();
                    break;
                case GameRoomState.NeedUpdate:
                case GameRoomState.NeedDownload:
                // Update, download and any unlisted state share this path;
                // PrepareDownloadOrUpdatePopup picks update or download wording based on the
                // state.
                default:
                    SMGameLobbyManager.Instance.inGamePopUp = true;
                    // Close opening popup
                    LobbyTopManager.Instance.CloseAllPopUp();
                    Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
                    // Process the visual UI
                    PrepareDownloadOrUpdatePopup(LanguageManager.CurrentLocaleData(), targetGameRoom.state);
                    gameDisplayName.GetComponent<EasyFontTextMesh>().Text = roomButton.gameData.TitleLocalized;
                    SetBannerImage(gameDisplayContent, scene);

                    ShowPopUpPlayContent();
                    break;
            }

            // Locks lobby scrolling while the popup is up; every button handler below re-enables
            // it.
            scrollView.GetComponent<tk2dUIScrollableArea>().enabled = false;
        }
    }

    void SetBannerImage(GameObject targetBannerGO, string spriteName) {
        // 1. prepare banner sprite from collection (atlas)
        int spriteFoundId = targetBannerGO.GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(spriteName, -1);
        // 2. if out of range (not found in the collection)
        if (spriteFoundId == -1) {
            // Falls back to the generic banner so that a previous room's banner is not left on
            // screen.
            targetBannerGO.GetComponent<tk2dSprite>().SetSprite(NEW_GAME_BANNER);
            Debug.LogWarning($"We're using a blank new game banner for the missing sprite: {spriteName}");
        } else {
            targetBannerGO.GetComponent<tk2dSprite>().SetSprite(spriteFoundId);
        }
    }

    /// <summary>
    /// Play layout: only the play button shows, and the download description is hidden.
    /// </summary>
    private void PreparePlayPopup() {
		downloadButton.SetActive(false);
		realPlayButton.SetActive(true);
		titleDescriptionDownloadMode.SetActive(false);
	}

	/// <summary>
	/// Download layout: swaps to the download button, hides devModeLogin, and words the description
	/// and button as update for NeedUpdate or as download for any other state.
	/// </summary>
	private void PrepareDownloadOrUpdatePopup(LanguageData langData, GameRoomState roomState) {
		downloadButton.SetActive(true);
		realPlayButton.SetActive(false);

		devModeLogin.SetActive(false);

		titleDescriptionDownloadMode.SetActive(true);
        if (roomState == GameRoomState.NeedUpdate) {
			titleDescriptionDownloadMode.GetComponent<EasyFontTextMesh>().Text = langData.titleDescriptionUpdateMode;
			titleDownloadOrUpdate.GetComponent<EasyFontTextMesh>().Text = langData.titleStartUpdate;
        } else {
			titleDescriptionDownloadMode.GetComponent<EasyFontTextMesh>().Text = langData.titleDescriptionDownloadMode;
			titleDownloadOrUpdate.GetComponent<EasyFontTextMesh>().Text = langData.titleStartDownload;
        }

		titleCancel.GetComponent<EasyFontTextMesh>().Text = langData.titleCancel;
	}

    /// <summary>
    /// When false, the two general sound methods stay silent; OnSlotRoomButtonClick and
    /// RealPlayMode play their clips regardless.
    /// </summary>
    public bool isGeneralSoundEnable = true;
    // Play Mode
    public void playGeneralSound() {
        if(isGeneralSoundEnable) {
            audioManager.PlaySfx(audioManager.clipClick);
        }  
    }

    public void playSelectRoomSFX() {
        if(isGeneralSoundEnable) {
            audioManager.PlaySfx(audioManager.clipBtn04);
        }
    }

    void RealPlayMode() {
        audioManager.PlaySfx(audioManager.clipClick2);
        scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
        // Leaves inGamePopUp and the camera blur as they are, unlike the cancel handlers.
        SMGameLobbyManager.Instance.RunSelectedRoom(targetGameRoom);
        ShowPopUpPlayContent(false);
    }

    void ShowPopUpPlayContent(bool isShow = true) {
        // Toggles visibility by moving the popup to y 0.06 to show it or y 2 to hide it. x is
        // reset to 0, and z takes the local z value even though the world position is set.
        popUpPlayContent.transform.position = new Vector3(0, isShow ? 0.06f: 2f,popUpPlayContent.transform.localPosition.z);
    }

    void CancelPlayMode() {
        playGeneralSound();
        SMGameLobbyManager.Instance.inGamePopUp = false;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
        ShowPopUpPlayContent(false);
        scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
    }

    // Download Mode
    void ComfirmDownloadMode() {
        playGeneralSound();
        ShowPopUpPlayContent(false);
        SMGameLobbyManager.Instance.RunSelectedRoom(targetGameRoom);
		scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
    }

	/// <summary>
	/// Same reset as CancelPlayMode, with the hide position written inline.
	/// </summary>
	void CancelDownloadMode() {
        playGeneralSound();
        SMGameLobbyManager.Instance.inGamePopUp = false;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
		popUpPlayContent.transform.position = new Vector3(0, 2f,popUpPlayContent.transform.localPosition.z);
		scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
	}

	/// <summary>
	/// Unlike ComfirmDownloadMode, this does not move the popup out of view.
	/// </summary>
	void ComfirmWifiDownloadMode() {
		playGeneralSound();
		SMGameLobbyManager.Instance.RunSelectedRoom(targetGameRoom);
		scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
	}

	/// <summary>
	/// Clears the popup flag and blur and restores scrolling without moving the popup.
	/// </summary>
	void CancelWifiDownloadMode() {
		playGeneralSound();
		SMGameLobbyManager.Instance.inGamePopUp = false;
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
		
		scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
	}

    /// <summary>
    /// Null-checked so any title may be left unassigned; titlePlay takes the real-play string, and
    /// titleCancelDownload reuses the general cancel string.
    /// </summary>
    public void ChangeLanguage(LanguageData manager) {
        if (titleGameType != null) {
            titleGameType.GetComponent<EasyFontTextMesh>().Text = manager.titleGameType;
        }

        if (titleSlot != null) {
            titleSlot.GetComponent<EasyFontTextMesh>().Text = manager.titleSlot;
        }

        // Always writes the line title, even if the popup is currently showing a ways game.
        if (titleGameLine != null) {
            titleGameLine.GetComponent<EasyFontTextMesh>().Text = manager.titleGameLine;
        }

        if (titleFreeToPlay != null) {
            titleFreeToPlay.GetComponent<EasyFontTextMesh>().Text = manager.titleFreeToPlay;
        }

        if (titlePlay != null) {
            titlePlay.GetComponent<EasyFontTextMesh>().Text = manager.titleRealPlay;
        }

        if (titleCancel != null) {
            titleCancel.GetComponent<EasyFontTextMesh>().Text = manager.titleCancel;
        }

        if (titleDataDownloadMode != null) {
            titleDataDownloadMode.GetComponent<EasyFontTextMesh>().Text = manager.titleDataDownloadMode;
        }

        if (titleDescriptionDataDownloadMode != null) {
            titleDescriptionDataDownloadMode.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionDataDownloadMode;
        }

        if (titleStartDownload != null) {
            titleStartDownload.GetComponent<EasyFontTextMesh>().Text = manager.titleStartDownload;
        }

        if (titleCancelDownload != null) {
            titleCancelDownload.GetComponent<EasyFontTextMesh>().Text = manager.titleCancel;
        }
    }
    #endregion
}
