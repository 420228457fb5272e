/*
 * Runs one slot room on top of SlotMachineP019. It answers a static jackpot event from
 * Room1800SpinManager with a timed transition into the flip-three jackpot game. It also picks and
 * plays win-line sounds by win size, swaps localized free-spin sprites and toast texts, and
 * toggles per-reel climax frames. The jackpot handler is attached only while the component is
 * enabled. The sound pickers return a clip length in seconds so the caller can time what follows.
 */
using UnityEngine;
using System;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1800Gummy : SlotMachineP019, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public Room1800FlipThreeJackpotGame jackpotGame;
        /// <summary>
        /// Raised by InitializeJackpot when a jackpot starts; Awake starts it at false.
        /// </summary>
        public bool inJackpotMode;
        public GameObject jackpotTransition;
        public AudioClip jackpotTransitionAudio;

        [SerializeField] private SlotGameToast toast;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// Subscribing here and removing in OnDisable ties the handler to the enabled state, so the
        /// static event does not call this instance while it is disabled.
        /// </summary>
        private void OnEnable()
        {
            Room1800SpinManager.OnTriggerJackpotEventRoom1800 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room1800SpinManager.OnTriggerJackpotEventRoom1800 -= InitializeJackpot;
        }

        /// <summary>
        /// A type of NONE or a win of zero or less skips the jackpot and runs the callback at once.
        /// Otherwise the play panel is hidden and the transition plays before the jackpot game
        /// starts.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;

            SM_PlayControllerManager.Instance.ShowPanel(false);
            audioManager.PlaySfx(jackpotTransitionAudio, null, false);
            jackpotTransition.SetActive(true);
            // Timeline from the event: the transition and its sound start at 0 s. The jackpot game
            // is activated and initialized at 2.2 s, and the transition is hidden at 3.0 s (2.2 +
            // 0.8). The two therefore overlap for 0.8 s.
            LeanTween.delayedCall(gameObject, 2.2f, () =>
            {
                LeanTween.delayedCall(gameObject, 0.8f, () =>
                {
                    jackpotTransition.SetActive(false);
                });

                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        protected override void Awake()
        {
            base.Awake();

            inJackpotMode = false;
            // Registers this instance for ChangeLanguage callbacks from LanguageManager, after the
            // base set-up has run.
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // The big-win display gets only the spin's total win; the second argument is always 0
            // here.
            bigWinContent.GetComponent<CustomBigWinRoom1800>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /// <summary>
        /// Fixed layout for this room: 50 lines over 4 rows.
        /// </summary>
        public override int TotalLines()
        {
            return 50;
        }

        public override int Rows()
        {
            return 4;
        }

        /// <summary>
        /// Plays a win-line clip and returns its length. In free mode or any autospin (count above
        /// 0, or -1), a random lineSfx clip plays whatever the win size. Otherwise the tier follows
        /// totalWin against totalBet. With a bet of 100, a win of 60 picks lineSfx, a win of 250
        /// picks lineWin2Sfx (100 up to 399), and a win of 400 or more picks lineWin3Sfx.
        /// </summary>
        public float AllWinSfx()
        {
            float length = 0;
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }
            else
            {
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
                // A single Play call serves all three tiers, since each branch only assigns the
                // clip.
                audioManager.asWinLine.Play();
            }
            return length;
        }

        /// <summary>
        /// Plays only when totalWinOfAKind is exactly 5 and returns that clip's length; any other
        /// count plays nothing and returns 0.
        /// </summary>
        public float FiveOfAKindSfx()
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }

            return 0;
        }

        /// <summary>
        /// Uses the same tiering as AllWinSfx, except that during a big win it plays nothing and
        /// only returns the length of bigWinSfx.
        /// </summary>
        public float GeneralWinSfx()
        {
            float winSfx = 0;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (spinManager.inBigWin)
                {
                    winSfx = audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = clip;
                    audioManager.asWinLine.Play();
                    winSfx = clip.length;
                }
            }
            else
            {
                if (spinManager.inBigWin)
                {
                    winSfx = audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                        audioManager.asWinLine.clip = clip;
                        winSfx = clip.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                        winSfx = audioManager.asWinLine.clip.length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                        winSfx = audioManager.asWinLine.clip.length;
                    }
                    audioManager.asWinLine.Play();
                }
            }

            return winSfx;
        }

        public void StopSfx()
        {
            
        }

        /// <summary>
        /// freespinTxt is indexed by the numeric value of the locale code, so it needs one sprite
        /// per locale in LocaleCode order. Every free-spin renderer gets the same sprite.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var each in freespinObj)
            {
                each.sprite = freespinTxt[(int)data.localeCode];
            }

            toast.UpdateLocaleData(data.room1800NormToast, data.room1800FreeToast, data.room1800SpinningToast);
        }

        #region ICustomEffect's Implementation

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Expects reelIndex of at least 1, because it hides frame reelIndex - 1 before showing
        /// frame reelIndex; a null array skips both. Example: reelIndex 3 hides frame 2 and shows
        /// frame 3.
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
        /// Hides every climax frame; a null array is left alone.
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
        /// Returns reelClimaxSequences[index] from the audio manager's clip set; an index outside
        /// that array throws.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion
    }
}
