/*
 * Configures a nine-line slot room on top of SlotMachineP016. A static Room1500SpinManager event,
 * handled only while the component is enabled, opens the shared jackpot game after a one-second
 * delay. A win-sound picker reports its clip length through an out parameter. Per-reel climax
 * frames and climax clips are supplied for the effect and audio interfaces. The spinning sound
 * comes from the room's audio manager, or from the global SoundManager when none is set.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1500Moon : SlotMachineP016, ICustomEffect, ICustomAudio
    {

        public GameObject bigWinContent;
        public JackpotGameManagerV2 jackpotGame;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            Room1500SpinManager.OnTriggerJackpotEventRoom1500 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room1500SpinManager.OnTriggerJackpotEventRoom1500 -= InitializeJackpot;
        }

		/// <summary>
		/// Skips the jackpot and runs the callback right away when the type is NONE or the win is
		/// zero or less. Otherwise it hides the play panel and, one second later, activates the
		/// jackpot game and passes it the type, amount and callback.
		/// </summary>
		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
		{
			if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
			{
                onFinishedAction();
				return;    
			}

			float transitionDelay = 1f;

			SM_PlayControllerManager.Instance.ShowPanel(false);
			LeanTween.delayedCall(gameObject, transitionDelay, () => 
			{
				jackpotGame.gameObject.SetActive(true);
				jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
			});
		}

		public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom1500>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

		public override int TotalLines()
		{
			    return 9;
		}

        /// <summary>
        /// Sets length to the seconds the caller should allow. Exactly five of a kind takes
        /// priority and plays its own clip. In manual normal play, a big win plays nothing and
        /// reports bigWinSfx's length. Otherwise the tier follows totalWin against totalBet: with a
        /// bet of 50, a win of 30 uses lineSfx, 120 uses lineWin2Sfx, and 200 or more uses
        /// lineWin3Sfx.
        /// </summary>
        public void WinLineSfx(out float length)
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                length = audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    // Random.Range with int bounds excludes the upper bound, giving index 0, 1 or
                    // 2, so lineSfx needs at least three clips.
                    AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, 3)];
                    audioManager.asWinLine.clip = clip;
                    length = clip.length;
                    audioManager.asWinLine.Play();
                }
                else
                {
                    if (spinManager.inBigWin)
                    {
                        length = audioManager.clip.bigWinSfx.length;
                        // Returning here skips the Play call below, so no line clip starts during
                        // a big win.
                        return;
                    }

                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                        audioManager.asWinLine.clip = clip;
                        length = clip.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    audioManager.asWinLine.Play();
                }
            }
        }

        /// <summary>
        /// Returns the AudioSource that plays the spin clip; both paths pass true as the second
        /// argument.
        /// </summary>
        public override AudioSource PlaySpinningSfx()
        {
            if (audioManager != null)
            {
                return audioManager.PlayCustomSFXAudioSource(audioManager.clip.spinSfx, true);
            }
            else
            {
                return SoundManager.PlaySFX(SM_AudioManager.Instance.spinSfx, true);
            }
        }

        #region ICustomEffect's Implementation
        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// reelIndex must be 1 or more: frame reelIndex - 1 is hidden and frame reelIndex shown.
        /// With index 2, frame 1 turns off and frame 2 turns on.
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
        /// Turns off every climax frame; nothing happens when the array is null.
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

        /// <summary>
        /// Returns reelClimaxSequences[index] from the audio manager's clip set; the default index
        /// 0 gives the first sequence.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion
    }
}
