/*
 * Wires the bottom toolbar buttons of the fish game to their actions and keeps the settings
 * panel's sliders and speaker icons in step with the music and sound volumes stored on gameImpl.
 * Awake registers the click listeners once. Weapon change and auto-shot go through pv's gun view
 * for the local player, and leaving the room cleans up FishDataManager before GameImpl takes the
 * player back. Each volume change calls gameImpl's setter and then CheckSpeakerStatus, which reads
 * the stored volumes back to set slider positions and on/off icons. The menu panel's open state
 * lives only in isOnMenu, which Menu flips.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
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
        public PoolView pv; //Assing in inspector

        [SerializeField]
        private Fish_PaytableView paytableView; //Assing in inspector
        [SerializeField]
        private Fish_VolumeView volumeView; //Assing in inspector
        [SerializeField]
        private Fish_LeaveView leaveView;   //Assing in inspector

        /// <summary>
        /// Starts false, so the first Menu click plays the "On" animation and clicks alternate from
        /// there.
        /// </summary>
        private bool isOnMenu;

        /// <summary>
        /// Indexed by weapon number minus one in UpdateWeaponImage, so weapon 1 shows element 0.
        /// </summary>
        public Sprite[] weaponSprite;


        public GameObject settingPanel;
        public Slider soundSlider;
        public Slider musicSlider;
        /// <summary>
        /// CheckSpeakerStatus uses element 0 for the music icon and element 1 for the sound icon.
        /// </summary>
        public Image[] speakerObj;
        /// <summary>
        /// Element 0 is shown while a volume is above zero and element 1 once it is at or below
        /// zero.
        /// </summary>
        public Sprite[] speakerOnOffSprite;
        public FishSfxController sfxController;
        public FishMusicController musicController;
        public GameImpl gameImpl;


        private void Awake()
        {
            menuButton.GetComponent<Button>().onClick.AddListener(Menu);
            homeButton.GetComponent<Button>().onClick.AddListener(LeaveRoom);
            infoButton.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
            volumeButton.GetComponent<Button>().onClick.AddListener(SettingActive);
            // The auto and stop buttons share one toggle handler; only one of them is visible at a
            // time, so either click flips the current state.
            autoShootButton.GetComponent<Button>().onClick.AddListener(AutoShoot);
            stopShootButton.GetComponent<Button>().onClick.AddListener(AutoShoot);

            changeWeaponObj.GetComponent<Button>().onClick.AddListener(ChangeWeapon);

        }

        void LeaveRoom()
        {
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            // Data cleanup runs before the scene change is requested, so the data manager is
            // cleared while the room is still loaded.
            FindObjectOfType<FishDataManager>().CleanUp();

            FindObjectOfType<GameImpl>().BackToOneS();
        }

        private void ChangeWeapon()
        {
            // If the local player has no gun view the click does nothing, not even the button
            // sound.
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                if (sfxController != null)
                {
                    sfxController.PlayButton();
                }
                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }


        /// <summary>
        /// Numbers above 3 are ignored; otherwise weapon i shows weaponSprite[i - 1], so i = 2 uses
        /// element 1. The button is set to double size and LeanTween shrinks it back to normal over
        /// 0.5 seconds, which makes it pop.
        /// </summary>
        public void UpdateWeaponImage(int i)
        {

            if (i > 3)
            {
                return;
            }

            changeWeaponObj.GetComponent<Image>().sprite = weaponSprite[i - 1];
            changeWeaponObj.transform.localScale = new Vector3(2, 2, 2);
            LeanTween.scale(changeWeaponObj.gameObject, new Vector3(1, 1, 1), 0.5f);
        }

        /// <summary>
        /// Applies an auto-shot state that comes from elsewhere, showing exactly one of the two
        /// buttons, with the same mapping AutoShoot uses.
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

        private void AutoShoot()
        {
            // If there is no gun view the state stays false, so the UI falls back to showing the
            // auto button.
            bool _isAuto = false;
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                // ToggleAutoShot returns the new state, and that state picks which button is
                // shown.
                _isAuto = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }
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

        private void Menu()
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
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            // activeInHierarchy is false while any parent is inactive, so in that case this call
            // activates the panel rather than hiding it.
            settingPanel.SetActive(!settingPanel.activeInHierarchy);
            CheckSpeakerStatus();
        }

        public void SetMusic()
        {
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }

            // A mute toggle: a volume at or below zero goes back to full (1), and any positive
            // volume goes to 0. For example 0.4 becomes 0, and 0 becomes 1.
            if (gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(1f);
            }
            else
            {
                gameImpl.SetMusicValume(0f);
            }
            CheckSpeakerStatus();
        }
        public void SetMusicSlider()
        {
            // Takes the slider position directly as the new volume, then refreshes the icons.
            gameImpl.SetMusicValume(musicSlider.value);
            CheckSpeakerStatus();
        }

        public void SetSound()
        {
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }

            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(1f);
            }
            else
            {
                gameImpl.SetSfxValume(0f);
            }
            CheckSpeakerStatus();
        }
        public void SetSoundSlider()
        {
            gameImpl.SetSfxValume(soundSlider.value);
            CheckSpeakerStatus();
        }


        /// <summary>
        /// i == 0 raises the volume by 0.1 and any other value lowers it. The result is clamped to
        /// the range 0 to 1, so 0.95 becomes 1 rather than 1.05, and 0.05 becomes 0.
        /// </summary>
        public void SetSoundPlusMinus(int i)
        {
            float sfxVolume = gameImpl.sfxVolume;
            if (i == 0)
            {
                sfxVolume += 0.1f;
            }
            else
            {
                sfxVolume -= 0.1f;
            }

            if (sfxVolume >= 1f)
            {
                sfxVolume = 1f;
            }
            if (sfxVolume <= 0f)
            {
                sfxVolume = 0f;
            }

            gameImpl.SetSfxValume(sfxVolume);
            CheckSpeakerStatus();
        }
        /// <summary>
        /// The same step and clamp as SetSoundPlusMinus, applied to the music volume.
        /// </summary>
        public void SetMusicPlusMinus(int i)
        {
            float musicVolume = gameImpl.musicVolume;
            if (i == 0)
            {
                musicVolume += 0.1f;
            }
            else
            {
                musicVolume -= 0.1f;
            }

            if (musicVolume >= 1f)
            {
                musicVolume = 1f;
            }
            if (musicVolume <= 0f)
            {
                musicVolume = 0f;
            }

            gameImpl.SetMusicValume(musicVolume);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// Lets the sfx and music controllers refresh their own state first. Then, for each
        /// channel, a volume at or below zero is written back as exactly 0, with the slider zeroed
        /// and the off icon shown; otherwise the slider mirrors the volume and the on icon is
        /// shown.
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
                gameImpl.SetSfxValume(0f);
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
                gameImpl.SetMusicValume(0f);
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
