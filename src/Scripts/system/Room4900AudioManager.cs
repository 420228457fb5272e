/*
 * Room 4900 audio manager on WinBgmGameAudioManager. It assigns each feature cue to a fixed slot
 * of asMultiSource (intro 2, wild appear 3, wild animate 4, light beam 5, high-pay reel 6, bonus
 * transition 1), so that array needs at least seven sources. It switches the in-spin BGM between a
 * respin clip and the default, and delays entry to the bonus until a transition clip has played. A
 * public ishighPayPlay flag is cleared on Awake and set through SetIsHighPayPlay. Symbol clips
 * start muted and are unmuted in Update.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
public class Room4900AudioManager : WinBgmGameAudioManager
{
    [Header("Audio Source")]
    public AudioSource asSymbol;
    public AudioSource asBgm;

    [Header("Sounds")]
    public float bgmFadeOutTime = 4f;
    public AudioClip wildAppearSfx;
    public AudioClip wildAnimateSfx;
    public AudioClip lightBeamSfx;
    public AudioClip highPayReelSfx;
    public AudioClip introSfx;
    public AudioClip respinBgm;
    public AudioClip[] symbolSfx;

	[Header("Uniquely 4900")]
    public AudioClip bonusTransition;

    private bool isPlaySymbol;

    public bool ishighPayPlay;
    protected override void Awake ()
    {
        // Reset before base.Awake so the flag starts false on every load.
        ishighPayPlay = false;
        base.Awake ();
    }

    public override void BindSfxSources ()
    {
        base.BindSfxSources ();
        asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
    }

    protected override float FadeOutTime ()
    {
        // Zero regardless of winnings.
        return 0;
    }

    public void PlayIntroSfx ()
    {
        PlaySfx (introSfx, asMultiSource[2], false);
    }

    public void PlayRespinBGM()
    {
        // Reassigns and restarts only when a different clip is loaded, so repeated calls do not
        // restart the respin track.
        if (asBGMInSpin.clip != respinBgm)
        {
            asBGMInSpin.clip = respinBgm;
            asBGMInSpin.Play ();
        }
        // Runs on every call, even when the clip was already loaded.
        mixerGroupBGMInSpin.audioMixer.SetFloat ("volumeBGMInSpin", -80f);
    }
    public void PlayNormalBGM()
    {
        // Calls EnterDefault only if the in-spin source holds some other clip.
        if (asBGMInSpin.clip != clip.defaultBgm)
            EnterDefault ();
    }
    public void PlayWildAppearSfx ()
    {
        PlaySfx (wildAppearSfx, asMultiSource[3], false);
    }

    public void PlayWildAnimateSfx ()
    {
        PlaySfx (wildAnimateSfx, asMultiSource[4], false);
    }

    public void PlayLightBeamSfx ()
    {
        PlaySfx (lightBeamSfx, asMultiSource[5], false);
    }

    public void PlayHighPayReelSfx ()
    {
        PlaySfx (highPayReelSfx, asMultiSource[6], false);
    }

    public void PlaySymbolSfx (int clipIndex)
    {
        isPlaySymbol = true;
        // Muted until Update sees asWinLine stop; clipIndex must index symbolSfx.
        asSymbol.volume = 0;
        asSymbol.clip = symbolSfx [clipIndex];
        asSymbol.Play ();
      
    }

    public void SetIsHighPayPlay(bool isPlay)
    {
        ishighPayPlay = isPlay;
    }
    public override void EnterJackpot ()
    {
        base.EnterJackpot ();
        PlaySfx (clip.enterJackpotSfx, null, false);
    }

	public override void EnterBonus ()
    {
        // The transition cue starts 1.5 s after the call.
        LeanTween.delayedCall (this.gameObject, 1.5f, () => 
        {
            PlaySfx (bonusTransition, asMultiSource[1], false);
        });
        // Base bonus entry waits for the clip to finish: a 3 s clip plays from 1.5 s to 4.5 s, and
        // base.EnterBonus runs at 4.5 s.
        float delay = bonusTransition.length + 1.5f;

        Debug.Log ("going to play some sounds here... before entering bonus game: " + bonusTransition.length);

        LeanTween.delayedCall (this.gameObject, delay, () => 
        {
            base.EnterBonus ();
        });
    }
    protected override void Update ()
    {

        // Restores volume 1 once the win-line source is idle and clears the flag.
        if (isPlaySymbol && !asWinLine.isPlaying)
        {
            isPlaySymbol = false;
            asSymbol.volume = 1;
        }
        base.Update ();
    }
}
}
