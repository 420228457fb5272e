/*
 * Drives the MonkeyKing settings UI: an expandable setting panel with a nested menu, a three-page
 * help panel, a statement panel, a sound toggle, a back-to-lobby button and localized labels.
 * Button listeners are attached in OnEnable and removed in OnDisable. Each handler plays the
 * button sound through the MonkeyKingAudioManager found in Awake, flips some of the isShow,
 * isMenuShow, isHelp and isStatement flags, then plays an Animator state on the setting panel or
 * calls ActivePanel. ActivePanel turns the flags into CanvasGroup alpha and raycast blocking, with
 * help taking precedence over statement. The class registers with LanguageManager so
 * ChangeLanguage can swap texts and sprites between the CN locale and any other.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing
{

    public class MonkeyKingSettingManager : MonoBehaviour, ILanguageManager
    {
        public GameObject settingPanel;
        public GameObject helpPanel;
        public GameObject statementPanel;
        /// <summary>
        /// Drives both the AdaptiveGameManager's music and sfx flags and the audio manager when
        /// toggled; ChangeSoundImage also overwrites it.
        /// </summary>
        public bool hasSound = true;

        [Header("Help Panel Button")]
        public Button continueBtn;
        public Button nextBtn;
        public Button previousBtn;
        /// <summary>
        /// PageChange indexes entries 0 to 2, so at least three pages are needed.
        /// </summary>
        public GameObject[] helpPages;
        /// <summary>
        /// ChangeLanguage writes indices 0 to 9, so at least ten Text entries are needed.
        /// </summary>
        public Text[] helpContents;
        /// <summary>
        /// Index 0 is used for non-CN locales, index 1 for CN.
        /// </summary>
        public Sprite[] continueSprites;

        /// <summary>
        /// Current help page, kept within 0 to 2 by the next and previous handlers.
        /// </summary>
        private int pageNum;

        [Header("Statement Panel")]
        public Button statementCloseBtn;
        /// <summary>
        /// Index 0 is shown for non-CN locales, index 1 for CN; the same split applies to
        /// statementBarSprites.
        /// </summary>
        public GameObject[] statementTitle;
        public GameObject statementBar;
        public Sprite[] statementBarSprites;

        [Header("Setting Panel Button")]
        public Button expandBtn;
        public Button menuBtn;
        public Button lobbyBtn;
        public Button statementBtn;
        public Button helpBtn;
        public Button soundBtn;
        public Button[] languageBtn;

        [Header("Sound Sprite")]
        public GameObject soundIcon;
        /// <summary>
        /// Index 0 is the sound-on icon, index 1 the sound-off icon.
        /// </summary>
        public Sprite[] soundSprites;

        [Header("Language Sprite")]
        public Sprite[] spriteEN;
        public Sprite[] spriteCN;

        /// <summary>
        /// isShow tracks whether the setting panel is expanded, isMenuShow its nested menu, and
        /// isHelp and isStatement which overlay ActivePanel shows.
        /// </summary>
        private bool isShow;
        private bool isMenuShow = false;
        private bool isHelp;
        private bool isStatement;

        private MonkeyKingAudioManager audioManager;

        #region UNITY_FUNC
        /// <summary>
        /// Listeners are paired with removals in OnDisable, so disabling and re-enabling does not
        /// stack duplicate handlers on a button.
        /// </summary>
        private void OnEnable()
        {
            expandBtn.GetComponent<Button>().onClick.AddListener(ExpandAndHidePanel);
            menuBtn.onClick.AddListener(ExpandAndHideMenuPanel);
            helpBtn.onClick.AddListener(ShowHelpPanel);
            statementBtn.onClick.AddListener(ShowStatementPanel);
            lobbyBtn.onClick.AddListener(OnLobbyButtonClick);
            soundBtn.onClick.AddListener(OnSoundButtonClick);
            statementCloseBtn.onClick.AddListener(OnStatementCloseBtnClick);
            nextBtn.onClick.AddListener(OnHelpNextBtnClick);
            previousBtn.onClick.AddListener(OnHelpPreviousBtnClick);
            continueBtn.onClick.AddListener(OnHelpContinueBtnClick);
        }
 
        private void OnDisable()
        {
            expandBtn.GetComponent<Button>().onClick.RemoveListener(ExpandAndHidePanel);
            menuBtn.onClick.RemoveListener(ExpandAndHideMenuPanel);
            helpBtn.onClick.RemoveListener(ShowHelpPanel);
            statementBtn.onClick.RemoveListener(ShowStatementPanel);
            lobbyBtn.onClick.RemoveListener(OnLobbyButtonClick);
            soundBtn.onClick.RemoveListener(OnSoundButtonClick);
            statementCloseBtn.onClick.RemoveListener(OnStatementCloseBtnClick);
            nextBtn.onClick.RemoveListener(OnHelpNextBtnClick);
            previousBtn.onClick.RemoveListener(OnHelpPreviousBtnClick);
            continueBtn.onClick.RemoveListener(OnHelpContinueBtnClick);
        }

        /// <summary>
        /// Awake runs before OnEnable on the same object, so the audio manager is looked up before
        /// any listener can fire.
        /// </summary>
        void Awake()
        {
            LanguageManager.Register(this);

            pageNum = 0;
            // Help opens on page 0, which has no predecessor, so Previous starts disabled.
            previousBtn.interactable = false;
            PageChange(pageNum);

            // Every click handler dereferences audioManager, so a MonkeyKingAudioManager must
            // exist in the scene.
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
        }
        #endregion

        #region PUBLIC_FUNC
        /// <summary>
        /// The button is disabled for 0.3 seconds, so a second click cannot toggle isShow again
        /// within that time.
        /// </summary>
        public void ExpandAndHidePanel()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);

            expandBtn.GetComponent<Button>().interactable = false;
            isShow = !isShow;

            if (isShow)
            {
                settingPanel.GetComponent<Animator>().Play("Expand");
                StartCoroutine(OnButtonFinishAction(expandBtn, 0.3f, true));
            }
            else
            {
                settingPanel.GetComponent<Animator>().Play("Hide");
                // Hiding the panel also clears the menu flag and the help overlay, so the next
                // expand starts with the menu collapsed; statement state is not touched here.
                isMenuShow = false;
                ResetPanel();
                StartCoroutine(OnButtonFinishAction(expandBtn, 0.3f, true));
            }
        }

        public void ExpandAndHideMenuPanel()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);

            menuBtn.GetComponent<Button>().interactable = false;
            isMenuShow = !isMenuShow;

            if (isMenuShow)
            {
                settingPanel.GetComponent<Animator>().Play("MenuExpand");
                StartCoroutine(OnButtonFinishAction(menuBtn, 0.3f, true));
            }
            else
            {
                settingPanel.GetComponent<Animator>().Play("MenuHide");
                StartCoroutine(OnButtonFinishAction(menuBtn, 0.3f, true));
            }
        }

        /// <summary>
        /// Toggles help and closes menu and statement, but leaves isShow set, so the setting panel
        /// stays expanded behind the help overlay. Clicking again with help open sets isHelp to
        /// false, and ActivePanel then takes its last branch and hides it.
        /// </summary>
        public void ShowHelpPanel()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isHelp = !isHelp;
            isMenuShow = false;
            isStatement = false;

            settingPanel.GetComponent<Animator>().Play("MenuHide");

            ActivePanel();
        }

        /// <summary>
        /// isShow is cleared because ActivePanel plays "Hide" on the setting panel when showing the
        /// statement. E.g. with the panel expanded, a statement click hides it, and the next expand
        /// click flips isShow back to true and plays "Expand".
        /// </summary>
        public void ShowStatementPanel()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isStatement = !isStatement;
            isHelp = false;
            isMenuShow = false;
            isShow = false;

            ActivePanel();
        }

        public void OnLobbyButtonClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            // LeanTween.cancelAll stops every running tween, not only this panel's, before leaving
            // for the lobby.
            LeanTween.cancelAll();
            Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.BackToLobby();
        }

        public void OnSoundButtonClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            // One toggle sets music and sfx together; there is no separate control for either.
            hasSound = !hasSound;
            Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasMusic = hasSound;
            Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasSfx = hasSound;
            audioManager.ApplySetting(hasSound, hasSound);
            ChangeSoundImage(hasSound);
        }

        /// <summary>
        /// Also stores isOn in hasSound, so an outside caller syncing the icon keeps the next
        /// toggle consistent.
        /// </summary>
        public void ChangeSoundImage(bool isOn)
        {
            hasSound = isOn;

            if (isOn)
            {
                soundIcon.GetComponent<Image>().sprite = soundSprites[0];
            }
            else
            {
                soundIcon.GetComponent<Image>().sprite = soundSprites[1];
            }
        }
        #endregion

        #region PRIVATE_FUNC
        private void OnStatementCloseBtnClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            // Opening the statement clears isHelp, so from an open statement ActivePanel takes its
            // last branch and hides both overlays.
            isStatement = false;

            ActivePanel();
        }

        /// <summary>
        /// pageNum is left as is, so reopening help shows the page last viewed.
        /// </summary>
        private void OnHelpContinueBtnClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            isHelp = false;
            isStatement = false;

            ActivePanel();
        }

        /// <summary>
        /// E.g. from page 1, pageNum becomes 2, Previous is enabled, page 2 is shown and Next is
        /// disabled. On page 2 only the sound plays.
        /// </summary>
        private void OnHelpNextBtnClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);

            if (pageNum == 2)
                return;

            pageNum++;

            previousBtn.interactable = true;
            if (pageNum <= 2)
            {
                nextBtn.interactable = true;
                PageChange(pageNum);
            }

            if (pageNum == 2)
                nextBtn.interactable = false;
        }

        /// <summary>
        /// E.g. from page 1, pageNum becomes 0, Next is enabled, page 0 is shown and Previous is
        /// disabled. On page 0 only the sound plays.
        /// </summary>
        private void OnHelpPreviousBtnClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            if (pageNum == 0)
                return;

            pageNum--;

            nextBtn.interactable = true;
            if (pageNum >= 0)
            {
                previousBtn.interactable = true;
                PageChange(pageNum);
            }

            if (pageNum == 0)
                previousBtn.interactable = false;
        }

        /// <summary>
        /// Activates only the requested page; any value outside 0 to 2 logs a warning and leaves
        /// all pages as they were.
        /// </summary>
        private void PageChange(int page)
        {
            switch (page)
            {
                case 0:
                    helpPages[0].SetActive(true);
                    helpPages[1].SetActive(false);
                    helpPages[2].SetActive(false);
                    break;
                case 1:
                    helpPages[0].SetActive(false);
                    helpPages[1].SetActive(true);
                    helpPages[2].SetActive(false);
                    break;
                case 2:
                    helpPages[0].SetActive(false);
                    helpPages[1].SetActive(false);
                    helpPages[2].SetActive(true);
                    break;
                default:
                    Debug.LogWarning("Incorrect page number: " + page);
                    break;
            }
        }

        /// <summary>
        /// Help wins when both flags are set. Only the statement branch also hides the setting
        /// panel. With neither flag set, help is reset and the statement is made invisible and
        /// non-blocking.
        /// </summary>
        private void ActivePanel()
        {
            if (isHelp)
            {
                helpPanel.GetComponent<CanvasGroup>().alpha = 1;
                statementPanel.GetComponent<CanvasGroup>().alpha = 0;
                helpPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
                statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            else if (isStatement)
            {
                settingPanel.GetComponent<Animator>().Play("Hide");
                helpPanel.GetComponent<CanvasGroup>().alpha = 0;
                statementPanel.GetComponent<CanvasGroup>().alpha = 1;
                helpPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
                statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                ResetPanel();
                statementPanel.GetComponent<CanvasGroup>().alpha = 0;
                statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }

        /// <summary>
        /// Clears isHelp and hides help. Statement alpha and isStatement are left as they are, so
        /// callers that need the statement hidden set its alpha themselves.
        /// </summary>
        private void ResetPanel()
        {
            isHelp = false;
            statementPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            helpPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            helpPanel.GetComponent<CanvasGroup>().alpha = 0;
        }
        #endregion

        #region COROUTINE
        /// <summary>
        /// Re-enables the button after the given delay; Unity stops coroutines when the GameObject
        /// is deactivated, so a deactivation within that delay leaves the button non-interactable.
        /// </summary>
        IEnumerator OnButtonFinishAction(Button btn, float length, bool isPlay)
        {
            yield return new WaitForSeconds(length);
            btn.interactable = true;
        }
        #endregion
        /// <summary>
        /// Called through ILanguageManager. CN picks index 1 of each paired array and the spriteCN
        /// set, and any other locale picks index 0 and spriteEN. Each of the four setting buttons
        /// needs a child named iconTxt with an Image, because Transform.Find returns null when no
        /// child matches.
        /// </summary>
        public void ChangeLanguage(LanguageData manager)
        {
            helpContents[0].text = manager.ac_0001_Help1_BetOptions;
            helpContents[1].text = manager.ac_0001_Help1_BetDesc1;
            helpContents[2].text = manager.ac_0001_Help1_BetDesc2;
            helpContents[3].text = manager.ac_0001_Help2_Title;
            helpContents[4].text = manager.ac_0001_Help2_BetDesc1;
            helpContents[5].text = manager.ac_0001_Help3_SpecialBonus;
            helpContents[6].text = manager.ac_0001_Help3_BetDesc1;
            helpContents[7].text = manager.ac_0001_Help3_BetDesc2;
            helpContents[8].text = manager.ac_0001_Help3_BetDesc3;
            helpContents[9].text = manager.ac_0001_Help3_BetDesc4;

            if (LanguageManager.Locale == LocaleCode.CN)
            {
                statementTitle[1].SetActive(true);
                statementTitle[0].SetActive(false);

                statementBar.GetComponent<Image>().sprite = statementBarSprites[1];
                continueBtn.GetComponent<Image>().sprite = continueSprites[1];

                lobbyBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[0];
                helpBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[1];
                soundBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[2];
                statementBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteCN[3];
            }
            else
            {
                statementTitle[0].SetActive(true);
                statementTitle[1].SetActive(false);

                statementBar.GetComponent<Image>().sprite = statementBarSprites[0];
                continueBtn.GetComponent<Image>().sprite = continueSprites[0];

                lobbyBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[0];
                helpBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[1];
                soundBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[2];
                statementBtn.gameObject.transform.Find("iconTxt").GetComponent<Image>().sprite = spriteEN[3];
            }
        }
    }
}
