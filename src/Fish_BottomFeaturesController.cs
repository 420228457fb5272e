/*
 * Runs the bottom bar of a fish game screen. An arrow button opens and closes an animated options
 * strip that holds sound and music on/off buttons, a home button, a paytable button and an
 * auto-shoot toggle. A separate settings panel adjusts the same volumes with sliders, 0.1 steps
 * and speaker icons. Volumes live on GameImpl as sfxVolume and musicVolume, so every handler
 * writes through SetSfxValume or SetMusicValume and then refreshes the widgets and the optional
 * sfx and music controllers. Awake wires the strip's buttons, so clicks do nothing before it has
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4{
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
    [SerializeField] GameObject autoActiveObj;
    public PoolView pv;
    int tweenId;
    /// <summary>
    /// Starts false, so the first arrow click plays "open" and the next plays "close".
    /// </summary>
    bool optionCondition;
    public Sprite[] autoSprite;
    [SerializeField] Fish_PaytableView paytableView;

    public GameObject settingPanel;
    public Slider soundSlider;
    public Slider musicSlider;
    public Image[] speakerObj;
    public Sprite[] speakerOnOffSprite;

    public FishSfxController sfxController;
    public FishMusicController musicController;
    

    public GameImpl gameImpl;

    void Awake()
    {
        // A reference set in the inspector wins. The strip's sound and music handlers use gameImpl
        // without their own lookup.
        if(gameImpl == null)
        {
            gameImpl = FindObjectOfType<GameImpl>();
                
        }

        // Each on/off pair swaps itself: clicking the visible "on" object calls the Off handler,
        // which hides it and shows its "off" partner.
        arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
        homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);
        soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
        soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);
        bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
        bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);
        infoObj.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
        autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
    }

    void SoundOn()
    {
        // Jumps to full volume 1 rather than restoring an earlier level.
        gameImpl.SetSfxValume(1);
        soundOnObj.SetActive(true);
        soundOffObj.SetActive(false);
        if(sfxController!=null)
        {
            sfxController.CheckSfxStatus();
        }
            
    }

    void SoundOff()
    {
       gameImpl.SetSfxValume(0);
        soundOnObj.SetActive(false);
        soundOffObj.SetActive(true);
        if(sfxController!=null)
        {
            sfxController.CheckSfxStatus();
        }
    }

    void BgmOn()
    {
        gameImpl.SetMusicValume(1);
        bgmOnObj.SetActive(true);
        bgmOffObj.SetActive(false);
        if(musicController!=null)
        {
            musicController.CheckMusicStatus();
            
        }
    }

    void BgmOff()
    {
        gameImpl.SetMusicValume(0);
        bgmOnObj.SetActive(false);
        bgmOffObj.SetActive(true);
        if(musicController!=null)
        {
            musicController.CheckMusicStatus();
            
        }
    }

    void ArrowCondition()
    {
        if(!optionCondition)
        {
            optionCondition = true;
            ShowOptionContent();
        }
        else
        {
            optionCondition = false;
            HideOptionContent();
        }
    }

    void ShowOptionContent()
    {
        optionContent.GetComponent<Animator>().Play("open");
        // Rebuilds the on/off buttons from the stored volumes each time the strip opens, so they
        // match values the settings panel may have changed. Any volume above 0 counts as on, so
        // 0.2 shows the "on" object.
        if(gameImpl.sfxVolume>0)
        {
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);
        }
        else
        {
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);
        }
        if(gameImpl.musicVolume>0)
        {
            Debug.Log((int)gameImpl.musicVolume);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);
        }
        else
        {
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);
        }
    }

    void HideOptionContent()
    {
        optionContent.GetComponent<Animator>().Play("close");
    }

    public void LeaveRoom()
    {
        // Data cleanup happens before BackToOneS, and only if a FishDataManager exists in the
        // scene.
        FishDataManager fishManager = GameObject.FindObjectOfType<FishDataManager>();
        if(fishManager!=null)
        {
            fishManager.CleanUp();
        }
        
        if(gameImpl == null)
        {
            gameImpl = FindObjectOfType<GameImpl>();
                
        }

        gameImpl.BackToOneS();
    }

    void AutoShoot()
    {
        // Does nothing until the local player's gun view exists. ToggleAutoShot's return picks the
        // state: true shows autoSprite[0] and the active marker, false shows autoSprite[1] and
        // hides it. autoSprite needs at least two entries.
        if(pv.GetGunView(pv.ThisPlayerId)!=null)
        {
            if(pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot())
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[0];
                autoActiveObj.SetActive(true);

            }
            else
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[1];
                autoActiveObj.SetActive(false);
            }
        }
    }

    public void SettingActive()
    {
        // Uses activeInHierarchy, so a panel under an inactive parent reads as hidden and is
        // switched on.
        settingPanel.SetActive(!settingPanel.activeInHierarchy);
        CheckSpeakerStatus();
    }
    public void SetMusic()
    {
        if(gameImpl == null)
        {
            gameImpl = FindObjectOfType<GameImpl>();
                
        }
        // Acts as a mute toggle: any level above 0, such as 0.4, becomes 0, and 0 or below becomes
        // 1.
        if(gameImpl.musicVolume<=0)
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
        if(gameImpl == null)
        {
            gameImpl = FindObjectOfType<GameImpl>();
                
        }
        // The slider's value goes through unchanged, so the slider's own min and max bound the
        // stored volume.
        gameImpl.SetMusicValume(musicSlider.value);
        CheckSpeakerStatus();
    }
    public void SetSound()
    {
        if(gameImpl == null)
        {
            gameImpl = FindObjectOfType<GameImpl>();
                
        }
        if(gameImpl.sfxVolume<=0)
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
        if(gameImpl == null)
        {
            gameImpl = FindObjectOfType<GameImpl>();
                
        }
        gameImpl.SetSfxValume(soundSlider.value);
        CheckSpeakerStatus();
    }
    public void SetSoundPlusMinus(int i)
    {
        //0 = plus ; 1  = minus
        float value=gameImpl.sfxVolume;
        // Only 0 steps up; every other argument steps down.
        if(i==0)
        {
            value+=.1f;
        }
        else
        {
            value-=.1f;
        }

        // Clamps to the range 0 to 1. For example, 0.95 + 0.1 = 1.05 is stored as 1, and 0.05 -
        // 0.1 = -0.05 is stored as 0.
        if(value>=1)value=1;
        if(value<=0)value=0;
        gameImpl.SetSfxValume(value);
        CheckSpeakerStatus();
    }
    public void SetMusicPlusMinus(int i)
    {
        //0 = plus ; 1  = minus
        float value=gameImpl.musicVolume;
        // Uses the same stepping and clamping as SetSoundPlusMinus, applied to music.
        if(i==0)
        {
            value+=.1f;
        }
        else
        {
            value-=.1f;
        }

        if(value>=1)value=1;
        if(value<=0)value=0;
        gameImpl.SetMusicValume(value);
        CheckSpeakerStatus();
    }

    /// <summary>
    /// First lets the controllers re-read the volumes, then syncs the settings panel. speakerObj[0]
    /// is the music icon and speakerObj[1] the sound icon. speakerOnOffSprite[0] is the on image
    /// and [1] the off image.
    /// </summary>
    public void CheckSpeakerStatus()
    {
        if(sfxController!=null)
        {
            sfxController.CheckSfxStatus();
        }
        if(musicController!=null)
        {
            musicController.CheckMusicStatus();
        }
        if(gameImpl.sfxVolume <=0)
        {
            // Any negative volume is written back as exactly 0 so the slider and the stored value
            // agree.
            gameImpl.SetSfxValume(0);
            soundSlider.value = 0;
            speakerObj[1].sprite = speakerOnOffSprite[1];
        }
        else
        {
            soundSlider.value = gameImpl.sfxVolume;
            speakerObj[1].sprite = speakerOnOffSprite[0];
        }

         if (gameImpl.musicVolume <=0)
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
