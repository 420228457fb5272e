/*
 * Plays room sounds over WinBgmGameAudioManager: indexed symbol clips on asSymbol, line-win and
 * full-reel clips on their own sources, reel-stop clips by count, and random win voice-overs from
 * the shared clip set. EnterDefault replaces the base version, starting the default BGM on the
 * source that matches playMode unless free spins are being entered.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5401AudioManager : WinBgmGameAudioManager
    {
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        [Header("Win Symbol")]
        public AudioClip sfxFullReelSymbol;
        public AudioClip sfxLineWin;

        public AudioClip[] wildSfx;
        public AudioClip[] symbolSfx;

        public AudioClip[] fullSymReelStopSfx;

        bool isPlaySymbol = false;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            return 0.0f;
        }

        public void PlayLineWinSfx()
        {
            PlaySfx(sfxLineWin, asWinLine);
        }

        public void PlayFullReelSymSfx()
        {
            PlaySfx(sfxFullReelSymbol, asMultiSource[5]);
        }

        public void StopFullReelSymSfx()
        {
            // Stops slot 5 of asMultiSource, the source PlayFullReelSymSfx uses.
            if (asMultiSource[5] != null) asMultiSource[5].Stop();
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // Starts muted; isPlaySymbol tells Update to raise the volume to 1 once asWinLine is
            // not playing.
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public void PlaySfxWinVO() {
	        // Int Random.Range excludes the max, so with 7 voice-overs the index is 4, 5 or 6;
	        // entries 0 to 3 are never picked, and a null entry plays nothing.
	        var random_Index = Random.Range(4, clip.environmentVoiceOvers.Length);
	        if (clip.environmentVoiceOvers[random_Index] != null) {
                PlaySfx(clip.environmentVoiceOvers[random_Index], asMultiSource[1]);
	        }
        }
        
        public void PlayReelStopSfx(int count)
        {
            // count must be non-negative; counts at or past the array length are ignored.
            if (count < fullSymReelStopSfx.Length) PlaySfx(fullSymReelStopSfx[count], asSymbol);
        }

        public void StopSymbolSfx()
        {
            if (asSymbol != null) asSymbol.Stop();
        }

        public override void EnterDefault()
        {
            if (spinManager.enterFreeSpinMode) return;

            switch (playMode)
            {
                case BGMPlayMode.Continuous:
                    baseAudio.asBGM.clip = clip.defaultBgm;
                    baseAudio.asBGM.Play();
                    break;
                case BGMPlayMode.OnlyWhenSpinning:
                    asBGMInSpin.clip = clip.defaultBgm;
                    asBGMInSpin.Play();
                    // Starts the clip at -80 dB, the mixer floor, so it runs silently from the
                    // start.
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80.0f);
                    break;
            }

            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience);
            }
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        protected override void Update()
        {
            if(isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1f;
            }

            base.Update();
        }
    }
}
