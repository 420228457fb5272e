/*
 * Runs the expandable-wild feature of a slot machine. When every row of a reel shows the wild
 * symbol, an overlay column of wild icons is placed at one row. It is then either slid out to
 * cover the column, or held at a fixed row while a sprite animation plays. CheckAndActive may run
 * first to pick and record that row, and CheckAndExpand later reuses it, starts the slide or the
 * delayed show sound, and schedules AnimateExpandingWild, either directly or after
 * PlaySymbolAnimation. That delayed step plays the win or idle animation depending on whether the
 * reel lies inside the winning run. LeanTween ids are kept in fields so CancelWildTween, also run
 * on disable, can stop pending calls and reset the visuals.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// The per-column arrays are indexed by reel column, and DisableExpandableWildReel walks
    /// expandableWildReelObject while indexing whiteGlow and animatedExpandableWild with the same
    /// index, so those two need at least as many entries.
    /// </summary>
    public class ExpandableWild : MonoBehaviour
    {
        [Tooltip("This is Expandable wild.")]
        [Header("Expandable Wild")]
        public GameObject[] expandableWildReelObject;
        /// <summary>
        /// One icon array per reel column, mapped by the switch in CheckAndActive and
        /// CheckAndExpand. Init loops over reel 1's length and indexes the other four arrays with
        /// it, so they need at least that many entries.
        /// </summary>
        public GameObject[] expandableWildIconReel1;
        public GameObject[] expandableWildIconReel2;
        public GameObject[] expandableWildIconReel3;
        public GameObject[] expandableWildIconReel4;
        public GameObject[] expandableWildIconReel5;

        public GameObject[] whiteGlow;
        public GameObject[] animatedExpandableWild;

        [Header("Properties")]
        public int wildSymbol = 801301;
        public bool isBothWay;
        /// <summary>
        /// When set, the icons are placed at rowToExpand and not slid; a delayed "-Expand" clip and
        /// a frame animation take the place of the slide and glow.
        /// </summary>
        public bool isFixedPosExpand;
        public bool playAnimationBeforeExpend;
        public int rowToExpand;
        /// <summary>
        /// Local Y distance between rows; a row index times this gives the icon height, e.g. row 2
        /// with 0.6 gives 1.2.
        /// </summary>
        public float fixedPositionDelta = 0.6f;
        /// <summary>
        /// Time from the start of PlaySymbolAnimation until AnimateExpandingWild is scheduled. The
        /// first 0.5 s are a fixed delay and the rest follows, so the default 2 gives 0.5 s then
        /// 1.5 s.
        /// </summary>
        public float SymbolAnimationDuration = 2f;

        public AudioClip expandWildSfx;
        public AudioClip showWildSfx;

        /// <summary>
        /// LeanTween ids of pending delayed calls, kept so CancelWildTween can cancel them.
        /// </summary>
        int expandableWildTween;
        int expandableFixedWildTween;
        int row;
        SlotMachineCore currentSlotMachine;

        GameAudioManager audioManager;

        void Awake()
        {
            // Needs a SlotMachineCore in the scene. The row count is cached here and used for the
            // all-wild check and the random row range.
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();

            // Holds one recorded row per column, filled by CheckAndActive.
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        void OnDisable()
        {
            // Stops pending calls and resets the visuals so no delayed callback acts on this
            // object while it is inactive.
            CancelWildTween();
        }

        public void Init()
        {
            // Puts every non-null icon back to Y 0 at Z -0.1; CheckAndActive and CheckAndExpand
            // later move the icons to Z -0.8.
            for (int i = 0; i < expandableWildIconReel1.Length; i++)
            {
                if (expandableWildIconReel1[i] != null) expandableWildIconReel1[i].transform.localPosition = new Vector3(expandableWildIconReel1[i].transform.localPosition.x, 0f, -0.1f);
                if (expandableWildIconReel2[i] != null) expandableWildIconReel2[i].transform.localPosition = new Vector3(expandableWildIconReel2[i].transform.localPosition.x, 0f, -0.1f);
                if (expandableWildIconReel3[i] != null) expandableWildIconReel3[i].transform.localPosition = new Vector3(expandableWildIconReel3[i].transform.localPosition.x, 0f, -0.1f);
                if (expandableWildIconReel4[i] != null) expandableWildIconReel4[i].transform.localPosition = new Vector3(expandableWildIconReel4[i].transform.localPosition.x, 0f, -0.1f);
                if (expandableWildIconReel5[i] != null) expandableWildIconReel5[i].transform.localPosition = new Vector3(expandableWildIconReel5[i].transform.localPosition.x, 0f, -0.1f);
            }

            DisableExpandableWildReel();
        }

        public void DisableExpandableWildReel()
        {
            // Hides each overlay reel and its frame, makes the glow and the animated wild fully
            // transparent, and sets the animator to its resting clip so the next reveal starts
            // from rest.
            for (int i = 0; i < expandableWildReelObject.Length; i++)
            {
                expandableWildReelObject[i].SetActive(false);

                if (animatedExpandableWild[i].transform.Find("frame") != null)
                {
                    animatedExpandableWild[i].transform.Find("frame").gameObject.SetActive(false);
                }

                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

                //For single wild icon expand
                if (isFixedPosExpand)
                {
                    // The fixed-position mode rests on the clip named by the bare symbol id, while
                    // the sliding mode rests on the "-Idle" clip.
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString());
                }
                else
                {
                    animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");
                }

                animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
        }

        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {
            bool isThisExpandableWildReel = true;

            // ANDs the check across all rows, so a single non-wild cell makes the result false.
            // With zero rows the loop does not run and the result stays true.
            for (int reelRow = 0; reelRow < row; reelRow++)
            {
                isThisExpandableWildReel = isThisExpandableWildReel && (slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(reelRow).Icon == wildSymbol);
            }

            return isThisExpandableWildReel;
        }

        /// <summary>
        /// Once set, CheckAndExpand takes its row from isCheckAndActivePos instead of picking one
        /// itself.
        /// </summary>
        bool isCheckAndActive = false;
        int[] isCheckAndActivePos;
        public void CheckAndActive(GameObject slotReelObject, int reelColumn)
        {
            // Set before the wild check, so it applies even when this reel turns out not to be
            // wild.
            isCheckAndActive = true;

            if (IsThisExpandableWildReel(slotReelObject, reelColumn))
            {
                GameObject[] expandableWildReelIcon = null;

                // Only columns 0 to 4 have icon arrays; any other column logs an error and leaves
                // the array null.
                switch (reelColumn)
                {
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
                        Debug.LogError("Expandable wild not found");
                        break;
                }

                // The int overload of Random.Range excludes the upper bound, so with 3 rows this
                // yields 0, 1 or 2.
                int randomRow = UnityEngine.Random.Range(0, row);

                //For single wild expand
                if (isFixedPosExpand)
                {
                    randomRow = rowToExpand;
                }

                for (int index = 0; index < expandableWildReelIcon.Length; index++)
                {
                    // All icons are stacked at the chosen row's height and brought forward to Z
                    // -0.8.
                    expandableWildReelIcon[index].transform.localPosition = new Vector3(expandableWildReelIcon[index].transform.localPosition.x, (randomRow * fixedPositionDelta), -0.8f);
                }
                expandableWildReelObject[reelColumn].SetActive(true);

                // Remembered so that a later CheckAndExpand on this column shows the same row.
                isCheckAndActivePos[reelColumn] = randomRow;
            }
        }

        int tempExpandableWildTween;
        /// <summary>
        /// Picks the row in order of increasing priority: random, then rowToExpand in fixed mode,
        /// then the row recorded by CheckAndActive. It then places the icons, starts either the
        /// fixed reveal or the slide, and schedules the final animation.
        /// </summary>
        public void CheckAndExpand(GameObject slotReelObject, int reelColumn)
        {
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn)) return;

            GameObject[] expandableWildReelIcon = null;
            int randomRow;

            switch (reelColumn)
            {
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
                    Debug.LogError("Expandable wild not found");
                    break;
            }

            randomRow = UnityEngine.Random.Range(0, row);

            //For single wild expand
            if (isFixedPosExpand)
            {
                randomRow = rowToExpand;
            }

            // A row recorded earlier overrides both the random row and rowToExpand.
            if (isCheckAndActive)
            {
                randomRow = isCheckAndActivePos[reelColumn];
            }

            for (int index = 0; index < expandableWildReelIcon.Length; index++)
            {
                expandableWildReelIcon[index].transform.localPosition = new Vector3(expandableWildReelIcon[index].transform.localPosition.x, (randomRow * fixedPositionDelta), -0.8f);
            }
            expandableWildReelObject[reelColumn].SetActive(true);

            if (isFixedPosExpand)
            {
                // In fixed mode the show sound and the "-Expand" clip start 1 s later. Without a
                // GameAudioManager, current SoundManager effects are stopped first, and the sound
                // plays only if a clip is assigned.
                expandableFixedWildTween = LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    if (audioManager != null)
                    {
                        PlayShowWildSFX();
                    }
                    else
                    {
                        SoundManager.StopSFX();
                        if (showWildSfx != null)
                        {
                            PlayShowWildSFX();
                        }
                    }
                    animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Expand");
                }).id;
            }
            else
            {
                // Each icon i slides over 0.5 s from the shared start height to i times
                // fixedPositionDelta, so three icons with 0.6 end at 0, 0.6 and 1.2, one per row.
                for (int i = 0; i < expandableWildReelIcon.Length; i++)
                {
                    LeanTween.moveLocalY(expandableWildReelIcon[i], ((i) * fixedPositionDelta), 0.5f).setEase(LeanTweenType.easeOutExpo);
                }
            }

            // The early return keeps AnimateExpandingWild from being scheduled twice, since
            // PlaySymbolAnimation schedules it at the end of its chain.
            if (playAnimationBeforeExpend)
            {
                PlaySymbolAnimation(expandableWildReelIcon, slotReelObject, reelColumn);
                return;
            }

            expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
        }

        public void PlaySymbolAnimation(GameObject[] expandableWildReelIcon, GameObject slotReelObject, int reelColumn)
        {
            // Chains two delayed calls and stores each new id in expandableWildTween, so
            // CancelWildTween always targets the step still pending.
            expandableWildTween = LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                for (int len = 0; len < expandableWildReelIcon.Length; len++)
                {
                    expandableWildReelIcon[len].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Animate");
                }

                // The remaining wait makes the total delay equal SymbolAnimationDuration before
                // AnimateExpandingWild adds its own delay.
                expandableWildTween = LeanTween.delayedCall(this.gameObject, SymbolAnimationDuration - 0.5f, () =>
                {
                    expandableWildTween = AnimateExpandingWild(slotReelObject, reelColumn);
                }).id;
            }).id;
        }

        /// <summary>
        /// Makes the animated wild visible and turns on its "ExpandableFrame" child if present;
        /// AnimateExpandingWild turns that child off again in fixed mode.
        /// </summary>
        public void ShowExpandWild(int reelColumn)
        {
            if (animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame") != null)
            {
                animatedExpandableWild[reelColumn].transform.Find("ExpandableFrame").gameObject.SetActive(true);
            }
            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// Plays the win version only when the spin won and this column is inside the winning run;
        /// the frame animator restarts from frame 1 before it is shown. Otherwise the frame is
        /// hidden and the current clip is left as it is.
        /// </summary>
        void PlaySpriteSheetExpandWild(int reelColumn)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
            {
                //Play SFX
                PlayExpandWildSFX();

                //Enable ExpandableFrame
                if (animatedExpandableWild[reelColumn].transform.Find("frame") != null)
                {
                    animatedExpandableWild[reelColumn].transform.Find("frame").GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);
                    animatedExpandableWild[reelColumn].transform.Find("frame").gameObject.SetActive(true);
                }

                //Play expand animation
                animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
            }
            else
            {
                if (animatedExpandableWild[reelColumn].transform.Find("frame") != null)
                {
                    animatedExpandableWild[reelColumn].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the animated wild and plays the show sound. The glow then fades in over 0.25 s and
        /// fades out over 0.25 s.
        /// </summary>
        public void PlayExpandingWildWin(int reelColumn)
        {
            SpriteUtility su = new SpriteUtility();
            animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);

            //Play SFX
            if (audioManager != null)
            {
                PlayShowWildSFX();
            }
            else
            {
                SoundManager.StopSFX();
                if (showWildSfx != null)
                {
                    PlayShowWildSFX();
                }
            }

            #region Show/Hide Glow
            su.SetTransparency(whiteGlow[reelColumn].GetComponent<SpriteRenderer>(), 1f, 0.25f, () =>
            {
                su.SetTransparency(whiteGlow[reelColumn].GetComponent<SpriteRenderer>(), 0f, 0.25f, () =>
                {
                    // After the glow is gone, the column shows the win clip with its frame if it
                    // is part of the win, and otherwise the idle clip with its frame hidden.
                    if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reelColumn))
                    {
                        //Play SFX
                        PlayExpandWildSFX();

                        //Enable ExpandableFrame
                        if (animatedExpandableWild[reelColumn].transform.Find("frame") != null)
                        {
                            animatedExpandableWild[reelColumn].transform.Find("frame").gameObject.SetActive(true);
                        }

                        //Play expand animation
                        animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
                    }
                    else
                    {
                        animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");

                        if (animatedExpandableWild[reelColumn].transform.Find("frame") != null)
                        {
                            animatedExpandableWild[reelColumn].transform.Find("frame").gameObject.SetActive(false);
                        }
                    }
                });

                // Runs once the glow is fully opaque: as the fade-out starts, the wild becomes
                // opaque almost at once, so it appears under the glow.
                su.SetTransparency(animatedExpandableWild[reelColumn].GetComponent<tk2dSprite>(), 1f, 0.01f, null);
            });
            #endregion Show/Hide Glow
        }

        /// <summary>
        /// Uses the GameAudioManager clip when a manager was found in Awake, and otherwise falls
        /// back to SoundManager with the inspector clip.
        /// </summary>
        void PlayExpandWildSFX()
        {
            if (audioManager != null)
            {
                audioManager.ExpandableWildSfx(audioManager.clip.animateExpandedWild);
            }
            else
            {
                float maxValue = float.MaxValue;
                SoundManager.PlaySFX(expandWildSfx, false, 0f, maxValue, maxValue);
            }
        }

        void PlayShowWildSFX()
        {
            if (audioManager != null)
            {
                audioManager.ExpandableWildSfx(audioManager.clip.showExpandedWild);
            }
            else
            {
                float maxValue = float.MaxValue;
                SoundManager.PlaySFX(showWildSfx, false, 0f, maxValue, maxValue);
            }
        }

        /// <summary>
        /// Waits 0.5 s in sliding mode or 2 s in fixed mode, then runs the mode's final animation.
        /// The id is both stored and returned so callers can keep it in expandableWildTween as
        /// well.
        /// </summary>
        public int AnimateExpandingWild(GameObject slotReelObject, int reelColumn)
        {
            float delay = 0.5f;
            if (isFixedPosExpand) delay = 2f;

            tempExpandableWildTween = LeanTween.delayedCall(this.gameObject, delay, () =>
            {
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

        /// <summary>
        /// A column is in the left-to-right win when its index is below totalWinOfAKind; a 3 of a
        /// kind covers columns 0, 1 and 2.
        /// </summary>
        bool IsPartOfWinSequence(int reelIndex)
        {
            bool isPartOfWin = true;

            //Check normal way
            isPartOfWin = isPartOfWin && !(currentSlotMachine.spinManager.slotdata.totalWinOfAKind <= reelIndex);

            //Check both way
            if (isBothWay)
            {
                // Mirrors the index for a right-to-left win. With 5 columns and a count of 3,
                // column 4 maps to 0 and is included; column 2 with a count of 2 maps to 2 and is
                // excluded both ways.
                int reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;
                isPartOfWin = (isPartOfWin || !(reverseColIndex >= currentSlotMachine.spinManager.slotdata.totalWinOfAKind));

                Debug.Log("totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "\nreverseColIndex: " + reverseColIndex + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin;
        }

        public void PlayWinWildAnimation(int reelColumn)
        {
            // Resets first so the clip restarts from its first frame even if it is already
            // playing.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
        }

        public void AnimateIdleWild(int reelColumn)
        {
            // Resets first so the idle clip starts from its first frame.
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Idle");
        }

        /// <summary>
        /// Stops the expandable-wild sound, cancels the three stored tween ids and resets the
        /// overlay through DisableExpandableWildReel. It is called from OnDisable and can also be
        /// called directly.
        /// </summary>
        public void CancelWildTween()
        {
            //Stop expandable wild sfx
            if (audioManager != null)
            {
                audioManager.StopExpandableWildSfx();
            }

            LeanTween.cancel(tempExpandableWildTween);
            DisableExpandableWildReel();
            LeanTween.cancel(expandableWildTween);
            LeanTween.cancel(expandableFixedWildTween);
        }
    }
}
