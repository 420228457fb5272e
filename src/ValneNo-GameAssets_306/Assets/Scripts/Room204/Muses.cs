/*
 * Drives a bonus round in which three figures sit behind curtains that rise by a fixed step each
 * time a coin value names them. RunOnceToSaveDefaultState must run once before
 * PrepareAndResetCurtains. That reset restores positions, hides the glows, writes the amounts and
 * derives the step size from the curtain range. RevealCurtain turns a coin's MuseType into one
 * tween and one count per named figure, and each finished tween calls VerifyWinCondition. The
 * first time any count reaches totalMovePartition, a coroutine slides the other figures away and
 * then glows and animates the winners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Room204Muse
{
    public class Muses : MonoBehaviour
    {
        /// <summary>
        /// Number of reveals that carry a curtain from curtainStartPointY to curtainEndPointY;
        /// VerifyWinCondition also treats reaching this count as a win.
        /// </summary>
        public float totalMovePartition = 5f;
        public float animationTime = 1f;
        public float glowAnimationTime = 1.5f;

        /// <summary>
        /// Each figure has its own bit (4, 2, 1) so RevealCurtain can test combinations with &amp;;
        /// a value holding all three bits raises all three curtains.
        /// </summary>
        public enum MuseType
        {
            // coin value
            LEFT_PURPLE = 4,
            MIDDLE_GOLD = 2,
            RIGHT_GREEN = 1,
        }

        private SM_Room204BonusManager _bonusManager;
        /// <summary>
        /// Maps coin values 1 to 7 to animation names; the indexer throws KeyNotFoundException for
        /// any other value, including 0.
        /// </summary>
        private static Dictionary<int, string> coinToAnimationDictionary = new Dictionary<int, string>() {
                { 7, "coin1-Animate" },
                { 3, "coin2-Animate" },
                { 6, "coin3-Animate" },
                { 5, "coin4-Animate" },
                { 2, "coin5-Animate" },        // single muse - middle gold
                { 1, "coin6-Animate" },        // single muse - right green
                { 4, "coin7-Animate" }         // single muse - left purple
            };

        /// <summary>
        /// Keys 1, 2, 4 and 7 equal the bit sum of their figures, while 3, 5 and 6 map to the
        /// combinations written here, so read the figures from this table and not from the key's
        /// bits.
        /// </summary>
        private static Dictionary<int, MuseType> coinToMuseTypeDictionary = new Dictionary<int, MuseType>()
        {
            {7, MuseType.LEFT_PURPLE | MuseType.MIDDLE_GOLD | MuseType.RIGHT_GREEN },
            {3, MuseType.LEFT_PURPLE | MuseType.MIDDLE_GOLD },
            {6, MuseType.LEFT_PURPLE | MuseType.RIGHT_GREEN },
            {5, MuseType.MIDDLE_GOLD | MuseType.RIGHT_GREEN },
            {2, MuseType.MIDDLE_GOLD },
            {1, MuseType.RIGHT_GREEN },
            {4, MuseType.LEFT_PURPLE }
        };

        /// <summary>
        /// Local Y of each "Mask" child at the start of a round; the reset moves every mask here.
        /// </summary>
        public float curtainStartPointY;
        public float curtainEndPointY;
        /// <summary>
        /// Stays null until RunOnceToSaveDefaultState runs, and PrepareAndResetCurtains reads it by
        /// index.
        /// </summary>
        private float[] defaultPositionXForMuses;
        private int[] distributedBonus;
        private float totalCurtainMoveLength;
        /// <summary>
        /// Y distance of one reveal, (end - start) / totalMovePartition.
        /// </summary>
        private float moveValue;
        [HideInInspector]
        public bool isAnimating = false;
        [HideInInspector]
        public bool hasWon = false;
        /// <summary>
        /// Reveals per figure since the last reset, in muses index order: 0 left, 1 middle, 2
        /// right.
        /// </summary>
        private int leftMuseCount = 0;
        private int middleMuseCount = 0;
        private int rightMuseCount = 0;

        /// <summary>
        /// Indexes 0, 1 and 2 are the left, middle and right figures. Each needs children named
        /// "Mask", "Glow" and "Amount", and museAnimators holds the matching animated object at the
        /// same index.
        /// </summary>
        public GameObject[] muses;
        public GameObject[] museAnimators;



        public SM_Room204BonusManager BonusManager
        {
            get
            {
                return this._bonusManager;
            }
            set
            {
                this._bonusManager = value;
            }
        }

        public static string GetAnimationName(int coinValue)
        {
            return coinToAnimationDictionary[coinValue];
        }

        public static MuseType GetMuseType(int coinValue)
        {
            return coinToMuseTypeDictionary[coinValue];
        }

        /// <summary>
        /// This method is to be run only when starting to play and another for when the Scene is loaded for the first time
        /// </summary>
        public void RunOnceToSaveDefaultState()
        {
            // save the sprite default position
            this.defaultPositionXForMuses = new float[muses.Length];
            // Only X is stored because the reset writes Y as 0 and keeps the current Z.
            for (int i = 0; i < muses.Length; i++)
            {
                this.defaultPositionXForMuses[i] = muses[i].transform.localPosition.x;
            }
        }

        /// <summary>
        /// indicatedBonusAmount is read by figure index and needs at least muses.Length entries,
        /// each shown with thousands separators.
        /// </summary>
        public void PrepareAndResetCurtains(int[] indicatedBonusAmount)
        {
            for (int i = 0; i < muses.Length; i++)
            {
                
                muses[i].SetActive(true);
                //reset the vertical positions of the muse
                muses[i].transform.localPosition = new Vector3(defaultPositionXForMuses[i], 0, muses[i].transform.localPosition.z);

                //reset the vertical positions of the curtains
                GameObject curtainMask = muses[i].transform.Find("Mask").gameObject;
                curtainMask.transform.localPosition = new Vector3(0, curtainStartPointY, curtainMask.transform.localPosition.z);

                //reset the SpriteRenderer Colour Alpha to invisible
                SpriteRenderer centerSprite = muses[i].transform.Find("Glow").gameObject.GetComponent<SpriteRenderer>();
                centerSprite.color = new Color(centerSprite.color.r, centerSprite.color.g, centerSprite.color.b, 0);

                //reset the animator sprite render back to 0;
                this.museAnimators[i].GetComponent<SpriteRenderer>().sprite = null;
                Debug.Log("reset the sprite render sprite to 'none'");

                //reset the amount 
                muses[i].transform.Find("Amount").GetComponent<EasyFontTextMesh>().Text = indicatedBonusAmount[i].ToString("###,###,###,##0");
                
            }

            this.isAnimating = false;
            this.hasWon = false;
            // Counts restart at zero so a win needs totalMovePartition fresh reveals.
            this.leftMuseCount = this.middleMuseCount = this.rightMuseCount = 0;
            // Example: start -2 and end 3 give a length of 5; with 5 partitions each reveal moves
            // 1, so five reveals land exactly on the end point.
            this.totalCurtainMoveLength = this.curtainEndPointY - this.curtainStartPointY;
            this.moveValue = this.totalCurtainMoveLength / totalMovePartition;
        }

        /// <summary>
        /// Each flag is tested on its own, so one call may start up to three tweens, sounds and
        /// count increments; BonusManager must be assigned first.
        /// </summary>
        public void RevealCurtain(MuseType theMuses = MuseType.LEFT_PURPLE)
        {
            if ((theMuses & MuseType.LEFT_PURPLE) == MuseType.LEFT_PURPLE)
            { 
                this.RevealCurtainForMuse(0);
                BonusManager.soundClip.curtainLift.PlaySfx();
                this.leftMuseCount++;
            }

            if ((theMuses & MuseType.MIDDLE_GOLD) == MuseType.MIDDLE_GOLD)
            { 
                this.RevealCurtainForMuse(1);
                BonusManager.soundClip.curtainLift.PlaySfx();
                this.middleMuseCount++;
            }

            if ((theMuses & MuseType.RIGHT_GREEN) == MuseType.RIGHT_GREEN)
            {
                this.RevealCurtainForMuse(2);
                BonusManager.soundClip.curtainLift.PlaySfx();
                this.rightMuseCount++;
            }
        }

        private void RevealCurtainForMuse(int maskIndex = 0)
        {
            this.isAnimating = true;
            GameObject curtainMask = muses[maskIndex].transform.Find("Mask").gameObject;
            
            // The target is the mask's current Y plus moveValue at call time, so each reveal adds
            // one step to wherever the mask is then.
            LeanTween.moveLocalY(curtainMask, curtainMask.transform.localPosition.y + this.moveValue, this.animationTime)
                .setEase(LeanTweenType.easeInBack)
                .setOnComplete(() => {
                    this.isAnimating = false;
                    this.VerifyWinCondition();
                });
        }

        private void VerifyWinCondition()
        {
            // With the default partition of 5, the fifth reveal of any one figure triggers the
            // win.
            if (leftMuseCount >= totalMovePartition || middleMuseCount >= totalMovePartition || rightMuseCount >= totalMovePartition)
            {
                // Several tweens can finish after the threshold is met; this guard stops a second
                // coroutine.
                if (this.hasWon == false)
                {
                    this.hasWon = true;
                    StartCoroutine(BeginsTheEndGameAnimation());
                }
            }
        }

        private IEnumerator BeginsTheEndGameAnimation()
        {
            // Counts in figure order; a figure wins here at 5 or more, a literal that matches
            // VerifyWinCondition only while totalMovePartition is 5.
            int[] museIndexWithActualWin = {leftMuseCount,middleMuseCount, rightMuseCount};
            ArrayList winMuseIndex = new ArrayList();

            // Losers start sliding at once; more than one figure can win when counts tie at the
            // threshold.
            for(int i = 0; i < muses.Length; i++)
            {
                if (museIndexWithActualWin[i] < 5)
                {
                    this.MoveTheMusesAndDisappear(muses[i]);
                }
                else
                {
                    winMuseIndex.Add(i);
                }
            }
            

            // Waits for the losers' slide, which uses the same animationTime, before the winners
            // glow.
            yield return new WaitForSeconds(animationTime);
            foreach (int i in winMuseIndex)
            {
                this.GlowAndAnimateMuse(i);               
            }
            yield return new WaitForSeconds(glowAnimationTime);
        }

        private void MoveTheMusesAndDisappear(GameObject muse)
        {
            // Raises the figure 1.5 local units with the same easing as the curtains, then
            // deactivates it.
            LeanTween.moveLocalY(muse, muse.transform.localPosition.y + 1.5f, animationTime)
                .setEase(LeanTweenType.easeInBack)
                .setOnComplete(() => { 
                    muse.SetActive(false);
                });
        }

        private void GlowAndAnimateMuse(int targetInput)
        {
            int target = targetInput;
            GameObject glow = muses[target].transform.Find("Glow").gameObject;
            //play muse win
            BonusManager.soundClip.museAppear.PlaySfx();
            // The static figure is hidden and its animator gets the "show" trigger only after the
            // glow reaches full alpha, with the win sound ducking other audio.
            LeanTween.alpha(glow, 1, this.glowAnimationTime).setOnComplete(() =>
            {
                muses[target].SetActive(false);
                museAnimators[target].GetComponent<Animator>().SetTrigger("show");
                //play win money audio
                BonusManager.soundClip.winningSound.PlaySfx(audioSettings:SoundDuckingSetting.DuckAll);
            });
        }
    }
}
