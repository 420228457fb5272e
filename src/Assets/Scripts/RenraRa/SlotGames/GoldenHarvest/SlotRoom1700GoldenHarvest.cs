/*
 * Sets up a slot room on SlotMachineP018 that registers with LanguageManager and listens to the
 * Room1700SpinManager jackpot event while enabled. On a valid jackpot it switches the game mode
 * from NORMAL to JACKPOT and opens the shared jackpot game one second later. Win sounds are chosen
 * by five-of-a-kind, play mode and win size, and reported as a length through an out parameter.
 * ChangeLanguage swaps tk2d sidebar sprites between CN and default names and updates the toast.
 * The climax members toggle per-reel frames.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1700GoldenHarvest : SlotMachineP018, ICustomEffect, ICustomAudio, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManagerV2 jackpotGame;
        /// <summary>
        /// ChangeLanguage switches the tk2dSprite on each of these objects between sidelines_ways
        /// and sidelines_waysCN; sidelineFSText gets the free-spin pair.
        /// </summary>
        public GameObject[] sidelineText;
        public GameObject[] sidelineFSText;

        [SerializeField] private SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// Registration happens before base.Start, so this instance is already registered with
        /// LanguageManager while the base start-up runs.
        /// </summary>
        protected override void Start()
        {
            LanguageManager.Register(this);

            base.Start();
        }

        private void OnEnable()
        {
            Room1700SpinManager.OnTriggerJackpotEventRoom1700 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room1700SpinManager.OnTriggerJackpotEventRoom1700 -= InitializeJackpot;
        }

        /// <summary>
        /// An invalid jackpot (type NONE, or a win of zero or less) just runs the callback.
        /// Otherwise the mode change to JACKPOT is announced immediately, while the jackpot game is
        /// activated and initialized only after the one-second transitionDelay.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            float transitionDelay = 1f;

            SM_PlayControllerManager.Instance.ShowPanel(false);
            SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.JACKPOT);
            LeanTween.delayedCall(gameObject, transitionDelay, () =>
            {
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom1700>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /// <summary>
        /// Decides which win sound to play and sets length in seconds. Exactly five of a kind plays
        /// fiveOfAKind, and free mode or autospin plays a random lineSfx. A manual big win plays
        /// nothing and reports bigWinSfx's length. Other wins use lineSfx below the bet,
        /// lineWin2Sfx from the bet up to four times it, and lineWin3Sfx beyond that. With a bet of
        /// 20, a win of 80 is not below 4 × 20, so it gets lineWin3Sfx.
        /// </summary>
        public void WinLineSfx(out float length)
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                length = audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = clip;
                    length = clip.length;
                    audioManager.asWinLine.Play();
                }
                else
                {
                    if (spinManager.inBigWin)
                    {
                        length = audioManager.clip.bigWinSfx.length;
                        // Returning here skips the Play call below, so no line sound starts during
                        // a big win.
                        return;
                    }

                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                        audioManager.asWinLine.clip = clip;
                        length = clip.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    audioManager.asWinLine.Play();
                }
            }
        }

        /// <summary>
        /// Uses the room's audio manager when present, otherwise the global SoundManager with
        /// SM_AudioManager's spin clip; both paths pass false.
        /// </summary>
        public override AudioSource PlaySpinningSfx()
        {
            if (audioManager != null)
            {
                return audioManager.PlayCustomSFXAudioSource(audioManager.clip.spinSfx, false);
            }
            else
            {
                return SoundManager.PlaySFX(SM_AudioManager.Instance.spinSfx, false);
            }
        }

        #region ICustomEffect's Implementation
        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Hides frame reelIndex - 1 and shows frame reelIndex, so reelIndex must be at least 1 and
        /// below the array length.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int playIndex = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[playIndex - 1].SetActive(false);
                reelClimaxFrame[playIndex].SetActive(true);
            }

        }

        /// <summary>
        /// Turns off every climax frame; a null array is skipped.
        /// </summary>
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }
        #endregion

        #region ICustomAudio's Implementation

        /// <summary>
        /// Returns the audio manager's climax sequence at index; an out-of-range index throws.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion

        /// <summary>
        /// Only LocaleCode.CN selects the CN sprite names; every other locale gets the default
        /// ones. Each listed object needs a tk2dSprite component.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                foreach (GameObject each in sidelineText)
                {
                    each.GetComponent<tk2dSprite>().SetSprite("sidelines_waysCN");
                }

                foreach (GameObject each in sidelineFSText)
                {
                    each.GetComponent<tk2dSprite>().SetSprite("sidelines_freespin_CN");
                }
            }
            else
            {
                foreach (GameObject each in sidelineText)
                {
                    each.GetComponent<tk2dSprite>().SetSprite("sidelines_ways");
                }

                foreach (GameObject each in sidelineFSText)
                {
                    each.GetComponent<tk2dSprite>().SetSprite("sidelines_freespin");
                }
            }

            

            // The toast texts come from the room-1700 fields of the language data, whichever
            // branch ran above.
            toast.UpdateLocaleData(data.room1700NormToast, data.room1700FreeToast, data.room1700SpinningToast);
        }
    }
}
