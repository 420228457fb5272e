/*
 * Room 4200 audio manager on WinBgmGameAudioManager. Every entry to the default state picks a
 * random default BGM. The fade of the in-spin BGM is requested with zero length, and a symbol
 * source is routed to the SFX mixer group. PlaySymbolSfx starts a symbol clip muted and sets
 * isPlaySymbol, and Update restores full volume once the win-line source has stopped.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4200AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip[] symbolSfx;

    [Header("PreFreeSpin")]
    public AudioClip preFreeSpinResult;
    public AudioClip preFreeSpinRevealSelected;
    public AudioClip preFreeSpinRevealOthers;
    public AudioClip preFreeSpinShowSelection;

    private bool isPlaySymbol;

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }

    protected override float FadeOutTime ()
    {
        // Fixed at 0 regardless of winnings, so PlayBGMFadeOut asks LeanTween for a zero-length
        // fade.
        return 0;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Muted until Update sees asWinLine stop; clipIndex must be within symbolSfx.
        asSymbol.volume = 0;
        asSymbol.clip = symbolSfx [clipIndex];
        asSymbol.Play ();
    }

    public override void EnterJackpot ()
    {
        base.EnterJackpot ();
        PlaySfx (clip.enterJackpotSfx, null, false);
    }

    public override void EnterDefault ()
    {
        // Randomizes clip.defaultBgm before base.EnterDefault uses it.
        RandomDefault ();
        base.EnterDefault ();
    }

    protected void RandomDefault ()
    {
        // With no clips in defaultBgmArray the current defaultBgm is kept; otherwise each entry is
        // equally likely, e.g. two clips give index 0 or 1.
        if (clip.defaultBgmArray.Length == 0)
            return;
        
        clip.defaultBgm = clip.defaultBgmArray [UnityEngine.Random.Range (0, clip.defaultBgmArray.Length)];
    }

    public override void PlayBGMFadeOut ()
    {
        Debug.Log ("the music stopped????????");
        // Nothing happens in Continuous mode, and free spins set "volumeBGMInSpin" to -80
        // immediately.
        if (playMode == BGMPlayMode.Continuous)
            return;

        if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN){
            mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", -80f);
            return;
        }
        float outTime = FadeOutTime ();

        // Tween from 0 to -80 on the exposed parameter over outTime, which is 0 here.
        fadeOutBGMTween = LeanTween.value (this.gameObject, 0, - 80, outTime)
            .setOnUpdate ((val) => {
                mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", val);
            }).id;
    }

    protected override void Update ()
    {
        // Unmutes the symbol clip once the win-line source is idle.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }
}
}
