/*
 * Room 4600 audio manager on WinBgmGameAudioManager. It routes a symbol source to the SFX mixer
 * group, adds a jackpot-entry cue, and sets a 15-second BGM fade for winning spins. Symbol clips
 * start muted and are restored to full volume by Update after the win-line source stops.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4600AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip wildAppearSfx;

    public AudioClip[] symbolSfx;

    public AudioClip[] firePopSfx;

    public AudioClip dashingSymAppearSfx;

    private bool isPlaySymbol;

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }
    protected override float FadeOutTime ()
    {
        // fadeTime, replaced by 15 s whenever totalWin is positive.
        float fadeOutTime = fadeTime;
        if (spinManager.slotdata.totalWin > 0)
            fadeOutTime = 15;
        return fadeOutTime;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Silent until Update sees the win-line source stop; clipIndex must index symbolSfx.
        asSymbol.volume = 0;
        asSymbol.clip = symbolSfx [clipIndex];
        asSymbol.Play ();
    }

    public override void EnterJackpot ()
    {
        base.EnterJackpot ();
        PlaySfx (clip.enterJackpotSfx, null, false);
    }



    protected override void Update ()
    {
        // Unmutes once per symbol clip and clears the flag afterwards.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }
}
}
