/*
 * Sets up the room's 5-reel, 4-row, 40-line machine, giving the spin manager its layout, bet
 * values, big-win display and lazily created custom audio. While the machine is enabled it
 * subscribes to the jackpot trigger event and hands positive jackpots to jackpotGame. Language
 * changes swap the free-spin text sprites and the toast strings, and the climax frames light reels
 * one at a time.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using static ValbeTia.SlotMachine.OneSGameServer;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Component;
using DrataVik.Slot;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP062 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent = null;
        public JackpotGameManager jackpotGame = null;
        /// <summary>
        /// The spin manager scales this toast to zero during free spins and back to one on exit.
        /// </summary>
        [SerializeField] SlotGameToast toast = null;
        private Coroutine coinLoopBgm;
        /// <summary>
        /// Each renderer here gets the freespinTxt sprite at the index of the current locale code.
        /// </summary>
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;
        
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        AudioClip[] reelClimaxSoundSet;
        
        /// <summary>
        /// Created on first use by GetCustomAudioV2.
        /// </summary>
        ICustomAudioV2 customAudioV2;

        /// <summary>
        /// Paired with the unsubscribe in OnDisable, so only an enabled machine reacts to jackpot
        /// triggers.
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

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot or a non-positive amount, the callback runs at once and the jackpot
            // game is never shown.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            playController.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            if(isWinBgm) 
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);

            // Registration lets ChangeLanguage receive locale updates.
            ValbeTia.Utils.LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // Uses the first multi-source to play the big-win entry sound, then shows the spin
            // data's totalWin.
            audioManager.PlaySfx(audioManager.clip.enterFreeSpinSfx, audioManager.asMultiSource[0]);
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }
        
        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

        /// <summary>
        /// freespinTxt needs an entry for every locale code, because the code is used as an array
        /// index.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var obj in freespinObj)
                obj.sprite = freespinTxt[(int)data.localeCode];
            toast.UpdateLocaleData(data.room6100NormToast, data.room6100FreeToast, data.room6100SpinningToast);
        }
        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }
        /// <summary>
        /// Hides the previous reel's frame and shows this reel's, so the highlight moves one reel
        /// at a time, starting from reelIndex 1.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int ri = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[ri - 1].SetActive(false);
                reelClimaxFrame[ri].SetActive(true);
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
        /// <summary>
        /// Selects from the audio manager's reel climax sequences, using index 0 by default.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #region Override

        /// <summary>
        /// The spin manager's row loops and the 0 to 3 row values in LineDefinition both rely on
        /// this value.
        /// </summary>
        public override int Rows()
        {
            return 4;
        }

        protected override void ReadyToPlay()
        {
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        /// <summary>
        /// The choice between the win-BGM and the win-line variant is made once and then cached.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2()
        {
            if (customAudioV2 == null)
            {
                if(isWinBgm)
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                else
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
            }
            return customAudioV2;
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }
        #endregion

        public override int[] LineBetValues()
        {
            // A valid personal bet limit replaces the fixed list of eleven line bets.
            if (personalizeBetLimit.IsValid())
            {
                return personalizeBetLimit.lineBets;
            }

            return new int[] { 1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500 };
        }

        /// <summary>
        /// Matches the number of entries that LineDefinition returns.
        /// </summary>
        public override int TotalLines()
        {
            return 40;
        }

        /// <summary>
        /// Describe the position of each horizontal line
        /// </summary>
        /// <returns></returns>
        public override int[][] LineDefinition()
        {
            // Each inner array gives the row, from 0 to 3, that a line crosses on reels 0 to 4 in
            // order; for example { 0, 1, 2, 1, 0 } goes down to row 2 on the middle reel and back
            // up to row 0.
            return new int[][]
            {
                new int[] { 0, 0, 0, 0, 0 },
            new int[] { 1, 1, 1, 1, 1 },
            new int[] { 2, 2, 2, 2, 2 },
            new int[] { 3, 3, 3, 3, 3 },
            new int[] { 0, 0, 0, 1, 2 },
            new int[] { 3, 3, 3, 2, 1 },
            new int[] { 1, 1, 1, 2, 3 },
            new int[] { 2, 2, 2, 1, 0 },
            new int[] { 0, 1, 2, 2, 2 },
            new int[] { 3, 2, 1, 1, 1 },
            new int[] { 2, 1, 0, 0, 0 },
            new int[] { 1, 2, 3, 3, 3 },
            new int[] { 0, 1, 2, 1, 0 },
            new int[] { 3, 2, 1, 2, 3 },
            new int[] { 2, 1, 0, 1, 2 },
            new int[] { 1, 2, 3, 2, 1 },
            new int[] { 0, 1, 2, 3, 3 },
            new int[] { 3, 2, 1, 0, 0 },
            new int[] { 3, 3, 2, 1, 0 },
            new int[] { 0, 0, 1, 2, 3 },
            new int[] { 1, 0, 1, 2, 3 },
            new int[] { 2, 3, 2, 1, 0 },
            new int[] { 3, 2, 1, 0, 1 },
            new int[] { 0, 1, 2, 3, 2 },
            new int[] { 0, 0, 1, 2, 2 },
            new int[] { 3, 3, 2, 1, 1 },
            new int[] { 1, 1, 2, 3, 3 },
            new int[] { 2, 2, 1, 0, 0 },
            new int[] { 1, 2, 1, 0, 1 },
            new int[] { 2, 1, 2, 3, 2 },
            new int[] { 1, 0, 1, 2, 1 },
            new int[] { 2, 3, 2, 1, 2 },
            new int[] { 0, 1, 1, 1, 0 },
            new int[] { 3, 2, 2, 2, 3 },
            new int[] { 1, 0, 0, 0, 1 },
            new int[] { 2, 3, 3, 3, 2 },
            new int[] { 1, 2, 2, 2, 1 },
            new int[] { 2, 1, 1, 1, 2 },
            new int[] { 1, 2, 1, 2, 1 },
            new int[] { 2, 1, 2, 1, 2 }

            };
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(GameServer.P062);
        }
    }
}
