/*
 * Sets up one slot room on top of a shared machine base: three rows, a single line, a custom
 * big-win display, localized free-spin art and toasts, per-reel climax frames, and a jackpot
 * mini-game. The jackpot hook is subscribed in OnEnable and removed in OnDisable, so only enabled
 * rooms react to the spin manager's jackpot event. Win music is configured in Awake. Sound effects
 * go through one ICustomAudioV2 instance that is created on first request.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3901DreamsOfAmerican : SlotMachineP040_1, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set to true once a jackpot game starts, and reset to false in Awake.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField]
        SlotGameToast toast;

        private Coroutine coinLoopBgm;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        // Index 0 => Reel 1, Index 1 => Reel 2, Index 2 => Reel 3, Index 3 => Reel 4, Index 4 => Reel 5
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        private ValbeTia.SlotMachine.Sound.ICustomAudioV2 customAudioV2;

        private void OnEnable()
        {
            //Sets the Jackpot event for the room
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        /// <summary>
        /// Activates the Jackpot game.
        /// </summary>
        /// <param name="jackpotType">Type of the jackpot.</param>
        /// <param name="jackpotWinAmount">Jackpot win amount as a Credit Running Balance</param>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction.Invoke();
                return;
            }

            inJackpotMode = true;
            playController.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();

            inJackpotMode = false;

            //...sets the win bgm change scheme of the room
            WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);

            LanguageManager.Register(this);
        }

        /// <summary>
        /// Shows the spin's total win through whatever ICustomBigWin component is on bigWinContent.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /**
         * All slot machine must provide the implementation of following methods.
         */
        public override int Rows()
        {
            return 3;
        }

        public override int TotalLines()
        {
            return 1;
        }

        /// <summary>
        /// Stops the custom audio's sound effects and fades the win music through the shared
        /// manager.
        /// </summary>
        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in freespinObj)
            {
                // The locale code's numeric value is used as the index into freespinTxt, so the
                // sprite order must match the enum order.
                item.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room3900NormToast, data.room3900FreeToast, data.room3900SpinningToast);
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        #region Custom Reel Climax Event
        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// Moves the climax highlight forward one reel: reelIndex 2 hides frame 1 and shows frame
        /// 2. It expects reelIndex to be at least 1.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            var transitionIndex = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[transitionIndex - 1].SetActive(false);
                reelClimaxFrame[transitionIndex].SetActive(true);
            }
        }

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
        /// Reads the clip from the audio manager's reelClimaxSequences, not from this class's
        /// reelClimaxSoundSet.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion

        /// <summary>
        /// Clears isLastLogin before the base readiness logic runs.
        /// </summary>
        protected override void ReadyToPlay()
        {
            isLastLogin = false;

            base.ReadyToPlay();
        }

        /// <summary>
        /// Creates the WinBgmCustomAudioV2 wrapper on first call and returns that same instance
        /// afterwards.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2()
        {
            if (null == customAudioV2)
            {
                customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
            }
            return customAudioV2;
        }
    }
}
