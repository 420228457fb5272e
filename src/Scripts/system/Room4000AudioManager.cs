/*
 * Room 4000 audio manager on WinBgmGameAudioManager. Besides the symbol source, it holds left and
 * right sources for bubble, drop, gas and sparks effects, and binds all of them to the shared SFX
 * mixer group. Bubble methods play a single fixed clip. The drop, gas and sparks methods pick one
 * clip at random from their array on each call. The symbol clip starts muted and is unmuted by
 * Update once the win-line source is silent. The free-spin override swaps the base BGM clip
 * directly, and a free-mode ambience helper plays only when an ambience source exists.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4000AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;
    public AudioSource asBubble_Left;
    public AudioSource asDrop_Left;
    public AudioSource asGas_Left;
    public AudioSource asSparks_Left;
    public AudioSource asBubble_Right;
    public AudioSource asDrop_Right;
    public AudioSource asGas_Right;
    public AudioSource asSparks_Right;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip[] symbolSfx;
    public AudioClip enterFreeSpinBgm;
    public AudioClip bonusSelectSfx;
    public AudioClip freeSpinSelectSfx;
    public AudioClip bubbleSfx_Left;
    public AudioClip[] dropSfx_Left;
    public AudioClip[] gasSfx_Left;
    public AudioClip[] sparksSfx_Left;
    public AudioClip bubbleSfx_Right;
    public AudioClip[] dropSfx_Right;
    public AudioClip[] gasSfx_Right;
    public AudioClip[] sparksSfx_Right;


    private bool isPlaySymbol;

    /// <summary>
    /// A spin with totalWin above 0 gets a 15 s fade, and otherwise the base fadeTime applies.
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
        // All nine extra sources share baseAudio.mixerGroupSfx, so the SFX volume setting covers
        // every side effect; a null source here throws.
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asBubble_Left.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asDrop_Left.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asGas_Left.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asSparks_Left.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asBubble_Right.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asDrop_Right.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asGas_Right.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        asSparks_Right.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Muted start; Update raises volume to 1 after asWinLine stops. clipIndex must be a valid
        // symbolSfx index.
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
        // Continuous play skips any fade; FREE_SPIN mutes the in-spin parameter at once with -80.
        if (playMode == BGMPlayMode.Continuous)
            return;

        if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN){
            mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", -80f);
            return;
        }

        float currentFadeTime = FadeOutTime ();

        // Tween 0 → -80 over FadeOutTime seconds on "volumeBGMInSpin", with its id stored so it
        // can be referenced later.
        fadeOutBGMTween = LeanTween.value (this.gameObject, 0, - 80, currentFadeTime)
            .setOnUpdate ((val) => {
                mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", val);
            }).id;
    }

    protected override void Update ()
    {
        // Flag set by PlaySymbolSfx; cleared here when the win-line source is no longer playing.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }

    public override void EnterFreeSpin ()
    {
        // Does not call base.EnterFreeSpin; it only assigns clip.freeSpinBgm to baseAudio.asBGM
        // and restarts that source.
        baseAudio.asBGM.clip = clip.freeSpinBgm;
        baseAudio.asBGM.Play ();
    }

    #region Bubble.SFX

    public void PlayBubbleSfxLeft ()
    {
        asBubble_Left.clip = bubbleSfx_Left;
        // loop is set false after Play, so the clip plays once even if the source was configured
        // to loop.
        asBubble_Left.Play ();
        asBubble_Left.loop = false;
    }

    public void PlayBubbleSfxRight ()
    {
        asBubble_Right.clip = bubbleSfx_Right;
        asBubble_Right.Play ();
        asBubble_Right.loop = false;
    }

    public void PlayDripSfxLeft ()
    {
        // Random.Range with ints excludes the upper bound, so three clips give index 0, 1 or 2; an
        // empty array makes the index 0 invalid and throws.
        asDrop_Left.clip = dropSfx_Left [UnityEngine.Random.Range (0,dropSfx_Left.Length)];
        asDrop_Left.Play ();
        asDrop_Left.loop = false;
    }

    public void PlayDripSfxRight ()
    {
        // Same random pick as the left side, drawn from the right-side array and played on the
        // right-side source.
        asDrop_Right.clip = dropSfx_Right [UnityEngine.Random.Range (0,dropSfx_Right.Length)];
        asDrop_Right.Play ();
        asDrop_Right.loop = false;
    }

    public void PlayGasSfxLeft ()
    {
        // Picks a gas clip uniformly; the array needs at least one clip.
        asGas_Left.clip = gasSfx_Left [UnityEngine.Random.Range (0,gasSfx_Left.Length)];
        asGas_Left.Play ();
        asGas_Left.loop = false;
    }

    public void PlayGasSfxRight ()
    {
        // Right-side gas effect, with the same selection and one-shot playback as the left.
        asGas_Right.clip = gasSfx_Right [UnityEngine.Random.Range (0,gasSfx_Right.Length)];
        asGas_Right.Play ();
        asGas_Right.loop = false;
    }

    public void PlaySparksSfxLeft ()
    {
        // Random sparks clip per call, so repeated triggers vary in sound.
        asSparks_Left.clip = sparksSfx_Left [UnityEngine.Random.Range (0,sparksSfx_Left.Length)];
        asSparks_Left.Play ();
        asSparks_Left.loop = false;
    }

    public void PlaySparksSfxRight ()
    {
        // Mirror of the left sparks method using the right-side source and clips.
        asSparks_Right.clip = sparksSfx_Right [UnityEngine.Random.Range (0,sparksSfx_Right.Length)];
        asSparks_Right.Play ();
        asSparks_Right.loop = false;
    }
    #endregion

    #region Sounds

    public void PlayFreeSpinAmbienceSfx ()
    {
        // Skips silently when no ambience source is assigned; otherwise plays
        // clip.freeModeAmbience with false passed as the second argument.
        if (asAmbience != null)
            PlayAmbienceSfx (clip.freeModeAmbience, false);
    }
    #endregion

}
}
