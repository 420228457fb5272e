/*
 * Overlays an expanding-wild animation, using Unity Animator and SpriteRenderer components, on any
 * reel whose every visible row shows the wild symbol. Awake caches the slot machine and the audio
 * manager, and Init resets icons and hides the overlays. CheckAndActive or CheckAndExpand turns on
 * an all-wild reel's overlay. PlaySymbolAnimation chains delayed calls into AnimateExpandingWild,
 * which plays the win clip when IsPartOfWinSequence accepts the column. ShowExpandWild gives each
 * column its own depth, and CancelWildTween resets that depth to zero. AnimateIdleWild freezes a
 * sprite by disabling its Animator, so several play paths set enabled back to true before playing.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Component
{
	public class ExpandableWild_5401 : MonoBehaviour 
	{
		#region Variables
		/// <summary>
		/// There is one overlay per reel column, indexed by column number; whiteGlow and
		/// animatedExpandableWild use the same index and must be at least as long.
		/// </summary>
		[Tooltip("This is Expandable wild.")]

		[Header("Expandable Wild")]
		public GameObject[] expandableWildReelObject;

		/// <summary>
		/// Icon sets for columns 0 to 4. Init indexes all five by the length of reel 1, so the
		/// other four must be at least that long.
		/// </summary>
		public GameObject[] expandableWildIconReel1;
		public GameObject[] expandableWildIconReel2;
		public GameObject[] expandableWildIconReel3;
		public GameObject[] expandableWildIconReel4;
		public GameObject[] expandableWildIconReel5;
		public GameObject[] whiteGlow;

		public GameObject[] animatedExpandableWild;

		public bool isBothWay = false;
		/// <summary>
		/// When set, the row comes from rowToExpand instead of a random draw, the idle state is the
		/// bare symbol id, and the frame is hidden before the win clip.
		/// </summary>
		public bool isFixedPosExpand = false;
		public bool playAnimationBeforeExpend = false;
		public int rowToExpand = 0;

		public AudioClip expandWildSfx;
		public AudioClip showWildSfx;

		[Header("Properties")]
		public int wildSymbol = 801301;
		/// <summary>
		/// Row step: with the default, row 2 gives local y 2 * 0.6 = 1.2.
		/// </summary>
		public float fixedPositionDelta = 0.6f;
		/// <summary>
		/// Full delay before AnimateExpandingWild: 0.5 s, then 1.5 s more with the default.
		/// </summary>
		public float SymbolAnimationDuration = 2f;

		/// <summary>
		/// Id of the current stage of the PlaySymbolAnimation chain; each stage overwrites it so
		/// CancelWildTween hits the pending one.
		/// </summary>
		private int expandableWildTween;
		private int row;

		SlotMachineCore currentSlotMachine;
		GameAudioManager audioManager;
		/// <summary>
		/// Id of AnimateExpandingWild's 0.1 s call, cancelled on its own in CancelWildTween.
		/// </summary>
		private int tempExpandableWildTween;
		private bool isCheckAndActive = false;
		/// <summary>
		/// Row picked per column by CheckAndActive, sized by Cols() in Awake.
		/// </summary>
		int[] isCheckAndActivePos;
		#endregion

		#region MonoBehaviour

		/// <summary>
		/// Rows() and Cols() are read only here, so the loops and arrays keep the layout present at
		/// wake time.
		/// </summary>
		void Awake()
		{
			currentSlotMachine = GameObject.FindObjectOfType<SlotMachineCore>();
			row = currentSlotMachine.Rows();

			audioManager = GameObject.FindObjectOfType<GameAudioManager>();

			isCheckAndActivePos = new int[currentSlotMachine.Cols()];
		}

		/// <summary>
		/// Disabling the component cancels pending calls and restores the depth and visibility of
		/// every overlay.
		/// </summary>
		private void OnDisable()
		{
			CancelWildTween();
		}

		#endregion

		#region Public

		/// <summary>
		/// Returns icons to local y 0 and z -0.1, keeping x and skipping null entries, then hides
		/// the overlays.
		/// </summary>
		public void Init()
		{
			for (int i = 0; i < expandableWildIconReel1.Length; i++)
			{
				if (expandableWildIconReel1[i] != null)
				{
					expandableWildIconReel1[i].transform.localPosition = new Vector3(expandableWildIconReel1[i].transform.localPosition.x, 0f, -0.1f);
				}
				if (expandableWildIconReel2[i] != null)
				{
					expandableWildIconReel2[i].transform.localPosition = new Vector3(expandableWildIconReel2[i].transform.localPosition.x, 0f, -0.1f);
				}
				if (expandableWildIconReel3[i] != null)
				{
					expandableWildIconReel3[i].transform.localPosition = new Vector3(expandableWildIconReel3[i].transform.localPosition.x, 0f, -0.1f);
				}
				if (expandableWildIconReel4[i] != null)
				{
					expandableWildIconReel4[i].transform.localPosition = new Vector3(expandableWildIconReel4[i].transform.localPosition.x, 0f, -0.1f);
				}
				if (expandableWildIconReel5[i] != null)
				{
					expandableWildIconReel5[i].transform.localPosition = new Vector3(expandableWildIconReel5[i].transform.localPosition.x, 0f, -0.1f);
				}
			}
			DisableExpandableWildReel();
		}

		/// <summary>
		/// Enables each Animator before Play, because AnimateIdleWild may have left it disabled,
		/// and leaves the overlay playing its idle state at alpha 0 while hidden.
		/// </summary>
		public void DisableExpandableWildReel()
		{
			for (int i = 0; i < expandableWildReelObject.Length; i++)
			{
				expandableWildReelObject[i].SetActive(false);
				whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

				if (isFixedPosExpand)
				{
					animatedExpandableWild[i].GetComponent<Animator>().enabled = true;
					animatedExpandableWild[i].GetComponent<Animator>().Play(wildSymbol.ToString());//Idle type is static
				}
				else
				{
					animatedExpandableWild[i].GetComponent<Animator>().enabled = true;
					animatedExpandableWild[i].GetComponent<Animator>().Play(wildSymbol + "-Idle");//Idle type is random
				}
				animatedExpandableWild[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			}
		}

		/// <summary>
		/// True only when every visible row equals wildSymbol; zero rows give true because the loop
		/// never runs.
		/// </summary>
		public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
		{
			bool isExpandingWildReel = true;
			for (int row = 0; row < this.row; row++)
			{
				isExpandingWildReel = isExpandingWildReel && (slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).Icon == wildSymbol);
			}
			return isExpandingWildReel;
		}

		/// <summary>
		/// For an all-wild reel, lifts that column's icons to a row, shows the overlay and records
		/// the row; other reels are left alone.
		/// </summary>
		public void CheckAndActive(GameObject slotReelObject, int reelColumn)
		{
			isCheckAndActive = true;
			if (IsThisExpandableWildReel(slotReelObject, reelColumn))
			{
				GameObject[] expandingWildReelIcon;
				switch (reelColumn)
				{
					case 0:
						expandingWildReelIcon = expandableWildIconReel1;
						break;
					case 1:
						expandingWildReelIcon = expandableWildIconReel2;
						break;
					case 2:
						expandingWildReelIcon = expandableWildIconReel3;
						break;
					case 3:
						expandingWildReelIcon = expandableWildIconReel4;
						break;
					case 4:
						expandingWildReelIcon = expandableWildIconReel5;
						break;
					default:
						expandingWildReelIcon = null;
						Debug.LogError("Expandable wild not found");
						break;
				}
				// Integer Random.Range excludes its maximum: with 3 rows the pick is 0, 1 or 2.
				int rowPosition = Random.Range(0, row);
				if (isFixedPosExpand)
				{
					rowPosition = rowToExpand;
				}
				for (int i = 0; i < expandingWildReelIcon.Length; i++)
				{
					// Each icon moves up by rowPosition * fixedPositionDelta to depth -0.8; Init
					// later returns it to y 0 and z -0.1.
					expandingWildReelIcon[i].transform.localPosition = new Vector3(expandingWildReelIcon[i].transform.localPosition.x, rowPosition * fixedPositionDelta, -0.8f);
				}

				expandableWildReelObject[reelColumn].SetActive(true);
				isCheckAndActivePos[reelColumn] = rowPosition;
			}
		}

		/// <summary>
		/// Shows the overlay and starts its expand state right away, without moving any icons.
		/// </summary>
		public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
		{
			if (!IsThisExpandableWildReel(slotReelObject, reelColumn)) return;
			expandableWildReelObject[reelColumn].SetActive(true);
			ShowExpandWild(reelColumn);
		}

		public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
		{
			// After 0.5 s the icons' Animators are enabled and play "-Animate". A second call
			// waits SymbolAnimationDuration minus 0.5, then AnimateExpandingWild's id becomes the
			// stored one.
			expandableWildTween = LeanTween.delayedCall(gameObject, 0.5f, () =>
			{
				for (int i = 0; i < expandableWildReelIcon.Length; i++)
				{
					expandableWildReelIcon[i].GetComponent<Animator>().enabled = true;
					expandableWildReelIcon[i].GetComponent<Animator>().Play(wildSymbol + "-Animate");
				}

				expandableWildTween = LeanTween.delayedCall(gameObject, (SymbolAnimationDuration - 0.5f), () =>
				{
					expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
				}).id;
			}).id;
		}

		public void ShowExpandWild(int reelColumn)
		{
			if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
			{
				animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);
			}
			string animToPlay = "";
			animToPlay = "-AnimateExpandable";
			// Each column gets its own depth: column 3 sits at z -0.3 and column 0 at z 0.
			// CancelWildTween resets all of them to 0.
			float zAdjust = reelColumn * -0.1f;
			animatedExpandableWild[reelColumn].transform.localPosition = new Vector3(animatedExpandableWild[reelColumn].transform.localPosition.x, animatedExpandableWild[reelColumn].transform.localPosition.y, zAdjust);
			animatedExpandableWild[reelColumn].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			// Unlike the win path, this always plays the normal "-AnimateExpandable" state, even
			// in free-spin mode.
			animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + animToPlay);
		}

		private void PlaySpriteSheetExpandWild(int reelColumn)
		{
			// Requires a spin with a win and a column inside the winning run.
			if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
			{
				animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + "-AnimateExpandable");
			}
		}

		public void PlayExpandingWildWin(int reelColumn)
		{
			SpriteUtility spriteUtility = new SpriteUtility();
			string expandWildPlayAnimationNameFS = "-FS-AnimateExpandable";
			string expandWildPlayAnimationNameNormal = "-AnimateExpandable";

			string animToPlay = "";
			// Opacity is set before the win test, so a column outside the win stays visible in its
			// current state.
			animatedExpandableWild[reelColumn].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
			if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
			{
				animToPlay = (currentSlotMachine.spinManager.enterFreeSpinMode) ? expandWildPlayAnimationNameFS : expandWildPlayAnimationNameNormal;
				Debug.LogWarning("animatedExpandableWild: " + wildSymbol + animToPlay);
				animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + animToPlay);
			}
		}

		/// <summary>
		/// GameAudioManager is preferred when the scene has one; otherwise the static SoundManager
		/// plays the clip.
		/// </summary>
		public void PlayExpandWildSFX()
		{
			if (audioManager != null)
			{
				audioManager.ExpandableWildSfx(expandWildSfx);
			}
			else
			{
				SoundManager.PlaySFX(expandWildSfx);
			}
		}

		private void PlayShowWildSFX()
		{
			if (audioManager != null)
			{
				audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
			}
			else
			{
				SoundManager.PlaySFX(showWildSfx);
			}
		}

		/// <summary>
		/// Delays the final step by 0.1 s and returns the tween id, which PlaySymbolAnimation
		/// stores.
		/// </summary>
		public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
		{
			float playDelayInSecond = 0.1f;
			tempExpandableWildTween = LeanTween.delayedCall(gameObject, playDelayInSecond, () =>
			{
				// Fixed-position mode hides the frame and plays the normal expand state; otherwise
				// PlayExpandingWildWin applies the free-spin choice.
				if (isFixedPosExpand)
				{
					if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
					{
						animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(false);
					}
					PlaySpriteSheetExpandWild(reelColumn);
					Debug.Log("Play enpandable wild animation yo~~~~~~~~~~~~~~~~~~~~~~~~~");
				}
				else
				{
					PlayExpandingWildWin(reelColumn);
				}
				Debug.Log("Change expandable wild icon...");
			}).id;
			return tempExpandableWildTween;
		}

		private bool IsPartOfWinSequence(int reelIndex)
		{
			bool isPartOfWin = true;
			// Counts from the left: 3 of a kind accepts columns 0 to 2 and rejects column 3.
			isPartOfWin = isPartOfWin && !(currentSlotMachine.spinManager.slotdata.totalWinOfAKind <= reelIndex);
			if (isBothWay)
			{
				// Also counts from the right: with 5 columns and 3 of a kind, column 4 maps to 0,
				// which is below 3, so it is accepted.
				int reverseColIndex = (currentSlotMachine.Cols() - 1) - reelIndex;
				isPartOfWin = isPartOfWin || !(reverseColIndex >= currentSlotMachine.spinManager.slotdata.totalWinOfAKind);
				Debug.Log("currentSlotMachine.spinManager.slotdata.totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind
					+ "\nreverseColIndex: " + reverseColIndex + "\nisPartOfWin: " + isPartOfWin);
			}
			return isPartOfWin;
		}

		public void PlayWinWildAnimation(int reelColumn)
		{
			// The Animator is switched off and on before it plays "-Animate".
			animatedExpandableWild[reelColumn].GetComponent<Animator>().enabled = false;
			animatedExpandableWild[reelColumn].GetComponent<Animator>().enabled = true;
			animatedExpandableWild[reelColumn].GetComponent<Animator>().Play(wildSymbol + "-Animate");
		}

		public void AnimateIdleWild(int reelColumn)
		{
			// A disabled Animator stops updating, so the sprite holds its current frame until a
			// later call sets enabled back to true.
			animatedExpandableWild[reelColumn].GetComponent<Animator>().enabled = false;
		}
		#endregion

		#region Private
		public void CancelWildTween()
		{
			if (audioManager != null)
			{
				audioManager.StopExpandableWildSfx();
			}

			// The 0.1 s call is cancelled first, then every overlay's depth is zeroed and the
			// overlays are hidden. Cancelling the chain stage last means no stored id is left
			// pending.
			LeanTween.cancel(tempExpandableWildTween);
			for (int i = 0; i < animatedExpandableWild.Length; i++)
			{
				float zAdjust = 0f;
				animatedExpandableWild[i].transform.localPosition = new Vector3(animatedExpandableWild[i].transform.localPosition.x, animatedExpandableWild[i].transform.localPosition.y, zAdjust);
			}
			DisableExpandableWildReel();
			LeanTween.cancel(expandableWildTween);
		}

		#endregion
	}
}
