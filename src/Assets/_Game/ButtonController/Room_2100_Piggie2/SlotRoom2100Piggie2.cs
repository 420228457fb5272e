/*
 * Customizes a 25-line, 3-row slot room on top of its base machine, adding jackpot handling, win
 * sound choice, localized toasts and reel climax frames. While the component is enabled it listens
 * to the room's spin manager jackpot event. A jackpot with a type and a positive amount puts the
 * room in jackpot mode, hides the play panel and hands the amount and completion callback to the
 * jackpot game; any other jackpot event goes straight to the callback. The win sound methods read
 * the spin manager's mode, auto-spin count and win totals, start a clip on the shared win-line
 * audio source and return its length. Awake registers the room with the language manager so
 * ChangeLanguage can refresh the toast texts.
 */
using System;
using UnityEngine;

using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.CustomBigWin;

namespace ValbeTia.SlotMachine
{
    using ValbeTia.SlotMachine.Component;
    using ValbeTia.Utils;

    public class SlotRoom2100Piggie2 : SlotMachineP022, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        /// <summary>
        /// Holds the big-win display; ShowBigWin expects a CustomBigWinRoom2100 component on it.
        /// </summary>
        public GameObject bigWinContent;
        public Room2100FlipThreeJackpotGame jackpotGame;
        /// <summary>
        /// Set on when a jackpot starts; Awake sets it false.
        /// </summary>
        public bool inJackpotMode;
        public GameObject jackpotTransition;
        public AudioClip jackpotTransitionAudio;

        [SerializeField] private SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        #region MONOBEHAVIOUR METHODS
        private void OnEnable()
        {
            // This static event subscription is paired with its removal in OnDisable, so
            // re-enabling adds no second handler and a disabled room is not called.
            Room2100SpinManager.OnTriggerJackpotEventRoom2100 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room2100SpinManager.OnTriggerJackpotEventRoom2100 -= InitializeJackpot;
        }
        #endregion

        #region ROOM 2100 METHODS

        /// <summary>
        /// Handler for the room's jackpot event. onFinishedAction goes unchanged to the jackpot
        /// game on the normal path and is invoked here directly when there is no jackpot.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // No jackpot type, or a zero or negative amount, means there is nothing to play, so
            // control returns at once through the callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0L)
            {
                onFinishedAction.Invoke();
                return;
            }

            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);

            // The jackpot game object is activated before it is initialized, so it is live when it
            // receives the type, amount and callback.
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        #endregion

        #region OVERRIDE METHODS

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;

            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // Passes the spin's total win to the room's big-win display.
            bigWinContent.GetComponent<CustomBigWinRoom2100>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int TotalLines()
        {
            return 25;
        }

        public override int Rows()
        {
            return 3;
        }

        /// <summary>
        /// Picks a win-line clip by tier. In free mode or during auto-spin (count above zero or
        /// -1), it plays a random basic line clip whatever the win size. Otherwise, with a bet of
        /// 100, a win of 50 gets a lineSfx clip, a win of 250 gets a lineWin2Sfx clip (from 1x up
        /// to under 4x the bet), and a win of 400 or more gets a lineWin3Sfx clip. Returns the clip
        /// length in seconds.
        /// </summary>
        public float AllWinSfx()
        {
            float clipLength = 0;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip lineSfxFreespin = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];

                audioManager.asWinLine.clip = lineSfxFreespin;
                audioManager.asWinLine.Play();
                clipLength = lineSfxFreespin.length;
                return clipLength;
            }

            if (spinManager.slotdata.totalWin >= 0L && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip line1 = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];

                audioManager.asWinLine.clip = line1;
                clipLength = line1.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            // Each tier only sets the clip, so one Play call here serves all three tiers.
            audioManager.asWinLine.Play();

            return clipLength;
        }

        public float FiveOfAKindSfx()
        {
            // Plays and returns the five-of-a-kind clip only when totalWinOfAKind is exactly 5;
            // any other value returns 0 seconds.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0f;
        }

        /// <summary>
        /// Uses the same tiering as AllWinSfx. While a big win is under way it returns the big-win
        /// clip's length without playing anything, in both free/auto play and normal play.
        /// </summary>
        public float GeneralWinSfx()
        {
            float clipLength = 0;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (spinManager.inBigWin)
                    return audioManager.clip.bigWinSfx.length;
                else
                {
                    AudioClip lineSfxFreespin = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];

                    audioManager.asWinLine.clip = lineSfxFreespin;
                    audioManager.asWinLine.Play();
                    clipLength = lineSfxFreespin.length;
                    return clipLength;
                }
            }

            if (spinManager.inBigWin) return audioManager.clip.bigWinSfx.length;

            if (spinManager.slotdata.totalWin >= 0L && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip line1 = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];

                audioManager.asWinLine.clip = line1;
                clipLength = line1.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();

            return clipLength;
        }

        public void StopSfx()
        {
        }
        #endregion

        #region LOCALE METHODS

        public void ChangeLanguage(LanguageData data)
        {
            // Pushes this room's normal, free-spin and spinning toast texts from the new language
            // data.
            toast.UpdateLocaleData(data.room2100NormToast, data.room2100FreeToast, data.room2100SpinningToast);
        }
        #endregion

        #region ICustomEffect METHODS

        public GameObject[] customReelClimax { get => reelClimaxFrame; }

        /// <summary>
        /// Moves the climax highlight from reel reelIndex - 1 to reel reelIndex. reelIndex must be
        /// at least 1 and below the frame count for both lookups to be in range.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int curr = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[curr - 1].SetActive(false);
                reelClimaxFrame[curr].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every frame so no highlight stays lit.
                for (var i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // The index selects from the audio manager's climax sequences; it defaults to 0.
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion
    }
}
