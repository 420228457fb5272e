/*
 * Toggles the lobby's side menu and forwards its button clicks. A click on this object's own
 * Button flips menuOn and fades menuGroup between 0 and 1. Each menu button raises
 * onSideMenuButtonClicked with its SideMenuButton value and then toggles the menu again without
 * sound. ChangeLanguage relabels the four entries when LanguageManager calls it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.Lobby {
    public class LobbySideMenuManager : MonoBehaviour, ILanguageManager {
        [Header("UI")]
        public GameObject menuBackground;
        public CanvasGroup menuGroup;

        public Button statementButton;
        public Button settingButton;
        public Button aboutButton;
        public Button logoutButton;

        public Text titleStatement;
        public Text titleSetting;
        public Text titleAbout;
        public Text titleLogout;

        [Header("Font Type")]
        public Font[] fontType;

        private bool menuOn;
        /// <summary>
        /// The last alpha the menu was sent toward; it becomes the start of the next fade.
        /// </summary>
        private float targetValue;
        private float fromValue;

        private NewLobbyAudioManager audioManager;

        public event Action<GameLobbyManager.SideMenuButton> onSideMenuButtonClicked;

        void Start() {
            menuOn = false;

            // The component's own Button toggles the menu with sound.
            GetComponent<Button>().onClick.AddListener(() => OnOffMenu(true));

            statementButton.onClick.AddListener(() => OnClickSideMenuButton(GameLobbyManager.SideMenuButton.Statement));
            settingButton.onClick.AddListener(() => OnClickSideMenuButton(GameLobbyManager.SideMenuButton.Setting));
            aboutButton.onClick.AddListener(() => OnClickSideMenuButton(GameLobbyManager.SideMenuButton.About));
            logoutButton.onClick.AddListener(() => OnClickSideMenuButton(GameLobbyManager.SideMenuButton.Logout));

            LanguageManager.Register(this);
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
        }

        public void OnOffMenu(bool playSound) {
            // Each call flips menuOn, whatever the caller intends; playSound only decides whether
            // the click sound plays.
            menuOn = !menuOn;

            if (playSound)
            {
                audioManager.PlaySfx(audioManager.clipSettingMenu);
            }

            // The fade starts from the previous target, not the current alpha, so an interrupted
            // fade jumps to the old end value before easing back.
            fromValue = targetValue;
            if (menuOn) {
                targetValue = 1;
            }
            else {
                targetValue = 0;
            }

            LeanTween.value(menuGroup.gameObject, fromValue, targetValue, 0.1f).setOnUpdate(delegate (float value) {
                menuGroup.alpha = value;
            });
            // Interactable and raycast blocking switch at once, while alpha eases over 0.1
            // seconds.
            menuGroup.interactable = menuOn;
            menuGroup.blocksRaycasts = menuOn;
        }

        public void OnClickSideMenuButton(GameLobbyManager.SideMenuButton buttonClicked) {
            // Subscribers are notified before the menu toggles.
            onSideMenuButtonClicked(buttonClicked);
            OnOffMenu(false);
        }

        public void ChangeLanguage(LanguageData data) {
            int intFont = 0;
            // English uses fontType[0] and every other locale uses fontType[1], so the array needs
            // at least two fonts.
            if (data.localeCode == LocaleCode.EN)
            {
                intFont = 0;
            }
            else
            {
                intFont = 1;
            }

            if (titleStatement != null)
            {
                titleStatement.font = fontType[intFont];
                titleStatement.text = data.titleStatement;
            }
            if (titleSetting != null)
            {
                titleSetting.font = fontType[intFont];
                titleSetting.text = data.titleSettings;
            }
            if (titleAbout != null)
            {
                titleAbout.font = fontType[intFont];
                titleAbout.text = data.titleAbout;
            }
            if (titleLogout != null)
            {
                titleLogout.font = fontType[intFont];
                titleLogout.text = data.titleMenuLogout;
            }
        }
    }
}
