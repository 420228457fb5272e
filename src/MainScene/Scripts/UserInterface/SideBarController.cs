/*
 * A slide-in side menu. The menu button flips `show` and tweens baseObject's local X between
 * showXValue and hideXValue. Awake wires the menu, help and home buttons. Audio wiring waits for
 * an outside call to SetupAudio, because it reads gameImpl's volume levels. The audio button
 * toggles music and sfx together between 1 and 0. The help button shows the paytable and then
 * flips the menu through the same toggle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class SideBarController : MonoBehaviour
    {
        [SerializeField] private GameImpl gameImpl;
        [SerializeField] private FishSfxController sfxController;
        [SerializeField] private PoolView poolView;
        [SerializeField] private Button homeButton;

        [Header("Transition")]
        [SerializeField] private GameObject baseObject;
        [SerializeField] private Button menuButton;
        [SerializeField] private GameObject menuButtonShowObject;
        [SerializeField] private float showXValue;
        [SerializeField] private float hideXValue;
        [SerializeField] private float transitionDuration = 0.2f;
        private bool show;
        private bool transitioning;

        [Header("Audio")]
        [SerializeField] private Button audioButton;
        [SerializeField] private GameObject audioDisabledObject;
        private bool audioOn;

        [Header("Help Panel")]
        [SerializeField] private Button helpPanelButton;
        [SerializeField] private HelpPanelView helpPanelView;

        [SerializeField] private float postFireDisableDuration = 1f;
        private Coroutine reActiveFromPostFireDisableCR;

        private void Awake()
        {
            // A reference assigned in the Inspector takes precedence; otherwise the component is
            // found in the scene.
            if (gameImpl == null) 
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            SetupTransition();
            SetupPaytable();
            homeButton.onClick.AddListener(OnHomeButtonClicked);
        }

        private void OnHomeButtonClicked()
        {
            // Both objects are looked up at click time. Data cleanup runs before the click sound
            // and before BackToOneS.
            var dataManager = FindObjectOfType<FishDataManager>();
            dataManager.CleanUp(); 
            var impl = FindObjectOfType<GameImpl>();
            sfxController.PlayUIClickOn();
            impl.BackToOneS();
        }

        private void SetupTransition()
        {
            menuButton.onClick.AddListener(OnSettingButtonClicked);
            transitioning = false;
        }

        private void OnSettingButtonClicked()
        {
            // The flag and menuButtonShowObject take their new state immediately, not when the
            // tween finishes.
            show = !show;
            var targetX = show ? showXValue : hideXValue;
            // The button stays disabled for the tween (0.2 s by default) and is re-enabled in the
            // completion callback. This prevents a second tween from starting midway.
            menuButton.interactable = false;
            menuButtonShowObject.SetActive(show);
            LeanTween.moveLocalX(baseObject, targetX, transitionDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
                menuButton.interactable = true;
            });
            if (show) {
                sfxController.PlayUIClickOn();
            } else {
                sfxController.PlayUIClickOff();
            }
        }

        #region Audio
        /// <summary>
        /// Each call adds another click listener, so this should run once, after gameImpl's volume
        /// levels are set.
        /// </summary>
        public void SetupAudio()
        {
            audioButton.onClick.AddListener(OnAudioButtonClicked);

            // Any nonzero level counts as on, and both levels become 1. Example: music 0 and sfx
            // 0.5 both become 1. If both are 0, audio is off and the levels are left unchanged.
            if (gameImpl.sfxVolume != 0 || gameImpl.musicVolume != 0) {
                gameImpl.SetMusicValume(1);
                gameImpl.SetSfxValume(1);
                audioOn = true;
            }
            else {
                audioOn = false;
            }
            HandleAudioToggle(audioOn);
        }

        private void OnAudioButtonClicked()
        {
            audioOn = !audioOn;
            gameImpl.SetMusicValume(audioOn ? 1 : 0);
            gameImpl.SetSfxValume(audioOn ? 1 : 0);

            HandleAudioToggle(audioOn);

            // The click plays only when turning audio on, because sfx volume is already 0 when
            // turning it off.
            if (audioOn) {
                sfxController.PlayUIClickOn();
            }
        }

        private void HandleAudioToggle(bool isOn)
        {
            // The disabled-audio indicator is visible only while audio is off.
            audioDisabledObject.SetActive(!isOn);
        }

        #endregion

        #region HelpPanel

        private void SetupPaytable()
        {
            helpPanelButton.onClick.AddListener(OnHelpPanelButtonClicked);
        }

        private void OnHelpPanelButtonClicked()
        {
            // The menu toggle also plays its own on or off click, so two click sounds are queued
            // here.
            helpPanelView.ShowPaytable();
            OnSettingButtonClicked();
            sfxController.PlayUIClickOn();
        }

        #endregion

        #region Event

        public void OnPlayerFireRequest()
        {
        }

        #endregion

        #region Disable Timer

        private IEnumerator ReActiveFromPostFireDisable()
        {
            yield return new WaitForSeconds(postFireDisableDuration);
            baseObject.SetActive(true);
            reActiveFromPostFireDisableCR = null;
        }

        #endregion
    }
}
