/*
 * Defines one slot machine on top of SlotMachineCore: 40 paylines over 4 rows, default line bets,
 * the jackpot name and required objects. It also provides the room's jackpot, big-win, language,
 * reel-climax and audio hooks. Jackpot triggers and free-spin info arrive through static events
 * subscribed in OnEnable and removed in OnDisable. The jackpot path hides the play panel, fades
 * the music and hands the finish callback to JackpotGameManager. The custom audio helper is
 * created on first request, and a subclass adds a logging DoSpin override.
 */
using System;
using UnityEngine;
using DrataVik;
using DrataVik.Slot;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class SlotMachineP054 : SlotMachineCore, ICustomEffect,ISupportCustomAudioV2, ILanguageManager
	{
		public GameObject bigWinContent;	
		public JackpotGameManager jackpotGame;
		/// <summary>
		/// Set to true when a jackpot game starts and cleared in Awake; no other code in this class
		/// changes it.
		/// </summary>
		public bool inJackpotMode = false;
		[SerializeField] private SlotGameToast toast;
        public tk2dTextMesh muliplierTxt;
        public tk2dTextMesh freeSpinTxt;
        public tk2dTextMesh scatterBonusTxt;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;

		
        [SerializeField] AudioClip[] reelClimaxSoundSet;

		protected override void Start()
		{
			base.Start();
		}

		private void OnEnable()
		{
			// These are static events, so both handlers are removed again in OnDisable to keep a
			// disabled machine from still receiving them.
			ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
			Room5300SpinManager.OnAssignFreeSpinInfo += AssignScatterBonusTxt;
		
			
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Room5300SpinManager.OnAssignFreeSpinInfo -= AssignScatterBonusTxt;
			ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
		}

		private void  InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction=null)
		{
			// No jackpot type or a non-positive amount skips the jackpot game and reports
			// completion at once through onFinishedAction.
			if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)			
			{
				onFinishedAction();
				return;
			}
			
			inJackpotMode = true;		
			playController.ShowPanel(false);				
			((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
			jackpotGame.gameObject.SetActive(true);
			jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
		}
		public override void ShowBigWin ()
		{
			// Only the spin's total win is passed; the second argument is always 0.
			bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(this.spinManager.slotdata.totalWin, 0);
		}

		//events
		protected override void Awake ()
		{
			// inJackpotMode is reset on each Awake, and the normal win BGM is selected only for
			// win-BGM machines.
			base.Awake ();

			inJackpotMode = false;
			if (isWinBgm)
			{
				((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
			}

			LanguageManager.Register(this);
		}

		#region CLEANUP

		public override void CancelCoinBgm ()
		{
			// Treats audioManager as a WinBgmGameAudioManager whatever isWinBgm is, so it must be
			// one.
			GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
		}

		public void ChangeLanguage (LanguageData data)
		{
            foreach (SpriteRenderer child in freespinObj)
            {
                // freespinTxt is indexed by the LocaleCode value, so its sprites must follow the
                // enum's order.
                child.sprite = freespinTxt[(int)data.localeCode];
            }
			toast.UpdateLocaleData(data.room5300NormToast, data.room5300FreeToast, data.room5300SpinningToast);                                                
		}
		#endregion

		public GameObject[] customReelClimax
		{
			get { return reelClimaxFrame; }
		}

		public void PlayCustomReelClimax(int reelIndex)
		{
			int currentReel = reelIndex;

			if (reelClimaxFrame != null)
			{
				// Hides the previous reel's frame and shows this reel's, so reelIndex must be at
				// least 1 and below the array length; for example, 3 hides frame 2 and shows frame
				// 3.
				reelClimaxFrame[currentReel - 1].SetActive(false);
				reelClimaxFrame[currentReel].SetActive(true);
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
			// The clip comes from audioManager's reelClimaxSequences, not from reelClimaxSoundSet.
			return audioManager.clip.reelClimaxSequences[index];
		}


		#region CONTENT-RELATED

		protected override void ReadyToPlay ()
		{
			isLastLogin = false;
			base.ReadyToPlay ();			
		}

		//toast popup
		public GameObject ToastMessageObject ()
		{
			return this.toast.gameObject;
		}

		#endregion

		#region CUSTOM V2 SOUND AUDIO INTERFACE IMPLEMENTATION

		ICustomAudioV2 customAudioV2 = null;

		public ICustomAudioV2 GetCustomAudioV2()
		{
			// Built on the first call and cached. Its type depends on isWinBgm at that moment, so
			// a later change to isWinBgm does not switch it.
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

		protected override string[] GetSlotMachineRequiredObjects ()
		{
			return new string[] {
				"SettingContentV2",
				"JackpotManagerV5",
				"TopJackpotManagerV3",
				"TopBarV4",
				"TransparentMaskV2"
			};
		}

		#endregion



		#region SLOT CHARACTERISTIC

		public override int[] LineBetValues()
		{
			// A valid personalized limit replaces the default table of 11 line bets.
			if (personalizeBetLimit.IsValid())
			{
				return personalizeBetLimit.lineBets;
			}
			else
			{
				return new int[] {1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500};
			}
		}

		public override int TotalLines()
		{
			return 40;
		}

		public override int Rows()
		{
			return 4;
		}

		public override int[][] LineDefinition()
		{
			//reel count here has both vertical and horizontal index of icon/win pos
			//beware of counting start from 0!

			int[] line1 = new int[] { 1, 1, 1, 1, 1 };
			// Each array gives, for each of five reels from left to right, the row index (0 to 3)
			// the line passes through. Position in lines sets the line number; for example, line5
			// {1,2,3,2,1} reaches row 3 on the middle reel. The 40 entries match TotalLines, and
			// the row values fit Rows.
			int[] line2 = new int[] { 2, 2, 2, 2, 2 };
			int[] line3 = new int[] { 0, 0, 0, 0, 0 };
			int[] line4 = new int[] { 3, 3, 3, 3, 3 };
			int[] line5 = new int[] { 1, 2, 3, 2, 1 };
			int[] line6 = new int[] { 2, 1, 0, 1, 2 };
			int[] line7 = new int[] { 0, 0, 1, 2, 3 };
			int[] line8 = new int[] { 3, 3, 2, 1, 0 };
			int[] line9 = new int[] { 1, 0, 0, 0, 1 };
			int[] line10 = new int[] { 2, 3, 3, 3, 2 };
			int[] line11 = new int[] { 0, 1, 2, 3, 3 };
			int[] line12 = new int[] { 3, 2, 1, 0, 0 };
			int[] line13 = new int[] { 1, 0, 1, 2, 1 };
			int[] line14 = new int[] { 2, 3, 2, 1, 2 };
			int[] line15 = new int[] { 0, 1, 0, 1, 0 };
			int[] line16 = new int[] { 3, 2, 3, 2, 3 };
			int[] line17 = new int[] { 1, 2, 1, 0, 1 };
			int[] line18 = new int[] { 2, 1, 2, 3, 2 };
			int[] line19 = new int[] { 0, 1, 1, 1, 0 };
			int[] line20 = new int[] { 3, 2, 2, 2, 3 };
			int[] line21 = new int[] { 1, 1, 2, 3, 3 };
			int[] line22 = new int[] { 2, 2, 1, 0, 0 };
			int[] line23 = new int[] { 1, 1, 0, 1, 1 };
			int[] line24 = new int[] { 2, 2, 3, 2, 2 };
			int[] line25 = new int[] { 1, 2, 2, 2, 3 };
			int[] line26 = new int[] { 2, 1, 1, 1, 0 };
			int[] line27 = new int[] { 0, 0, 1, 0, 0 };
			int[] line28 = new int[] { 3, 3, 2, 3, 3 };
			int[] line29 = new int[] { 0, 1, 2, 2, 3 };
			int[] line30 = new int[] { 3, 2, 1, 1, 0 };
			int[] line31 = new int[] { 0, 0, 0, 1, 2 };
			int[] line32 = new int[] { 3, 3, 3, 2, 1 };
			int[] line33 = new int[] { 1, 0, 0, 1, 2 };
			int[] line34 = new int[] { 2, 3, 3, 2, 1 };
			int[] line35 = new int[] { 0, 1, 1, 2, 3 };
			int[] line36 = new int[] { 3, 2, 2, 1, 0 };
			int[] line37 = new int[] { 1, 0, 1, 2, 3 };
			int[] line38 = new int[] { 2, 3, 2, 1, 0 };
			int[] line39 = new int[] { 0, 1, 2, 3, 2 };
			int[] line40 = new int[] { 3, 2, 1, 0, 1 };

			int[][] lines = new int[][]{
				line1,
				line2,
				line3,
				line4,
				line5,
				line6,
				line7,
				line8,
				line9,
				line10,
				line11,
				line12,
				line13,
				line14,
				line15,
				line16,
				line17,
				line18,
				line19,
				line20,
				line21,
				line22,
				line23,
				line24,
				line25,
				line26,
				line27,
				line28,
				line29,
				line30,
				line31,
				line32,
				line33,
				line34,
				line35,
				line36,
				line37,
				line38,
				line39,
				line40
			};

			return lines;
		}

		public override string JackpotName()
		{
			return GameServerExtension.JackpotName(OneSGameServer.GameServer.P054);
		}

        private void AssignScatterBonusTxt(int scatterAmount, int freeSpinAmount, int multiplierAmount)
        {
            // Amounts below 10,000 are shown as is. Up to 999,999 they become truncated thousands
            // (25,750 gives 25k), and from 1,000,000 truncated millions (2,500,000 gives 2M).
            // Negative amounts take the first branch.
            if (scatterAmount < 10000)
            {
                scatterBonusTxt.text = scatterAmount.ToString();
            }
            else if (scatterAmount >= 10000 && scatterAmount < 1000000)
            {
                int divideBy = scatterAmount / 1000;
                scatterBonusTxt.text = divideBy.ToString() + "k";
            }
            else
            {
                var divideBy = scatterAmount / 1000000;
                scatterBonusTxt.text = divideBy.ToString() + "M";
            }
            freeSpinTxt.text = freeSpinAmount.ToString();
            muliplierTxt.text = multiplierAmount.ToString();
        }
		#endregion
	}
    /// <summary>
    /// Logs a warning before each spin and otherwise behaves as SlotMachineP054.
    /// </summary>
    public class SlotRoom5300PopKitten : SlotMachineP054, ISlotGame
    {
        public override void DoSpin()
        {
			Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
