/*
 * Shows and clears slot pay lines, their line-number images and reel cell frames in response to
 * SlotEvent spin, line and frame events, and tracks how many lines are selected. Awake hides every
 * line and caches each line's number sprite and button disabled sprite, which the clear and
 * bet-preview paths later restore. A spin clears lines and frames and resets the sound counter.
 * DoUpdateLine then lights one line and plays a win sound, and DoUpdateFrames lights one cell
 * frame styled by that line. UpdateLineBet and UpdateMaxBet change the selected count and preview
 * those lines, which Update hides after timeFadeOff seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Fenrivia.Slot
{
	public class BaseLineMainView : MonoBehaviour
	{

		#region Public variables

		/// <summary>
		/// Entries are read with the same index as lineObj, so when this array is non-empty it
		/// needs at least as many entries as lineObj.
		/// </summary>
		[System.Serializable]
		public class LineComponent
		{
			public GameObject[] lineNumObj;
			public Sprite activeSprite;
			public Sprite deactiveSprite;
			public Sprite frameSprite;
			public Sprite originalSprite;
			public Color frameColor = Color.white;
		}

		[System.Serializable]
		public class ReelFrame
		{
			public GameObject[] frame;
		}

		#endregion

		#region Public variables

		[Header ("FramePattern")]
		[SerializeField]
		private bool isEnableColorFrame = false;

		[Header ("Line Component")]
		public LineComponent[] lineComponent;

		[Header ("Line Object")]
		public GameObject[] lineObj;

		[Header ("Reel Frame")]
		public ReelFrame[] reelFrame;

		[SerializeField]
		private Sprite deactiveSprite;

		[Header ("Sound Pattern")]
		public bool isPlayFullWinlineSoundOnly = false;

		#endregion

		#region Private variables

		/// <summary>
		/// Counts win sounds since the last spin; when isPlayFullWinlineSoundOnly is set, only the
		/// first line lit after a spin plays a sound.
		/// </summary>
		private int countPlaySoundFullOnly = 0;

		/// <summary>
		/// Selected line count; Awake starts it at lineObj.Length, and UpdateLineBet(bool) keeps it
		/// between 1 and that length.
		/// </summary>
		private int lineNum;

		private bool isActiveLine;

		private float currentTime;

		private float timeFadeOff = 2.0f;

		private IEnumerator startLoopLineIE;

		/// <summary>
		/// Stays false until the first UpdateLineBet(bool) call, which therefore changes the count
		/// without showing the preview.
		/// </summary>
		private bool isFirstTime = false;

		#endregion

		#region Initialize

		void Awake ()
		{

			for (int i = 0; i < lineObj.Length; i++) {
				lineObj [i].SetActive (false);
				if (lineComponent.Length != 0) {
					for (int j = 0; j < lineComponent [i].lineNumObj.Length; j++) {
						// Each pass overwrites the cached sprites, so a line keeps the sprites of
						// its last number object.
						Sprite originalSprite = lineComponent [i].lineNumObj [j].GetComponent<Image> ().sprite;
						lineComponent [i].originalSprite = originalSprite;
						if (lineComponent [i].lineNumObj [j].GetComponent<Button> () != null) {
							lineComponent [i].deactiveSprite = lineComponent [i].lineNumObj [j].GetComponent<Button> ().spriteState.disabledSprite;
						}
					}
				}
			}

			lineNum = lineObj.Length;
			Debug.Log (lineNum);
		}

		void Start ()
		{

		}

		#endregion

		#region Update
		void Update ()
		{
			if (isActiveLine) {
				// currentTime is reset to 0 by UpdateLineBet(int), so the preview stays for about
				// 2 seconds; after that, every line is hidden, not just the previewed ones.
				if (currentTime >= timeFadeOff) {
					isActiveLine = false;
					for (int j = 0; j < lineObj.Length; j++) {
						lineObj [j].SetActive (false);
					}
				}
				currentTime += Time.deltaTime;
			}
		}

		#endregion

		#region OnEvent

		protected void OnEnable ()
		{
			SlotEvent.OnSpinEvent += DoSpinEvent;
			SlotEvent.OnUpdateLines += DoUpdateLine;
			SlotEvent.OnUpdateFrames += DoUpdateFrames;
		}

		protected void OnDisable ()
		{
			SlotEvent.OnSpinEvent -= DoSpinEvent;
			SlotEvent.OnUpdateLines -= DoUpdateLine;
			SlotEvent.OnUpdateFrames -= DoUpdateFrames;
		}

		protected void DoSpinEvent ()
		{
			// Passing -1 only clears, so no line is lit and no sound plays.
			DoUpdateLine (-1, true, false);
			DoUpdateFrames (-1, 0, 0, true);
			countPlaySoundFullOnly = 0;
		}

		#endregion

		#region Line functions

		/// <summary>
		/// _lineNum is 1-based: 3 lights lineObj[2] and lineComponent[2]; 0 or below only clears.
		/// </summary>
		protected void DoUpdateLine (int _lineNum, bool isClear, bool isFinishFirstLineLoop)
		{
			if (isClear) {
				for (int i = 0; i < lineObj.Length; i++) {
					lineObj [i].SetActive (false);
					if (lineComponent.Length != 0) {
						SetLineNumberSprite (lineComponent [i].originalSprite, lineComponent [i].lineNumObj);
					}
				}
			}

			if (_lineNum <= 0) {
				return;
			}

			if (isPlayFullWinlineSoundOnly) {
				if (countPlaySoundFullOnly == 0) {
					BaseSoundMainView.instance.PlayLineSoundEffect (BaseSoundMainView.instance.winningLineClip);
					countPlaySoundFullOnly++;
				}
			} else {
				if (!isFinishFirstLineLoop) {
					BaseSoundMainView.instance.PlayLineSoundEffect (BaseSoundMainView.instance.winningLineClip);
				} else {
					BaseSoundMainView.instance.PlayLineSoundEffect (BaseSoundMainView.instance.winningLineFastClip);
				}
			}

			lineObj [_lineNum - 1].SetActive (true);
			if (lineComponent.Length != 0) {
				SetLineNumberSprite (lineComponent [_lineNum - 1].activeSprite, lineComponent [_lineNum - 1].lineNumObj);
			}
		}

		protected void DoUpdateFrames (int lines, int i, int j, bool isClear)
		{
			if (isClear) {
				for (int k = 0; k < reelFrame.Length; k++) {
					for (int l = 0; l < reelFrame [k].frame.Length; l++) {
						reelFrame [k].frame [l].SetActive (false);
					}
				}
			}

			if (lines < 0) {
				return;
			}

			if (reelFrame.Length == 0) {
				return;
			}
			if (lines == 0) {
				lines = 1;
			}

			reelFrame [i].frame [j].SetActive (true);
			Sprite _sp = null;
			Color _color = Color.white;
			if (lineComponent.Length != 0) {
				_sp = lineComponent [lines - 1].frameSprite;
				if (isEnableColorFrame) {
					_color = lineComponent [lines - 1].frameColor;
				}
			}

			// With no sprite to apply, SetFrameSprite returns early, leaving the frame active with
			// its previous sprite and color.
			SetFrameSprite (i, j, _sp, _color);
		}

		protected void SetFrameAnimate (int i, int j, bool _isAnimate = true)
		{
			if (reelFrame.Length == 0) {
				return;
			}
			reelFrame [i].frame [j].SetActive (_isAnimate);
		}

		/// <summary>
		/// Replaces only the sprite and keeps the renderer's current color.
		/// </summary>
		void SetFrameSprite (int i, int j, Sprite _sp)
		{
			if (_sp == null) {
				return;
			}
			if (reelFrame.Length == 0) {
				return;
			}

			if (reelFrame [i].frame [j].GetComponent<SpriteRenderer> () != null) {
				reelFrame [i].frame [j].GetComponent<SpriteRenderer> ().sprite = _sp;
			}
		}

		void SetFrameSprite (int i, int j, Sprite _sp, Color _color)
		{
			if (_sp == null) {
				return;
			}
			if (reelFrame.Length == 0) {
				return;
			}

			if (reelFrame [i].frame [j].GetComponent<SpriteRenderer> () != null) {
				reelFrame [i].frame [j].GetComponent<SpriteRenderer> ().sprite = _sp;
				reelFrame [i].frame [j].GetComponent<SpriteRenderer> ().color = _color;
			}
		}

		protected void UpdateLineBet (int i)
		{
			lineNum = i;
			isActiveLine = true;
			currentTime = 0;

			for (int j = 0; j < lineNum; j++) {
				lineObj [j].SetActive (true);

				if (lineComponent.Length != 0) {
					for (int k = 0; k < lineComponent [j].lineNumObj.Length; k++) {
						lineComponent [j].lineNumObj [k].GetComponentInChildren<Image> ().sprite = lineComponent [j].originalSprite;
					}
				}
			}

			for (int j = lineNum; j < lineObj.Length; j++) {
				lineObj [j].SetActive (false);

				if (lineComponent.Length != 0) {

					for (int k = 0; k < lineComponent [j].lineNumObj.Length; k++) {
						Sprite _sp = deactiveSprite;
						if (_sp == null) {
							_sp = lineComponent [j].deactiveSprite;
						}
						lineComponent [j].lineNumObj [k].GetComponentInChildren<Image> ().sprite = _sp;
					}
				}
			}
		}

		void SetLineNumberSprite (Sprite _sp, GameObject[] lineNum)
		{
			if (lineComponent.Length == 0) {
				return;
			}
			for (int i = 0; i < lineNum.Length; i++) {
				lineNum [i].GetComponentInChildren<Image> ().sprite = _sp;
			}
		}

		/// <summary>
		/// Clears lines and frames like a spin, but leaves countPlaySoundFullOnly unchanged.
		/// </summary>
		public void ExitFreeSpinMode ()
		{
			DoUpdateLine (-1, true, true);
			DoUpdateFrames (-1, 0, 0, true);
		}

		/// <summary>
		/// Steps by one and clamps; for example, adding at 20 of 20 lines stays 20, and subtracting
		/// at 1 stays 1.
		/// </summary>
		public int UpdateLineBet (bool isAdd)
		{
			if (isAdd) {
				this.lineNum += 1;
			} else {
				this.lineNum -= 1;
			}

			if (lineNum >= lineObj.Length) {
				this.lineNum = lineObj.Length;
			} else if (lineNum <= 0) {
				this.lineNum = 1;
			}

			if (isFirstTime) {
				UpdateLineBet (lineNum);
			}
			isFirstTime = true;

			return this.lineNum;
		}

		/// <summary>
		/// Selects every line and always shows the preview, even before the first
		/// UpdateLineBet(bool) call.
		/// </summary>
		public int UpdateMaxBet ()
		{
			this.lineNum = lineObj.Length;
			UpdateLineBet (lineNum);
			return this.lineNum;
		}

		#endregion
	}
}
