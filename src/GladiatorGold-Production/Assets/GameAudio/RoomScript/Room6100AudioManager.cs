/*
 * Adds room 6100's sounds on top of WinBgmGameAudioManager: respin, wild, win voice-over and claw
 * clips, each bound to a fixed asMultiSource slot from 0 to 8, so that source array needs at least
 * nine entries. Most of these play methods do nothing while their slot is still playing, so
 * repeated triggers do not restart a clip. FadeOutTime lengthens the fade when the spin has a win.
 * Symbol clips start muted, and the next Update turns them back up.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6100AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;

        [Header("6100 VO")]
        public AudioClip jackpotVO;
        public AudioClip grandVO;
        public AudioClip majorVO;
        public AudioClip minorVO;
        public AudioClip miniVO;
        public AudioClip bigWinVO;
        public AudioClip megaWinVO;

        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinBGM;
        public AudioClip preFreeSpinEnd;
        public AudioClip preFreeSpinResult;

        public AudioClip respinAlertSfx;
        public AudioClip respinReelSpinSfx;
        public AudioClip respinStartSfx;
        public AudioClip wildFlipSfx;
        public AudioClip wildSymHitSfx;
        public AudioClip respinWildSymHitSfx;
        public AudioClip wildTextBlinkSfx;

        public AudioClip megaWinClawAnimSfx;

        private Room6100SpinManager spinManager6100;

        bool isPlaySymbol;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            // Starts from the inherited fadeTime. Any positive totalWin replaces it with 15
            // seconds, e.g. totalWin 0 keeps fadeTime while totalWin 250 returns 15.
            float fadeTime = this.fadeTime;

            if (spinManager.slotdata.totalWin > 0)
            {
                fadeTime = 15f;
            }

            return fadeTime;
        }


        public void PlayRespinAlertSfxSfx()
        {
            PlaySfx(respinAlertSfx, asMultiSource[0]);
        }

        public void PlayRespinReelSpinSfx()
        {
            PlaySfx(respinReelSpinSfx, asMultiSource[1]);
        }
        /// <summary>
        /// Slot 1 is used only for the respin reel spin, so stopping it here ends just that loop.
        /// </summary>
        public void StopRespinReelSpinSfx()
        {
            asMultiSource[1].Stop();
        }

        public void PlayRespinStartSfx()
        {
            PlaySfx(respinStartSfx, asMultiSource[2]);
        }

        public void PlayWildFlipSfx()
        {
            // Skipping while the slot plays keeps overlapping flips from restarting the clip.
            if (asMultiSource[3].isPlaying)
                return;

            PlaySfx(wildFlipSfx, asMultiSource[3]);
        }

        public void PlayWildSymHitSfx()
        {
            if (asMultiSource[4].isPlaying)
                return;

            PlaySfx(wildSymHitSfx, asMultiSource[4]);
        }
        /// <summary>
        /// Shares slot 4 with PlayWildSymHitSfx, so whichever hit sound is playing blocks the other
        /// until it ends.
        /// </summary>
        public void PlayRespinWildSymHitSfx()
        {
            if (asMultiSource[4].isPlaying)
                return;

            PlaySfx(respinWildSymHitSfx, asMultiSource[4]);
        }

        public void PlayWildTextBlinkSfx()
        {
            if (asMultiSource[5].isPlaying)
                return;

            PlaySfx(wildTextBlinkSfx, asMultiSource[5]);
        }
        public void PlayBigWinVO()
        {
            if (asMultiSource[6].isPlaying)
                return;

            PlaySfx(bigWinVO, asMultiSource[6]);
        }
        public void PlayMegaWinVO()
        {
            if (asMultiSource[7].isPlaying)
                return;

            PlaySfx(megaWinVO, asMultiSource[7]);
        }
        public void PlayMegaWinClawAnimSfx()
        {
            if (asMultiSource[8].isPlaying)
                return;

            PlaySfx(megaWinClawAnimSfx, asMultiSource[8]);
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // Unlike the other rooms, Update here does not wait for asWinLine: the volume goes
            // back to 1 on the next frame.
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }
         
        public override void EnterJackpot()
        {
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx, null);
        }

        protected override void Awake()
        {
            spinManager6100 = FindObjectOfType<Room6100SpinManager>();
            base.Awake();
        }

        protected override void Update()
        {
            // The flag alone triggers the reset, so asSymbol is silent for at most one frame after
            // PlaySymbolSfx.
            if (isPlaySymbol)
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
