/*
 * Room controller built on SlotMachineP039 that adds a jackpot mini-game, custom big-win content,
 * reel climax frames, localized free-spin text and win background-music handling. While enabled it
 * listens to the room spin manager's jackpot event; a real jackpot hides the play panel, starts
 * jackpotGame with the completion callback and fades the background music out. Awake finds the bet
 * multiply manager, selects the normal win BGM and registers for language changes. ReadyToPlay
 * then applies the saved bet before the base start-up.
 */
using System;
using DG.Tweening;
using ValbeTia.Utils;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using UnityEngine.EventSystems;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Component;
using ValbeTia;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
    public class SlotRoom3800India : SlotMachineP039, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
	{
		public GameObject bigWinContent;
		public JackpotGameManager jackpotGame;
		public bool inJackpotMode;

        [SerializeField]
        SlotGameToast toast;


        private Room3800BetMultiplyManager betManager3800;

		/// <summary>
		/// The event is static, so it keeps a reference to this room until the matching removal in
		/// OnDisable runs.
		/// </summary>
		void OnEnable() {
            Room3800SpinManager.OnTriggerJackpotEventRoom3800 += InitializeJackpot;
		}

        protected override void OnDisable() {
            base.OnDisable();

            Room3800SpinManager.OnTriggerJackpotEventRoom3800 -= InitializeJackpot;
        }

        /// <summary>
        /// With type NONE or an amount of zero or less, only the callback runs; otherwise the
        /// callback is passed on to jackpotGame, which becomes responsible for calling it.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction=null) {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0) {
                onFinishedAction();
                return;
            }

			inJackpotMode = true;
			playController.ShowPanel(false);
			jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);

            ((Room3800AudioManager)audioManager).PlayBGMFadeOut();
        }

        protected override void Awake() {
            base.Awake();

            // Starts each room outside jackpot mode; only InitializeJackpot sets it to true here.
            inJackpotMode = false;

            betManager3800 = FindObjectOfType<Room3800BetMultiplyManager>();

            // Pairs with CancelCoinBgm, which fades the same win BGM through
            // WinBgmGameAudioManager.
            WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);

            LanguageManager.Register(this);
        }

        Coroutine coinLoopBgm;

        public override void ShowBigWin() {

            // bigWinContent must carry a component implementing ICustomBigWin; the whole spin's
            // total win is passed with zero as the second argument.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);

        }
        public override void CancelCoinBgm()
        {
            // Stopping sound effects goes through GetCustomAudioV2, so this also creates the
            // shared audio helper on first use.
            GetCustomAudioV2().StopSfx();
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }


		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;
		[SerializeField] AudioClip[] reelClimaxSoundSet;

        ICustomAudioV2 customAudioV2;

        //== ICustomEffect ==//
        public GameObject[] customReelClimax {
            get { return reelClimaxFrame; }
        }
        /// <summary>
        /// Hides the previous reel's frame and shows this one, e.g. reelIndex 2 hides frame 1 and
        /// shows frame 2; reelIndex must be at least 1 and below the array length.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = (reelIndex);

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }

        /// <summary>
        /// Turns off every climax frame, regardless of which one PlayCustomReelClimax last showed.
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
            // Reads the clip list from the audio manager, using the first sequence when no index
            // is given.
            return audioManager.clip.reelClimaxSequences[index];
        }

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var x in freespinObj) {
                // The locale code is used as an array index, so freespinTxt must hold one sprite
                // per locale in code order; every free-spin renderer receives the same sprite.
                x.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room3800NormToast, data.room3800FreeToast, data.room3800SpinningToast);
        }

        protected override void ReadyToPlay() {

            // Passes the stored bet minus one, e.g. betValue 3 passes 2, before base.ReadyToPlay
            // runs the shared start-up.
            betManager3800.GameMultiply(spinManager.slotdata.betValue - 1, true);
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created once, on first request, and reused afterwards by CancelCoinBgm and any other
            // caller.
            if(customAudioV2 == null)
            {
                customAudioV2 = new WinBgmCustomAudioV2(this.audioManager, this);
            }

            return customAudioV2;
        }
    }
}
