/*
 * Adds room 5900's sounds on top of WinBgmGameAudioManager: line wins, full-reel symbol effects,
 * reel-stop steps and a jackpot entry sound. It also replaces EnterDefault with its own BGM start.
 * Fixed slots of asMultiSource are reserved per sound: slot 5 for full-reel symbols and slot 0 for
 * the 201/202 hit clips. The asSymbol source, routed to the SFX mixer group, carries symbol and
 * reel-stop clips. Update resets asSymbol to full volume once the win-line source stops after a
 * symbol clip.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5900AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;

        [Header("Win Symbol")]
        public AudioClip sfxFullReelSymbol;
        public AudioClip[] sfxLineWin;
        public AudioClip wildSfx;
        public AudioClip[] sfxPJL;
        public AudioClip[] sfxXMQ;
        public AudioClip[] sfxWDL;
        public AudioClip[] sfxWS;
        public AudioClip[] sfxBeer;
        public AudioClip[] sfxShoes;
        public AudioClip[] sfxFan;
        public AudioClip[] sfxHairFork;

        public AudioClip[] fullSymReelStopSfx;

        public AudioClip jackpotPopUpSfx;

        [Header("FullScreen Voice Over")]
        public AudioClip[] room5900_fullscreen_VO;
        public AudioClip fullscreenTextShowSfx;

        bool isPlaySymbol;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            return 0;
        }

        public void PlayLineWinSfx(int line)
        {
            PlaySfx(sfxLineWin[line], asWinLine);
        }

        /// <summary>
        /// Play and stop share asMultiSource[5], so StopFullReelSymSfx cuts whatever last played on
        /// that slot.
        /// </summary>
        public void PlayFullReelSymSfx()
        {
            PlaySfx(sfxFullReelSymbol, asMultiSource[5]);
        }

        public void StopFullReelSymSfx()
        {
            if (asMultiSource[5] != null)
            {
                asMultiSource[5].Stop();
            }
        }


        /// <summary>
        /// Both hit sounds use the first clip of their array and share slot 0, so a second call
        /// replaces the first.
        /// </summary>
        public void Play201HitSfx()
        {
            PlaySfx(sfxPJL[0], asMultiSource[0]);
        }

        public void Play202HitSfx()
        {
            PlaySfx(sfxXMQ[0], asMultiSource[0]);
        }

        public void PlaySymbolSfx(int icon, int numOfKind)
        {
            AudioClip testClip = null;

            // The clip is always fullscreenTextShowSfx; icon and numOfKind are not read.
            testClip = fullscreenTextShowSfx;

            isPlaySymbol = true;
            asSymbol.clip = testClip;
            asSymbol.Play();
        }

        public void PlayReelStopSfx(int count)
        {
            // count picks one clip per stop step. With 4 clips, counts 0 to 3 play and count 4 or
            // more plays nothing; a negative count still throws.
            if (count < fullSymReelStopSfx.Length)
            {
                PlaySfx(fullSymReelStopSfx[count], asSymbol);
            }
        }

        public void StopSymbolSfx()
        {
            if (asSymbol != null)
            {
                asSymbol.Stop();
            }
        }

        public override void EnterDefault()
        {
            // No default BGM starts while free-spin mode is being entered, and the ambience is
            // skipped too.
            if (spinManager.enterFreeSpinMode)
                return;

            switch (playMode)
            {
                case BGMPlayMode.OnlyWhenSpinning:
                    {
                        // With an empty defaultBgmArray, Range(0, 0) returns 0 and the lookup
                        // throws, so this mode needs at least one clip.
                        asBGMInSpin.clip = clip.defaultBgmArray[UnityEngine.Random.Range(0, clip.defaultBgmArray.Length)];
                        asBGMInSpin.Play();
                        // The in-spin BGM starts playing but its mixer volume is set to -80 dB,
                        // the mixer's floor, so it stays inaudible until something raises
                        // volumeBGMInSpin.
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                        break;
                    }
                case BGMPlayMode.Continuous:
                // Any mode other than OnlyWhenSpinning falls through to the continuous branch and
                // plays clip.defaultBgm on the base BGM source.
                default:
                    {
                        baseAudio.asBGM.clip = clip.defaultBgm;
                        baseAudio.asBGM.Play();
                        break;
                    }
            }
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience, true);
            }
        }


        private AudioClip DefineSymbolSfx(int icon, int numOfKind)
        {
            // Arrays are indexed from 3-of-a-kind: numOfKind 3 gives index 0 and 5 gives index 2.
            // Values below 3, or above what the array holds, throw.
            int i = numOfKind - 3;
            AudioClip clip = null;
            switch (icon) { 
                case 1: //designated Wild
                    clip = wildSfx;
                    break;
                case 201: //PJL
                    clip = sfxPJL[i];
                    break;
                case 202: //XMQ
                    clip = sfxXMQ[i];
                    break;
                case 203: //WDL
                    clip = sfxWDL[i];
                    break;
                // Unknown icons log a warning and return null, not throw.
                default:
                    Debug.LogWarning("Wrong Icon: " + icon);
                    clip = null;
                    break;
            }

            return clip;
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx, null);
        }

        protected override void Update()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }
            base.Update();
        }


        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;


    }
}
