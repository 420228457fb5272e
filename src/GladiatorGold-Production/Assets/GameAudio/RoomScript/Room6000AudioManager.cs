/*
 * Adds room 6000's sounds on top of WinBgmGameAudioManager: the pre-free-spin counter, the bonus
 * intro/reveal/result clips, line wins, symbol clips and the jackpot pop-up. The counter and bonus
 * sounds all share asMultiSource[1], so each call replaces the previous one. The pop-up uses slot
 * 5. As in the sibling rooms, a symbol clip starts muted, and Update unmutes it once the win-line
 * source stops. FadeOutTime returns 0.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6000AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;
        public AudioClip[] sfxLineWin;

        public AudioClip jackpotPopUpSfx;

        [Header("Pre-freespin")]
        [SerializeField] private AudioClip sfxCounterLoop;
        [SerializeField] private AudioClip sfxCounterEnd;

        [SerializeField] private AudioClip sfxIntroBonus;
        [SerializeField] private AudioClip sfxReveal;
        [SerializeField] private AudioClip sfxResultBonus;


        bool isPlaySymbol;

        public override void BindSfxSources()
        {
            base.BindSfxSources(); 
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }


        public void PlayCounterLoop()
        {
            // The true third argument is what separates this call from PlayCounterEnd, which
            // passes false on the same slot.
            PlaySfx(sfxCounterLoop, asMultiSource[1], true);
        }

        public void PlayCounterEnd()
        {
            // The multi-source sounds are stopped before the end clip starts, so the counter loop
            // does not keep sounding under it.
            StopMultiSourceSfx();
            PlaySfx(sfxCounterEnd, asMultiSource[1], false);
        }

        public void PlayBonusIntro()
        {
            PlaySfx(sfxIntroBonus, asMultiSource[1]);
        }

        public void PlayBonusReveal()
        {
            PlaySfx(sfxReveal, asMultiSource[1]);
        }

        public void PlayBonusResult()
        {
            PlaySfx(sfxResultBonus, asMultiSource[1]);
        }

        protected override float FadeOutTime()
        {
            return 0;
        }

        public void PlayJackpotPopUp()
        {
            PlaySfx(jackpotPopUpSfx, asMultiSource[5]);
        }

        public void PlayLineWinSfx(int line)
        {
            PlaySfx(sfxLineWin[line], asWinLine);
        }

        /// <summary>
        /// Returns the clip length in seconds, so a caller can wait for the symbol sound to finish.
        /// The index must be valid or both the assignment and the return throw.
        /// </summary>
        public float PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();

            return symbolSfx[clipIndex].length;
        }

        public void StopAudioSourceSymbol()
        {
            asSymbol.Stop();
        }


        public override void EnterJackpot()
        {
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx, null);
        }

        public override void EnterDefault()
        {
            // The random pick runs first, so base.EnterDefault already sees the new
            // clip.defaultBgm. An empty array leaves the previous value unchanged.
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0)
                return;

            clip.defaultBgm = clip.defaultBgmArray[UnityEngine.Random.Range(0, clip.defaultBgmArray.Length)];
        }

        protected override void Update()
        {
            // Only after a PlaySymbolSfx call, and only once asWinLine is silent, is asSymbol
            // turned back up to volume 1.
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
