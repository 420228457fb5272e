/*
 * Room 3900 audio manager built on WinBgmGameAudioManager. It adds a symbol source routed to the
 * shared SFX mixer group, a jackpot-entry cue, and its own fade of the in-spin BGM mixer
 * parameter. PlaySymbolSfx and Update share the isPlaySymbol flag: a symbol clip starts at volume
 * 0 and is raised to full only once the win-line source has stopped, so the two never sound
 * together.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room3900AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;

    public AudioClip[] symbolSfx;
    public AudioClip freeSpinSelectSfx;
    public AudioClip multiplySfx;
    public AudioClip freespinRandomSfx;
    public AudioClip freespinRandomResultSfx;

    private bool isPlaySymbol;

    /// <summary>
    /// Uses the base fadeTime unless the current spin paid anything; any totalWin above 0 stretches
    /// the fade to 15 seconds.
    /// </summary>
    protected override float FadeOutTime ()
    {
        float fadeOutTime = fadeTime;
        if (spinManager.slotdata.totalWin > 0)
            fadeOutTime = 15;
        return fadeOutTime;
    }

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        // The symbol source is added after the base sources so it follows the same SFX group
        // volume.
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        // clipIndex must lie inside symbolSfx or the array access throws; the clip plays muted
        // until Update unmutes it.
        isPlaySymbol = true;
        asSymbol.volume = 0;
        asSymbol.clip = symbolSfx [clipIndex];
        asSymbol.Play ();
    }

    public override void EnterJackpot ()
    {
        base.EnterJackpot ();
        PlaySfx (clip.enterJackpotSfx, null, false);
    }

    public override void PlayBGMFadeOut ()
    {
        Debug.Log ("the music stopped????????");
        // Continuous mode leaves the music untouched, and free spins cut the parameter straight to
        // -80 without a tween.
        if (playMode == BGMPlayMode.Continuous)
            return;

        if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN){
            this.mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", -80f);
            return;
        }

        float currentFadeTime = FadeOutTime ();

        // Tweens the exposed "volumeBGMInSpin" value from 0 to -80; with totalWin 50 this takes 15
        // s. The id is kept in fadeOutBGMTween.
        fadeOutBGMTween = LeanTween.value (this.gameObject, 0, - 80, currentFadeTime)
            .setOnUpdate ((val) => {
                this.mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", val);
            }).id;
    }

    protected override void Update ()
    {
        // Unmutes the pending symbol clip on the first frame that asWinLine is silent, then clears
        // the flag so this runs once per clip.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }
}
}
