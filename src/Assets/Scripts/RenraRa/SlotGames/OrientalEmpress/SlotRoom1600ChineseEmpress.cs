/*
 * Runs a 50-line, 4-row room on SlotMachineP017. On the Room1600SpinManager jackpot event,
 * received only while enabled, it marks jackpot mode, plays an optional transition sound and
 * announces the JACKPOT mode. It then shows a red carpet animation before starting the room's
 * jackpot game. Win sounds use fixed clip indices for the higher tiers. ChangeLanguage swaps
 * free-spin sprites and toast texts, and the climax members toggle per-reel frames.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom1600ChineseEmpress : SlotMachineP017, ICustomEffect, ICustomAudio, ILanguageManager
    {
        public GameObject bigWinContent;
		public Room1600JackpotGame jackpotGame;
		/// <summary>
		/// Becomes true when a jackpot starts; Awake resets it to false.
		/// </summary>
		public bool inJackpotMode;
		public GameObject redcappetAnimation;
		public AudioClip jackpotTransitionSFX;

		[SerializeField] private SlotGameToast toast;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;
		[SerializeField] private AudioClip[] reelClimaxSoundSet;


        private void OnEnable()
        {
            Room1600SpinManager.OnTriggerJackpotEventRoom1600 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room1600SpinManager.OnTriggerJackpotEventRoom1600 -= InitializeJackpot;
        }

		/// <summary>
		/// A NONE type or a win of zero or less runs the callback at once. Otherwise the timeline
		/// from the event is: at 0 s the panel is hidden and the sound and mode change fire; at 1 s
		/// the red carpet is shown; at 3 s the jackpot game is activated and initialized; at 4.1 s
		/// the red carpet is hidden. The animation therefore overlaps the jackpot game by 1.1 s.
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

			// The transition sound is optional; a null clip simply skips it.
			if (jackpotTransitionSFX != null)
			{
				audioManager.PlaySfx(jackpotTransitionSFX, null, false);
			}

			SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.JACKPOT);
			LeanTween.delayedCall(gameObject, transitionDelay, () =>
			{
				redcappetAnimation.SetActive(true);

				LeanTween.delayedCall(jackpotGame.gameObject, 2f, () => 
				{
					jackpotGame.gameObject.SetActive(true);
					jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
				});

				LeanTween.delayedCall(redcappetAnimation, 3.1f, () => 
				{
					redcappetAnimation.SetActive(false);
				});
			});
		}

        protected override void Awake()
        {
            base.Awake();

			inJackpotMode = false;
			LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom1600>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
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
		/// Chooses and plays a win sound, returning its length through length. Free mode, autospin
		/// and manual wins below the bet pick lineSfx index 0 to 2, so lineSfx needs three clips.
		/// Wins from the bet up to under four times it always use lineWin2Sfx[0], and larger wins
		/// use lineWin3Sfx[0]. A manual big win plays nothing and reports bigWinSfx's length.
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
                        return;
                    }

                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, 3)];
                        audioManager.asWinLine.clip = clip;
                        length = clip.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[0];
                        length = audioManager.clip.lineWin2Sfx[0].length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[0];
                        length = audioManager.clip.lineWin3Sfx[0].length;
                    }
                    audioManager.asWinLine.Play();
                }
			}
		}

		/// <summary>
		/// freespinTxt is indexed by the locale code's numeric value, so its order must match the
		/// LocaleCode enum.
		/// </summary>
		public void ChangeLanguage(LanguageData data)
		{
			foreach (var each in freespinObj)
			{
				each.sprite = freespinTxt[(int)data.localeCode];
			}

			toast.UpdateLocaleData(data.room1600NormToast, data.room1600FreeToast, data.room1600SpinningToast);
		}

		#region ICustomEffect's Implementation
		public GameObject[] customReelClimax
		{
			get { return reelClimaxFrame; }
		}

		/// <summary>
		/// Needs reelIndex of at least 1: the previous reel's frame is hidden and this reel's frame
		/// shown.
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
		/// Returns the audio manager's climax sequence at index.
		/// </summary>
		public AudioClip GetClimaxSoundSet(int index = 0)
		{
			return audioManager.clip.reelClimaxSequences[index];
		}

		#endregion
    }
}
