/*
 * Defines the Room5000 machine as a 4-row, 6-reel layout with 50 pay lines and 11 line-bet steps,
 * plus the effects the spin manager calls into. While enabled it listens to ReelSpinManagerV3's
 * jackpot event and hands jackpots with a positive amount to JackpotGameManager. On a language
 * change it swaps the localized free-spin sprites and toast texts. It also switches reel climax
 * frames and lazily builds the custom audio helper that matches the win-music setting.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using OneSGameServer = ValbeTia.SlotMachine.OneSGameServer;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP051 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set when a jackpot game starts and cleared in Awake.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField]
        private SlotGameToast toast;

        private Coroutine coinLoopBgm;

        /// <summary>
        /// Each renderer receives the freespinTxt sprite at the index of the current locale code.
        /// </summary>
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        #region Climax Event

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        #endregion
        private ICustomAudioV2 customAudioV2;

        /// <summary>
        /// The subscription lasts only while enabled; OnDisable removes it, so a disabled machine
        /// ignores jackpot events.
        /// </summary>
        private void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        /// <summary>
        /// With no jackpot type or a non-positive amount, the finish callback runs at once.
        /// Otherwise the panel hides, the music fades and the jackpot game takes over, receiving
        /// the callback to run when it ends.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }
                return;
            }

            inJackpotMode = true;
            playController.ShowPanel(false);
            (audioManager as WinBgmGameAudioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction); 
        }
        
        /// <summary>
        /// With win music in use, the normal win loop starts right after base setup; registering
        /// with LanguageManager lets it call ChangeLanguage.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;

            if (isWinBgm)
            {
                (audioManager as WinBgmGameAudioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }

            LanguageManager.Register(this);
        }

        /// <summary>
        /// Shows slotdata.totalWin, which the spin manager sets before raising the big-win event.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();

            (audioManager as WinBgmGameAudioManager).WinBgmFadeInOut(false);
        }

        /// <summary>
        /// freespinTxt needs an entry for every locale code in use, because the code is cast
        /// straight to an array index.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var _sprite in freespinObj)
            {
                _sprite.sprite = freespinTxt[(int)data.localeCode];
            }

            toast.UpdateLocaleData(data.room5000NormToast, data.room5000FreeToast, data.room5000SpinningToast);
        }

        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }   

        /// <summary>
        /// Expects reelIndex from 1 to reelClimaxFrame.Length - 1, since it also reads the frame
        /// before it. For example, reelIndex 3 hides frame 2 and shows frame 3.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int i = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[i - 1].SetActive(false);
                reelClimaxFrame[i].SetActive(true);
            }
        }

        /// <summary>
        /// Hides every frame; a null array is skipped.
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

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #region override Methods
        /// <summary>
        /// Clears isLastLogin before the base readiness step.
        /// </summary>
        protected override void ReadyToPlay()
        {
            isLastLogin = false;
            base.ReadyToPlay();
        }
        #endregion
        #region Public Method
        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }
        #endregion
        #region interface
        /// <summary>
        /// Created on first request and then cached: WinBgmCustomAudioV2 when isWinBgm is set,
        /// WinLineCustomAudioV2 otherwise. A later change to isWinBgm does not replace it.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2()
        {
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
    
        #endregion

        /// <summary>
        /// Four rows per reel, so row indices in LineDefinition run from 0 to 3.
        /// </summary>
        public override int Rows()
        {
            return 4;
        }

        public override int Cols()
        {
            return 6;
        }

        /// <summary>
        /// Names of shared objects this machine asks the base class to provide.
        /// </summary>
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }

        /// <summary>
        /// Eleven line-bet steps in ascending order.
        /// </summary>
        public override int[] LineBetValues()
        {
            return new int[] {
                1, 2, 4, 10, 20, 40, 100, 200, 400, 1000, 2000
            };
        }

        public override int TotalLines()
        {
            return 50;
        }

        /// <summary>
        /// Each line lists one row index (0-3) per reel, for six reels left to right, and there are
        /// 50 lines to match TotalLines. For example, {0,1,2,2,1,0} steps from row 0 to row 2 on
        /// the third and fourth reels and back to row 0.
        /// </summary>
        public override int[][] LineDefinition()
        {
            return new int[][]
            {
                new int[]{1,1,1,1,1,1},//line _ 1
                new int[]{2,2,2,2,2,2},//line _ 2
                new int[]{0,0,0,0,0,0},//line _ 3
                new int[]{3,3,3,3,3,3},//line _ 4
                new int[]{0,1,2,2,1,0},//line _ 5
                new int[]{3,2,1,1,2,3},//line _ 6
                new int[]{1,2,3,3,2,1},//line _ 7
                new int[]{2,1,0,0,1,2},//line _ 8
                new int[]{0,1,0,0,1,0},//line _ 9
                new int[]{3,2,3,3,2,3},//line _ 10
                new int[]{1,0,1,1,0,1},//line _ 11
                new int[]{2,3,2,2,3,2},//line _ 12
                new int[]{1,2,1,1,2,1},//line _ 13
                new int[]{2,1,2,2,1,2},//line _ 14
                new int[]{0,0,1,1,0,0},//line _ 15
                new int[]{3,3,2,2,3,3},//line _ 16
                new int[]{1,1,2,2,1,1},//line _ 17
                new int[]{2,2,1,1,2,2},//line _ 18
                new int[]{2,2,3,3,2,2},//line _ 19
                new int[]{1,1,0,0,1,1},//line _ 20
                new int[]{1,2,2,2,2,1},//line _ 21
                new int[]{2,1,1,1,1,2},//line _ 22
                new int[]{1,0,0,0,0,1},//line _ 23
                new int[]{2,3,3,3,3,2},//line _ 24
                new int[]{3,2,2,2,2,3},//line _ 25
                new int[]{0,1,1,1,1,0},//line _ 26
                new int[]{2,0,0,0,0,2},//line _ 27
                new int[]{1,3,3,3,3,1},//line _ 28
                new int[]{3,1,1,1,1,3},//line _ 29
                new int[]{0,2,2,2,2,0},//line _ 30
                new int[]{2,2,0,0,2,2},//line _ 31
                new int[]{1,1,3,3,1,1},//line _ 32
                new int[]{0,0,2,2,0,0},//line _ 33
                new int[]{3,3,1,1,3,3},//line _ 34
                new int[]{3,3,0,0,3,3},//line _ 35
                new int[]{0,0,3,3,0,0},//line _ 36
                new int[]{3,2,1,0,0,0},//line _ 37
                new int[]{0,1,2,3,3,3},//line _ 38
                new int[]{0,0,0,1,2,3},//line _ 39
                new int[]{3,3,3,2,1,0},//line _ 40
                new int[]{2,1,0,0,0,0},//line _ 41
                new int[]{1,2,3,3,3,3},//line _ 42
                new int[]{0,0,0,0,1,2},//line _ 43
                new int[]{3,3,3,3,2,1},//line _ 44
                new int[]{3,2,1,1,1,1},//line _ 45
                new int[]{0,1,2,2,2,2},//line _ 46
                new int[]{1,1,1,1,2,3},//line _ 47
                new int[]{2,2,2,2,1,0},//line _ 48
                new int[]{1,3,0,0,3,1},//line _ 49
                new int[]{2,0,3,3,0,2},//line _ 50
            };
        }
        /// <summary>
        /// The jackpot name comes from the server's P051 game entry.
        /// </summary>
        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P051.JackpotName();
        }
    }
}
