/*
 * Runs the presentation of a dragon room on top of SlotMachineP021. A jackpot event from the
 * room's spin manager starts a transition with a sound, two particle bursts and a dragon effect,
 * and the jackpot game begins once the transition animation time has passed. Awake clears the
 * jackpot flag, registers for language changes, caches the dragon effect used in that transition,
 * and adjusts cameras, backgrounds and the toast for narrower screens. The room reports 50 lines
 * and 4 rows, picks win sounds by win-to-bet tier, moves a reel-climax frame, and switches
 * free-spin and title art by locale.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom2000Dragon : SlotMachineP021, ICustomEffect, ICustomAudioV2, ILanguageManager {

		// Big win sequence
		public GameObject bigWinContent;

	        public FlipThreeJackpotGame jackpotGame; 
		/// <summary>
		/// Set to true when a real jackpot starts, and cleared in Awake.
		/// </summary>
		public bool inJackpotMode;
		public AudioClip jackpotTransitionAudio;
		
		/* Particle effect for flying dragon*/
		public ParticleSystem burstParticleLeft;
		public ParticleSystem burstParticleRight;
		/// <summary>
		/// Cached in Awake, so InitializeJackpot depends on Awake having run first.
		/// </summary>
		private Room2000DragonEffect dragonEffect;

		[SerializeField]
		private SlotGameToast toast;

		// Screen Ratio Scaling
		[Header("Screen Ratio Scaling")]
		public Camera mainCamera;
		public Camera dragonCamera;
		public Camera wildCamera;
		public GameObject dragonWild;
		public GameObject normalBg;
		public GameObject fsBg;
		public GameObject titleCN;
		public GameObject titleEn;

		public SpriteRenderer[] freespinObj;
		/// <summary>
		/// Indexed by the integer value of LocaleCode, so the array order must follow that enum.
		/// Every renderer in freespinObj gets the same sprite.
		/// </summary>
		public Sprite[] freespinTxt;
		
		[Header("Climax Event")]
		public GameObject[] reelClimaxFrame;
		[SerializeField]
		AudioClip[] reelClimaxSoundSet;

		/// <summary>
		/// Attached while the room is enabled and removed in OnDisable, so a disabled room does not
		/// react to jackpots.
		/// </summary>
		private void OnEnable()
		{
		   	// bonus game jackpot
			Room2000SpinManager.OnTriggerJackpotEventRoom2000 += this.InitializeJackpot; 
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();

			Room2000SpinManager.OnTriggerJackpotEventRoom2000 -= this.InitializeJackpot;
		}

		// Jackpot Game
		private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
		{
		   // Same early exit as the jackpot guard: with no jackpot type or no positive amount, the
		   // callback runs at once and none of the transition starts.
		   if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
		   {
		   	onFinishedAction();
		   	return;
		   }

		   inJackpotMode = true;
		   
		   SM_PlayControllerManager.Instance.ShowPanel(false);
		   audioManager.PlaySfx(jackpotTransitionAudio);

		   burstParticleLeft.gameObject.SetActive(true);
		   burstParticleLeft.Play();
		   burstParticleRight.gameObject.SetActive(true);
		   burstParticleRight.Play();
			
		   dragonEffect.PlayTransitionEffect();
		   
		   // The wait equals the dragon's Transition animation time, so the particles stay on for
		   // the whole transition and the jackpot game starts as it ends. Unlike the 1900 room's
		   // jackpot code, this call does not activate jackpotGame's object.
		   LeanTween.delayedCall(gameObject,  Room2000FlyingDragonController.GetAnimationTime(Room2000FlyingDragonController.FlyingDragonAnimation.Transition), () =>
		   {
		   	burstParticleLeft.gameObject.SetActive(false);
		   	burstParticleRight.gameObject.SetActive(false);
		   	
		      jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
		   });
                }
		
		protected override void Awake()
		{
			base.Awake();

			inJackpotMode = false;
            
			// LOCALE SETTINGS
			LanguageManager.Register(this);
                        // Must be fetched before any jackpot event, because InitializeJackpot
                        // calls PlayTransitionEffect on it.
                        dragonEffect = Room2000DragonEffect.GetInstance();
                        
			// Screen Ratio Scaling
			titleEn.transform.parent.gameObject.SetActive(false);
			// The title's parent is hidden first and shown again only when the rounded main camera
			// aspect is below the rounded 1.5. That branch also sets the main and wild cameras to
			// orthographic size 1.375, moves the dragon camera, shrinks both backgrounds to 65%
			// and moves the toast.
			if (ScaleToScreen.RoundUpRatio(Camera.main.aspect) < ScaleToScreen.RoundUpRatio(1.5f))
			{
				titleEn.transform.parent.gameObject.SetActive(true);
				mainCamera.orthographicSize = 1.375f;
				wildCamera.orthographicSize = 1.375f;
				dragonCamera.transform.localPosition = new Vector3(-100, 0, -0.69f);
				normalBg.transform.localScale = new Vector3(0.65f, 0.65f, 1);
				fsBg.transform.localScale = new Vector3(0.65f, 0.65f, 1);
				toast.gameObject.transform.localPosition = new Vector3(0, -21.5f, 91.3f);
			}
		}
		
		public override  void ShowBigWin() 
		{
			bigWinContent.GetComponent<CustomBigWinRoom2000>().ShowBigWinContent(spinManager.slotdata.totalWin);
		}
		
		/// <summary>
		/// Fixed at 50 lines for this room; Rows below fixes 4 rows, both overriding the base
		/// values.
		/// </summary>
		public override int TotalLines()
		{
			return 50;
		}
		
		public override int Rows()
		{
			return 4;
		}
		
		#region Audio

		public float AllWinSfx()
		{
			float GeneralWinAudioLength = 0;
			// In free spins or auto spin a random line clip plays. Otherwise, a win under the bet
			// gets a line clip, a win from the bet up to just under four times the bet gets a mid
			// clip, and anything higher gets a huge clip.
			if (spinManager.currentMode == SlotMachineCore.GameMode.FREESPIN ||
				    spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
			{
					// play line sfx
					AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
					audioManager.asWinLine.clip = clip;
					audioManager.asWinLine.Play();
					return clip.length;
			}
			else
			{
				if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet )
				{
					// play line sfx
					AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
					audioManager.asWinLine.clip = clip;

					GeneralWinAudioLength = clip.length;
				}
				else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
				         spinManager.slotdata.totalWin < spinManager.slotdata.totalBet*4)
				{
					// play mid win sfx
					audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
					GeneralWinAudioLength = audioManager.asWinLine.clip.length;
				}
				else
				{
					// play huge win sfx
					audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
					GeneralWinAudioLength = audioManager.asWinLine.clip.length;
				}

				audioManager.asWinLine.Play();
				return GeneralWinAudioLength;
			}
		}
		
		public float FiveOfAKindSfx()
		{
			if (spinManager.slotdata.totalWinOfAKind == 5)
			{
				audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
				return audioManager.clip.fiveOfAKind.length;
			}

			return 0;
		}

		public float GeneralWinSfx()
		{
			float GeneralWinAudioLength = 0;
			
			// Same tiers as AllWinSfx, except that during a big win either branch plays nothing
			// here and only returns bigWinSfx's length.
			if (spinManager.currentMode == SlotMachineCore.GameMode.FREESPIN ||
			    spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
			{
				if (spinManager.inBigWin)
				{
					// play big win sfx
					return audioManager.clip.bigWinSfx.length;
				}
				else
				{
					// play line sfx
					AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
					audioManager.asWinLine.clip = clip;
					audioManager.asWinLine.Play();
					return clip.length;
				}
			}
			else
			{
				if (spinManager.inBigWin)
				{
					// play big win sfx
					return audioManager.clip.bigWinSfx.length;
				}
				else
				{
					if (spinManager.slotdata.totalWin >= 0 &&
					    spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
					{
						// play line sfx
						AudioClip clip = audioManager
							.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
						audioManager.asWinLine.clip = clip;

						GeneralWinAudioLength = clip.length;
					}
					else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
					         spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet*4))
					{
						// play mid win sfx
						audioManager.asWinLine.clip =
							audioManager.clip.lineWin2Sfx[
								UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
						GeneralWinAudioLength = audioManager.asWinLine.clip.length;
					}
					else
					{
						// play huge win sfx
						audioManager.asWinLine.clip =
							audioManager.clip.lineWin3Sfx[
								UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
						GeneralWinAudioLength = audioManager.asWinLine.clip.length;
					}

					audioManager.asWinLine.Play();
					return GeneralWinAudioLength;
				}
			}
		}

		public void StopSfx()
		{
			// reserved
		}
		#endregion

		// Language Changer
		public void ChangeLanguage(LanguageData data)
		{
		        foreach (var txt in freespinObj)
		        {
		                // freespinTxt needs an entry for every LocaleCode value that can arrive
		                // here, or this index throws.
		                txt.sprite = freespinTxt[(int)data.localeCode];
		        }
		        
		        // A locale that is neither CN nor EN hides both titles. titleEn also stays unseen
		        // on wider screens, because Awake leaves its parent inactive.
		        titleCN.SetActive(data.localeCode == LocaleCode.CN);
		        titleEn.SetActive(data.localeCode == LocaleCode.EN);
		        
                        toast.UpdateLocaleData(data.room2000NormToast, data.room2000FreeToast, data.room2000SpinningToast);
		}

		#region IReelClimax
                
		public GameObject[] customReelClimax
		{
			get
			{
				return reelClimaxFrame;
			}
		}
                
		/// <summary>
		/// reelIndex must be at least 1 and below the frame count, since the frame before it is
		/// hidden and the frame at it is shown.
		/// </summary>
		public void PlayCustomReelClimax(int reelIndex)
		{
			int count = reelIndex;
			if (reelClimaxFrame != null)
			{
				reelClimaxFrame[count - 1].SetActive(false);
				reelClimaxFrame[count].SetActive(true);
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

		/// <summary>
		/// Throws IndexOutOfRangeException if index falls outside the audio manager's
		/// reelClimaxSequences.
		/// </summary>
		public AudioClip GetClimaxSoundSet(int index = 0)
		{
			// !! Make sure the audioclip order in the audiomanagerV2 is the same
			return audioManager.clip.reelClimaxSequences[index];
		}

		#endregion
	}
}
