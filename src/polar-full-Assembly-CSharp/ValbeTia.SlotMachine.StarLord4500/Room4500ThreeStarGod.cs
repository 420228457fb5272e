/*
 * Room-level machine behaviour. It starts the jackpot game when the spin manager raises its
 * jackpot event, and it shows big-win content. It swaps localized free-spin artwork and toast
 * texts on language change and drives the per-reel climax frames. It also supplies the custom
 * audio helper the spin manager uses, built lazily according to isWinBgm.
 */
using DragonBones;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room4500ThreeStarGod : SlotMachineP046, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
	{
		public GameObject bigWinContent;
		public JackpotGameManager jackpotGame;
		public bool inJackpotMode;
		[SerializeField] private SlotGameToast toast;
		private Coroutine coinLoopBgm;
		public SpriteRenderer[] freespinObj;
		public Sprite[] freespinTxt;
		
		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;
		[SerializeField] private AudioClip[] reelClimaxSoundSet;
		private ICustomAudioV2 customAudioV2;

		private void OnEnable()
		{
			// Paired with the unsubscribe in OnDisable, so a disabled machine receives no jackpot
			// events.
			ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			
			ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;

			UnityFactory.factory.Clear(true);
		}

		/// <summary>
		/// With no jackpot or a non-positive amount, the finish callback runs at once. Otherwise
		/// the play panel is hidden, the music fades out and the jackpot game receives the callback
		/// to run later.
		/// </summary>
		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
		{
			if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
			{
				onFinishedAction();
				return;
			}

			inJackpotMode = true;
			SM_PlayControllerManager.Instance.ShowPanel(false);
			((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
			jackpotGame.gameObject.SetActive(true);
			jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
		}

		protected override void Awake()
		{
			base.Awake();
			inJackpotMode = false;
			if (isWinBgm)
			{
				((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
			}

			LanguageManager.Register(this);
		}
		
		public override void ShowBigWin()
		{
			bigWinContent.GetComponent<ICustomBigWin> ().ShowBigWinContent (spinManager.slotdata.totalWin, 0);
		}
        
        public override void CancelCoinBgm()
        {
	        GetCustomAudioV2().StopSfx();
	        ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

		public void ChangeLanguage(LanguageData data)
		{
			foreach (var freeSpin in freespinObj)
			{
				// The locale code's integer value indexes freespinTxt, so it needs one sprite per
				// locale in enum order.
				freeSpin.sprite = freespinTxt[(int)data.localeCode];   
			}
			
			toast.UpdateLocaleData(data.room4500NormToast, data.room4500FreeToast, data.room4500SpinningToast);
		}
		
		public GameObject[] customReelClimax { get { return reelClimaxFrame; } }
		
		/// <summary>
		/// Hides the previous reel's frame and shows this one's, so reelIndex must be at least 1;
		/// for example, 3 hides frame 2 and shows frame 3.
		/// </summary>
		public void PlayCustomReelClimax(int reelIndex)
		{
			var reelNumber = reelIndex;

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
				for (int count = 0; count < reelClimaxFrame.Length; count++)
				{
					reelClimaxFrame[count].SetActive(false);
				}
			}
		}
		
		public AudioClip GetClimaxSoundSet(int index = 0)
		{
			return audioManager.clip.reelClimaxSequences[index];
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
		/// Built on first call and cached afterwards, so isWinBgm is read only once to pick the
		/// variant.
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
	}
}
