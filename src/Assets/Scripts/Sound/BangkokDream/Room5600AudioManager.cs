/*
 * Plays room sounds over WinBgmGameAudioManager: a pre-free-spin track on the main BGM source,
 * bonus and wild clips each sent to a fixed slot of asMultiSource, a symbol source routed to the
 * SFX mixer group, and a random default BGM picked on every EnterDefault. PlaySymbolSfx and Update
 * share isPlaySymbol, so a symbol clip starts muted and reaches full volume once asWinLine stops
 * playing.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5600AudioManager : WinBgmGameAudioManager
    {
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;
        public AudioClip randomWildAppearSfx;

        public AudioClip[] symbolSfx;

        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinBGM;
        public AudioClip preFreeSpinEnd;
        public AudioClip preFreeSpinResult;
        public AudioClip bonusClickTarget;
        public AudioClip bonusPanelDown;
        public AudioClip bonusPanelUp;

        Room5600SpinManager spinManager5600;

        bool isPlaySymbol = false;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
			// A fixed 10 seconds whatever the spin result.
			float fadeOut = 10.0f;
            return fadeOut;
        }

        public void PlayPreFreeSpinBgm()
        {
            // Takes over the main BGM source, replacing whatever clip it held.
            baseAudio.asBGM.clip = preFreeSpinBGM;
            baseAudio.asBGM.Play();
        }

        public void PlayRandomWildAppear()
        {
            // Slots 0, 1, 4 and 5 of asMultiSource are used, so it must hold at least six sources;
            // random-wild and click share slot 1.
            PlaySfx(randomWildAppearSfx, asMultiSource[1]);
        }

        public void PlayPreFreeSpinResult()
        {
            PlaySfx(preFreeSpinResult, asMultiSource[0]);
        }

        public void PlayBonusClickSfx()
        {
            PlaySfx(bonusClickTarget, asMultiSource[1]);
        }

        public void PlayBonusPanelDownSfx()
        {
            PlaySfx(bonusPanelDown, asMultiSource[4]);
        }

        public void PlayBonusPanelUpSfx()
        {
            PlaySfx(bonusPanelUp, asMultiSource[5]);
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        protected override void Awake()
        {
            spinManager5600 = FindObjectOfType<Room5600SpinManager>();

            base.Awake();
        }

        public override void EnterDefault()
        {
            // Picks first so clip.defaultBgm holds the new choice when base.EnterDefault runs.
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0) return;

            // Int Random.Range excludes the max, so with 4 clips the index is 0 to 3; an empty
            // array keeps the current defaultBgm.
            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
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
