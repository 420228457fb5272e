/*
 * A slot room built on the Godzilla machine creates the jackpot animation from its prefab as soon
 * as the jackpot event fires, with no delay. It also supplies custom audio. Win sounds are chosen
 * in tiers by the ratio of win to bet. Reel-spin sounds are cycled in turn, and climax sound sets
 * are swapped during a hot-hot respin. Reel-stop sounds follow special symbols across successive
 * reels using flags and counters kept in fields, so PlayStopReelSound depends on being called once
 * per reel, in reel order, within a spin. ResetClimaxInfo clears that state after a last-reel
 * climax and on any stop that matches no climax rule.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom500UltimateZeus : SlotMachineGodzilla, ICustomAudio, SlotAudioCore.CustomReelStopSound
    {
        /// <summary>
        /// firstReel is set when reel 0 shows symbol 5 or 2. secondReel is set when reel 1
        /// continues a symbol-2 run, and thirdReel when reel 2 continues a symbol-5 run.
        /// </summary>
        private bool firstReel = false;
        private bool thirdReel = false;
        private bool secondReel = false;
        /// <summary>
        /// Count how many climax-rule hits symbol 5 (jackpotCount) and symbol 2 (freeSpinCount)
        /// have had in the current spin.
        /// </summary>
        private int jackpotCount = 0;
        private int freeSpinCount = 0;

        private JackpotWinAnimationZeus jackpotGame;

        public GameObject jackpotGamePrefab;

        public AudioClip gameIntroSfx;
        public AudioClip freeSpinIntroSfx;
        public AudioClip freeSpinStartSfx;
        public AudioClip hothotreSpinBgm;

        public AudioClip[] stickyIconSfx;

        public AudioClip lightningBlastSfx;

        public AudioClip zeusAppearSfx;

        public AudioClip electricZapSfx;

        public AudioClip wildLightningSfx;

        [Header("Column Thunder Effect")]
        public GameObject[] thunderEffect;

        public AudioClip lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;
        public AudioClip lineWin4Sfx;
        public AudioClip lineWin5Sfx;
        public AudioClip lineWin6Sfx;

        public AudioClip[] sfxReelSpin;
        /// <summary>
        /// Index of the next clip to play from sfxReelSpin; it wraps modulo the array length.
        /// </summary>
        private int randomSpinningSfxCount;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        [SerializeField]
        private AudioClip[] hothotRespinSoundSet;

        [SerializeField]
        public AudioClip[] customSpecialIconHitSfx;
        public AudioClip stopSpinSfx;

        public GameObject bigWinContent;

        private void OnEnable()
        {
            // Registered here and removed in OnDisable, so only an enabled room handles jackpot
            // events.
            GodzillaReelSpinManager.OnJackpotEvent += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            GodzillaReelSpinManager.OnJackpotEvent -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // The local variable shadows the field; the component taken from the new instance is
            // kept in the field.
            GameObject jackpotGame = Instantiate(jackpotGamePrefab);
            this.jackpotGame = jackpotGame.GetComponent<JackpotWinAnimationZeus>();
            this.jackpotGame.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void ReadyToPlay()
        {
            SoundManager.PlaySFX(gameIntroSfx);
            base.ReadyToPlay();
        }

        #region Custom Function
        /// <summary>
        /// The intro sound loops unless isLoop is passed as false.
        /// </summary>
        public void PlayFreeSpinIntroSfx(bool isLoop=true)
        {
            SoundManager.PlaySFX(freeSpinIntroSfx, isLoop);
        }

        public void PlayElectricZapSfx()
        {
            SoundManager.PlaySFX(electricZapSfx);
        }

        public void PlayWildLightningSfx()
        {
            SoundManager.PlaySFX(wildLightningSfx);
        }

        public void StopFreeSpinIntroSfx()
        {
            SoundManager.PlaySFX(freeSpinStartSfx);
            SoundManager.StopSFX();
        }

        public void PlayHotHotRespinBgm()
        {
            SoundManager.Play(hothotreSpinBgm);
        }

        public void PlayZeusAppearSfx()
        {
            SoundManager.PlaySFX(zeusAppearSfx);
        }

        /// <summary>
        /// Names of the scene objects this room requires.
        /// </summary>
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[]
            {
                "SettingContentV2",
                "JackpotManagerV4",
                "TopJackpotManagerV3",
                "TopBarV4",
            };
        }

        /// <summary>
        /// Each band includes its lower bound and excludes its upper bound. With a bet of 100:
        /// below 100 plays lineSfx, 100–299 lineWin2Sfx, 300–599 lineWin3Sfx, 600–899 lineWin4Sfx,
        /// 900–1199 lineWin5Sfx, and 1200 or more lineWin6Sfx, which both of the last two branches
        /// play. Five of a kind skips both the ducking and the tiers, and a big win only reports
        /// bigWinSfx's length.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioClipLength = SM_AudioManager.Instance.fiveOfAKind.length;
                SoundManager.PlaySFX(SM_AudioManager.Instance.fiveOfAKind);
            }
            else
            {
                if (SoundManager.GetVolumeMusic() > 0.2f)
                {
                    SoundManager.SetVolumeMusic(0.2f);
                }
                else
                {
                    SoundManager.SetVolumeMusic(0.0f);
                }
                if (spinManager.inBigWin)
                {
                    audioClipLength = SM_AudioManager.Instance.bigWinSfx.length;
                }
                else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    audioClipLength = lineSfx.length;
                    SoundManager.PlaySFX(lineSfx);
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 3))
                {
                    audioClipLength = lineWin2Sfx.length;
                    SoundManager.PlaySFX(lineWin2Sfx);
                }
                else if (spinManager.slotdata.totalWin >= (spinManager.slotdata.totalBet * 3) && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 6))
                {
                    audioClipLength = lineWin3Sfx.length;
                    SoundManager.PlaySFX(lineWin3Sfx) ;
                }
                else if (spinManager.slotdata.totalWin >= (spinManager.slotdata.totalBet * 6) && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 9))
                {
                    audioClipLength = lineWin4Sfx.length;
                    SoundManager.PlaySFX(lineWin4Sfx);
                }
                else if (spinManager.slotdata.totalWin >= (spinManager.slotdata.totalBet * 9) && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 12))
                {
                    audioClipLength = lineWin5Sfx.length;
                    SoundManager.PlaySFX(lineWin5Sfx);
                }
                else if (spinManager.slotdata.totalWin >= (spinManager.slotdata.totalBet * 12) && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 15))
                {
                    audioClipLength = lineWin6Sfx.length;
                    SoundManager.PlaySFX(lineWin6Sfx);
                }
                else
                {
                    audioClipLength = lineWin6Sfx.length;
                    SoundManager.PlaySFX(lineWin6Sfx);
                }
            }
        }

        /// <summary>
        /// During a hot-hot respin no sound plays and null is returned. Otherwise every branch
        /// plays the clip at the current index, and the index then advances. With four clips the
        /// order is 0, 1, 2, 3, 0 and so on.
        /// </summary>
        public override AudioSource PlaySpinningSfx()
        {
            AudioSource audioSource;
            if (((GodzillaReelSpinManager)spinManager).IsHotHotReSpin())
            {
                audioSource = null;
            }
            else
            {
                if (randomSpinningSfxCount == 0)
                {
                    audioSource = sfxReelSpin[randomSpinningSfxCount].PlaySfx();
                }
                else if (randomSpinningSfxCount == 1)
                {
                    audioSource = sfxReelSpin[randomSpinningSfxCount].PlaySfx();
                }
                else if (randomSpinningSfxCount == 2)
                {
                    audioSource = sfxReelSpin[randomSpinningSfxCount].PlaySfx();
                }
                else
                {
                    audioSource = sfxReelSpin[randomSpinningSfxCount].PlaySfx();
                }
                randomSpinningSfxCount++;
                randomSpinningSfxCount %= sfxReelSpin.Length;
            }
            return audioSource;
        }

        /// <summary>
        /// index selects a clip within a set. During a hot-hot respin the whole set is swapped for
        /// the respin set.
        /// </summary>
        public override AudioClip GetClimaxSoundSet(int index = 0)
        {
            if (((GodzillaReelSpinManager)spinManager).IsHotHotReSpin())
            {
                return hothotRespinSoundSet[index];
            }
            return reelClimaxSoundSet[index];
        }
        #endregion

        #region Climax Stop Sounds
        /// <summary>
        /// Rules are tried in order and the first match wins, with symbol 5 on reel 0 tested before
        /// symbol 2. Symbol 2 on reels 0, 1 and 2 fades the music and plays hit clip 0 without
        /// resetting state. A last reel with symbol 5, firstReel and thirdReel set, and
        /// jackpotCount at 2 plays hit clip 0 and resets. A last reel with firstReel and either
        /// secondReel or thirdReel set plays hit clip 1 and resets.
        /// </summary>
        public AudioSource PlayStopReelSound(int reelNumber = -1, int symbolCode = 0, bool isLastReel = false, bool immediately = false)
        {
            AudioClip musicToPlay = null;


            if (reelNumber == 0 && symbolCode == 5)
            {
                musicToPlay = customSpecialIconHitSfx[0];
                firstReel = true;
                jackpotCount++;
            }
            else if (reelNumber == 0 && symbolCode == 2)
            {
                musicToPlay = customSpecialIconHitSfx[0];
                firstReel = true;
                freeSpinCount++;
            }
            else if (reelNumber == 1 && firstReel == true && symbolCode == 2 && freeSpinCount == 1)
            {
                musicToPlay = customSpecialIconHitSfx[0];
                secondReel = true;
                freeSpinCount++;
            }
            else if (reelNumber == 2 && firstReel == true && symbolCode == 5 && jackpotCount == 1)
            {
                musicToPlay = customSpecialIconHitSfx[0];
                thirdReel = true;
                jackpotCount++;
            }
            else if (reelNumber == 2 && symbolCode == 2 && firstReel == true && secondReel == true && freeSpinCount == 2)
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1, 2f);
                musicToPlay = customSpecialIconHitSfx[0];
            }
            else if (isLastReel == true && symbolCode == 5 && firstReel == true && thirdReel == true && jackpotCount == 2)
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1, 2f);
                musicToPlay = customSpecialIconHitSfx[0];
                ResetClimaxInfo();
            }
            else if(isLastReel == true && firstReel == true && (thirdReel == true || secondReel == true))
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1, 2f);
                musicToPlay = customSpecialIconHitSfx[1];
                ResetClimaxInfo();
            }
            else
            {
                // A stop that matches no rule resets all tracking. A normal stop plays stopSpinSfx
                // outside bonus mode. An immediate stop plays it only on the last reel, and fades
                // the music there outside bonus mode. Any other immediate stop plays no clip.
                if (!immediately)
                {
                    if (spinManager.currentMode != SlotMachineManager.Mode.InBonus)
                    {
                        musicToPlay = stopSpinSfx;
                    }
                }
                else if (isLastReel)
                {
                    if (spinManager.currentMode != SlotMachineManager.Mode.InBonus)
                    {
                        SM_AudioManager.Instance.PlayBGMFadeOut(1, 2f);
                    }
                    musicToPlay = stopSpinSfx;
                }

                else
                {
                    musicToPlay = null;
                }
                ResetClimaxInfo();
            }
            return musicToPlay.PlaySfx();
        }
        #endregion

        public override void ShowBigWin()
        {
            // bigWinContent must carry a CustomBigwinRoom500; it is given the current spin's total
            // win.
            bigWinContent.GetComponent<CustomBigwinRoom500>().ShowBigWinContent(spinManager.slotdata.totalWin);            
        }
        /// <summary>
        /// Clears every flag and counter used by PlayStopReelSound so the next spin starts with no
        /// symbol runs.
        /// </summary>
        public void ResetClimaxInfo()
        {
            firstReel = false;
            thirdReel = false;
            secondReel = false;
            freeSpinCount = 0;
            jackpotCount = 0;
        }
    }
}
