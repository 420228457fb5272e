/*
 * Configures a nine-line slot machine on top of SlotMachineCore by supplying its bet values,
 * payline shapes, required scene objects and jackpot name, and hooks jackpot, big-win, audio and
 * language behaviour into it. While enabled, it listens to a static jackpot event from
 * ReelSpinManagerV3. On a jackpot it hides the play panel, fades out the BGM and hands the win and
 * its callback to jackpotGame. The custom audio helper is created lazily, and its kind depends on
 * isWinBgm. Several methods cast audioManager to WinBgmGameAudioManager, so they require an audio
 * manager of that type.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP060 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;

        public JackpotGameManager jackpotGame;

        [SerializeField]
        private SlotGameToast toast;

        private Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;

        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        private ICustomAudioV2 customAudioV2;

        /// <summary>
        /// The handler is attached to a static event, so it must be detached in OnDisable, or a
        /// disabled machine would keep reacting to jackpots.
        /// </summary>
        void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type or a non-positive amount, the caller's callback runs
            // immediately so the spin flow continues without showing the jackpot game.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0) { onFinishedAction();  return; }

            playController.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            // The jackpot object is activated before it is initialized, so it is live when it
            // receives the win and the callback.
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        protected override void Awake()
        {
            base.Awake();

            // In win-BGM mode, the normal win track is set as soon as the machine wakes.
            if (isWinBgm)
            {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }

            // Registering here makes ChangeLanguage run whenever the locale changes.
            LanguageManager.Register(this);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // The locale code is used as an index, so freespinTxt must hold one sprite per locale,
            // in enum order.
            foreach (SpriteRenderer obj in freespinObj)
                obj.sprite = freespinTxt[(int)data.localeCode];

            toast.UpdateLocaleData(data.room5900NormToast, data.room5900FreeToast, data.room5900SpinningToast);
        }

        public GameObject[] customReelClimax 
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// Left empty, so no per-reel climax effect is played by this machine.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
        }

        public void ResetCustomReelClimax()
        {
            // Every climax frame is hidden, and an unassigned array is skipped.
            if(reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        protected override void ReadyToPlay()
        {
            // isLastLogin is cleared before the base class prepares play.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // The helper is built once and then reused, so the isWinBgm value at the first call
            // fixes its kind.
            if (customAudioV2 == null)
            {
                if (isWinBgm)
                {
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                }
                else
                {
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
                }
            }

            return customAudioV2;
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[]
            {
                "SettingContentV2",
                "JackpotManagerV5",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
        }

        public override int[] LineBetValues()
        {
            //We check if the configed bet amount for limited test account
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;

            return new int[]{
            1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000
        };
        }

        public override int TotalLines()
        {
            return 9;
        }

        /// <summary>
        /// Each row lists, for reels one to five, which of the three symbol rows the line passes
        /// through; for example, {0, 1, 2, 1, 0} dips from row 0 to row 2 at the middle reel and
        /// back.
        /// </summary>
        public override int[][] LineDefinition()
        {
            return new int[][]{
            new int[] {1, 1, 1, 1, 1},
            new int[] {0, 0, 0, 0, 0},
            new int[] {2, 2, 2, 2, 2},
            new int[] {0, 1, 2, 1, 0},
            new int[] {2, 1, 0, 1, 2},
            new int[] {0, 0, 1, 0, 0},
            new int[] {2, 2, 1, 2, 2},
            new int[] {1, 0, 0, 0, 1},
            new int[] {1, 2, 2, 2, 1}
        };
        }

        public override string JackpotName()
        {
            return GameServer.P060.JackpotName();
        }
    }
}
