/*
 * Room 3000 slot machine controller that adds a jackpot mini-game, win sound selection,
 * locale-specific toast text and per-reel climax frames on top of its base machine. It listens for
 * Room3000SpinManager's jackpot event only while enabled. A triggered jackpot hides the play panel
 * and hands control and the completion callback to JackpotGameManagerV2. The win sound methods
 * pick a clip tier from total win against total bet and return the clip length so callers can wait
 * for it.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3000FuMan : SlotMachineP031, ValbeTia.SlotMachine.Extra.ICustomEffect, ICustomAudioV2, ILanguageManager
    {

        public GameObject bigWinContent;
        public JackpotGameManagerV2 jackpotGame;

        /// <summary>
        /// Set to false in Awake and to true once a jackpot with a positive amount starts.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField]
        private ValbeTia.SlotMachine.Component.SlotGameToast toast;

        #region CLIMAX

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        #endregion

        /// <summary>
        /// The handler is added here and removed in OnDisable, so the static event reaches this
        /// machine only while it is enabled.
        /// </summary>
        void OnEnable()
        {
            Room3000SpinManager.OnTriggerJackpotEventRoom3000 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room3000SpinManager.OnTriggerJackpotEventRoom3000 -= InitializeJackpot;
        }

        /// <summary>
        /// A NONE type or a non-positive amount invokes the callback at once and returns, so the
        /// spin flow continues without the mini-game.
        /// </summary>
        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            this.inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            this.inJackpotMode = false;
            ValbeTia.Utils.LanguageManager.Register(this);
        }

        /// <summary>
        /// Passes the spin's total win and 0 to the ICustomBigWin component on bigWinContent.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        ////========================== implement ICustomAudio ==========================


        public float AllWinSfx()
        {
            float winsfxTime = 0f;
            // Free mode and any auto spin (count above 0 or equal to -1) play a random lineSfx
            // clip whatever the win size.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }
            else
            {
                // Outside those cases, the tier follows total win against bet: with a bet of 100,
                // a win of 50 uses lineSfx, 250 uses lineWin2Sfx, and 400 or more uses
                // lineWin3Sfx.
                if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet) //NON
                {
                    AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = clip;
                    winsfxTime = clip.length;
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4) //SMALL
                {
                    audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                    winsfxTime = audioManager.asWinLine.clip.length;
                }
                else //BIG
                {
                    audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                    winsfxTime = audioManager.asWinLine.clip.length;
                }
                audioManager.asWinLine.Play();

                return winsfxTime;
            }
        }

        public float FiveOfAKindSfx()
        {
            // Plays only when totalWinOfAKind equals 6 and then returns the clip length; any other
            // value returns 0 with no sound.
            if (spinManager.slotdata.totalWinOfAKind == 6)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0f;
        }

        /// <summary>
        /// Same tiering as AllWinSfx, except that during a big win it plays nothing and only
        /// returns the big win clip length, so the caller waits for that sound.
        /// </summary>
        public float GeneralWinSfx()
        {
            float winsfxTime = 0f;
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (spinManager.inBigWin) return audioManager.clip.bigWinSfx.length;
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }
            else
            {
                if (spinManager.inBigWin) return audioManager.clip.bigWinSfx.length;

                //NON
                if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = clip;
                    winsfxTime = clip.length;
                }
                //SMALL
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                {
                    audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                    winsfxTime = audioManager.asWinLine.clip.length;
                }
                //BIG
                else
                {
                    audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                    winsfxTime = audioManager.asWinLine.clip.length;
                }
                audioManager.asWinLine.Play();

                return winsfxTime;
            }
        }

        public void StopSfx()
        {
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Hands the locale's normal, free and spinning toast strings to the toast component.
            toast.UpdateLocaleData(data.room3000NormToast, data.room3000FreeToast, data.room3000SpinningToast);
        }

        #region CLIMAX

        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// Moves the highlight one reel forward: reelIndex 2 hides frame 1 and shows frame 2.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex) //parameter start on 1
        {
            int showClimaxAtReel = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[showClimaxAtReel - 1].SetActive(false);
                reelClimaxFrame[showClimaxAtReel].SetActive(true);
            }
        }

        /// <summary>
        /// Hides every climax frame; a null array is skipped.
        /// </summary>
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int climaxCounter = 0; climaxCounter < reelClimaxFrame.Length; climaxCounter++)
                {
                    reelClimaxFrame[climaxCounter].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reads from the audio manager's clip set rather than from reelClimaxSoundSet, and index
        /// defaults to the first sequence.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion

    }
}
