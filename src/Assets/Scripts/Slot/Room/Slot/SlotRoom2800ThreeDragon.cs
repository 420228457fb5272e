/*
 * Sets up a 3×3 slot room with a timed jackpot transition, bet-relative win sounds, per-reel
 * climax frames and localized toast text. The spin manager's jackpot event is subscribed in
 * OnEnable and removed in OnDisable. InitializeJackpot returns control only through the callback
 * it receives: at once when there is no jackpot, or after the six-second transition. The sound
 * methods return clip lengths, which callers can use as wait times.
 */
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using System;
using ValbeTia.Utils;


namespace ValbeTia.SlotMachine
{
    public class SlotRoom2800ThreeDragon : SlotMachineP029, ICustomEffect, ICustomAudioV2, ILanguageManager
	{
        public GameObject bigWinContent;
		/// <summary>
		/// True only while the jackpot transition is running.
		/// </summary>
		public bool inJackpotMode;
		public GameObject jackpotTransition;
		public AudioClip jackpotTransitionAudio;

		[SerializeField] SlotGameToast toast;
						
		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;

		[SerializeField]
		private AudioClip[] reelClimaxSoundSet;

		void OnEnable()
		{
			// The event is reached through the type name, so the subscription is dropped in
			// OnDisable to keep it from calling a disabled room.
			Room2800SpinManager.OnTriggerJackpotEventRoom2800 += this.InitializeJackpot;
		}

	    protected override void OnDisable ()
		{
			base.OnDisable();
			Room2800SpinManager.OnTriggerJackpotEventRoom2800 -= this.InitializeJackpot;
		}

		void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
		{
            // Both paths invoke onFinishedAction, so the caller has to supply it for the game to
            // continue.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                // invoke the method that will continue the game flow here
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
			SM_PlayControllerManager.Instance.ShowPanel(false);

			audioManager.PlaySfx(jackpotTransitionAudio);
			jackpotTransition.SetActive(true);

			// perform smooth but violent shake here
			LeanTween.delayedCall(jackpotTransition, 1.5f, ()=> {
				// From 1.5 s the camera loops a 0.2 s nudge of 0.01 left and up.
				LeanTween.move (Camera.main.gameObject, new Vector3 (Camera.main.gameObject.transform.position.x - 0.01f, Camera.main.gameObject.transform.position.y + 0.01f, Camera.main.gameObject.transform.position.z), 0.2f).setLoopClamp ();
			});
			LeanTween.delayedCall(jackpotTransition, 4f, ()=> {
				// At 4 s the loop is cancelled and the camera snapped back to (0, 0, -10).
				LeanTween.cancel (Camera.main.gameObject);
				Camera.main.gameObject.transform.position = new Vector3 (0f, 0f, -10f);
			});

			LeanTween.delayedCall(jackpotTransition, 6f, ()=>{
				// At 6 s the transition is hidden and the game flow resumes.
				jackpotTransition.SetActive(false);
				inJackpotMode = false;
				onFinishedAction();
			});
		}

        protected override void Awake()
		{
			base.Awake ();
            // Starts outside the jackpot transition.
            inJackpotMode = false;

		    LanguageManager.Register(this);
        }

		public override void ShowBigWin ()
		{
			// Passes the spin's total win with a second argument of 0.
			bigWinContent.GetComponent<ICustomBigWin> ().ShowBigWinContent (spinManager.slotdata.totalWin, 0);
		}

		public override int Rows()
		{
			// Fixed reel layout of three rows by three columns.
			return 3;
		}
		public override int Cols()
		{
			return 3;
		}

        /// <summary>
        /// Returns the chosen clip's length. In free mode or autospin (count above 0 or equal to
        /// -1) it plays a random line clip at once. Otherwise it tiers the win against the bet:
        /// below the bet lineSfx, up to under four times lineWin2Sfx, higher lineWin3Sfx. With bet
        /// 100, a win of 350 picks lineWin2Sfx and 400 picks lineWin3Sfx.
        /// </summary>
        public float AllWinSfx()
        {
            float winAudDur = 0f;

            // Autospin always play lineWinSfx
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip winSfx = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = winSfx;
                audioManager.asWinLine.Play();

                return winSfx.length;
            }

            // <1X win AWS
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip winSfx = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = winSfx;
                winAudDur = winSfx.length;
            }
            // 1-3X win AWS
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                winAudDur = audioManager.asWinLine.clip.length;
            }
            // >3X win AWS
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                winAudDur = audioManager.asWinLine.clip.length;
            }

            // One Play call serves all three tiers.
            audioManager.asWinLine.Play();

            return winAudDur;
        }

        public float FiveOfAKindSfx()
        {
            // Anything but exactly five of a kind returns 0, so callers wait nothing.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                return audioManager.clip.fiveOfAKind.length;
            }

            return 0f;
        }

        /// <summary>
        /// Same tiers as AllWinSfx, except a big win returns the big-win clip length without
        /// playing anything here, both in autospin and normal play.
        /// </summary>
        public float GeneralWinSfx()
        {
            float winAudDur = 0f;

            // when facing autospin mode, always skip big win sfx because of continuous spinning with the same action
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if(spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }

                AudioClip winSfx = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = winSfx;
                audioManager.asWinLine.Play();

                return winSfx.length;
            }

            else if (spinManager.inBigWin)
            {
                // Big win sfx
                return audioManager.clip.bigWinSfx.length;
            }
            // <1X win AWS
            else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip winSfx = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = winSfx;
                winAudDur = winSfx.length;
            }
            // 1-3X win AWS
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                winAudDur = audioManager.asWinLine.clip.length;
            }
            // >3X win AWS
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                winAudDur = audioManager.asWinLine.clip.length;
            }

            audioManager.asWinLine.Play();

            return winAudDur;
        }

		/// <summary>
		/// Intentionally empty: there is no sound to stop.
		/// </summary>
		public void StopSfx()
		{
		}

	    public void ChangeLanguage(LanguageData data)
	    {
			toast.UpdateLocaleData(data.room2800NormToast, data.room2800FreeToast, data.room2800SpinningToast);
	    }

		public GameObject[] customReelClimax
		{
			get { return reelClimaxFrame; }
		}

		/// <summary>
		/// Moves the climax frame from the previous reel to reelIndex, so reelIndex must be at
		/// least 1 and below the frame count.
		/// </summary>
		public void PlayCustomReelClimax (int reelIndex)
		{
			int currentReel = reelIndex - 1;

			if (reelClimaxFrame != null)
            {
				reelClimaxFrame[currentReel].SetActive(false);
				reelClimaxFrame[reelIndex].SetActive(true);
            }
		}

		public void ResetCustomReelClimax()
		{
			// Hides every climax frame.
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
            // Looks the clip up by index in the audio manager's reelClimaxSequences.
            return audioManager.clip.reelClimaxSequences[index];
        }

    }
}
