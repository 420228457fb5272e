/*
 * Runs one slot machine: a five-reel, nine-line layout with its bet ladder, jackpot hand-off, reel
 * climax frames, localized free-spin sprites and toast text, and the audio helper it uses. When
 * enabled it listens for the spin manager's jackpot event and hands qualifying jackpots to the
 * jackpot game, passing the finish callback along. Audio behaviour depends on isWinBgm: it decides
 * in Awake whether the win BGM is set to loop, and which audio helper GetCustomAudioV2 creates.
 */
using System;
using static ValbeTia.SlotMachine.OneSGameServer;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP055 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public Game.JackpotGameManager jackpotGame;
        [SerializeField]
        private SlotGameToast toast;

        private Coroutine coinLoopBgm;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// Created lazily by GetCustomAudioV2 and then reused.
        /// </summary>
        private ICustomAudioV2 customAudioV2;

        private void OnEnable()
        {
            // The event is static, so OnDisable removes this handler again to stop a disabled
            // machine from receiving jackpot triggers.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // With no jackpot type or a non-positive amount, the callback runs at once and no
            // jackpot screen is shown.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();

                return;
            }

            // Hides the play panel and fades the BGM before the jackpot game takes over; that game
            // receives onFinishedAction and is left to call it.
            playController.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();

            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            // The component on bigWinContent that implements ICustomBigWin shows the spin's total
            // win.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        protected override void Awake()
        {
            base.Awake();
            // Win bgm must be looping
            if (isWinBgm)
            {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }

            LanguageManager.Register(this);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut();
        }

    	public void ChangeLanguage(LanguageData data)
    	{
            // Every free-spin renderer gets the same sprite, picked by the locale code's integer
            // value, so freespinTxt needs one entry per locale code.
            foreach(SpriteRenderer s in freespinObj)
                s.sprite = freespinTxt[(int)data.localeCode];

            toast.UpdateLocaleData(
                    data.room5400NormToast, data.room5400FreeToast, data.room5400SpinningToast
            );
	    }

        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        /// <summary>
        /// Moves the climax frame from the previous reel to this one, e.g. reelIndex 3 hides frame
        /// 2 and shows frame 3; reelIndex must be at least 1 and below the array length.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int reelNumber = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[reelNumber - 1].SetActive(false);
                reelClimaxFrame[reelNumber].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

	    protected override void ReadyToPlay()
	    {
            // Cleared before the base ReadyToPlay runs, so the base logic sees it as false.
            isLastLogin = false;
	        base.ReadyToPlay();
	    }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Which helper is built is fixed on the first call by isWinBgm; later changes to
            // isWinBgm do not replace it.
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

        public override int[] LineBetValues() {
            // A valid personalized limit replaces the fixed ladder of thirteen bets from 1 to
            // 10000.
            if (personalizeBetLimit.IsValid()) return personalizeBetLimit.lineBets;
            else return new int[]{1,2,5,10,20,50,100,200,500,1000,2000,5000,10000};
        }
        /// <summary>
        /// Matches the nine rows returned by LineDefinition.
        /// </summary>
        public override int TotalLines() { return 9; }
        public override int[][] LineDefinition() {
            // Each row gives, for each of the five reels, the symbol row 0 to 2 the line passes
            // through; new int[5] is all zeros, so line two is the top row, and {0,1,2,1,0} runs
            // from the top down to the bottom and back up.
            return new int[][] {
                new int[] {1,1,1,1,1},
                new int[5],
                new int[] {2,2,2,2,2},

                new int[] {0,1,2,1,0},
                new int[] {2,1,0,1,2},
                new int[] {0,0,1,0,0},
                new int[] {2,2,1,2,2},
                new int[] {1,2,2,2,1},
                new int[] {1,0,0,0,1}
            };
        }

        public override string JackpotName() { return GameServerExtension.JackpotName(GameServer.P055); }
    }
}
