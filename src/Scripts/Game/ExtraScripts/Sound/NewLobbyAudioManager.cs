/*
 * Plays lobby sounds and the sounds of two scratch-card mini games on top of AudioManager. Sound
 * effects go through the inherited PlaySfx, either to its default source or to a named extra
 * source, so that a group of sounds can be stopped on its own. Background-music methods swap the
 * clip on baseAudio.asBGM and restart it from the beginning. BindSfxSources routes the extra
 * sources to mixer groups. The asMultiSource slots are picked by fixed index, as the class summary
 * lists.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{

    /// <summary>
    /// Multi source for gift management
    /// 0 Normal sfx(BtnClick)
    /// 1 Special (BtnCollect3x)
    /// 2 BigWin, EndingSfx, 
    /// 3 Counter, EggAppear, Explode
    /// 4 ResultCounter, GiftSfx, EggCrack, EggBreakSfx, ChickenJump
    /// 
    /// </summary>
    public class NewLobbyAudioManager : AudioManager
    {
        [Header("Extra AudioSources")]
        public AudioSource asScratchCardSfx;
        /// <summary>
        /// for collect button in riciky chicken
        /// </summary>
        public AudioSource asSpecialsfx;
        public AudioSource asScratchCardBgm;
        public AudioSource[] asMultiSource;
        /// <summary>
        /// Index of the main BGM clip
        /// </summary>
        private int index;
        [Header("Clips")]
        public AudioClip[] clipBgm;
        public AudioClip clipSettingMenu;
        public AudioClip clipSetting;
        public AudioClip clipCancel;
        public AudioClip clipAction;
        public AudioClip clipMainTab;
        public AudioClip generalClick;
        /// <summary>
        /// Use in Spin and ScratchAndWin game
        /// </summary>
        public AudioClip nextPageSfx;

        [Header("Lucky Scratch Sfx")]
        public AudioClip scratchCardBtnSfx;
        public AudioClip angpaoCollectSfx;
        public AudioClip bgmA;
        public AudioClip cardAppearSfx;
        public AudioClip fireworksSfx;
        public AudioClip bgmAfterCollect;
        public AudioClip scratchSfx;
        public AudioClip dailyQuestbgm;

        [Header("Chicky Scratch Sfx")]
        public AudioClip chickyAnim1;
        public AudioClip chickyAnim2;
        public AudioClip chickyAnim3;
        public AudioClip chickyEggAppear;
        public AudioClip coinCollection;
        public AudioClip coinCounter;
        public AudioClip collectBtnUp; //Collect Button-up Sfx
        public AudioClip chickyMainBgm;
        public AudioClip chickyResultBgm;
        public AudioClip chickyResultBgmEnd; //After you get 0 or coin reward
        public AudioClip chickyResultBlink;
        public AudioClip resultPopIn;
        public AudioClip resultPopOut;
        public AudioClip chickyRubberChick;
        public AudioClip chickyExplode;


        #region Clip Setting

        /// <summary>
        /// This override has an empty body and doesn't call base, so no BGM source binding runs for
        /// this manager.
        /// </summary>
        public override void BindBGMSources()
        {
        }
        public void SetupAndPlayBGM(params AudioClip[] clips)
        {
        }


        public void SetupBgm(params AudioClip[] clips)
        {
        }
        public void PlayBgm()
        {
        }
        /// <summary>
        /// This override doesn't call base either, and the asMultiSource entries are not rerouted
        /// here, so they keep whatever output group the Inspector gives them.
        /// </summary>
        public override void BindSfxSources()
        {
            baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asScratchCardSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            // The scratch-card BGM source is sent to the SFX group, not a music group, so its
            // volume follows the SFX mixer settings.
            asScratchCardBgm.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asSpecialsfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Special;
        }


        #region Lucky Scratch

        /// <summary>
        /// Use while ending the game BigWin/TryAgain
        /// </summary>
        public void PlayCardAppearSfx()
        {
            PlaySfx(cardAppearSfx);
        }

        public void CollectButtonSfx()
        {
            // This plays on the dedicated special source, so CancelSpecialSfx can cut just this
            // sound without stopping other effects.
            PlaySfx(scratchCardBtnSfx, asSpecialsfx);
        }
        public void CancelSpecialSfx()
        {
            asSpecialsfx.Stop();
        }

        public void CollectAngpaoButtonSfx()
        {
            PlaySfx(angpaoCollectSfx);
        }

        public void PlayFireworkSfx()
        {
            PlaySfx(fireworksSfx, asScratchCardSfx);
        }

        public void PlayScratchSfx()
        {
            PlaySfx(scratchSfx);
        }

        public void PlayBgmA()
        {
            baseAudio.asBGM.clip = bgmA;
            baseAudio.asBGM.Play();
        }
        public void PlayBgmB()
        {
            baseAudio.asBGM.clip = bgmAfterCollect;
            baseAudio.asBGM.Play();
        }

        /// <summary>
        /// Both branches restart asBGM from the start, so calling with true and then false resumes
        /// the main BGM from the beginning rather than where it left off.
        /// </summary>
        public void PlayDailyQuestBgm(bool isPlay = true)
        {
            if (isPlay)
            {
                baseAudio.asBGM.clip = dailyQuestbgm; //Plays Daily quest otherwise MainBgm
            }
            else
            {
                // This throws if clipBgm is empty, since index is 0.
                baseAudio.asBGM.clip = clipBgm[index]; //Plays MainBgm
            }
            baseAudio.asBGM.Play();
        }

        #endregion
        #region Chicky Scratch

        public void PlayChickyCoinCounterSfx()
        {
            // Slot 3 is used here and slot 4 by the blink sound, so asMultiSource needs at least 5
            // entries or these calls throw.
            PlaySfx(coinCounter, asMultiSource[3], true);
        }

        public void StopAudioSourceIndex()
        {
            // This stops every multi source, including the coin counter and the result blink
            // started on slots 3 and 4.
            for (int i = 0; i < asMultiSource.Length; i++)
            {
                asMultiSource[i].Stop();
            }
        }

        public void PlayChickyColectButtonUpSfx() //Collect Button-up Sfx
        {
            PlaySfx(collectBtnUp);
        }

        public void PlayChickyResultBlinkSfx()
        {
            PlaySfx(chickyResultBlink, asMultiSource[4], true);
        }

        public void PlayChickyResultPopInSfx()
        {
            // Stopping all multi sources first cuts off any counter or blink sound, so the pop-in
            // isn't heard over them.
            StopAudioSourceIndex();
            PlaySfx(resultPopIn);
        }

        public void PlayChickyResultPopOutSfx()
        {
            PlaySfx(resultPopOut);
        }

        public void PlayChickyExplodeSfx()
        {
            PlaySfx(chickyExplode);
        }
        public void PlayChickyRubberChickSfx()
        {
            PlaySfx(chickyRubberChick);
        }
        public void PlayChickyIdleSfx()
        {
#pragma warning disable CS0612 // Type or member is obsolete
            PlaySfx(chickyAnim1);
#pragma warning restore CS0612 // Type or member is obsolete
        }
        public void PlayChickyHeadsUpSfx()
        {
#pragma warning disable CS0612 // Type or member is obsolete
            PlaySfx(chickyAnim2);
#pragma warning restore CS0612 // Type or member is obsolete
        }
        public void PlayChickyJumpSfx()
        {
#pragma warning disable CS0612 // Type or member is obsolete
            PlaySfx(chickyAnim3);
#pragma warning restore CS0612 // Type or member is obsolete
        }
        public void PlayChickyEggAppearSfx()
        {
            PlaySfx(chickyEggAppear);
        }

        public void PlayChickyResultBgmEndSfx()
        {
            // The result BGM is stopped first so the ending clip on slot 0 plays alone instead of
            // over the music.
            baseAudio.asBGM.Stop();
            PlaySfx(chickyResultBgmEnd, asMultiSource[0]);
        }
        public void PlayChickyBgm()
        {
            baseAudio.asBGM.clip = chickyMainBgm;
            baseAudio.asBGM.Play();
        }
        public void PlayChickyResultBgm()
        {
            baseAudio.asBGM.clip = chickyResultBgm;
            baseAudio.asBGM.Play();
        }
        /// <summary>
        /// The parameter hides the clipBgm field array, so inside this method the name means the
        /// passed clip.
        /// </summary>
        public void PlayCustomGiftBgm(AudioClip clipBgm)
        {
            baseAudio.asBGM.clip = clipBgm;
            baseAudio.asBGM.Play();
        }

        #endregion
        #endregion
    }
}
