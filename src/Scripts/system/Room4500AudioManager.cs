/*
 * Room 4500 audio manager on WinBgmGameAudioManager. It holds clip sets for the Fu, Lu and Shou
 * features, which other components read and play. It routes a symbol source to the SFX mixer group
 * and adds a jackpot-entry cue. Symbol clips start muted and are unmuted in Update once the
 * win-line source has stopped.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4500AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip wildAppearSfx;
    public AudioClip allGodAppearSfx;
    public AudioClip[] symbolSfx;


    [Header("Fu Feature")]
    public AudioClip fuAppear;
    /// <summary>
    /// Public so Room4500SpecialWildSfx can pass it to PlaySfx.
    /// </summary>
    public AudioClip fuWildLands;
    public AudioClip fuParticle;

    [Header("Lu Feature")]
    public AudioClip luAppear;
    public AudioClip luOpenScroll;
    public AudioClip luWildStack;

    [Header("Shou Feature")]
    public AudioClip shouAppear;
    public AudioClip shouSymGiven;
    public AudioClip shouSymRunning;
    public AudioClip shouSymAnimate;
    public AudioClip mysterySymReveal;

    private bool isPlaySymbol;

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }
    protected override float FadeOutTime ()
    {
        // Returns 15 s for a paying spin (totalWin > 0) and fadeTime otherwise.
        float fadeOutTime = fadeTime;
        if (spinManager.slotdata.totalWin > 0)
            fadeOutTime = 15;
        return fadeOutTime;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Muted start; a clipIndex outside symbolSfx throws.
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
        // Clears isPlaySymbol and restores volume 1 when asWinLine has stopped.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }
}
}
