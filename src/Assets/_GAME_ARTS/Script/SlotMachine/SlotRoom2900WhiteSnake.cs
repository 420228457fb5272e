/*
 * Runs the room-2900 slot machine on top of SlotMachineP030. It adds a jackpot mini-game, tiered
 * win sounds, localized free-spin art and toasts, and reel climax frames. Only the jackpot event
 * is hooked: it is attached in OnEnable and removed in OnDisable, so jackpots start here only
 * while the component is enabled. Awake clears inJackpotMode and registers for language changes,
 * and ReadyToPlay clears isLastLogin before handing over to the base class. The sound methods
 * return clip lengths in seconds, which callers use to time the win display.
 */
using Integrate;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom2900WhiteSnake : SlotMachineP030, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        /// <summary>
        /// --- Subscribe event ---
        /// </summary>
        void OnEnable()
        {
            // The event is static, so the handler stays attached until OnDisable removes it.
            Room2900SpinManager.OnTriggerJackpotEventRoom2900 += InitializeJackpot;
        }
        /// <summary>
        /// --- Unsubscribe event ---
        /// </summary>
        protected override void OnDisable()
        {
            // Removes the handler added in OnEnable, so a disabled machine no longer starts
            // jackpots.
            Room2900SpinManager.OnTriggerJackpotEventRoom2900 -= InitializeJackpot;
        }

        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        public ExpandableWild expandableWildObject;
        /// <summary>
        /// Set to true once a real jackpot starts; Awake starts it at false.
        /// </summary>
        public bool inJackpotMode;
        [SerializeField] SlotGameToast toast;

        public SpriteRenderer[] freespinObj;
        /// <summary>
        /// Indexed by the locale code cast to int, so it needs one sprite per locale, in the enum's
        /// order.
        /// </summary>
        public Sprite[] freespinTxt;
        #region ===== Jackpot =====
        /// <summary>
        /// Called through the room spin manager's jackpot event. With no jackpot type, or an amount
        /// of zero or less, it invokes onFinishedAction at once and returns. Otherwise it hides the
        /// play panel, activates the jackpot game and hands it the callback to finish the sequence.
        /// </summary>
        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }
        #endregion ===== Jackpot =====

        #region ===== Other Methods  =====
        /// <summary>
        /// Empty override, so the base class's coin background music cancel does not run for this
        /// room.
        /// </summary>
        public override void CancelCoinBgm()
        {

        }
        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // Registering here is what lets ChangeLanguage be called when the language switches.
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // Looks up the ICustomBigWin component on each call and passes the spin's total win,
            // with 0 as the second argument.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /// <summary>
        /// Return total line of game
        /// </summary>
        public override int TotalLines()
        {
            // Fixed payline count for this room.
            return 9;
        }

        public override int LastCol()
        {
            return 2;
        }
        #endregion ===== Other Methods  =====

        #region ===== SFX Methods =====

        /// <summary>
        /// Plays a win-line clip and returns its length in seconds. Free spins and autospin (count
        /// above 0, or -1) always use a random lineSfx. Otherwise, with a bet of 50: a win of 49
        /// uses lineSfx, 150 uses lineWin2Sfx (50 to under 200), and 200 or more uses lineWin3Sfx.
        /// </summary>
        public float AllWinSfx()
        {
            float sfxLength = 0;
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }

            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                sfxLength = clip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }
            // One Play call serves all three tiers; the branches above only choose the clip.
            audioManager.asWinLine.Play();
            return sfxLength;
        }
        /// <summary>
        /// Returns the five-of-a-kind clip length after playing it only when exactly five of a kind
        /// won; otherwise returns 0 silently.
        /// </summary>
        public float FiveOfAKindSfx()
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                return audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Return Audio Clip Length
        /// </summary>
        public float GeneralWinSfx()
        {
            // Same tiers as AllWinSfx, but a big win returns the big-win clip length without
            // playing anything here, and in free or auto spins that check runs before any line
            // clip is chosen.
            float sfxLength = 0;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }

                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }

            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }

            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                sfxLength = clip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return sfxLength;
        }

        /// <summary>
        /// Empty: this room has no extra sound to stop.
        /// </summary>
        public void StopSfx()
        {
        }
        #endregion ===== SFX Methods =====
        #region ===== ILanguageManager =====
        public void ChangeLanguage(LanguageData data)
        {
            // Swaps every free-spin label to the new locale's sprite, then hands the room-2900
            // toast texts to the toast, which must be assigned.
            foreach (var item in freespinObj)
            {
                item.sprite = freespinTxt[(int)data.localeCode];
            }

            toast.UpdateLocaleData(data.room2900NormToast, data.room2900FreeToast, data.room2900SpinningToast);
        }
        #endregion ===== ILanguageManager =====

        #region ===== Climax Methods =====

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        /// <summary>
        /// Returns the reelClimaxFrame array itself, not a copy.
        /// </summary>
        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }
        [SerializeField] AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// Hides the previous reel's frame and shows this reel's. reelIndex must be at least 1 and
        /// below the array length; for example, reelIndex 1 hides frame 0 and shows frame 1.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }

        /// <summary>
        /// Hides every climax frame; a null array is skipped.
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
        /// <summary>
        /// Reads from the audio manager's reelClimaxSequences, so index must fall within that
        /// array.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion ===== Climax Methods =====

        protected override void ReadyToPlay()
        {
            // Cleared before the base class prepares the game for play.
            isLastLogin = false;
            base.ReadyToPlay();
        }

    }
}
