/*
 * Settings panel that reads and changes the music, sound-effect and language state held by scene
 * objects it looks up at runtime. Awake hooks the backdrop button to Hide and each toggle to its
 * handler. OnEnable runs every time Show activates the panel, and it copies the current music, sfx
 * and language state into the toggles. The two language toggles act as a pair: turning one on sets
 * the game's language code and Localization.language, then turns the other off. Assigning isOn in
 * OnEnable raises onValueChanged whenever the value differs, so opening the panel can run the
 * handlers below.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;
using WelleNia.Localization;

namespace CybeTra.Game
{
    public class Portrait_SettingView : MonoBehaviour
    {
        [SerializeField]
        private GameObject bg;
        [SerializeField]
        private Toggle musicToggle;
        [SerializeField]
        private Toggle sfxToggle;
        [SerializeField]
        private Toggle englishToggle;
        [SerializeField]
        private Toggle chineseToggle;

        private void Awake()
        {
            // The backdrop object must carry a Button; clicking outside the panel content closes
            // it.
            bg.GetComponent<Button>().onClick.AddListener(Hide);
            musicToggle.onValueChanged.AddListener(MusicChanged);
            sfxToggle.onValueChanged.AddListener(SfxChanged);
            englishToggle.onValueChanged.AddListener(englishSelected);
            chineseToggle.onValueChanged.AddListener(chineseSelected);
        }

        private void OnEnable()
        {
            Baccarat_MusicController musicController = FindObjectOfType<Baccarat_MusicController>();
            musicToggle.isOn = musicController.MusicCondition();
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxToggle.isOn = sfxController.SoundCondition();
            // Code 0 selects English and 1 selects Chinese, the same codes the language handlers
            // pass to SetLanguage; any other code leaves both toggles off.
            int code = FindObjectOfType<GameImpl>().languageCode;
            englishToggle.isOn = code == 0;
            chineseToggle.isOn = code == 1;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SfxChanged(bool isOn)
        {
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            // The toggle click sound plays before the on or off cue in both directions.
            sfxController.PlaySfxBtn();
            if (isOn)
            {
                sfxController.PlayOn();
            }
            else
            {
                sfxController.PlayOff();
            }
        }

        private void MusicChanged(bool isOn)
        {
            Baccarat_MusicController musicController = FindObjectOfType<Baccarat_MusicController>();
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            // The click sound comes from the sfx controller even though the music controller does
            // the switching.
            sfxController.PlayMusicBtn();
            if (isOn)
            {
                musicController.PlayOn();
            }
            else
            {
                musicController.PlayOff();
            }
        }

        /// <summary>
        /// Acts only when the toggle turns on. Turning chineseToggle off below calls
        /// chineseSelected(false), which does nothing, so the pair does not loop.
        /// </summary>
        private void englishSelected(bool isOn)
        {
            if (isOn)
            {
                FindObjectOfType<Baccarat_SfxController>().PlayLanguageBtn();
                FindObjectOfType<GameImpl>().SetLanguage(0);
                Localization.language = "En";
                chineseToggle.isOn = false;
            }
        }

        private void chineseSelected(bool isOn)
        {
            if (isOn)
            {
                FindObjectOfType<Baccarat_SfxController>().PlayLanguageBtn();
                FindObjectOfType<GameImpl>().SetLanguage(1);
                Localization.language = "Cn";
                englishToggle.isOn = false;
            }
        }
    }
}
