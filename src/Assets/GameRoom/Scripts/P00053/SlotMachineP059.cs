/*
 * Configures a slot game with five reels and three rows on top of SlotMachineCore: bet steps, nine
 * paylines, required scene objects, the jackpot name, and localized free-spin sprites and toast
 * strings. While enabled, it listens to a static jackpot event on ReelSpinManagerV3 and passes
 * each jackpot result, with the caller's completion callback, to JackpotGameManager. Audio goes
 * through audioManager, which several methods cast to WinBgmGameAudioManager. It also goes through
 * an ICustomAudioV2 that is built on first use and whose variant depends on isWinBgm. Per-reel
 * climax frames are switched on and off as the climax effect moves along the reels.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    
    public class SlotMachineP059 : SlotMachineCore, ValbeTia.SlotMachine.Extra.ICustomEffect, ValbeTia.SlotMachine.Sound.ISupportCustomAudioV2, ILanguageManager
    {

        public GameObject bigWinContent;
        public ValbeTia.SlotMachine.Game.JackpotGameManager jackpotGame;

        [SerializeField]
        private ValbeTia.SlotMachine.Component.SlotGameToast toast;
        
        private Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;

        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;


        /// <summary>
        /// Subscribes when enabled. OnDisable removes the same handler, so the static event stops
        /// calling this machine once it is disabled.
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

        /// <summary>
        /// If there is no jackpot type or the amount is zero or less, the completion callback runs
        /// at once and nothing is shown. Otherwise the play panel is hidden, the BGM fades out, and
        /// the activated jackpot game receives the type, the amount and onFinishedAction.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            playController.ShowPanel(false);
            
            ((ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            // When isWinBgm is set, audioManager must be a WinBgmGameAudioManager because the cast
            // throws otherwise. Registering puts this ILanguageManager with LanguageManager, and
            // its ChangeLanguage updates the sprites and the toast.
            if(isWinBgm) ((ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            ValbeTia.Utils.LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // Plays the enter-free-spin clip on the first multi-source channel, then gives the
            // round's total win from slotdata to the big-win content.
            audioManager.PlaySfx(audioManager.clip.enterFreeSpinSfx, audioManager.asMultiSource[0], false);
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }
        
        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager)audioManager).WinBgmFadeInOut();
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }

        public override int[] LineBetValues()
        {
            // A valid personalized bet limit replaces the default list of thirteen line-bet steps,
            // which runs from 1 to 10000.
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }

        public override int TotalLines()
        {
            // Must equal the number of rows returned by LineDefinition, which is nine.
            return 9;
        }

        public override int[][] LineDefinition()
        {
            // Each row is one payline, and entry k gives the row index (0 to 2) used on reel k.
            // For example, {0,1,2,1,0} uses row 0 on the outer reels, row 1 on the second and
            // fourth reels, and row 2 on the middle reel.
            return new int[][]
            {
                new int[] {1, 1, 1, 1, 1},
                new int[] {0, 0, 0, 0, 0},
                new int[] {2, 2, 2, 2, 2},
                new int[] {0, 1, 2, 1, 0},
                new int[] {2, 1, 0, 1, 2},
                new int[] {0, 0, 1, 0, 0},
                new int[] {2, 2, 1, 2, 2},
                new int[] {1, 2, 2, 2, 1},
                new int[] {1, 0, 0, 0, 1}
            };
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P059);
        }
        
        public void ChangeLanguage(ValbeTia.Utils.LanguageData data){
	        // freespinTxt is indexed by the numeric localeCode, so it needs one sprite for each
	        // locale value. Every free-spin renderer gets the same sprite.
	        foreach(var sp in freespinObj) {
		        sp.sprite = freespinTxt[(int)data.localeCode];
	        }

	        // Passes the room5800 normal, free-spin and spinning toast texts from the language
	        // data.
	        toast.UpdateLocaleData(data.room5800NormToast, data.room5800FreeToast, data.room5800SpinningToast);
        }

        #region Climax Event
            public GameObject[] customReelClimax {
                get {
                    return reelClimaxFrame;
                }
            }

            /// <summary>
            /// Switches off the previous reel's frame and switches on this reel's frame. reelIndex
            /// is therefore expected to be at least 1 and inside the frame array.
            /// </summary>
            public void PlayCustomReelClimax(int reelIndex)
            {
                int currentClimax = reelIndex;
                
                if(reelClimaxFrame != null){
                    reelClimaxFrame[currentClimax - 1].SetActive(false);
                    reelClimaxFrame[currentClimax].SetActive(true);
                }
            }

            public void ResetCustomReelClimax()
            {
                // Switches every climax frame off, so no frame stays lit after the effect.
                if(reelClimaxFrame != null){
                    foreach(var item in reelClimaxFrame){
                        item.SetActive(false);
                    }
                }
            }

            public AudioClip GetClimaxSoundSet(int index = 0)
            {
                // Looks the clip up by index in the audio manager's shared clip set.
                return audioManager.clip.reelClimaxSequences[index];
            }
        #endregion
        
        protected override void ReadyToPlay()
        {
            // isLastLogin is cleared before the base ReadyToPlay runs.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        /// <summary>
        /// Built by GetCustomAudioV2 on its first call and reused after that.
        /// </summary>
        private ValbeTia.SlotMachine.Sound.ICustomAudioV2 customAudioV2;
        
        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        public Sound.ICustomAudioV2 GetCustomAudioV2()
        {
            // The variant is chosen once from isWinBgm on the first call. Later changes to
            // isWinBgm do not replace the cached instance.
            if (customAudioV2 == null)
            {
                if(isWinBgm) customAudioV2 = new ValbeTia.SlotMachine.Sound.WinBgmCustomAudioV2(audioManager, this);
                else customAudioV2 = new ValbeTia.SlotMachine.Sound.WinLineCustomAudioV2(audioManager, this);
            }
            
            return customAudioV2;
        }
        
    }
}
