/*
 * Adds room 5800's sounds on top of WinBgmGameAudioManager: line-win, symbol and jackpot clips, a
 * random default BGM, and no fade-out. The symbol source is routed into the shared SFX mixer
 * group. PlaySymbolSfx starts a clip at volume 0 and raises the isPlaySymbol flag. Update watches
 * that flag and turns the volume back up once the win-line source has gone quiet.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5800AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip [] symbolSfx;
        public AudioClip[] sfxLineWin;

        public AudioClip jackpotPopUpSfx;

        private Room5800SpinManager spinManager5800;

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

        public void PlayJackpotPopUp()
        {
            PlaySfx(jackpotPopUpSfx, asMultiSource[5]);
        }

        public void PlayLineWinSfx(int line)
        {
            // line is used directly as an index into sfxLineWin, so any value outside 0..Length-1
            // throws instead of being skipped.
            PlaySfx(sfxLineWin[line], asWinLine);
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // The clip starts silent. Update restores full volume on the first frame after
            // asWinLine stops playing.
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
            spinManager5800 = FindObjectOfType<Room5800SpinManager>();
            base.Awake();
        }

        public override void EnterDefault()
        {
            // The random pick has to come before base.EnterDefault, so that the new
            // clip.defaultBgm is already set when the base runs.
            RandomDefault();
            base.EnterDefault();
        }


        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0)
                return;

            // Random.Range with int arguments excludes the upper bound, so 3 clips give an index
            // of 0, 1 or 2.
            clip.defaultBgm = clip.defaultBgmArray[UnityEngine.Random.Range(0, clip.defaultBgmArray.Length)]; 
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
