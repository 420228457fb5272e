/*
 * Runs the room-2700 slot machine on top of SlotMachineP028. It adds a jackpot mini-game, tiered
 * win sounds, localized free-spin art and toasts, reel climax frames and randomized wild
 * animations to the base game. OnEnable and OnDisable attach and detach two static events, so wild
 * icons and jackpot triggers reach this instance only while it is enabled. Awake clears
 * inJackpotMode and registers for language changes. ReadyToPlay clears isLastLogin, which
 * OnExpandableWildSetIcon reads to decide whether a wild may play a random animation. The sound
 * methods share the same win tiers measured against totalBet and return clip lengths that callers
 * use for timing.
 */
using System;
using tk2dRuntime.TileMap;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom2700Panda : SlotMachineP028, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        /// <summary>
        /// Must carry a component that implements ICustomBigWin; ShowBigWin looks it up on every
        /// call.
        /// </summary>
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        public ExpandableWild expandableWildObject;
        /// <summary>
        /// Set to true once a real jackpot starts; Awake starts it at false.
        /// </summary>
        public bool inJackpotMode;
        [SerializeField] SlotGameToast toast;
        private SM_TopUIBarManagerV3 topBar;
        /// <summary>
        /// ChangeLanguage gives each renderer the sprite from freespinTxt at the current locale's
        /// index.
        /// </summary>
        public SpriteRenderer[] freespinObj;
        /// <summary>
        /// Indexed by the locale code cast to int, so it needs one sprite per locale, in the enum's
        /// order.
        /// </summary>
        public Sprite[] freespinTxt;

        #region === Event ===

        /// <summary>
        /// --- Subscribe event ---
        /// </summary>
        void OnEnable()
        {
            // Both events are static, so these handlers stay attached to this instance until
            // OnDisable removes them.
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;
            Room2700SpinManager.OnTriggerJackpotEventRoom2700 += InitializeJackpot;
        }

        /// <summary>
        /// --- Unsubscribe event ---
        /// </summary>
        protected override void OnDisable()
        {
            // Base cleanup runs first; then the two handlers added in OnEnable are removed, so a
            // disabled machine no longer sets wild animations or starts jackpots.
            base.OnDisable();
            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;
            Room2700SpinManager.OnTriggerJackpotEventRoom2700 -= InitializeJackpot;
        }

        #endregion === Event ===

        #region ===== Unity Methods =====
       
        protected override void Start()
        {
            base.Start();
        }

        #endregion

        #region ===== Jackpot =====
        /// <summary>
        /// Called through the room spin manager's jackpot event. With no jackpot type, or an amount
        /// of zero or less, it hands control straight back through onFinishedAction. Otherwise it
        /// hides the play panel, activates the jackpot game and passes the callback on, so the
        /// jackpot game is then the one that finishes the sequence.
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
            // Passes the current spin's total win; the second argument is always 0 here.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }
      
        /// <summary>
        /// Return total line of game
        /// </summary>
        public override int TotalLines()
        {
            // Fixed payline count for this room.
            return 10;
        }

        #endregion ===== Other Methods  =====

        #region ===== SFX Methods =====

        /// <summary>
        /// Picks and plays a win-line clip and returns its length in seconds. In free spins or
        /// autospin (count above 0, or -1), a random lineSfx plays whatever the win size. Otherwise
        /// the tier follows total win against total bet: with a bet of 100, a win of 60 uses
        /// lineSfx, 250 uses lineWin2Sfx (100 to under 400), and 400 or more uses lineWin3Sfx.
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
        /// Plays the five-of-a-kind clip and returns its length only when the win is exactly five
        /// of a kind; any other count returns 0 and plays nothing.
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
            // Uses the same tiers as AllWinSfx, except that a big win returns the big-win clip
            // length without playing anything here. In free or auto spins the big-win check comes
            // first, so a big win there never plays a line clip.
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
        public void ChangeLanguage(LanguageData data)
        {
            // Swaps every free-spin label to the new locale's sprite, then hands the room-2700
            // toast texts to the toast, which must be assigned.
            foreach (var item in freespinObj)
            {
                item.sprite = freespinTxt[(int)data.localeCode];
            }
            
            toast.UpdateLocaleData(data.room2700NormToast, data.room2700FreeToast, data.room2700SpinningToast);
        }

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
        /// Turns off the previous reel's frame and turns on this reel's, so the highlight moves one
        /// reel at a time. reelIndex must be at least 1 and below the array length; for example,
        /// reelIndex 3 hides frame 2 and shows frame 3.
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
            // Cleared before base.ReadyToPlay, so wild icons set from then on may use the random
            // wild animations.
            isLastLogin = false;
            // Scene-wide search; if no top bar is found, the login sync is skipped.
            topBar = GameObject.FindObjectOfType<SM_TopUIBarManagerV3>();
            if (topBar != null)
            {
                // Seeds the top bar with the login player name and the coin balance cast to long.
                topBar.SyncFreshLoginInfo(Integrate.AdaptiveGameManager.Instance.loginData.playerName, (long)Integrate.AdaptiveGameManager.Instance.loginData.coinBalance);
            }
            base.ReadyToPlay();
        }

        #region ===== ExpandableWild =====

        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            // The animator's parent must hold a SymbolManager; its isBlur flag selects the "-Blur"
            // variant of the clip.
            SymbolManager symbolManager = spriteAnimator.transform.parent.GetComponent<SymbolManager>();

            // Stops and resets first, so the new clip starts from its first frame.
            spriteAnimator.StopAndResetFrame();

            // The icon value and wildSymbol are compared as text. While isLastLogin is set, wilds
            // skip the random pool.
            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()) && !isLastLogin)
            {
                // Each time a wild is set, one of these clip names is picked at random and then
                // gets the same blur suffix as any other icon.
                int[] animationPool = {101,102,103,104,105,106,107,201};
                int random = UnityEngine.Random.Range(0, animationPool.Length);
                spriteAnimator.Play(animationPool[random].ToString() + (symbolManager.isBlur ? "-Blur" : ""));
            }
            else
            {
                // Non-wild icons, and wilds while isLastLogin is set, play the clip named after
                // their value; for example, value 7 while blurred plays "7-Blur".
                spriteAnimator.Play(value.ToString() + (symbolManager.isBlur ? "-Blur" : ""));
            }
        }
        #endregion ===== ExpandableWild =====

    }
}
