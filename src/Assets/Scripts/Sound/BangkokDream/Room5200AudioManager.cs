/*
 * Adds room sounds on top of WinBgmGameAudioManager: a symbol source routed to the SFX mixer
 * group, bonus clips each sent to a fixed slot of asMultiSource, a random default BGM picked on
 * every EnterDefault, and an extra clip on entering jackpot. PlaySymbolSfx and Update share
 * isPlaySymbol, so a symbol clip starts muted and reaches full volume once asWinLine stops
 * playing.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5200AudioManager : WinBgmGameAudioManager
    {
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        public AudioClip[] symbolSfx;

        [Header("PreFreeSpin")]
        public AudioClip preFreeSpinBGM;
        public AudioClip preFreeSpinEnd;
        public AudioClip preFreeSpinResult;
        public AudioClip bonusClickTarget;
        public AudioClip bonusCollect;
        public AudioClip bonusFSpinCountUp;
        public AudioClip bonusHitTarget;
        public AudioClip bonusPanelDown;
        public AudioClip bonusPanelUp;

        Room5200SpinManager spinManager5200;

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

        public void PlayBonusClickSfx()
        {
            // Slots 1 to 5 of asMultiSource are used here, so it must hold at least six sources;
            // click and collect share slot 1.
            PlaySfx(bonusClickTarget, asMultiSource[1]);
        }

        public void PlayBonusCollectSfx()
        {
            PlaySfx(bonusCollect, asMultiSource[1]);
        }

        public void PlayBonusFSpinCountUpSfx()
        {
            PlaySfx(bonusFSpinCountUp, asMultiSource[2]);
        }

        public void PlayBonusHitTargetSfx()
        {
            PlaySfx(bonusHitTarget, asMultiSource[3]);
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
            // Update lifts the volume to 1 on the first frame asWinLine is not playing, which is
            // the next frame if it is already silent.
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
            spinManager5200 = FindObjectOfType<Room5200SpinManager>();

            base.Awake();
        }

        public override void EnterDefault()
        {
            // Picks first so clip.defaultBgm already holds the new choice when base.EnterDefault
            // runs.
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0) return;

            // Int Random.Range excludes the max, so a 3-clip array yields index 0, 1 or 2; an
            // empty array keeps the current defaultBgm.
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
