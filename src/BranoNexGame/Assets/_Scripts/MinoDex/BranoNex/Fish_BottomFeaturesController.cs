/*
 * Drives the fold-out options bar and the settings panel in the fishing game's bottom UI. Awake
 * wires each bar button to a handler. Sound and music changes go through GameImpl's volume
 * setters, and the on/off button pairs or the sliders and speaker icons are then updated to match.
 * Auto-shoot and weapon-change buttons act on the local player's gun from PoolView, found by
 * pv.ThisPlayerId. Most handlers first look up the sound-effect controller and play the button
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        [Header("Option Content")]
        [SerializeField] GameObject optionContent;
        [SerializeField] GameObject arrowObj;
        [SerializeField] GameObject homeObj;
        [SerializeField] GameObject soundOnObj;
        [SerializeField] GameObject soundOffObj;
        [SerializeField] GameObject bgmOnObj;
        [SerializeField] GameObject bgmOffObj;
        [SerializeField] GameObject infoObj;
        [SerializeField] GameObject autoObj;
        [SerializeField] GameObject changeWeaponObj;

        public Sprite[] lockImage;
        public Sprite[] autoSprite;

        public PoolView pv;

        /// <summary>
        /// LeanTween id of the running slide tween, kept so a new show or hide can cancel it first.
        /// </summary>
        int tweenId;
        /// <summary>
        /// True while the options bar is open; ArrowCondition flips it on each arrow click.
        /// </summary>
        bool optionCondition;

        [SerializeField] Fish_PaytableView paytableView;

        public GameObject settingPanel;
        public Slider soundSlider;
        public Slider musicSlider;
        public Image[] speakerObj;
        public Sprite[] speakerOnOffSprite;

        public FishSfxController sfxController;
        public FishMusicController musicController;

        public GameImpl gameImpl;

        /// <summary>
        /// gameImpl is looked up in the scene only when the inspector left it empty. The
        /// settings-panel methods rely on this field, not on a fresh lookup.
        /// </summary>
        void Awake()
        {
            if(gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }
            arrowObj.GetComponent<Button>().onClick.AddListener(() => ArrowCondition());
            homeObj.GetComponent<Button>().onClick.AddListener(() => LeaveRoom());
            soundOnObj.GetComponent<Button>().onClick.AddListener(() => SoundOff());
            soundOffObj.GetComponent<Button>().onClick.AddListener(() => SoundOn());
            bgmOnObj.GetComponent<Button>().onClick.AddListener(() => BgmOff());
            bgmOffObj.GetComponent<Button>().onClick.AddListener(() => BgmOn());
            infoObj.GetComponent<Button>().onClick.AddListener(() => paytableView.ShowPaytable());
            autoObj.GetComponent<Button>().onClick.AddListener(() => AutoShoot());
            changeWeaponObj.GetComponent<Button>().onClick.AddListener(() => ChangeWeapon());
        }

        /// <summary>
        /// The local sfxController here shadows the field of the same name, so this path leaves the
        /// field that CheckSpeakerStatus reads unchanged.
        /// </summary>
        void SoundOn()
        {
            FindObjectOfType<GameImpl>().SetSfxValume(1);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
        }

        void SoundOff()
        {
            FindObjectOfType<GameImpl>().SetSfxValume(0);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
        }

        void BgmOn()
        {
            FindObjectOfType<GameImpl>().SetMusicValume(1);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);

            FishMusicController musicController = FindObjectOfType<FishMusicController>();
            if(musicController != null)
            {
                musicController.CheckMusicStatus();
            }
        }
        
        void BgmOff()
        {
            FindObjectOfType<GameImpl>().SetMusicValume(0);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);

            FishMusicController musicController = FindObjectOfType<FishMusicController>();
            if(musicController != null)
            {
                musicController.CheckMusicStatus();
            }
        }

        /// <summary>
        /// Alternates between opening and closing the options bar, starting closed because
        /// optionCondition defaults to false.
        /// </summary>
        void ArrowCondition()
        {
            if(optionCondition == false){
                optionCondition = true;
                ShowOptionContent();
                
            }else{
                optionCondition = false;
                HideOptionContent();
                
            }
        }

        /// <summary>
        /// Turns the arrow to face forward and restarts the slide from x = 60 to x = -60 over 0.5
        /// seconds. It then shows the on or off button of each pair to match the current volumes,
        /// where any value above 0 counts as on.
        /// </summary>
        void ShowOptionContent()
        {
            arrowObj.transform.localScale = new Vector3(1, 1, 1);
            LeanTween.cancel(tweenId);
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
            tweenId = LeanTween.moveLocalX(optionContent, -60, 0.5f).id;

            GameImpl gp =FindObjectOfType<GameImpl>();
            if(gp.sfxVolume>0){
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else{
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }
            if(gp.musicVolume>0){
                Debug.Log((int)gp.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else{
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            } 
        }

        /// <summary>
        /// Cancels any slide still running before snapping the content back to x = 60, so a
        /// half-finished open tween cannot move it again. The arrow is mirrored to face the other
        /// way.
        /// </summary>
        void HideOptionContent()
        {
            LeanTween.cancel(tweenId);
            arrowObj.transform.localScale = new Vector3(-1, 1, 1);
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
        }

        /// <summary>
        /// Plays the click before CleanUp and the return to the lobby scene, while the sound
        /// controller still exists.
        /// </summary>
        void LeaveRoom()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }
            FindObjectOfType<FishDataManager>().CleanUp();

            FindObjectOfType<GameImpl>().BackToOneS();
        }

        /// <summary>
        /// isAuto stays false when the local player has no gun, so the button then shows the off
        /// sprite autoSprite[1]. Index 0 is shown only when ToggleAutoShot reports auto fire as on.
        /// </summary>
        void AutoShoot()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            bool isAuto = false;
            if(pv.GetGunView(pv.ThisPlayerId) != null)
            {
                isAuto = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }
            if(isAuto)
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[0];
            }
            else
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[1];
            }
            
        }

        /// <summary>
        /// Same sprite rule as AutoShoot, for callers that learn the auto state elsewhere.
        /// </summary>
        public void UpdateAutoImage(bool _isAuto)
        {
            if(_isAuto)
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[0];
            }
            else
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[1];
            }
        }

        /// <summary>
        /// Does nothing, not even the click sound, when the local player has no gun.
        /// </summary>
        void ChangeWeapon()
        {
            if(pv.GetGunView(pv.ThisPlayerId) != null)
            {
                sfxController = FindObjectOfType<FishSfxController>();
                if(sfxController != null)
                {
                    sfxController.PlayButton();
                }
                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }

        /// <summary>
        /// lockImage[1] marks the locked state and lockImage[0] the unlocked one.
        /// </summary>
        public void UpdateLockImage(bool isLock)
        {
            if(isLock)
            {
                changeWeaponObj.GetComponent<Image>().sprite = lockImage[1];
            }
            else
            {
                changeWeaponObj.GetComponent<Image>().sprite = lockImage[0];
            }
        }

        /// <summary>
        /// Toggles the panel from its current hierarchy state, then refreshes sliders and icons so
        /// an opened panel reflects the current volumes.
        /// </summary>
        public void SettingActive()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }
            settingPanel.SetActive(!settingPanel.activeInHierarchy);

            CheckSpeakerStatus();
        }

        /// <summary>
        /// Any volume at or below 0 counts as muted and is restored to full volume 1. Any other
        /// value mutes.
        /// </summary>
        public void SetMusic()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            if(gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(1);
            }
            else
            {
                gameImpl.SetMusicValume(0);
            }
            CheckSpeakerStatus();
        }

        public void SetMusicSlider()
        {
            gameImpl.SetMusicValume(musicSlider.value);
            CheckSpeakerStatus();
        }

        public void SetSound()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            if(gameImpl.sfxVolume <= 0)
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
        /// An argument of 0 raises the volume by 0.1 and any other value lowers it. For example,
        /// 0.95 rises to 1.05 and is clamped to 1, and 0.05 drops to -0.05 and is clamped to 0.
        /// </summary>
        public void SetSoundPlusMinus(int i)
        {
            float value = gameImpl.sfxVolume;
            if(i == 0)
            {
                value = value + 0.1f;
            }
            else
            {
                value = value - 0.1f;
            }
            if(value >= 1)
            {
                value = 1;
            }
            if(value <= 0)
            {
                value = 0;
            }
            gameImpl.SetSfxValume(value);
            CheckSpeakerStatus();
        }

        public void SetMusicPlusMinus(int i)
        {
            float value = gameImpl.musicVolume;
            if(i == 0)
            {
                value = value + 0.1f;
            }
            else
            {
                value = value - 0.1f;
            }
            if(value >= 1)
            {
                value = 1;
            }
            if(value <= 0)
            {
                value = 0;
            }
            gameImpl.SetMusicValume(value);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// Pushes the current GameImpl volumes into the audio controllers, the two sliders and the
        /// speaker icons. speakerObj[1] shows sound and speakerObj[0] shows music, with
        /// speakerOnOffSprite[1] meaning off.
        /// </summary>
        public void CheckSpeakerStatus()
        {
            // Uses whatever the sfxController field holds, which is the inspector value or the
            // result of the latest lookup in a click handler.
            if(sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
            if(musicController != null)
            {
                musicController.CheckMusicStatus();
            }
            // A volume at or below 0 is written back as exactly 0 before the slider is set, so a
            // negative value never reaches the slider.
            if(gameImpl.sfxVolume <= 0)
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
            if(gameImpl.musicVolume <= 0)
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
