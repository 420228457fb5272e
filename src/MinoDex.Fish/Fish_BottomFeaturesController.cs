/*
 * Drives the in-game bottom toolbar. Awake binds each button once: the menu, home, info, volume,
 * auto-shoot and change-weapon buttons. Those handlers then forward the action to the local
 * player's gun view in pv, to gameImpl, or to the menu animator. The auto-shoot and stop-shoot
 * buttons are a pair, and every handler here shows one and hides the other. Every volume handler
 * writes through gameImpl's setters and then calls CheckSpeakerStatus, which redraws the sliders
 * and speaker icons from gameImpl's stored volumes. That way the UI always follows gameImpl
 * instead of keeping its own volume state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        [SerializeField]
        private GameObject lockButton;
        [SerializeField]
        private GameObject unlockButton;
        [SerializeField]
        private GameObject menuButton;
        [SerializeField]
        private GameObject autoShootButton;
        [SerializeField]
        private GameObject stopShootButton;
        [SerializeField]
        private GameObject homeButton;
        [SerializeField]
        private GameObject infoButton;
        [SerializeField]
        private GameObject volumeButton;
        [SerializeField]
        private GameObject menuContent;
        [SerializeField]
        private GameObject changeWeaponObj;
        [SerializeField]
        private GameObject changeWeaponObj2;

        public PoolView pv;

        [SerializeField]
        private Fish_PaytableView paytableView;
        [SerializeField]
        private Fish_VolumeView volumeView;
        [SerializeField]
        private Fish_LeaveView leaveView;

        /// <summary>
        /// Starts false, so the first menu press plays "On" and the next plays "Off".
        /// </summary>
        private bool isOnMenu;
        /// <summary>
        /// Indexed by weapon number minus one, as UpdateWeaponImage reads it.
        /// </summary>
        public Sprite[] weaponSprite;

        public GameObject settingPanel;
        public Slider soundSlider;
        public Slider musicSlider;
        /// <summary>
        /// Index 0 is the music icon and index 1 the sound icon; in speakerOnOffSprite, index 0 is
        /// the on image and index 1 the off image.
        /// </summary>
        public Image[] speakerObj;
        public Sprite[] speakerOnOffSprite;
        public FishSfxController sfxController;
        public FishMusicController musicController;
        public GameImpl gameImpl;

        /// <summary>
        /// Both the auto and stop buttons call AutoShoot, because it toggles instead of setting a
        /// fixed state. The info button goes straight to ShowPaytable, so it plays no button sound
        /// here.
        /// </summary>
        void Awake()
        {
            menuButton.GetComponent<Button>().onClick.AddListener(Menu);
            homeButton.GetComponent<Button>().onClick.AddListener(LeaveRoom);
            infoButton.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
            volumeButton.GetComponent<Button>().onClick.AddListener(SettingActive);
            autoShootButton.GetComponent<Button>().onClick.AddListener(AutoShoot);
            stopShootButton.GetComponent<Button>().onClick.AddListener(AutoShoot);
            changeWeaponObj.GetComponent<Button>().onClick.AddListener(ChangeWeapon);
        }

        void LeaveRoom()
        {
            if (sfxController != null) { sfxController.PlayButton(); }
            // Data cleanup runs before the scene change requested by BackToOneS; both objects are
            // looked up on every press.
            FindObjectOfType<FishDataManager>().CleanUp();
            FindObjectOfType<GameImpl>().BackToOneS();
        }

        void ChangeWeapon()
        {
            // Without a gun view for the local player, the press does nothing, not even the button
            // sound.
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                if (sfxController != null) { sfxController.PlayButton(); }
                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }

        /// <summary>
        /// i is 1-based: i = 2 shows weaponSprite[1], and any value above 3 is ignored. The icon
        /// pops to double size, then tweens back to normal size over 0.5 seconds.
        /// </summary>
        public void UpdateWeaponImage(int i)
        {
            if (i > 3) { return; }
            changeWeaponObj.GetComponent<Image>().sprite = weaponSprite[i - 1];
            changeWeaponObj.transform.localScale = new Vector3(2f, 2f, 2f);
            LeanTween.scale(changeWeaponObj.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
        }

        /// <summary>
        /// Sets the button pair from state decided elsewhere, without asking the gun view to
        /// toggle.
        /// </summary>
        public void UpdateAutoImage(bool _isAuto)
        {
            if (_isAuto)
            {
                autoShootButton.SetActive(false);
                stopShootButton.SetActive(true);
            }
            else
            {
                autoShootButton.SetActive(true);
                stopShootButton.SetActive(false);
            }
        }

        /// <summary>
        /// If there is no gun view, isAutoShot stays false, so the auto button is shown.
        /// </summary>
        void AutoShoot()
        {
            bool isAutoShot = false;

            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                isAutoShot = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }

            if (isAutoShot)
            {
                autoShootButton.SetActive(false);
                stopShootButton.SetActive(true);
            }
            else
            {
                autoShootButton.SetActive(true);
                stopShootButton.SetActive(false);
            }
        }

        void Menu()
        {
            isOnMenu = !isOnMenu;
            if (isOnMenu)
            {
                menuContent.GetComponent<Animator>().Play("On");
            }
            else
            {
                menuContent.GetComponent<Animator>().Play("Off");
            }
        }

        public void SettingActive()
        {
            if (sfxController != null) { sfxController.PlayButton(); }
            // Visibility flips on activeInHierarchy, so a panel hidden only through an inactive
            // parent counts as closed and gets activated.
            settingPanel.SetActive(!settingPanel.activeInHierarchy);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// A mute toggle: any volume at or below 0 jumps to full 1, and any positive volume drops
        /// to 0. The previous level is not restored.
        /// </summary>
        public void SetMusic()
        {
            if (sfxController != null) { sfxController.PlayButton(); }
            if (gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(1);
            }
            else
            {
                gameImpl.SetMusicValume(0);
            }
            CheckSpeakerStatus();
        }

        /// <summary>
        /// Meant as the slider's change handler; it pushes the raw slider value into gameImpl.
        /// </summary>
        public void SetMusicSlider()
        {
            gameImpl.SetMusicValume(musicSlider.value);
            CheckSpeakerStatus();
        }

        public void SetSound()
        {
            if (sfxController != null) { sfxController.PlayButton(); }
            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(1);
            }
            else
            {
                gameImpl.SetSfxValume(0);
            }
            CheckSpeakerStatus();
        }

        public void SetSoundSlider()
        {
            gameImpl.SetSfxValume(soundSlider.value);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// i == 0 raises the volume by 0.1; any other i lowers it. The result is clamped to the
        /// range 0..1; for example, 0.95 + 0.1 = 1.05 becomes 1.
        /// </summary>
        public void SetSoundPlusMinus(int i)
        {
            float vol = gameImpl.sfxVolume;
            if (i == 0)
            { vol += 0.1f; }
            else
            { vol -= 0.1f; }
            if (vol >= 1f)
            { vol = 1f; }
            if (vol <= 0f)
            { vol = 0f; }
            gameImpl.SetSfxValume(vol);
            CheckSpeakerStatus();
        }

        public void SetMusicPlusMinus(int i)
        {
            float vol = gameImpl.musicVolume;
            if (i == 0)
            { vol += 0.1f; }
            else
            { vol -= 0.1f; }
            if (vol >= 1f)
            { vol = 1f; }
            if (vol <= 0f)
            { vol = 0f; }
            gameImpl.SetMusicValume(vol);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// The sfx and music controllers refresh first. Then any volume at or below 0 is written
        /// back as exactly 0, and each slider and icon is set to match the stored value.
        /// </summary>
        public void CheckSpeakerStatus()
        {
            if (sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
            if (musicController != null)
            {
                musicController.CheckMusicStatus();
            }
            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(0);
                soundSlider.value = 0;
                speakerObj[1].sprite = speakerOnOffSprite[1];
            }
            else
            {
                soundSlider.value = gameImpl.sfxVolume;
                speakerObj[1].sprite = speakerOnOffSprite[0];
            }
            if (gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(0);
                musicSlider.value = 0;
                speakerObj[0].sprite = speakerOnOffSprite[1];
            }
            else
            {
                musicSlider.value = gameImpl.musicVolume;
                speakerObj[0].sprite = speakerOnOffSprite[0];
            }
        }
    }
}
