/*
 * Plays room sounds over WinBgmGameAudioManager, with line-win clips chosen by an index clamped to
 * the last entry and indexed symbol clips that start muted on asSymbol until Update sees asWinLine
 * stop. EnterDefault replaces the base version, and RandomDefault steps through the default BGM
 * array in turn, with countDef as its only state.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5402AudioManager : WinBgmGameAudioManager
    {
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        [Header("Win Symbol")]
        public AudioClip sfxFullReelSymbol;
        public AudioClip sfxFullWildReelSfx;
        public AudioClip[] sfxLineWin;

        public AudioClip[] wildSfx;
        public AudioClip[] symbolSfx;

        public AudioClip[] fullSymReelStopSfx;
        public AudioClip[] buddhaVOSfx;
        /// <summary>
        /// Next defaultBgmArray index for RandomDefault; holds 0, 1 or 2.
        /// </summary>
        int countDef=0;
        bool isPlaySymbol = false;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlayBuddhaVO()
        {
            PlaySfx(buddhaVOSfx[0], asMultiSource[0]);
        }

        protected override float FadeOutTime()
        {
            return 0.0f;
        }

        public void PlayLineWinSfx(int i)
        {
            // Indices past the end clamp to the last clip: with 3 clips, i = 5 plays entry 2.
            // Negative i is not clamped, and a null entry plays nothing.
            if (i >= sfxLineWin.Length - 1)
            {
                i = sfxLineWin.Length - 1;
            }
            if(sfxLineWin[i]!=null)
                PlaySfx(sfxLineWin[i], asWinLine);
        }

        public void PlayFullReelSymSfx()
        {
            PlaySfx(sfxFullReelSymbol, asMultiSource[5]);
        }

        public void PlayFullWildReelSymSfx()
        {
            // Shares slot 5 with PlayFullReelSymSfx, so StopFullReelSymSfx stops whichever is
            // playing.
            PlaySfx(sfxFullWildReelSfx, asMultiSource[5]);
        }


        public void StopFullReelSymSfx()
        {
            if (asMultiSource[5] != null) asMultiSource[5].Stop();
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // Muted until Update sees asWinLine stop and sets the volume back to 1.
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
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
                    // -80 dB is the mixer floor, so the clip runs silently from its start.
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80.0f);
                    break;
            }

            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience);
            }
        }
        
        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0) return;

            // countDef goes 0, 1, 2 and wraps at 2, so calls pick entries 0, 1, 0, 1 and later
            // entries are never used.
            if (countDef > 1)
            {
                countDef = 0;
            }
            clip.defaultBgm = clip.defaultBgmArray[countDef];
            countDef++;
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
