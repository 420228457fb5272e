/*
 * Handles reel columns whose every row shows a wild symbol. CheckAndActive drops a column's
 * overlay icons to the bottom and springs them out one row apart. CheckAndExpand reacts to reels
 * that fully show the literal id 8031: it plays that id's expanding clip, then either queues a
 * show sound or tweens the icons apart again. CheckAndActive leaves a per-column row and a flag
 * that CheckAndExpand reads on later calls. Win clips go through AnimateExpandingWild, which
 * checks the spin's total win and of-a-kind count on the SlotMachineCore cached in Awake.
 * CancelWildTween, also run on disable, stops sound, cancels tracked delays and hides every
 * overlay.
 */
using System;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component {
    /// <summary>
    /// This is Expandable wild.
    /// </summary>
    public class ExpandableWild_5500 : MonoBehaviour {
        /// <summary>
        /// Symbol that CheckAndActive, the idle clips and the sprite-sheet win clip use.
        /// CheckAndExpand, ShowExpandWild and PlayExpandingWildWin use the literal 8031 instead.
        /// </summary>
        [Header("Properties")]
        public int wildSymbol = 801301;

        /// <summary>
        /// Row spacing for the icon tweens: icon i is moved to y = i times this value, so with 0.6
        /// three icons end at 0, 0.6 and 1.2.
        /// </summary>
        public float fixedPositionDelta = 0.6f;
        public float SymbolAnimationDuration = 2.0f;

        /// <summary>
        /// One overlay object per column, indexed by column. DisableExpandableWildReel indexes
        /// whiteGlow and animatedExpandableWild by the same index, so those arrays must be at least
        /// this long.
        /// </summary>
        [Header("Expandable Wild")]
        [Tooltip("This is Expandable wild.")]
        public GameObject[] expandableWildReelObject;

        /// <summary>
        /// Icons for columns 0 to 4, chosen by column. Init walks all five using reel 1's length,
        /// so the others must be no shorter.
        /// </summary>
        public GameObject[] expandableWildIconReel1;
        public GameObject[] expandableWildIconReel2;
        public GameObject[] expandableWildIconReel3;
        public GameObject[] expandableWildIconReel4;
        public GameObject[] expandableWildIconReel5;
        public GameObject[] whiteGlow;
        public GameObject[] animatedExpandableWild;
        /// <summary>
        /// When set, IsPartOfWinSequence also counts columns from the right edge.
        /// </summary>
        public bool isBothWay = false;
        /// <summary>
        /// Fixed mode uses rowToExpand instead of a random row and queues a show sound 1 s into
        /// CheckAndExpand instead of the icon tween. It also changes the idle clip and the
        /// AnimateExpandingWild branch.
        /// </summary>
        public bool isFixedPosExpand = false;
        public bool playAnimationBeforeExpend = false;
        public int rowToExpand = 0;
        /// <summary>
        /// Fallback clip for PlayShowWildSFX when there is no audio manager. With a manager, the
        /// manager's own showExpandedWild clip plays instead.
        /// </summary>
        public AudioClip showWildSfx;

        /// <summary>
        /// LeanTween id of the fixed-mode sound delay from CheckAndExpand, cancelled in
        /// CancelWildTween.
        /// </summary>
        private int expandableFixedWildTween;
        private int row;
        private SlotMachineCore currentSlotMachine;
        private ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
        /// <summary>
        /// LeanTween id of AnimateExpandingWild's delayed call.
        /// </summary>
        private int tempExpandableWildTween;

        /// <summary>
        /// Caches the first SlotMachineCore and audio manager in the scene and reads the row count
        /// once; a scene without a SlotMachineCore throws here. The position array gets one slot
        /// per column.
        /// </summary>
        private void Awake() {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        /// <summary>
        /// Cancelling on disable keeps queued callbacks from running against overlays after the
        /// component is switched off.
        /// </summary>
        private void OnDisable() {
            CancelWildTween();
        }

        /// <summary>
        /// Resets every non-null icon to y 0 and z -0.1, then hides all overlays.
        /// </summary>
        public void Init() {
            for (int index = 0; index < expandableWildIconReel1.Length; index++) {
                if (expandableWildIconReel1[index] != null)
                    expandableWildIconReel1[index].transform.localPosition = new Vector3(expandableWildIconReel1[index].transform.localPosition.x, 0, -0.1f);
                if (expandableWildIconReel2[index] != null)
                    expandableWildIconReel2[index].transform.localPosition = new Vector3(expandableWildIconReel2[index].transform.localPosition.x, 0, -0.1f);
                if (expandableWildIconReel3[index] != null)
                    expandableWildIconReel3[index].transform.localPosition = new Vector3(expandableWildIconReel3[index].transform.localPosition.x, 0, -0.1f);
                if (expandableWildIconReel4[index] != null)
                    expandableWildIconReel4[index].transform.localPosition = new Vector3(expandableWildIconReel4[index].transform.localPosition.x, 0, -0.1f);
                if (expandableWildIconReel5[index] != null)
                    expandableWildIconReel5[index].transform.localPosition = new Vector3(expandableWildIconReel5[index].transform.localPosition.x, 0, -0.1f);
            }

            DisableExpandableWildReel();
        }

        /// <summary>
        /// Hides each overlay and makes its glow and animated sprite transparent. It then restarts
        /// the animator on the bare symbol id clip in fixed mode, or on the symbol plus -Idle
        /// otherwise.
        /// </summary>
        public void DisableExpandableWildReel() {
            for (int i = 0; i < expandableWildReelObject.Length; i++) {
                expandableWildReelObject[i].SetActive(false);
                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                if (isFixedPosExpand) {
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString());
                } else {
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");
                }
                animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            }
        }

        /// <summary>
        /// True only if every row shows wildSymbol; the result depends only on the reel object, and
        /// zero rows yields true.
        /// </summary>
        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn) {
            bool isThisExpandableWild = true;
            // to detect if the reel is wild reel, then accept only if all row is wild...
            for (int row = 0; row < this.row; row++) {
                isThisExpandableWild = isThisExpandableWild && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).Icon == wildSymbol;
            }
            return isThisExpandableWild;
        }
		
		/// <summary>
		/// The same all-rows check as IsThisExpandableWildReel, but against the literal id 8031;
		/// CheckAndExpand relies on it.
		/// </summary>
		public bool IsThisExpandableWildReel_8031(GameObject slotReelObject, int reelColumn) {
            bool isThisExpandableWild = true;
            // to detect if the reel is wild reel, then accept only if all row is wild...
            for (int row = 0; row < this.row; row++) {
                isThisExpandableWild = isThisExpandableWild && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).Icon == 8031;
            }
            return isThisExpandableWild;
        }

        /// <summary>
        /// For a reel fully showing wildSymbol, snaps the column's icons to y 0 and shows the
        /// overlay. It then tweens each icon up to its own row, records a row for the column and
        /// sets the flag that CheckAndExpand reads.
        /// </summary>
        public void CheckAndActive(GameObject slotReelObject, int reelColumn) {
            isCheckAndActive = true;
            if (IsThisExpandableWildReel(slotReelObject, reelColumn)) {
                GameObject[] expandableWildReelIcon;
                switch (reelColumn) {
                    case 0:
                        expandableWildReelIcon = expandableWildIconReel1;
                        break;
                    case 1:
                        expandableWildReelIcon = expandableWildIconReel2;
                        break;
                    case 2:
                        expandableWildReelIcon = expandableWildIconReel3;
                        break;
                    case 3:
                        expandableWildReelIcon = expandableWildIconReel4;
                        break;
                    case 4:
                        expandableWildReelIcon = expandableWildIconReel5;
                        break;
                    default:
                        expandableWildReelIcon = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // Integer Random.Range excludes the upper bound, so the row is 0 to row - 1; fixed
                // mode replaces it with rowToExpand.
                int index = UnityEngine.Random.Range(0, row);
                if (isFixedPosExpand) {
                    index = rowToExpand;
                }

                // move wild icon down.
                for (int i = 0; i < expandableWildReelIcon.Length; i++) {
                    expandableWildReelIcon[i].transform.localPosition = new Vector3(expandableWildReelIcon[i].transform.localPosition.x, 0 * fixedPositionDelta, -0.8f);
                }

                expandableWildReelObject[reelColumn].SetActive(true);

                for (int i = 0; i < expandableWildReelIcon.Length; i++) {
                    // Each icon springs to i times delta over 0.5 s with an overshooting ease, for
                    // example 0, 0.6 and 1.2 with the default delta.
                    LeanTween.moveLocalY(expandableWildReelIcon[i], i * fixedPositionDelta, 0.5f).setEase(LeanTweenType.easeOutBack);
                }

                // CheckAndExpand takes this stored row for the column once isCheckAndActive is
                // set.
                isCheckAndActivePos[reelColumn] = index;
            }
        }

        /// <summary>
        /// For a reel fully showing 8031, shows the overlay and expanding clip and places the icons
        /// at y = 2 times delta. Fixed mode then queues the show sound; otherwise, after 3.5 s, the
        /// icons tween back to one row apart over 2 s.
        /// </summary>
        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            if (IsThisExpandableWildReel_8031(slotReelObject, reelColumn)) {
                expandableWildReelObject[reelColumn].SetActive(true);
                ShowExpandWild(reelColumn);

                GameObject[] expandableWildReelIcon;
                // Columns 0 to 4 select the icon array; any other column logs an error.
                switch (reelColumn) {
                    case 0:
                        expandableWildReelIcon = expandableWildIconReel1;
                        break;
                    case 1:
                        expandableWildReelIcon = expandableWildIconReel2;
                        break;
                    case 2:
                        expandableWildReelIcon = expandableWildIconReel3;
                        break;
                    case 3:
                        expandableWildReelIcon = expandableWildIconReel4;
                        break;
                    case 4:
                        expandableWildReelIcon = expandableWildIconReel5;
                        break;
                    default:
                        expandableWildReelIcon = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                int index = UnityEngine.Random.Range(0, row);
                if (isFixedPosExpand) {
                    index = rowToExpand;
                }

                // After CheckAndActive has run, the row it stored for this column replaces the
                // random or fixed pick.
                if (isCheckAndActive) {
                    index = isCheckAndActivePos[reelColumn];
                }

                for (int i = 0; i < expandableWildReelIcon.Length; i++) {
                    // Example with delta 0.6: every icon starts at y 1.2 and z -0.8 before any
                    // tween.
                    expandableWildReelIcon[i].transform.localPosition = new Vector3(expandableWildReelIcon[i].transform.localPosition.x, 2 * fixedPositionDelta, -0.8f);
                }

                if (isFixedPosExpand) {
                    // Its id is kept so CancelWildTween can stop it. With an audio manager the
                    // show sound plays straight away. Otherwise SoundManager's effects are stopped
                    // first, and the sound plays only if showWildSfx is assigned.
                    expandableFixedWildTween = LeanTween.delayedCall(gameObject, 1.0f, () => {
                        if (audioManager) {
                            PlayShowWildSFX();
                            return;
                        }

                        SoundManager.StopSFX();
                        if (showWildSfx != null) {
                            PlayShowWildSFX();
                        }
                    }).id;
                } else {
                    LeanTween.delayedCall(gameObject, 3.5f, () => {
                        for (int i = 0; i < expandableWildReelIcon.Length; i++) {
                            // Icon i ends at i times delta, so three icons with the default 0.6
                            // settle at 0, 0.6 and 1.2.
                            LeanTween.moveLocalY(expandableWildReelIcon[i], i * fixedPositionDelta, 2.0f).setEase(LeanTweenType.easeOutBack);
                        }
                    });
                }
            }
        }
        
        /// <summary>
        /// Enables the optional ExpandableFrame child, makes the sprite opaque and plays the 8031
        /// -AnimateExpandable clip.
        /// </summary>
        public void ShowExpandWild(int reelColumn) {
            if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null) {
                animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);
            }
            
            string animationName = "-AnimateExpandable";

            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(8031 + animationName);
        }

        /// <summary>
        /// Plays the wildSymbol expanding clip only when the spin paid something and this column
        /// counts toward the win.
        /// </summary>
        void PlaySpriteSheetExpandWild(int reelColumn) {
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn)) {
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
            }
        }

        /// <summary>
        /// Always makes the sprite opaque, but plays the 8031 -AnimateExpandable clip only on a
        /// winning column.
        /// </summary>
        public void PlayExpandingWildWin(int reelColumn) {
            SpriteUtility spriteUtility = new SpriteUtility();
            string fsAnimationName = "-AnimateExpandable";
            string normalAnimationName = "-AnimateExpandable";
            string animationName = "";

            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);                     
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                animationName = !(currentSlotMachine.spinManager.enterFreeSpinMode) ? normalAnimationName : fsAnimationName;
                Debug.LogWarning("animatedExpandableWild: " + wildSymbol + animationName);
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(8031 + animationName);
            }
        }
	
        /// <summary>
        /// Plays the given clip through the audio manager when one exists and is alive, or through
        /// SoundManager otherwise.
        /// </summary>
        public void PlayExpandWildSFX(AudioClip expandWildSfx) {
            if (audioManager) {
                audioManager.ExpandableWildSfx(expandWildSfx);
                return;
            }

            SoundManager.PlaySFX(expandWildSfx);
        }

        /// <summary>
        /// The audio manager path ignores showWildSfx and plays the manager's showExpandedWild
        /// clip; only the fallback uses the field.
        /// </summary>
        private void PlayShowWildSFX() {
            if (audioManager) {
                audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
                return;
            }

            SoundManager.PlaySFX(showWildSfx);
        }
        
        /// <summary>
        /// Queues a 0.1 s call. In fixed mode it hides the frame and plays the sprite-sheet clip on
        /// winning columns; otherwise it runs PlayExpandingWildWin. The id is stored and returned.
        /// </summary>
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn) {
            float animationDuration = 0.1f;
            tempExpandableWildTween = LeanTween.delayedCall(gameObject, animationDuration, () => {
                if (isFixedPosExpand) {
                    if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null) {
                        animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(false);
                    }
                    PlaySpriteSheetExpandWild(reelColumn);
                    Debug.Log("Play enpandable wild animation yo~~~~~~~~~~~~~~~~~~~~~~~~~");
                }
                else {
                    PlayExpandingWildWin(reelColumn);
                }
                Debug.Log("Change expandable wild icon...");
            }).id;
            return tempExpandableWildTween;
        }

        /// <summary>
        /// A column counts if its index is below totalWinOfAKind from the left, or, with isBothWay,
        /// from the right. Example with 5 columns and a 3-of-a-kind win: column 4 fails from the
        /// left, but its reverse index 5 - 1 - 4 = 0 is below 3, so it counts.
        /// </summary>
        bool IsPartOfWinSequence(int reelIndex)
        {
            bool isPartOfWin = true;
            isPartOfWin = isPartOfWin && !(currentSlotMachine.spinManager.slotdata.totalWinOfAKind <= reelIndex);

            if (isBothWay)
            {
                int reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;
                isPartOfWin = isPartOfWin || !(reverseColIndex >= currentSlotMachine.spinManager.slotdata.totalWinOfAKind);
                Debug.Log(
                    "currentSlotMachine.spinManager.slotdata.totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + 
                    "\nreverseColIndex: " + reverseColIndex +
                    "\nisPartOfWin: " + isPartOfWin
                    );
            }
            return isPartOfWin;
        }

        /// <summary>
        /// Stops the column's clip and rewinds it to its first frame.
        /// </summary>
        public void AnimateIdleWild(int reelColumn) {
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        }

        /// <summary>
        /// Stops the expand sound, cancels the win-clip delay and the fixed-mode sound delay, and
        /// hides all overlays.
        /// </summary>
        public void CancelWildTween() {
            if (audioManager) {
                audioManager.StopExpandableWildSfx();
            }

            LeanTween.cancel(tempExpandableWildTween);

            DisableExpandableWildReel();

            LeanTween.cancel(expandableFixedWildTween);
        }

        private bool isCheckAndActive;
        /// <summary>
        /// Row recorded per column by CheckAndActive, later read by CheckAndExpand.
        /// </summary>
        private int[] isCheckAndActivePos;

    }
}
