/*
 * Plays room sounds over WinBgmGameAudioManager, choosing each symbol-win clip from the icon id
 * and how many of a kind landed. Symbol and reel-stop clips share asSymbol, line-win clips play on
 * asWinLine, and the full-reel clip owns slot 5 of asMultiSource so it can be stopped alone.
 * EnterDefault replaces the base version without calling it, and isPlaySymbol lets Update restore
 * asSymbol's volume once asWinLine goes quiet.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5400AudioManager : WinBgmGameAudioManager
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

        public AudioClip wildSfx;
        /// <summary>
        /// Each per-icon array is indexed by numOfKind minus 3, so entry 0 is the three-of-a-kind
        /// clip.
        /// </summary>
        public AudioClip[] sfxPJL;

        public AudioClip[] sfxXMQ;

        public AudioClip[] sfxWDL;

        public AudioClip[] sfxWS;

        public AudioClip[] sfxBeer;

        public AudioClip[] sfxShoes;

        public AudioClip[] sfxFan;

        public AudioClip[] sfxHairFork;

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
            if (asMultiSource[5] != null) asMultiSource[5].Stop();
        }

        public void PlaySymbolSfx(int icon, int numOfKind)
        {
            // Here and in DefineSymbolSfx the local clip hides the inherited clip field.
            AudioClip clip = null;
            clip = DefineSymbolSfx(icon, numOfKind);
            // asSymbol is not muted here, yet Update still sets its volume to 1 once asWinLine
            // stops, undoing any volume change made in between.
            isPlaySymbol = true;
            asSymbol.clip = clip;
            asSymbol.Play();
        }

        public void PlayReelStopSfx(int count)
        {
            // count must be non-negative; any count at or past the array length is ignored.
            if (count < fullSymReelStopSfx.Length) PlaySfx(fullSymReelStopSfx[count], asSymbol);
        }

        public void StopSymbolSfx()
        {
            if(asSymbol != null) asSymbol.Stop();
        }

        public override void EnterDefault()
        {
            // While free spins are being entered, neither default BGM nor ambience is started.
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
                    // The clip starts at -80 dB, the mixer floor, so it runs silently from its
                    // start.
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80.0f);
                    break;
            }

            // Ambience starts whatever playMode is, including a mode matched by neither case.
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience);
            }
        }

        AudioClip DefineSymbolSfx(int icon, int numOfKind)
        {
            AudioClip clip = null;

            // numOfKind 3 maps to index 0; e.g. icon 202 with 5 of a kind gives sfxXMQ[2]. Below 3
            // the index goes negative and the array icons throw; icon 1 ignores the count.
            int multi = numOfKind - 3;
            switch (icon)
            {
                case 1:
                    clip = wildSfx;
                    break;

                case 201:
                    clip = sfxPJL[multi];
                    break;

                case 202:
                    clip = sfxXMQ[multi];
                    break;

                case 203:
                    clip = sfxWDL[multi];
                    break;

                case 204:
                    clip = sfxWS[multi];
                    break;

                case 101:
                    clip = sfxBeer[multi];
                    break;

                case 102:
                    clip = sfxShoes[multi];
                    break;

                case 103:
                    clip = sfxFan[multi];
                    break;

                case 104:
                    clip = sfxHairFork[multi];
                    break;

                default:
                    // Unknown ids log a warning and yield null, which PlaySymbolSfx still assigns
                    // to asSymbol before calling Play.
                    Debug.LogWarning("Wrong Icon: " + icon);
                    clip = null;
                    break;
            }

            return clip;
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
