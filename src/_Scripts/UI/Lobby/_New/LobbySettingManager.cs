/*
 * Runs a lobby settings panel. The settings button flips the panel open or closed by playing
 * Animator states, and an optional dismiss button always closes it. Two toggles map music and
 * sound-effect volume to 1 or 0 through the game helper. Start takes the helper from
 * AdaptiveGameManager, registers for language changes, shows the closed idle state and sets the
 * toggles from the stored volumes. Listeners are added in OnEnable and removed in OnDisable, so
 * they are never attached twice.
 */
using Integrate;
using DrataVik.StarterPack;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    [RequireComponent(typeof(Animator))]
    public class LobbySettingManager : MonoBehaviour, ILanguageManager
    {
        // inside things
        [Header("Setting Button")]
        [SerializeField]
        private Button btnSetting;

        [Tooltip("global dismiss, optional")]
        [Header("Global Dismiss Button")]
        [SerializeField]
        private Button btnGlobalDismiss;

        [Header("Setting Components")]
        [SerializeField]
        private Toggle musicToggle;

        [SerializeField]
        private Toggle soundEffectToggle;

        [SerializeField]
        private Toggle fullScreenToggle;

        [SerializeField]
        private Text musicText;

        [SerializeField]
        private Text soundEffectText;

        [SerializeField]
        private Text languageText;

        [SerializeField]
        private Font[] fonts;

        [Header("Animation Name")]
        [SerializeField]
        private string openAnimation;

        [SerializeField]
        private string closeAnimation;

        [SerializeField]
        private string closeIdle;

        private Animator animator;
        private CanvasGroup canvasGroup;
        private IGameHelper gameHelper;

        /// <summary>
        /// Tracks the panel's state. It starts false, which matches the closeIdle state played in
        /// Start.
        /// </summary>
        private bool isOpened;

        #region general
        private void Awake()
        {
            animator = GetComponent<Animator>();
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void Start()
        {
            gameHelper = AdaptiveGameManager.Instance;
            LanguageManager.Register(this);

            // The panel starts in the closed pose, in step with isOpened being false.
            animator.Play(closeIdle);

            // The listeners from OnEnable are already attached, so changing isOn here calls
            // MusicToggle or SfxToggle. For example, a stored volume of 0.5 with the toggle off
            // turns the toggle on and rewrites the volume as 1.
            RestoreSettingFirst();
            SetupBtnGlobalDismiss();
        }

        private void OnEnable()
        {
            btnSetting.onClick.AddListener(ToggleView);
            musicToggle.onValueChanged.AddListener(MusicToggle);
            soundEffectToggle.onValueChanged.AddListener(SfxToggle);
        }

        private void OnDisable()
        {
            btnSetting.onClick.RemoveListener(ToggleView);
            musicToggle.onValueChanged.RemoveListener(MusicToggle);
            soundEffectToggle.onValueChanged.RemoveListener(SfxToggle);
        }
        #endregion general

        #region logic

        private void MusicToggle(bool isOn)
        {
            // Volume is all or nothing: on gives 1 and off gives 0.
            gameHelper.SetMusicVolume(isOn ? 1 : 0);
        }

        private void SfxToggle(bool isOn)
        {
            gameHelper.SetSfxVolume(isOn ? 1 : 0);
        }

        private void RestoreSettingFirst()
        {
            musicToggle.isOn = gameHelper.GetMusicVolume() > 0;
            soundEffectToggle.isOn = gameHelper.GetSfxVolume() > 0;
        }

        #endregion logic

        #region button

        private void ToggleView()
        {
            isOpened = !isOpened;
            string animationToPlay = (isOpened ? openAnimation : closeAnimation);
            animator.Play(animationToPlay);

            // The dismiss button is optional, so it is shown only while the panel is open and only
            // when one is assigned.
            if (btnGlobalDismiss)
            {
                btnGlobalDismiss.gameObject.SetActive(isOpened);
            }
        }

        private void SetupBtnGlobalDismiss()
        {
            if (!btnGlobalDismiss)
            {
                return;
            }

            btnGlobalDismiss.onClick.AddListener(CloseView);
        }

        private void CloseView()
        {
            // Forces isOpened to true so that ToggleView flips it to false and plays the close
            // animation, even when the panel is already closed.
            isOpened = true;
            ToggleView();
        }


        #endregion button

        public void ChangeLanguage(LanguageData data)
        {
            if (languageText)
            {
                // The fonts array needs an entry at every localeCodeId index; otherwise this line
                // throws.
                languageText.font = fonts[data.localeCodeId];
                languageText.text = data.titleLanguage;
            }

            if (musicText)
            {
                musicText.font = fonts[data.localeCodeId];
                musicText.text = data.titleMusicSfx;
            }

            if (soundEffectText)
            {
                soundEffectText.font = fonts[data.localeCodeId];
                soundEffectText.text = data.titleSoundEffect;
            }
        }
    }
}
