/*
 * Shows an expanded wild overlay on a slot machine reel when every visible row of that reel holds
 * the wild symbol id. For each reel column there is an overlay object, a glow and an animated
 * wild, all looked up by column index, while the per-reel icon arrays are picked by a switch on
 * columns 0 to 4. Timed steps are chained with LeanTween delayed calls, and their ids are kept so
 * that CancelWildTween can stop them and hide every overlay; OnDisable also calls CancelWildTween.
 * Row and column counts come from the SlotMachineCore found in Awake, so Awake must run before the
 * other methods.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound; 
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component {
    public class ExpandableWild_5900 : MonoBehaviour
    {

        [Header ("Properties")]
        public int wildSymbol = 801301;

        [Tooltip("This is Expandable wild.")]
        [Header("Expandable Wild")]
        public GameObject[] expandableWildReelObject;
        /// <summary>
        /// Init walks all five reel arrays using the length of the reel 1 array, so each of the
        /// other arrays needs at least that many entries.
        /// </summary>
        public GameObject[] expandableWildIconReel1; 
        public GameObject[] expandableWildIconReel2; 
        public GameObject[] expandableWildIconReel3; 
        public GameObject[] expandableWildIconReel4; 
        public GameObject[] expandableWildIconReel5; 
        public GameObject[] whiteGlow; 
        public GameObject[] animatedExpandableWild;
        /// <summary>
        /// When set, IsPartOfWinSequence also counts reels from the right-hand end.
        /// </summary>
        public bool isBothWay = false;
        /// <summary>
        /// Switches CheckAndActive to rowToExpand instead of a random row, changes which idle clip
        /// DisableExpandableWildReel plays, and makes AnimateExpandingWild hide the frame and play
        /// the win clip only on a win.
        /// </summary>
        public bool isFixedPosExpand = false;
        public bool playAnimationBeforeExpend = false;
        public int rowToExpand;
        /// <summary>
        /// Local Y offset per row; for example, with 0.6, row 2 places the icons at Y 1.2.
        /// </summary>
        public float fixedPositionDelta = 0.6f;
        public float SymbolAnimationDuration = 2f;
        public AudioClip expandWildSfx;
        public AudioClip showWildSfx;

        /// <summary>
        /// Each step of the PlaySymbolAnimation chain overwrites this id, so a cancel always
        /// targets the step still pending.
        /// </summary>
        private int expandableWildTween;
        private int row;
        private SlotMachineCore currentSlotMachine = null;
        private GameAudioManager audioManager;
        private bool isCheckAndActive;
        /// <summary>
        /// Records the row chosen for each column by CheckAndActive.
        /// </summary>
        private int[] isCheckAndActivePos;

        void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();
            // Sized by the column count, so any reelColumn passed to CheckAndActive must be below
            // Cols().
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        void OnDisable()
        {
            CancelWildTween();
        }

        public void Init()
        {
            // Moves icons back to Y 0 and Z -0.1, undoing the row shift and the Z -0.8 that
            // CheckAndActive applies; null entries are skipped.
            for(int i = 0 ; i < expandableWildIconReel1.Length; ++i)
            {
                if(expandableWildIconReel1[i] != null)
                    expandableWildIconReel1[i].transform.localPosition = new Vector3(expandableWildIconReel1[i].transform.localPosition.x, 0, -0.1f);
                if(expandableWildIconReel2[i] != null)
                    expandableWildIconReel2[i].transform.localPosition = new Vector3(expandableWildIconReel2[i].transform.localPosition.x, 0, -0.1f);
                if(expandableWildIconReel3[i] != null)
                    expandableWildIconReel3[i].transform.localPosition = new Vector3(expandableWildIconReel3[i].transform.localPosition.x, 0, -0.1f);
                if(expandableWildIconReel4[i] != null)
                    expandableWildIconReel4[i].transform.localPosition = new Vector3(expandableWildIconReel4[i].transform.localPosition.x, 0, -0.1f);
                if(expandableWildIconReel5[i] != null)
                    expandableWildIconReel5[i].transform.localPosition = new Vector3(expandableWildIconReel5[i].transform.localPosition.x, 0, -0.1f);
            }

            DisableExpandableWildReel();
        }

        public void DisableExpandableWildReel()
        {
            // The loop is bounded by expandableWildReelObject, and whiteGlow and
            // animatedExpandableWild use the same index, so all three arrays must have matching
            // lengths.
            for(int i = 0 ; i < expandableWildReelObject.Length; ++i)
            {
                expandableWildReelObject[i].SetActive(false);
                // Both the glow and the animated wild get alpha 0, so they stay invisible even
                // while their animator runs.
                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                if(isFixedPosExpand){
                     // Clip names are the wild symbol id plus a suffix; fixed-position mode plays
                     // the bare id clip, and other modes play "-Idle".
                     animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString());
                } else 
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString() + "-Idle");
                animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
        }

        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {
            // Starts true and ANDs in one check per row, so the result is true only when every
            // row's icon equals wildSymbol; with zero rows it stays true.
            bool result = true;
            for(int i=0; i<row; i++)
            {
                result = result && (slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon == wildSymbol);
            }
            return result;
        }

        public void CheckAndActive(GameObject slotReelObject, int reelColumn)
        {
            isCheckAndActive = true;
            if(IsThisExpandableWildReel(slotReelObject, reelColumn))
            {

                GameObject[] tempIconReel;
                switch(reelColumn)
                {
                    case 0:
                        tempIconReel = expandableWildIconReel1;
                        break;
                    case 1:
                        tempIconReel = expandableWildIconReel2;
                        break;
                    case 2:
                        tempIconReel = expandableWildIconReel3;
                        break;
                    case 3:
                        tempIconReel = expandableWildIconReel4;
                        break;
                    case 4:
                        tempIconReel = expandableWildIconReel5;
                        break;
                    default:
                        tempIconReel = null;
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // Random.Range with int arguments excludes the upper bound, so with 3 rows rowPos
                // is 0, 1 or 2; fixed-position mode then overrides it.
                int rowPos = Random.Range(0, row);
                if(isFixedPosExpand)
                    rowPos = rowToExpand;

                for(int i=0; i<tempIconReel.Length; ++i)
                {
                    // Shifts each icon up by rowPos times fixedPositionDelta and brings it forward
                    // to Z -0.8.
                    tempIconReel[i].transform.localPosition = new Vector3(tempIconReel[i].transform.localPosition.x, rowPos * fixedPositionDelta, -0.8f);
                }
                expandableWildReelObject[reelColumn].SetActive(true);
                isCheckAndActivePos[reelColumn] = rowPos;
                
            }
        }

        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            // Unlike CheckAndActive, this leaves icon positions alone; it only activates the
            // overlay and starts the expand clip.
            if(!IsThisExpandableWildReel(slotReelObject, reelColumn))
                return;
            
            expandableWildReelObject[reelColumn].SetActive(true);

            ShowExpandWild(reelColumn);
        }
        
        public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
        {
            // After 0.5 s every icon plays "-Animate". After a further SymbolAnimationDuration
            // minus 0.5 s (1.5 s with the default of 2) AnimateExpandingWild is scheduled, and
            // that adds its own 0.1 s.
            expandableWildTween = LeanTween.delayedCall(gameObject, 0.5f, ()=> {
                for(int i=0; i<expandableWildReelIcon.Length; ++i)
                {
                    expandableWildReelIcon[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString() + "-Animate");
                }
                
                expandableWildTween = LeanTween.delayedCall(this.gameObject, SymbolAnimationDuration - 0.5f, ()=> 
                    { 
                        // Stores the id returned by AnimateExpandingWild, so CancelWildTween can
                        // still reach the last pending step.
                        expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
                    }
                ).id;
            }
            ).id;
        }

        public void ShowExpandWild(int reelColumn)
        {
            // The optional "ExpandableFrame" child is shown only if it exists;
            // AnimateExpandingWild hides it again in fixed-position mode.
            if(animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);
            string appendName = "";
            // In free spin mode the "-FS-" variant of the clip is used.
            if(currentSlotMachine.spinManager.enterFreeSpinMode)
                appendName = "-FS-AnimateExpandable";
            else
                appendName = "-AnimateExpandable";

            // Restores alpha to 1, because DisableExpandableWildReel left it at 0.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString() + appendName);
        }

        private void PlaySpriteSheetExpandWild(int reelColumn)
        {
            // Plays only when the spin has a win and this column falls in the win sequence; the
            // sprite's alpha is left as it is.
            if(currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString() + "-" +"AnimateExpandable");
            }
        }

        public void PlayExpandingWildWin(int reelColumn)
        {
            SpriteUtility spriteUtils = new SpriteUtility();
            string appendNameForFS = "-FS-AnimateExpandable";
            string appendNameForNormal = "-AnimateExpandable";
            string appendName = "";
            // Alpha is set to 1 before the win check, so the overlay becomes visible even when no
            // clip is started.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
            
            if(currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                appendName = currentSlotMachine.spinManager.enterFreeSpinMode ? appendNameForFS : appendNameForNormal;
                Debug.LogWarning("animatedExpandableWild: " + wildSymbol.ToString() + appendName);
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString() + appendName);
            }
        }

        public void PlayExpandWildSFX()
         {
            // Routes through the GameAudioManager found in Awake, and falls back to the static
            // SoundManager with the inspector clip.
            if( audioManager != null) {
                audioManager.ExpandableWildSfx(expandWildSfx);
            } else
                SoundManager.PlaySFX(expandWildSfx);
        }

        private void PlayShowWildSFX()
        {
            if(audioManager != null) {
                // Uses the audio manager's own showExpandedWild clip; the showWildSfx field is
                // used only on the fallback path.
                audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
            } else
                SoundManager.PlaySFX(showWildSfx);
        }

        /// <summary>
        /// Id of the pending step from AnimateExpandingWild, kept apart from expandableWildTween so
        /// CancelWildTween can cancel both.
        /// </summary>
        private int tempExpandableWildTween;

        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            float waitTime = 0.1f; 
            
            // Returns the tween id at once; the mode-specific animation runs 0.1 s later.
            tempExpandableWildTween = LeanTween.delayedCall(gameObject, waitTime, ()=>{
                if(isFixedPosExpand)
                {
                    if(animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
                        animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(false);
                    PlaySpriteSheetExpandWild(reelColumn);
                    Debug.Log("Play enpandable wild animation yo~~~~~~~~~~~~~~~~~~~~~~~~~");
                } 
                else 
                    PlayExpandingWildWin(reelColumn);

                Debug.Log("Change expandable wild icon...");
            }).id;

            return tempExpandableWildTween;
        }

        private bool IsPartOfWinSequence(int reelIndex){
            bool isPartOfWin = true;

            // && binds tighter than ?:, so this reduces to totalWinOfAKind >= reelIndex; with a
            // value of 3, columns 0 to 3 count as part of the win.
            isPartOfWin = isPartOfWin && (currentSlotMachine.spinManager.slotdata.totalWinOfAKind >= reelIndex) ? true : false;

            if(isBothWay)
            {
                // Mirrors the column index; with 5 columns, column 4 maps to 0 and column 3 to 1,
                // so with totalWinOfAKind 1 both of those count.
                int reverseColIndex = (currentSlotMachine.Cols() - 1) - reelIndex;
                isPartOfWin = isPartOfWin || (reverseColIndex <= currentSlotMachine.spinManager.slotdata.totalWinOfAKind) ? true : false;

                Debug.Log("totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "\nreverseColIndex: " + reverseColIndex + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin;
        }

        public void PlayWinWildAnimation(int reelColumn)
        {
            // Play animation
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            // Resetting the frame first makes the clip restart from its first frame even if it is
            // already playing.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString() + "-AnimateExpandable");
        }

        public void AnimateIdleWild(int reelColumn)
        {
            // Stops the clip on its first frame without changing the sprite's visibility.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
        }

        public void CancelWildTween()
        {
            if(audioManager != null) {
                // Stops the wild sound, cancels both stored tween ids and hides all overlays.
                audioManager.StopExpandableWildSfx();
            }
            LeanTween.cancel(tempExpandableWildTween);
            DisableExpandableWildReel();
            LeanTween.cancel(expandableWildTween);   
        }

    }
}
