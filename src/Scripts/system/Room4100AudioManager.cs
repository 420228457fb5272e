/*
 * Room 4100 audio manager on WinBgmGameAudioManager. It can pick a random default BGM before the
 * base default state starts, but only when the room's spin manager allows it. It also routes a
 * symbol source to the SFX mixer group and adds a jackpot-entry cue. Unlike the other symbol
 * players, this one neither mutes the symbol source nor restores its volume.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4100AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip[] symbolSfx;

    [Header("PreFreeSpin")]
    public AudioClip preFreeSpinBGM;
    public AudioClip preFreeSpinEnd;
    public AudioClip preFreeSpinResult;


    private bool isPlaySymbol;

    private Room4100SpinManager spinManager4100;

    protected override void Awake ()
    {
        // The spin manager lookup happens before base.Awake, so spinManager4100 is set before any
        // base startup code runs.
        spinManager4100 = FindObjectOfType<Room4100SpinManager> ();
        base.Awake ();
    }
    public override void EnterDefault ()
    {
        // The clip is chosen first so base.EnterDefault picks up the new clip.defaultBgm.
        RandomDefault ();
        base.EnterDefault ();
    }

    public void RandomDefault ()
    {
        // Leaves defaultBgm unchanged when the array is empty or IsRandomBgm() returns false; with
        // four clips, Range(0,4) picks index 0–3.
        if (clip.defaultBgmArray.Length == 0 || !spinManager4100.IsRandomBgm ())
            return;

        clip.defaultBgm = clip.defaultBgmArray [UnityEngine.Random.Range (0, clip.defaultBgmArray.Length)];
    }

    protected override float FadeOutTime ()
    {
        float fadeOutTime = fadeTime;
        // Any winning spin fades over 15 s, and other spins use fadeTime.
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
        // Plays at whatever volume asSymbol already has.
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
