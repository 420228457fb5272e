/*
 * A settings panel for music and sound-effect volume, both held by the scene's GameImpl. Show
 * copies the two volumes from GameImpl into the panel's fields, sliders and on/off sprites. The
 * on/off buttons switch a volume between 0 and 1, and the sliders pass their value straight
 * through. After each change the panel looks up the scene's FishSfxController or
 * FishMusicController, if there is one, and has it recheck its status. onOffSprite needs two
 * entries: 0 for sound on, 1 for a volume of 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class Fish_VolumeView : MonoBehaviour
    {
        [SerializeField] GameObject musicOnOffButton;
        [SerializeField] Slider musicSlider;
        [SerializeField] GameObject sfxOnOffButton;
        [SerializeField] Slider sfxSlider;
        [SerializeField] Sprite[] onOffSprite;
        [SerializeField] GameObject closeButton;

        /// <summary>
        /// Copies of the volumes, set only by Show and by the on/off buttons; slider moves don't
        /// update them.
        /// </summary>
        float sfxVolume;
        float musicVolume;


        private void Awake()
        {
            musicOnOffButton.GetComponent<Button>().onClick.AddListener(BgmSelected);
            sfxOnOffButton.GetComponent<Button>().onClick.AddListener(SoundSelected);
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
            // The listeners ignore the value they are passed and read the slider itself.
            sfxSlider.onValueChanged.AddListener(v => OnSfxSliderChanged());
            musicSlider.onValueChanged.AddListener(v => OnMusicSliderChanged());
        }

        public void Show()
        {
            this.gameObject.SetActive(true);

            // GameImpl is read again on each Show, so volumes changed while the panel was hidden
            // appear when it next opens.
            GameImpl gi = FindObjectOfType<GameImpl>();

            sfxVolume = gi.sfxVolume;
            musicVolume = gi.musicVolume;

            if (sfxVolume == 0)
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            // Setting a slider raises its onValueChanged when the value differs, so this also runs
            // OnSfxSliderChanged, which writes the same volume back to GameImpl.
            sfxSlider.value = sfxVolume;

            if (musicVolume == 0)
            {
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            musicSlider.value = musicVolume;

        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        private void SoundSelected()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();

            // Only a volume of exactly 1 counts as on here: a volume of 0.4 read by Show switches
            // to 1 on a press, not to 0.
            if (sfxVolume == 1)
            {
                gi.SetSfxValume(0);
                sfxVolume = 0;
                sfxSlider.value = sfxVolume;
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                gi.SetSfxValume(1);
                sfxVolume = 1;
                sfxSlider.value = sfxVolume;
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }
            FishSfxController fs = FindObjectOfType<FishSfxController>();

            if (fs != null) {
                fs.CheckSfxStatus();
            }
        }

        private void BgmSelected()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();

            // After Show reads music at 1, the first press mutes it to 0 and the next press sets
            // it back to 1.
            if (musicVolume == 1)
            {
                gi.SetMusicValume(0);
                musicVolume = 0;
                musicSlider.value = musicVolume;
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                gi.SetMusicValume(1);
                musicVolume = 1;
                musicSlider.value = musicVolume;
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            FishMusicController fm = FindObjectOfType<FishMusicController>();

            if (fm != null)
            {
                fm.CheckMusicStatus();
            }
        }

        private void OnSfxSliderChanged()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            // GameImpl must be in the scene; it is looked up on every change rather than kept.
            gi.SetSfxValume(sfxSlider.value);

            // Any value above 0, however small, shows the on sprite.
            if (sfxSlider.value == 0)
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                sfxOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            FishSfxController fs = FindObjectOfType<FishSfxController>();

            if (fs != null)
            {
                fs.CheckSfxStatus();
            }
        }

        private void OnMusicSliderChanged()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.SetMusicValume(musicSlider.value);

            if (musicSlider.value == 0)
            {
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[1];
            }
            else
            {
                musicOnOffButton.GetComponent<Image>().sprite = onOffSprite[0];
            }

            FishMusicController fm = FindObjectOfType<FishMusicController>();

            if (fm != null)
            {
                fm.CheckMusicStatus();
            }
        }
    }
} 
