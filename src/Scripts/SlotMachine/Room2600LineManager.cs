/*
 * Drives the win-line display for a slot machine room by overriding the base line manager's hooks.
 * Awake stores where the first two line-number labels start, hides the five-of-a-kind object and
 * registers for language changes. DisableAllLines puts those labels back, returns every line
 * symbol to full opacity and hides the lines. A win display dims all line symbols to half alpha,
 * then for each winning line lifts the hit icons, shows their frames, may play a symbol sound and
 * starts a spin-manager animation. winLineCount is shared state: ShowCurrentWinLine increments it,
 * DisplayAllWinLine resets it, and AdditionalIconAnimation reads it to decide whether a sound
 * plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2600LineManager : LineManagerV3, ILanguageManager
    {
		/// <summary>
		/// Found in Awake; ResetLineNumber uses its TotalLines value as the resting label text.
		/// </summary>
		private SlotMachineCore slotMachine;
		/// <summary>
		/// Stored in Awake before base.Awake runs, so lineNumberObject must have at least two
		/// entries.
		/// </summary>
		private Vector3 defaultLinePos1;
		private Vector3 defaultLinePos2;

		/// <summary>
		/// At rest each label shows the total line count; while one line is shown it shows that
		/// line's one-based number.
		/// </summary>
		public GameObject[] lineNumberObject;
        public SpriteRenderer[] lineLanguageObject;
        public Sprite[] lineLangSprite;

        /// <summary>
        /// Counts lines shown one at a time since the last DisplayAllWinLine; it is compared with
        /// slotdata.winLineCount before a symbol sound plays.
        /// </summary>
        private int winLineCount = 0;

		private Room2600AudioManager audioManager;

		public GameObject expandPayoutText;

		/// <summary>
		/// Runs cleanup, then resets the labels, then restores alpha 1 and hides each line.
		/// reelsLine is indexed with the same i, so it must be at least as long as reelsSymbols.
		/// </summary>
		protected override void DisableAllLines() {
			OnCleanUp ();
			ResetLineNumber ();
			for (int i = 0; i < reelsSymbols.Length; i++)
			{
				if (reelsSymbols.Length != 0 && reelsSymbols [i] != null) {
					Color c = reelsSymbols [i].GetComponent<tk2dSprite> ().color;
					reelsSymbols [i].GetComponent<tk2dSprite> ().color = new Color (c.r, c.g, c.b, 1);;
				}

				if (reelsLine [i] != null) {
					reelsLine [i].SetActive (false);
				}
			}
		}

		protected override void Awake()
		{

			slotMachine = FindObjectOfType<SlotMachineCore> ();
			defaultLinePos1 = lineNumberObject [0].transform.localPosition;
			defaultLinePos2 = lineNumberObject [1].transform.localPosition;
			base.Awake();
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0,0, -500);
            // Registering here lets ChangeLanguage swap the line label sprites.
            LanguageManager.Register(this);

            audioManager = FindObjectOfType<Room2600AudioManager>();
		}

		private void ResetLineNumber() {
			lineNumberObject [0].transform.localPosition = defaultLinePos1;
			lineNumberObject [1].transform.localPosition = defaultLinePos2;
			foreach (GameObject en in lineNumberObject) {
				en.GetComponent<tk2dTextMesh> ().text = slotMachine.TotalLines ().ToString ();
			}
			expandPayoutText.SetActive (false);
		}

        /// <summary>
        /// winLineCount goes up before anything else, so it already counts this line when
        /// AdditionalIconAnimation checks it. Every symbol except index i drops to half alpha, and
        /// the labels show i + 1, so index 4 shows "5".
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            winLineCount++;
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols [j] != null) {
                    if (j != i)
                    {
                        Color c = reelsSymbols [j].GetComponent<tk2dSprite> ().color;
                        reelsSymbols [j].GetComponent<tk2dSprite> ().color = new Color (c.r, c.g, c.b, 0.5f);
                    }
                }

				if (reelsLine != null && reelsLine.Length != 0) {
					reelsLine [i].SetActive (true);
					foreach (GameObject en in lineNumberObject) {
						en.GetComponent<tk2dTextMesh> ().text = (i + 1).ToString ();
					}
				}
            }
        }

        /// <summary>
        /// The counter is reset before the early return, so a spin with a zero of-a-kind total
        /// still resets it and leaves the symbol colours unchanged.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
		{

            winLineCount = 0;

			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0) {
				return;
			}
			List<SlotIconManager> transparentSymbolList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            // Everything is dimmed first so that only the restored winning lines stand out.
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length != 0 && reelsSymbols [i] != null) {
                    Color c = reelsSymbols [i].GetComponent<tk2dSprite> ().color;
                    reelsSymbols [i].GetComponent<tk2dSprite> ().color = new Color (c.r, c.g, c.b, 0.5f);
                }
            }
            foreach (WinningLine line in winningLineList)
			{
				transparentSymbolList.Clear ();
				int lineNo = line.Line;
				// The line number also indexes reelsSymbols and reelsLine, and full alpha returns
				// only when UseNumberGlow is set.
				if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols [lineNo] != null) {
					Color c = reelsSymbols [lineNo].GetComponent<tk2dSprite> ().color;
					reelsSymbols [lineNo].GetComponent<tk2dSprite> ().color = new Color (c.r, c.g, c.b, 1);
					reelsLine [lineNo].SetActive (true);
				}
				transparentSymbolList = GetHitSymbolsToAnimate(lineNo, line.NumberOfSymbol, line.Direction);
                AdditionalIconAnimation(transparentSymbolList, lineNo, true);
            }
        }

		/// <summary>
		/// Each hit icon moves to its original position plus -0.5 on z and shows its "frame" child.
		/// famous keeps the last icon code in the list that is 201 to 204.
		/// </summary>
		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
			int famous = 0;
			foreach (SlotIconManager si in iconList) {
				float zAdj = -0.5f;
				si.transform.localPosition = si.OriginalPosition + Vector3.forward * zAdj;
				si.transform.Find ("frame").gameObject.SetActive (true);

				if (si.Icon == 201 || si.Icon == 202 || si.Icon == 203 || si.Icon == 204) {
					famous = si.Icon;
				}
            }

            // Codes 201 to 204 map to sound indexes 0 to 3 in order, so 203 plays
            // SymbolPayAnimationSfx(2). Called from DisplayAllWinLine, the counter is 0, so the
            // sound plays whenever slotdata.winLineCount is above 0.
            if (winLineCount < currentSlotMachine.spinManager.slotdata.winLineCount)
            {
                switch (famous)
                {
                    case 201:
                        audioManager.SymbolPayAnimationSfx(0);
                        break;
                    case 202:
                        audioManager.SymbolPayAnimationSfx(1);
                        break;
                    case 203:
                        audioManager.SymbolPayAnimationSfx(2);
                        break;
                    case 204:
                        audioManager.SymbolPayAnimationSfx(3);
                        break;
                }
            }

			// In single-spin mode, more than three hit icons choose animation 2 and otherwise
			// animation 1, so four icons play 2 and three play 1.
			if (currentSlotMachine.spinManager.currentMode == ReelSpinManagerType.SINGLESPIN) {
				if(iconList.Count > 3){
					gameObject.GetComponent<Room2600SpinManager>().PlayAnimation(2);
				}else{
					gameObject.GetComponent<Room2600SpinManager>().PlayAnimation(1);
				}
			}
        }

		/// <summary>
		/// Searches the whole scene, not only the hit icons, so every icon goes back to its
		/// original position. The null check allows icons that have no frame child.
		/// </summary>
		protected override void StopAllAdditionalIconAnimation() {
			foreach (SlotIconManager si in FindObjectsOfType<SlotIconManager>()) {
				si.transform.localPosition = si.OriginalPosition;
				Transform tSFrame = si.transform.Find ("frame");
				if (tSFrame != null) {
					tSFrame.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Unlike StopAllAdditionalIconAnimation there is no null check here, so every cell in Cols
		/// × Rows needs a "frame" child.
		/// </summary>
		public override void ResetWinningSymbols()
        {
            for (int j = 0; j < currentSlotMachine.Cols(); j++) {
                for (int i = 0; i < currentSlotMachine.Rows(); i++) {
					reels [j] [i].transform.Find ("frame").gameObject.SetActive (false);
                }
            }
		}

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation (lineReference, winningLine);
			payout.DisplayPayoutAt (lineReference, winningLine, null);
			// The expanded payout text appears only for two-symbol wins while enterFreeSpinMode is
			// set; ResetLineNumber hides it again.
			if (winningLine.NumberOfSymbol == 2 && currentSlotMachine.spinManager.enterFreeSpinMode) {
				expandPayoutText.SetActive (true);
				expandPayoutText.GetComponent<EasyFontTextMesh> ().Text = winningLine.CoinWon.ToString();
			}
		}

		/// <summary>
		/// The symbol list is not used; the result depends only on totalWinOfAKind being 5,
		/// returning FiveOfKindAnimation's 2 or else 0.
		/// </summary>
		public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
			{
                return FiveOfKindAnimation();
            }
            return 0f;
        }

		/// <summary>
		/// Returns 0 whatever lines are passed.
		/// </summary>
		public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
			Debug.Log("Show All Win Lines ONLY" + "\n" +
			                    "<color=lime>" +
			                    "<b>" +
			                    "Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind +
			                    "</b>" +
			                    "</color>");
			DisplayAllWinLine(winningLineList);
			return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f;
        }

        /// <summary>
        /// The object is hidden by the coroutine after 1.5 seconds, while the method returns 2.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// localeCode cast to int indexes lineLangSprite, so that array must be ordered by locale
        /// code value. Every label renderer gets the same sprite.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (SpriteRenderer line in lineLanguageObject)
            {
                line.sprite = lineLangSprite[(int)data.localeCode];
            }
        }
    }
}
