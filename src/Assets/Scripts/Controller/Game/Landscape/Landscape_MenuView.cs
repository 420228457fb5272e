/*
 * Side menu with music and sound sliders, vibration and language switches, and buttons that open
 * the history, how-to-play, guide and leave-lobby views. Show and Hide share openId, so starting a
 * new scale tween always cancels the running one. Settings are read from the music, sfx and
 * vibration controllers each time the menu opens. They are written back through the slider and
 * toggle listeners added in Awake. Choosing a sub-view shows it and then closes the menu.
 */
using WelleNia.Localization;
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_MenuView : MonoBehaviour
    {
        [SerializeField]
        GameObject bgObj, menuBaseObj;
        [SerializeField]
        Slider musicSlider;
        [SerializeField]
        Text musicText;
        [SerializeField]
        Slider sfxSlider;
        [SerializeField]
        Text sfxText;
        [SerializeField]
        GameObject vibrationBtn, rotateBtn, languageBtn, homeBtn, historyBtn, howToPlayBtn, guideBtn;
        /// <summary>
        /// Each array needs at least two entries: index 0 and index 1 for each language are
        /// switched on and off as a pair to mark the current language.
        /// </summary>
        [SerializeField]
        GameObject[] englishObj, chineseObj;

        /// <summary>
        /// Local copy of the vibration setting. It is refreshed from vibrationView on enable and on
        /// show, and replaced by whatever SetVibration returns.
        /// </summary>
        bool vibrate;

        [SerializeField]
        Landscape_VibrationView vibrationView;
        [SerializeField]
        Landscape_LeaveView leaveView;
        [SerializeField]
        Landscape_BetHistoryView betHistoryView;
        [SerializeField]
        Landscape_HowToPlayView howToPlayView;
        [SerializeField]
        Landscape_GuideView guideView;
        [SerializeField]
        Landscape_LeaveLobbyView leaveLobbyView;
        [SerializeField]
        Landscape_TopView topView;
        [SerializeField]
        LoadingView loadingView;

        GameImpl gameImpl;
        Baccarat_MusicController musicController;
        Baccarat_SfxController sfxController;

        /// <summary>
        /// LeanTween id of the current open or close animation.
        /// </summary>
        int openId;

        private void Awake()
        {
            gameImpl = FindObjectOfType<GameImpl>();
            musicController = FindObjectOfType<Baccarat_MusicController>();
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            bgObj.GetComponent<Button>().onClick.AddListener(Hide);
            homeBtn.GetComponent<Button>().onClick.AddListener(LeaveSelected);
            historyBtn.GetComponent<Button>().onClick.AddListener(BetHistorySelected);
            howToPlayBtn.GetComponent<Button>().onClick.AddListener(HowToPlaySelected);
            guideBtn.GetComponent<Button>().onClick.AddListener(GuideSelected);
            vibrationBtn.GetComponent<Button>().onClick.AddListener(VibrationSelected);
            // The sliders work on a 0–100 scale, and the listeners divide by 100 before passing
            // the value on.
            musicSlider.onValueChanged.AddListener(MusicChangeSelected);
            sfxSlider.onValueChanged.AddListener(SfxChangeSelected);
            vibrationBtn.GetComponentInChildren<Toggle>().onValueChanged.AddListener(VibrationToggleSelected);
            languageBtn.GetComponent<Button>().onClick.AddListener(LanguageSelected);
        }

        /// <summary>
        /// The listeners are already registered in Awake, so setting the toggle and sliders here
        /// can fire them and pass the current values straight back to the controllers.
        /// </summary>
        private void OnEnable()
        {
            vibrate = vibrationView.GetVibrationCondition();
            vibrationBtn.GetComponentInChildren<Toggle>().isOn = vibrate;

            // A volume of 0.35 becomes slider value 35 and label "35". Unity clamps the slider
            // value to the slider's own min and max.
            float music = (musicController.GetMusicVolume() * 100);
            float sfx = (sfxController.GetSfxVolume() * 100);

            musicSlider.value = music;
            sfxSlider.value = sfx;
            musicText.text = music.ToString("#0");
            sfxText.text = sfx.ToString("#0");

            // Code 0 shows englishObj[0] and chineseObj[1]; any other code shows englishObj[1] and
            // chineseObj[0].
            if (gameImpl.languageCode == 0)
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
            }
            else
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
            }
        }

        public void Show()
        {
            // Cancelling first stops a running close tween, whose completion would otherwise
            // deactivate menuBaseObj after the menu opens.
            LeanTween.cancel(openId);
            bgObj.SetActive(true);
            menuBaseObj.SetActive(true);

            // The menu grows from zero scale to full size over 0.3 seconds with cubic ease-out.
            menuBaseObj.transform.localScale = new Vector3(0, 0, 0);
            sfxController.PlayMenuBtn();
            openId = LeanTween.scale(menuBaseObj, new Vector3(1, 1, 1), 0.3f).setEaseOutCubic().id;

            // Repeats the OnEnable refresh so each Show reads the current settings, whether or not
            // OnEnable ran.
            vibrate = vibrationView.GetVibrationCondition();
            vibrationBtn.GetComponentInChildren<Toggle>().isOn = vibrate;

            float music = (musicController.GetMusicVolume() * 100);
            float sfx = (sfxController.GetSfxVolume() * 100);

            musicSlider.value = music;
            sfxSlider.value = sfx;
            musicText.text = music.ToString("#0");
            sfxText.text = sfx.ToString("#0");

            if (gameImpl.languageCode == 0)
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);
            }
            else
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);
            }
        }

        public void Hide()
        {
            // The background disappears at once. The panel shrinks to zero over 0.3 seconds and is
            // deactivated only when that tween completes.
            bgObj.SetActive(false);
            LeanTween.cancel(openId);
            sfxController.PlayClosePopUp();

            openId = LeanTween.scale(menuBaseObj, new Vector3(0, 0, 0), 0.3f).setEaseInCubic().setOnComplete(() =>
            {
                menuBaseObj.SetActive(false);
            }).id;

            topView.CloseMenuAnimation();
        }

        void MusicChangeSelected(float value)
        {
            // A slider value of 50 sets the music volume to 0.5 and the label to "50".
            musicController.SetMusicVolume(value / 100);
            musicText.text = value.ToString("#0");
        }

        void SfxChangeSelected(float value)
        {
            sfxController.SetSfxVolume(value / 100);
            sfxText.text = value.ToString("#0");
        }

        void HowToPlaySelected()
        {
            sfxController.PlayPopUp();
            howToPlayView.Show();
            Hide();
        }

        void GuideSelected()
        {
            sfxController.PlayPopUp();
            guideView.Show();
            Hide();
        }

        void BetHistorySelected()
        {
            sfxController.PlayPopUp();
            betHistoryView.Show();
            Hide();
        }

        void LeaveSelected()
        {
            sfxController.PlayLobbyBtn();
            leaveLobbyView.Show();
            Hide();
        }

        void VibrationSelected()
        {
            sfxController.PlayMenuOption();
            // Setting isOn fires the toggle's onValueChanged, so VibrationToggleSelected then
            // stores the value that SetVibration returns.
            vibrate = !vibrate;
            vibrationBtn.GetComponentInChildren<Toggle>().isOn = vibrate;
        }

        void VibrationToggleSelected(bool condition)
        {
            vibrate = vibrationView.SetVibration(condition);
        }

        void LanguageSelected()
        {
            sfxController.PlayMenuOption();
            // Flips between code 0 and 1 based on gameImpl.languageCode. The new code is saved
            // only through SetLanguage at the end, which Show and OnEnable later read.
            int code = gameImpl.languageCode == 0? 1 : 0;

            if (code == 0)
            {
                englishObj[0].SetActive(true);
                englishObj[1].SetActive(false);
                chineseObj[0].SetActive(false);
                chineseObj[1].SetActive(true);

                // Code 0 pairs with the "En" setting and code 1 with "Cn".
                Localization.language = "En";
            }
            else
            {
                englishObj[0].SetActive(false);
                englishObj[1].SetActive(true);
                chineseObj[0].SetActive(true);
                chineseObj[1].SetActive(false);

                Localization.language = "Cn";
            }

            gameImpl.SetLanguage(code);
        }
    }
}
