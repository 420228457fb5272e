/*
 * Configures one slot machine with 3 rows and 1 line and connects it to shared systems. It listens
 * for the spin manager's jackpot event to start the jackpot mini-game, swaps the localized
 * free-spin sprites and toast text on language change, drives per-reel climax frames, and supplies
 * a lazily created custom audio object. The jackpot subscription is added in OnEnable and removed
 * in OnDisable, so only an enabled machine reacts to jackpots.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3900FiveMonkey : SlotMachineP040, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
		public bool inJackpotMode = false;
        
        [SerializeField]
        private SlotGameToast toast;
       
        private Coroutine coinLoopBgm = null;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;
        private ICustomAudioV2 customAudioV2;

        private void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // With no jackpot or a non-positive amount, the finish callback runs at once and must
            // not be null in that case. Otherwise the play panel is hidden and the jackpot game
            // receives the callback to call when it ends.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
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

            WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm);
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // Reads slotdata.totalWin, which Room3900SpinManager sets to the spin's coin win just
            // before calling ShowBigWin.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }  

        public override int Rows()
        {
            // Row count that the spin manager loops over when scanning reel cells.
            return 3;
        }

        public override int TotalLines()
        {
            return 1;
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var txtMesh in freespinObj)
            {
                // freespinTxt is indexed by the locale code's numeric value, so its entries must
                // follow that order and cover every code.
                txtMesh.sprite = freespinTxt[(int)data.localeCode];
            }
            
            toast.UpdateLocaleData(data.room3900NormToast, data.room3900FreeToast, data.room3900SpinningToast);   
        }  
 
        public GameObject[] customReelClimax
        {
            get { return this.reelClimaxFrame; }
        }

        public void PlayCustomReelClimax(int reelIndex)
        {
			// reelIndex must be at least 1 and below reelClimaxFrame.Length. The previous reel's
			// frame is turned off and this one on, so the climax frame moves one reel along; for
			// example, reelIndex 3 hides frame 2 and shows frame 3.
			int reelNumber = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[reelNumber -1].SetActive(false);
                reelClimaxFrame[reelNumber].SetActive(true);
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

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // The clip comes from the audio manager's reelClimaxSequences, and index defaults to
            // the first entry.
            return audioManager.clip.reelClimaxSequences[index];
        }       

        protected override void ReadyToPlay()
        {
            // isLastLogin is cleared before the base setup runs.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created on the first request and reused after that; the spin manager reaches it
            // through ISupportCustomAudioV2 for the five-of-a-kind and general win sounds.
            if (customAudioV2 == null)
            {
                customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
            }
            return customAudioV2;
        }
    }
}
