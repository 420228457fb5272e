/*
 * Runs the big-win celebration. ShowBigWinContent plays audio, fades in a backdrop, bounces the
 * title and stars in, and counts the win amount up on screen. When the count finishes it calls
 * HideBigWinContent, which slides the panel away; when the slide ends it restores the mode music
 * and calls MinimizeBigWinContent to shrink everything and clear the big-win flags. Start must run
 * first, since it finds the spin and audio managers and, through MinimizeBigWinContent, the
 * FadeBackground object that ShowBigWinContent fades. spinManager.inChecking stays true from the
 * show until the backdrop finishes fading out.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

public class SM_BigWinManager : MonoBehaviour {
    [SerializeField]
    GameObject bigWinTitleContent,
    bigWinStarOne,
    bigWinStarTwo,
    bigWinStarThree,
    bigWinContent;

    [SerializeField]
    GameObject textBigWinAmount;

    GameObject fadeBackground;
    private static SM_BigWinManager instance;
    /// <summary>
    /// Located lazily on first access and then cached; it stays null if no instance is in the
    /// scene.
    /// </summary>
    public static SM_BigWinManager Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType<SM_BigWinManager>();
            }
            return instance;
        }
    }

    GameAudioManager audioManager;
    SpinManager spinManager;

    #region Base methods

    /// <summary>
    /// In the initial state (pending state, ever could be the ready state)
    /// </summary>
    private void Start() {
        spinManager = FindObjectOfType<SpinManager>();
        audioManager = FindObjectOfType<GameAudioManager>();
        // Needs spinManager assigned first, because it writes spinManager.inBigWin.
        MinimizeBigWinContent();
    }
    #endregion

    /// <summary>
    /// To reset visually content the visibility only
    /// </summary>
    void MinimizeBigWinContent() {
        LeanTween.scale(bigWinTitleContent, new Vector2(0.01f, 0.01f), 0.1f);
        // Once the star has shrunk, cancelling every tween on it also stops the endless ping-pong
        // started by ShowBigWinContent.
        LeanTween.scale(bigWinStarOne, new Vector2(0.01f, 0.01f), 0.1f).setOnComplete(() => LeanTween.cancel(bigWinStarOne));
        LeanTween.scale(bigWinStarTwo, new Vector2(0.01f, 0.01f), 0.1f).setOnComplete(() => LeanTween.cancel(bigWinStarTwo));
        LeanTween.scale(bigWinStarThree, new Vector2(0.01f, 0.01f), 0.1f).setOnComplete(() => LeanTween.cancel(bigWinStarThree));
        // Exits the bigwin mode
        spinManager.inBigWin = false;
        ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
        // Looked up by name on each call; ShowBigWinContent relies on this having run once so that
        // fadeBackground is set.
        fadeBackground = GameObject.Find("FadeBackground");
    }

    /// <summary>
    /// for big win content (show up)
    /// - the skip button should be easily adding in here
    /// </summary>
    public void ShowBigWinContent() {
        // Put the sfx here
        PlayBigWinSFX();
        // Override the big win to play music
        SoundBox.PlayMusic(UtilityBox.Singleton<SoundBox>.Instance.bigWinBgm);
        SM_AudioManager.Instance.RestoreBGMStateAccordingly(true);

        spinManager.inChecking = true;

        // disable the info ui (settings and help button)
        SM_TopUIBarManager.Instance.HideAllPopUp();

        // setting up timeline animation
        LeanTween.move(bigWinContent, new Vector3(0f, 0.1f, -2.5f), 0.01f);
        LeanTween.alpha(fadeBackground, 0.5f, 1f);
        LeanTween.scale(bigWinTitleContent, new Vector2(1, 1), 1f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.scale(bigWinStarOne, new Vector2(1, 1), 1f).setDelay(0.2f).setEase(LeanTweenType.easeOutBounce).setLoopPingPong();
        LeanTween.scale(bigWinStarTwo, new Vector2(1, 1), 1f).setDelay(0.2f).setEase(LeanTweenType.easeOutBounce).setLoopPingPong();
        LeanTween.scale(bigWinStarThree, new Vector2(1, 1), 1f).setDelay(0.2f).setEase(LeanTweenType.easeOutBounce).setLoopPingPong();

        // Add the animation value here
        float valueForAnimation = spinManager.slotdata.totalWin;
        ShowTextBigWinAmount(valueForAnimation);
    }

    void PlayBigWinSFX() {
        if (audioManager != null) {
            audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
        } else {
            // For skip button included
            SM_AudioManager.Instance.BigWinSfx();
        }
    }

    void ShowTextBigWinAmount(float i) {
        float durationValue = 10f;
        // Bigger wins get longer count-ups. For example, a totalWin of 5000 falls in 1001–10000
        // and counts for 12 s. Anything at or below 1000, including zero, takes 9 s, and anything
        // above 10000000 takes 22 s.
        if (spinManager.slotdata.totalWin <= 1000) {
            durationValue = 9f;
        } else if(spinManager.slotdata.totalWin >= 1001 && spinManager.slotdata.totalWin <= 10000) {
            durationValue = 12f;
        } else if(spinManager.slotdata.totalWin >= 10001 && spinManager.slotdata.totalWin <= 100000) {
            durationValue = 15f;
        } else if(spinManager.slotdata.totalWin >= 100001 && spinManager.slotdata.totalWin <= 1000000) {
            durationValue = 18f;
        } else if(spinManager.slotdata.totalWin >= 1000001 && spinManager.slotdata.totalWin <= 10000000) {
            durationValue = 20f;
        } else {
            durationValue = 22f;
        }

        LeanTween.value(bigWinContent, 0, i, durationValue).setOnUpdate((float val) => {
            long valActual = (long)val;
            // The format groups thousands and keeps at least one digit, so 0 shows as 0 and
            // 1234567 as 1,234,567 using the culture's separator.
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = valActual.ToString("###,###,###,##0");
        })
        .setOnComplete(HideBigWinContent);
    }

    /// <summary>
    /// to hide (fade out) thebig won content
    /// </summary>
    void HideBigWinContent() {
        // activate the info ui (settings and help button)
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        // The fade starts 3 s after the count ends and lasts 1 s, so input checking resumes about
        // 4 s later, after the panel slide (2 s delay plus 1 s) has already finished.
        LeanTween.alpha(fadeBackground, 0f, 1f).setDelay(3f).setOnComplete(() => spinManager.inChecking = false);
        LeanTween.move(bigWinContent, new Vector3(0f, -3f, -2.5f), 1f)
        .setDelay(2f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() => {
            // Override the big win to play music
            if (spinManager.currentMode != SpinMode.MODE_FREESPIN) {
                PlayEnterDefaultAudio();
            } else {
                PlayEnterFreeSpinAudio();
            }
            MinimizeBigWinContent();
        });
    }

    void PlayEnterFreeSpinAudio() {
        if (audioManager != null) {
            audioManager.EnterFreeSpin();
        } else {
            SM_AudioManager.Instance.EnterFreeSpin();
        }
    }

    void PlayEnterDefaultAudio() {
        if (audioManager != null) {
            audioManager.EnterDefault();
        } else {
            SM_AudioManager.Instance.EnterDefault();
        }
    }
}
