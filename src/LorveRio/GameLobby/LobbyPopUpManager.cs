/*
 * Drives the lobby's modal pop-ups: a game detail panel, the side-menu panels (statement,
 * settings, about, logout) and a player profile panel. Each Show method stores its target
 * CanvasGroup in curPopUp and fades it in through ChangePopUpAlpha, which also toggles the dim
 * background. The dim background, cancel and close paths fade out whatever curPopUp holds at that
 * moment, so only one pop-up is tracked at a time. User choices leave through events:
 * onClickActionButton with the chosen room, onSettingChanged for each toggle, and onLogout.
 * ChangeLanguage relabels the texts and swaps their fonts when LanguageManager calls it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.Lobby {
    public class LobbyPopUpManager : MonoBehaviour, ILanguageManager {
        [Header("Game Pop Up")]
        public CanvasGroup gamePopUp;
        public Text titleComingSoon;
        public Text titleGameTitle;
        public Text titleGameCategory;
        public Text titleExtraInfo;
        public Text titleGameCancel;
        public Text titleTypeWord;
        public Text titleInfo;      
        public GameObject actionButton;
        public GameObject cancelButton;
        public GameObject devLoginField;
        [SerializeField]
        private Texture2D spriteDefaultUnknown;
        [SerializeField]
        private GrabThumbnailUtility grabThumbUtil;

        [Header("Setting Pop Up")]
        public CanvasGroup settingPopUp;
        public Toggle musicToggle;
        public Toggle sfxToggle;
        public Toggle quickSpinToggle;
        public Toggle fullScreenToggle;
        public Text titleMusicBGM;
        public Text titleSoundEffect;
        public Text titleQuickSpin;
        public Text titleLanguage;
        public Text titleFullScreen;

        [Header("Statement Pop Up")]
        [SerializeField]
        private LobbyPlayerStatement lobbyPlayerStatement;
        [SerializeField]
        private CanvasGroup lobbyPlayerCanvasGroup;

        [Header("Logout Pop Up")]
        public CanvasGroup logoutPopUp;
        public Button okButton;
        public Button logoutCancelButton;
        public Text titleLogoutContent;
        public Text titleLogoutOk;
        public Text titleLogoutCancel;

        [Header("About Pop Up")]
        [SerializeField]
        private LobbyAbout lobbyAbout;

        [Header("Player Profile")]
        public CanvasGroup playerPopUp;
        public Text userNameTxt;
        public Text coinBalanceTxt;
        public Text curBalanceTxt;
        public Text titleCoin;
        public Text titleCur;

        [Header("Dim Background")]
        public GameObject dimBackground;

        [Header("Font Type")]
        public Font[] fontType;

        /// <summary>
        /// Starts true, and while it is true ShowPopUp skips the detail panel and starts the room
        /// at once through ActionButtonClicked.
        /// </summary>
        private bool isUseQuickStartGame = true;
        /// <summary>
        /// The pop-up that the next fade acts on; every Show method overwrites it, and the close
        /// paths fade whatever it holds.
        /// </summary>
        private CanvasGroup curPopUp;
        /// <summary>
        /// Room set by the last ShowPopUp call, which ActionButtonClicked passes to
        /// onClickActionButton.
        /// </summary>
        private GameRoom popUpRoom;
        private List<StatementData> statementDataList;

        public event Action<GameRoom> onClickActionButton;
        public event Action<GameLobbyManager.SettingKey,bool> onSettingChanged;
        public event Action onLogout;

        private NewLobbyAudioManager audioManager;

        public GameObject contentPanel;

        private LobbyManager lobbyManager;
        void Awake() {
            // Looked up once in Awake and may be null, which ShowSideMenuPopUp checks before
            // requesting statements.
            lobbyManager = FindObjectOfType<LobbyManager>();
        }

        void Start() {
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            // The listeners are added before the isOn assignments below, so a loaded value that
            // differs from the toggle's current state raises onSettingChanged during Start. Each
            // lambda ignores its argument and reads the toggle's isOn instead.
            musicToggle.onValueChanged.AddListener(a => SettingToggleChange(GameLobbyManager.SettingKey.MusicSetting, musicToggle.isOn));
            sfxToggle.onValueChanged.AddListener(a => SettingToggleChange(GameLobbyManager.SettingKey.SfxSetting, sfxToggle.isOn));
            quickSpinToggle.onValueChanged.AddListener(a => SettingToggleChange(GameLobbyManager.SettingKey.QuickSpinSetting, quickSpinToggle.isOn));
            fullScreenToggle.onValueChanged.AddListener(a => SettingToggleChange(GameLobbyManager.SettingKey.FullScreenSetting, fullScreenToggle.isOn));
            dimBackground.GetComponent<Button>().onClick.AddListener(DisableCurrentPopUp);
            logoutCancelButton.onClick.AddListener(CancelButtonClicked);
            okButton.onClick.AddListener(LogoutButtonClicked);

            // quickSpinToggle is not loaded here and keeps its serialized state.
            musicToggle.isOn = DataManager.Sound.HasMusic;
            sfxToggle.isOn = DataManager.Sound.HasSfx;
            fullScreenToggle.isOn = DataManager.Setting.IsFullScreen;

            // Registering lets LanguageManager call ChangeLanguage when the locale changes.
            LanguageManager.Register(this);

            // The full-screen toggle is hidden only after its value and listener are set.
            fullScreenToggle.gameObject.SetActive(false);
        }

        public void SetupStatement(List<StatementData> statementList) {
            lobbyPlayerStatement.Setup(statementList);
        }

        public void ShowPopUp(GameRoom gameRoom) {
            popUpRoom = gameRoom;
            curPopUp = gamePopUp;

            // Returns before ChangePopUpAlpha, so in quick-start mode the game pop-up never fades
            // in, and ActionButtonClicked skips the matching fade-out.
            if (isUseQuickStartGame) {
                ActionButtonClicked();
                return;
            }
            else {
                titleGameTitle.text = gameRoom.gameData.TitleLocalized;
                if (grabThumbUtil) {
                    grabThumbUtil.GrabImageFor(gameRoom.gameData.id, gameRoom.gameData.thumbnailVersion, false, LanguageManager.CurrentLocaleId, null);
                }

                // Live casino hides the extra-info and type rows, but the lines/ways check further
                // down can turn extra info back on if slot data has lines or ways.
                if (gameRoom.gameData.category == GameData.Category.LIVE_CASINO) {
                    titleExtraInfo.gameObject.SetActive(false);
                    titleTypeWord.gameObject.SetActive(false);

                    titleInfo.text = LanguageManager.CurrentLocaleData().app_allbet_desc;
                }
                else {
                    titleExtraInfo.gameObject.SetActive(true);
                    titleTypeWord.gameObject.SetActive(true);

                    titleInfo.text = "";
                }

                titleComingSoon.gameObject.SetActive(gameRoom.gameData.isComingSoon);
                if (gameRoom.gameData.isComingSoon) {
                    titleComingSoon.text = gameRoom.gameData.ComingSoonText;

                    actionButton.SetActive(false);
                    cancelButton.SetActive(false);
                }
                else {
                    actionButton.SetActive(true);
                    cancelButton.SetActive(true);
                }

                // Only arcade and slot set the category text, so any other category keeps the text
                // left from the previous room.
                if (gameRoom.gameData.category == GameData.Category.ARCADE) {
                    titleGameCategory.text = LanguageManager.CurrentLocaleData().titleArcade;
                }
                else if (gameRoom.gameData.category == GameData.Category.SLOT) {
                    titleGameCategory.text = LanguageManager.CurrentLocaleData().titleSlot;
                }

                if (gameRoom.gameData.slotGameData != null && gameRoom.gameData.slotGameData.lines > 0) {
                    titleExtraInfo.gameObject.SetActive(true);
                    titleExtraInfo.text = LanguageManager.CurrentLocaleData().titleGameLine;

                    titleExtraInfo.transform.GetChild(0).GetComponent<Text>().text = gameRoom.gameData.slotGameData.lines.ToString();
                }
                else if (gameRoom.gameData.slotGameData != null && gameRoom.gameData.slotGameData.ways > 0) {
                    titleExtraInfo.gameObject.SetActive(true);
                    titleExtraInfo.text = LanguageManager.CurrentLocaleData().titleGameWay;

                    titleExtraInfo.transform.GetChild(0).GetComponent<Text>().text = gameRoom.gameData.slotGameData.ways.ToString();
                }
                else {
                    titleExtraInfo.text = LanguageManager.CurrentLocaleData().titleGameLine;
                    titleExtraInfo.transform.GetChild(0).GetComponent<Text>().text = "-";
                    titleExtraInfo.gameObject.SetActive(false);
                }

                // The label is the first child Text of actionButton, upper-cased. The download and
                // update states are checked before the real-play default.
                if (gameRoom.state == GameRoomState.NeedDownload) {
                    actionButton.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.CurrentLocaleData().titleStartDownload.ToUpper();
                }
                else if (gameRoom.state == GameRoomState.NeedUpdate) {
                    actionButton.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.CurrentLocaleData().titleStartUpdate.ToUpper();
                }
                else {
                    actionButton.transform.GetChild(0).GetComponent<Text>().text = LanguageManager.CurrentLocaleData().titleRealPlay.ToUpper();
                }

                if (gameRoom.gameData.isDevMode) {
                    devLoginField.SetActive(true);
                }
                else {
                    devLoginField.SetActive(false);
                }
            }

            // Fades the game pop-up in from transparent to opaque.
            ChangePopUpAlpha(0, 1);
        }

        public void ShowSideMenuPopUp(GameLobbyManager.SideMenuButton sideButton) {
            audioManager.PlaySfx(audioManager.clipSetting);
            if (sideButton == GameLobbyManager.SideMenuButton.Statement) {
                // Statement data is requested and not awaited; the panel fades in at once and is
                // filled later through SetupStatement.
                if (lobbyManager != null) {
                    lobbyManager.GetStatement();
                }
                curPopUp = lobbyPlayerCanvasGroup;
            }
            else if (sideButton == GameLobbyManager.SideMenuButton.Setting) {
                curPopUp = settingPopUp;
            }
            else if (sideButton == GameLobbyManager.SideMenuButton.About) {
                lobbyAbout.ShowAboutDetails();
                curPopUp = lobbyAbout.PopUpCanvasGroup;
            }
            else if (sideButton == GameLobbyManager.SideMenuButton.Logout) {
                curPopUp = logoutPopUp;
            }

            // If sideButton matches none of the four cases, curPopUp keeps its previous value and
            // that pop-up fades in again.
            ChangePopUpAlpha(0, 1);
        }

        public void ShowPlayerDetail(string userName, double coinBalance, double curBalance, string currency) {
            curPopUp = playerPopUp;

            userNameTxt.text = userName;
            // The coin format rounds to a whole number with group separators, so 1234567.6 becomes
            // "1,234,568" under a culture that groups with commas. The currency format keeps two
            // decimals, so 1234.5 with "EUR" gives "1,234.50 EUR".
            coinBalanceTxt.text = coinBalance.ToString("###,###,###,##0");
            curBalanceTxt.text = curBalance.ToString("###,###,###,##0.00") + " " + currency;

            ChangePopUpAlpha(0, 1);
        }

        public void SettingToggleChange(GameLobbyManager.SettingKey settingKey, bool settingValue) {
            // With no subscriber, the change is dropped without effect.
            if (onSettingChanged != null) {
                onSettingChanged(settingKey, settingValue);
            }
        }

        public void ActionButtonClicked() {
            if (onClickActionButton != null) {
                onClickActionButton(popUpRoom);
            }

            // Fades out only when the pop-up was faded in, which ShowPopUp does only outside
            // quick-start mode.
            if (!isUseQuickStartGame) {
                ChangePopUpAlpha(1, 0);

            }

            // Resets the shared thumbnail to the default texture so it no longer shows this room's
            // image.
            if (grabThumbUtil) {
                grabThumbUtil.SetTextureImage(spriteDefaultUnknown);
            }
        }

        public void CancelButtonClicked() {
            audioManager.PlaySfx(audioManager.clipCancel);
            ChangePopUpAlpha(1, 0);

            if (grabThumbUtil) {
                grabThumbUtil.SetTextureImage(spriteDefaultUnknown);
            }
        }

        /// <summary>
        /// Wired to the dim background click; it closes whichever pop-up is current, not only the
        /// game pop-up.
        /// </summary>
        public void DisableCurrentPopUp() {
            audioManager.PlaySfx(audioManager.clipCancel);
            ChangePopUpAlpha(1, 0);

            if (grabThumbUtil) {
                grabThumbUtil.SetTextureImage(spriteDefaultUnknown);
            }
        }

        public void LogoutButtonClicked() {
            audioManager.PlaySfx(audioManager.generalClick);

            // Only raises onLogout; the logout pop-up is not closed here.
            if (onLogout != null) {
                onLogout();
            }
        }

        public void ChangeLanguage(LanguageData data) {
            if (titleComingSoon != null) titleComingSoon.text = data.lobbyComingSoon;

            // localeCodeId indexes fontType directly, so fontType needs an entry for every locale
            // id in use.
            int intFont = data.localeCodeId;

            if (titleMusicBGM != null) {
                titleMusicBGM.font = fontType[intFont];
                titleMusicBGM.text = data.titleMusicSfx;
            }

            if (titleSoundEffect != null) {
                titleSoundEffect.font = fontType[intFont];
                titleSoundEffect.text = data.titleSoundEffect;
            }

            if (titleQuickSpin != null) {
                titleQuickSpin.font = fontType[intFont];
                titleQuickSpin.text = data.titleQuickSpin;
            }

            if (titleLanguage != null) {
                titleLanguage.font = fontType[intFont];
                titleLanguage.text = data.titleLanguage;
            }

            if (titleFullScreen!= null) {
                titleFullScreen.font = fontType[intFont];
                titleFullScreen.text = data.titleFullScreen;
            }

            if(titleLogoutCancel != null) {
                titleLogoutCancel.font = fontType[intFont];
                titleLogoutCancel.text = data.titleCancel;
            }

            if(titleLogoutOk != null) {
                titleLogoutOk.font = fontType[intFont];
                titleLogoutOk.text = data.titleOkay;
            }

            if(titleLogoutContent != null) {
                titleLogoutContent.font = fontType[intFont];
                titleLogoutContent.text = data.titleLogoutMsg;
            }
            if(titleGameCancel != null) {
                titleGameCancel.font = fontType[intFont];
                titleGameCancel.text = data.titleCancel.ToUpper();
            }
            if (titleTypeWord != null) {
                titleTypeWord.font = fontType[intFont];
                titleTypeWord.text = data.titleGameType;
            }

            if(titleInfo != null) {
                titleInfo.font = fontType[intFont];
                // Each language change resets titleInfo to the live-casino description, whichever
                // room was shown last.
                titleInfo.text = data.app_allbet_desc;
            }

            // Only the font changes here; ShowPopUp sets the extra-info text for each room.
            if(titleExtraInfo != null) {
                titleExtraInfo.font = fontType[intFont];                
            }

            if (actionButton != null) {
                actionButton.transform.GetChild(0).GetComponent<Text>().font = fontType[intFont];
            }

            if(titleGameCategory!=null)
            {
                titleGameCategory.font = fontType[intFont];
            }

            if(titleCoin!=null)
            {
                titleCoin.font = fontType[intFont];
                titleCoin.text = data.titleCoins;
            }

            if(titleCur!=null)
            {
                titleCur.font = fontType[intFont];
                titleCur.text = data.titleCurrency;
            }
        }

        private void ChangePopUpAlpha(float from, float to, float time = 0.1f) {
            // A falling fade (from > to) disables, and equal or rising values enable. With (1,0)
            // the dim background, input and raycast blocking switch off at once while alpha eases
            // to 0. With (0,1) input is enabled before the pop-up becomes visible.
            bool isEnable = (from > to ? false : true);
            dimBackground.SetActive(isEnable);

            curPopUp.interactable = isEnable;
            curPopUp.blocksRaycasts = isEnable;

            // The update callback reads curPopUp on every step, so opening another pop-up
            // mid-tween sends the remaining alpha updates to the new one.
            LeanTween.value(curPopUp.gameObject, from, to, time).setOnUpdate(delegate (float value) {
                curPopUp.alpha = value;
            });
        }
    }
}
