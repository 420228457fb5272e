/*
 * Room 4400 audio manager on WinBgmGameAudioManager. It picks a random default BGM each time the
 * default state is entered, routes a symbol source to the SFX mixer group, and adds a
 * jackpot-entry cue. PlaySymbolSfx starts a symbol clip muted and sets isPlaySymbol. Update uses
 * that flag to unmute the clip after the win-line source stops.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4400AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip wildAppearSfx;
    public AudioClip[] symbolSfx;

    [Header("PreFreeSpin")]
    public AudioClip preFreeSpinResult;
    public AudioClip jackpot_Bruce_Punch;
    public AudioClip jackpot_Bruce_Kick;
    public AudioClip jackpot_Bruce_Hook;
    public AudioClip preFreeSpin_Bruce_combo;
    public AudioClip[] bruce_Hit;
    private bool isPlaySymbol;

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }

    protected override float FadeOutTime ()
    {
        // fadeTime normally, 15 s when the current spin's totalWin exceeds 0.
        float fadeOutTime = fadeTime;
        if (spinManager.slotdata.totalWin > 0)
            fadeOutTime = 15;
        return fadeOutTime;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Starts silent so the clip does not overlap the win-line sound; Update unmutes it.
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
        // Must run before base.EnterDefault so the new clip is used.
        RandomDefault ();
        base.EnterDefault ();
    }

    protected void RandomDefault ()
    {
        // An empty defaultBgmArray keeps the existing defaultBgm; otherwise Range(0, Length) picks
        // any valid index.
        if (clip.defaultBgmArray.Length == 0)
            return;
        
        clip.defaultBgm = clip.defaultBgmArray [UnityEngine.Random.Range (0, clip.defaultBgmArray.Length)];
    }

    protected override void Update ()
    {
        // Runs every frame but acts only once per symbol clip, when asWinLine becomes idle.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }
}
}
