/*
 * Switches the locale between English and Chinese from two buttons. Start wires the buttons, shows
 * the sprites for the current locale and finds the audio manager. A click plays a sound, swaps the
 * sprites, sets LanguageManager.Locale and applies the change.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia{
    public class LanguageSelectionManagerV2 : MonoBehaviour {

        [SerializeField]
        private Button[] languageOption;

        /// <summary>
        /// Needs at least four sprites: indexes 1 and 2 are shown when English is picked, 0 and 3
        /// for any other locale.
        /// </summary>
        public Sprite[] buttonImage;
        private Image enBtnImage, cnBtnImage;
        private NewLobbyAudioManager audioManager;
        // Use this for initialization
        void Start() {
            // languageOption must hold the English button at index 0 and the Chinese button at
            // index 1.
            languageOption[0].onClick.AddListener(() => OptionClicked(LocaleCode.EN));
            languageOption[1].onClick.AddListener(() => OptionClicked(LocaleCode.CN));
            enBtnImage = languageOption[0].gameObject.GetComponent<Image>();
            cnBtnImage = languageOption[1].gameObject.GetComponent<Image>();

            ChangeButtonImage(LanguageManager.Locale);

            audioManager = FindObjectOfType<NewLobbyAudioManager>();
        }

        public void OptionClicked(LocaleCode languageType)
        {
            audioManager.PlaySfx(audioManager.generalClick);
            ChangeButtonImage(languageType);
            LanguageManager.Locale = languageType;
            LanguageManager.Instance.ApplyChanges();
        }

        public void ChangeButtonImage(LocaleCode localeCode)
        {
            switch (localeCode)
            {
                case LocaleCode.EN:
                    enBtnImage.overrideSprite = buttonImage[1];
                    cnBtnImage.overrideSprite = buttonImage[2];
                    break;
                // Every locale other than EN, not just CN, gets the Chinese-selected sprites.
                default:
                    enBtnImage.overrideSprite = buttonImage[0];
                    cnBtnImage.overrideSprite = buttonImage[3];
                    break;
            };
        }
    }
}
