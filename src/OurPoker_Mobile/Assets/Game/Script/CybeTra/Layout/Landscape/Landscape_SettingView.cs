/*
 * Runs a landscape settings panel with music, sound-effect and language toggles. Awake wires the
 * toggles and the background button once, and OnEnable copies the current state from the music and
 * sound controllers and the GameImpl language code into the toggles each time the panel opens.
 * Show and Hide switch the panel on and off with a sound, and the handlers push toggle changes
 * back to the controllers and Localization.
 */
namespace CybeTra.Game
{
    using WelleNia.Localization;
    using CybeTra.Sound;
    using UnityEngine;
    using UnityEngine.UI;

    public class Landscape_SettingView : MonoBehaviour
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
            // Tapping the background closes the panel, so bg must carry a Button component.
            bg.GetComponent<Button>().onClick.AddListener(Hide);
            musicToggle.onValueChanged.AddListener(MusicChanged);
            sfxToggle.onValueChanged.AddListener(SfxChanged);

            englishToggle.onValueChanged.AddListener(englishSelected);
            chineseToggle.onValueChanged.AddListener(chineseSelected);




        }
        private void OnEnable()
        {
            // Assigning isOn raises onValueChanged when the value differs, so this sync can run
            // the handlers below, including their button sounds.
            var music = FindObjectOfType<Baccarat_MusicController>();
            musicToggle.isOn = music.MusicCondition();
            var sfx = FindObjectOfType<Baccarat_SfxController>();
            sfxToggle.isOn = sfx.SoundCondition();

            var language = FindObjectOfType<GameImpl>().languageCode;
            // Language code 0 maps to English and 1 to Chinese, and any other code leaves both
            // toggles off.
            englishToggle.isOn = language == 0;
            chineseToggle.isOn = language == 1;

        }
        public void Show()
        {
            gameObject.SetActive(true);
            FindObjectOfType<Baccarat_SfxController>().PlayPopUp();
        }
        public void Hide() {
            gameObject.SetActive(false);
            FindObjectOfType<Baccarat_SfxController>().PlayEmptyBtn();
        }

        private void SfxChanged(bool isOn)
        {
            var sfx = FindObjectOfType<Baccarat_SfxController>();
            sfx.PlaySfxBtn();
            if (isOn)
            {
                sfx.PlayOn();
            }
            else
            {
                sfx.PlayOff();
            }
        }

        private void MusicChanged(bool isOn)
        {
            var music = FindObjectOfType<Baccarat_MusicController>();
            FindObjectOfType<Baccarat_SfxController>().PlayMusicBtn();
            if (isOn)
            {
                music.PlayOn();
            }
            else
            {
                music.PlayOff();
            }
        }

        private void englishSelected(bool isOn)
        {
            // Only the toggle being switched on acts, so the false call that follows when the
            // other toggle is cleared does nothing.
            if (isOn)
            {
                FindObjectOfType<Baccarat_SfxController>().PlayLanguageBtn();
                FindObjectOfType<GameImpl>().SetLanguage(0);
                Localization.language = "En";
                // Clearing the other toggle here keeps the two language toggles from being on
                // together.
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
