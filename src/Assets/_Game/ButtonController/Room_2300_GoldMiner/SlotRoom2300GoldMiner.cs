/*
 * Customizes a 3-row slot room on its base machine with a jackpot sequence that plays a timed
 * transition before the jackpot game, plus win sounds, localized toasts and reel climax frames.
 * The spin manager's static jackpot event reaches InitializeJackpot while the component is
 * enabled. An empty jackpot returns through the callback at once; otherwise the room enters
 * jackpot mode, hides the play panel and schedules three delayed steps on the transition object.
 * Win sound methods choose a clip from the mode, the auto-spin count and the win-to-bet ratio,
 * play it on the shared win-line source and return its length. Awake registers the room so
 * ChangeLanguage can update the toast texts.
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

    public class SlotRoom2300GoldMiner : SlotMachineP024, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public Room2300FlipThreeJackpotGame jackpotGame;
        /// <summary>
        /// Raised when a jackpot begins; Awake clears it.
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
            // Added here and removed in OnDisable, so the static event holds no handler for a
            // disabled room and re-enabling adds no duplicate.
            Room2300SpinManager.OnTriggerJackpotEventRoom2300 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room2300SpinManager.OnTriggerJackpotEventRoom2300 -= InitializeJackpot;
        }
        #endregion

        #region ROOM 2300 METHODS

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // There is nothing to award, so the jackpot game and transition are skipped and the
            // caller resumes through the callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0L)
            {
                onFinishedAction.Invoke();
                return;
            }

            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);

            // The transition sound and visuals start at time 0, and the three delayed calls below
            // are timed from this moment and tied to the transition object.
            audioManager.PlaySfx(jackpotTransitionAudio, null, false);

            // Display transition effect before starting jackpot
            jackpotTransition.SetActive(true);

            // At 1.5 s the camera starts to shake. A 0.2 s tween nudges it 0.01 left and 0.01 up,
            // and setLoopClamp restarts it from the beginning on each loop, so it jumps back and
            // repeats until cancelled.
            LeanTween.delayedCall(jackpotTransition, 1.5f, () =>
            {
                LeanTween.move(Camera.main.gameObject, new Vector3(Camera.main.gameObject.transform.position.x - 0.01f,
                    Camera.main.gameObject.transform.position.y + 0.01f,
                    Camera.main.gameObject.transform.position.z), 0.2f)
                    .setLoopClamp();
            });

            // At 4 s every tween on the camera is cancelled and the camera is snapped to (0, 0,
            // -10), undoing the shake offset. Only then is the jackpot game activated and given
            // the type, amount and callback.
            LeanTween.delayedCall(jackpotTransition, 4f, () =>
            {
                LeanTween.cancel(Camera.main.gameObject);
                Camera.main.gameObject.transform.position = new Vector3(0, 0, -10);

                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });

            // At 6 s, two seconds after the jackpot game starts, the transition object is hidden,
            // so the two overlap for that time.
            LeanTween.delayedCall(jackpotTransition, 6f, () =>
            {
                jackpotTransition.SetActive(false);
            });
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
            // Shows the total win on the room's CustomBigWinRoom2300 big-win display.
            bigWinContent.GetComponent<CustomBigWinRoom2300>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int Rows()
        {
            return 3;
        }

        /// <summary>
        /// Free mode or any auto-spin (count above zero or -1) plays a random plain line clip;
        /// otherwise the clip tier follows the win against the bet. With a bet of 200, a win of 150
        /// is below the bet and gets lineSfx, a win of 600 is 3x and gets lineWin2Sfx, and a win of
        /// 800 reaches 4x and gets lineWin3Sfx. The chosen clip's length in seconds is returned.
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
            // A single Play call follows whichever tier set the clip.
            audioManager.asWinLine.Play();

            return clipLength;
        }

        public float FiveOfAKindSfx()
        {
            // Exactly five of a kind plays the dedicated clip on its own source and returns its
            // length; any other count returns 0.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0f;
        }

        /// <summary>
        /// Differs from AllWinSfx only in that a running big win returns the big-win clip length
        /// and plays no line clip, checked in both the free/auto branch and normal play.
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
            // Updates the toast with this room's three texts from the chosen language.
            toast.UpdateLocaleData(data.room2300NormToast, data.room2300FreeToast, data.room2300SpinningToast);
        }
        #endregion

        #region ICustomEffect METHODS

        public GameObject[] customReelClimax { get => reelClimaxFrame; }

        /// <summary>
        /// reelIndex has to lie between 1 and the frame count minus 1, since the frame before it is
        /// switched off and its own frame is switched on.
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
                // Turns off all climax frames.
                for (var i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Returns a clip from the audio manager's climax sequences by index, defaulting to 0.
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion
    }
}
