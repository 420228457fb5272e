/*
 * Drives a 50-line, 4-row room on SlotMachineP015. Its win audio works by switching a win
 * background track on and scheduling it off again. Awake sets the win track, casts the free-spin
 * controller and starts an endless loop that plays a random environment voice-over every 120
 * seconds, unless a jackpot is running. The Room1400SpinManager jackpot event, received only while
 * enabled, opens the jackpot game after one second. coinLoopBgm holds the latest scheduled
 * switch-off so CancelCoinBgm can stop it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1400Safari : SlotMachineP015, ICustomEffect, ICustomAudio
    {
        public GameObject bigWinContent;
		public Room1400JackpotGame jackpotGame;
		public bool inJackpotMode;
        /// <summary>
        /// Set once in Awake from freeSpinPlayController; WinLineSfx reads its coin loop time.
        /// </summary>
        private Room1400FreeSpinController freeController;
        /// <summary>
        /// Handle of the most recent StopWinBgm coroutine. Starting a new one overwrites it, so
        /// only the latest can be cancelled.
        /// </summary>
        private Coroutine coinLoopBgm;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;


        private void OnEnable()
        {
            Room1400SpinManager.OnTriggerJackpotEventRoom1400 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

			Room1400SpinManager.OnTriggerJackpotEventRoom1400 -= InitializeJackpot;
        }

		/// <summary>
		/// A NONE type or a win of zero or less runs the callback at once. Otherwise it sets
		/// jackpot mode, which pauses the voice-over loop, hides the panel and starts the jackpot
		/// game after one second.
		/// </summary>
		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
		{
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
			{
                onFinishedAction();
				return;    
			}

            inJackpotMode = true;

			float transitionDelay = 1f;

			SM_PlayControllerManager.Instance.ShowPanel(false);
			LeanTween.delayedCall(gameObject, transitionDelay, () => 
			{
				jackpotGame.gameObject.SetActive(true);
				jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
			});
		}

		protected override void Awake()
        {
            base.Awake();

			inJackpotMode = false;
			WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
            // The cast throws InvalidCastException if freeSpinPlayController is not a
            // Room1400FreeSpinController.
            freeController = (Room1400FreeSpinController)freeSpinPlayController;
            // The loop never ends on its own; it waits 120 s before the first voice-over.
            StartCoroutine(PlaySpecialSfx(120f));
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom1400>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

		public override int TotalLines()
		{
			return 50;
		}

		public override int Rows()
		{
			return 4;
		}

		/// <summary>
		/// Sets length and schedules the win track. Five of a kind plays its clip and, outside a
		/// big win, runs the track for the free controller's coin loop time when entering free
		/// spins. Otherwise it uses the play controller's time plus 0.6 s; the + .6f binds only to
		/// that branch, so a 1.4 s loop gives 2.0 s. Free mode or autospin report a fixed 2 s.
		/// Manual big wins report bigWinSfx's length; other manual wins report 2 s and play
		/// asWinLine's current clip.
		/// </summary>
		public void WinLineSfx(out float length)
        {
			if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                if (!spinManager.inBigWin)
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    coinLoopBgm = this.StartCoroutine(StopWinBgm(spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : (playController as Room1400PlayController).CoinLoopTime() + .6f));
                }

                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                length = audioManager.clip.fiveOfAKind.length;
            }
			else 
			{
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    if (!spinManager.inBigWin)
                    {
                        WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                        coinLoopBgm = this.StartCoroutine(StopWinBgm(freeController.CoinLoopTime()));
                    }

                    length = 2f;
                }
                else
                {
                    if (spinManager.inBigWin)
                    {
                        length = audioManager.clip.bigWinSfx.length;
                        return;
                    }

                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    length = 2f;
                    float coinLoopLength = (playController as Room1400PlayController).CoinLoopTime() + .6f;
                    coinLoopBgm = this.StartCoroutine(StopWinBgm(coinLoopLength));
                    audioManager.asWinLine.Play();
                }
			}
        }

        /// <summary>
        /// Waits, then calls BgmFadeInOutWith with false, the counterpart of the true call made
        /// when the win began.
        /// </summary>
        private IEnumerator StopWinBgm(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        private IEnumerator PlaySpecialSfx(float waitTime)
        {
            while (true)
            {
                yield return new WaitForSeconds(waitTime);
                // Voice-overs are skipped, not delayed, while inJackpotMode is true.
                if(!inJackpotMode)
				    audioManager.EnvironmentSfx(audioManager.clip.environmentVoiceOvers[UnityEngine.Random.Range(0, audioManager.clip.environmentVoiceOvers.Length)], false);
            }
        }

        /// <summary>
        /// Stops the pending StopWinBgm so its false call never happens; does nothing if none has
        /// been started.
        /// </summary>
        public override void CancelCoinBgm()
        {
            if (coinLoopBgm != null)
            {
                StopCoroutine(coinLoopBgm);
            }
        }

        #region ICustomEffect's Implementation

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Hides frame reelIndex - 1 and shows frame reelIndex; reelIndex has to be at least 1.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int playIndex = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[playIndex - 1].SetActive(false);
                reelClimaxFrame[playIndex].SetActive(true);
            }

        }

        /// <summary>
        /// Turns off every climax frame; a null array is skipped.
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

        #endregion

        #region ICustomAudio's Implementation

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion
    }

}
