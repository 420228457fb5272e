/*
 * Room 4300 audio manager on WinBgmGameAudioManager. It routes a symbol source to the SFX mixer
 * group, adds a jackpot-entry cue, and sets a 15-second BGM fade for winning spins. Symbol clips
 * play at the source's current volume, with no muting step.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4300AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip[] symbolSfx;
    public AudioClip climaxEnd;

    private bool isPlaySymbol;

    [Header("PreFreeSpin")]
    public AudioClip preFreeSpinSelect;

    [Header("CowBoy")]
    public AudioClip boyShootSfx1;
    public AudioClip boyShootSfx2;
    public AudioClip girlShootSfx;
    public AudioClip popUpWhoosh;
    /// <summary>
    /// Delay in seconds, 0.25 by default, editable in the Inspector.
    /// </summary>
    public float popUpWhooshWaitTime = 0.25f;
    protected override float FadeOutTime ()
    {
        // A spin with any winnings (totalWin > 0) fades over 15 s, and other spins use fadeTime.
        float fadeOutTime = fadeTime;
        if (spinManager.slotdata.totalWin > 0)
            fadeOutTime = 15;
        return fadeOutTime;
    }

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Index must be valid for symbolSfx; the source volume is left as it is.
        asSymbol.clip = symbolSfx [clipIndex];
        asSymbol.Play ();
    }

    public override void EnterJackpot ()
    {
        base.EnterJackpot ();
        PlaySfx (clip.enterJackpotSfx, null, false);
    }

}
}
