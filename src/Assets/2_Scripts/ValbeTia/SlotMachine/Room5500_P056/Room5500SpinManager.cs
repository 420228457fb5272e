/*
 * Runs the reel-stop and result presentation for this room's slot machine on top of the
 * ReelSpinManagerV3 flow. A spin starts by hiding the real symbols and playing fast blur
 * animations. When the reels stop, OnThisReelStop sorts each reel's cells into a normal list or an
 * expandable list, then IdleBlurSymbols or CheckFullReelSameSymbol reveals the cells one by one
 * with sound and a small bounce; an instant stop reveals them all at once. Symbol codes 801301 and
 * 8031 get expanding-wild sequences: 801301 before the reveal, 8031 during ResultPresentation.
 * ResultPresentation then chooses among jackpot, full-reel, big-win and win-line endings, and
 * ResetSpinStatus clears the per-spin lists and counters before the next spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room5500SpinManager : ReelSpinManagerV3
    {
        #region PreFreeSpin Variables & Methods

        /// <summary>
        /// Only hidden, in EnterFreeSpinMode, and only when it is assigned.
        /// </summary>
        public GameObject preFreeSpin;
        #endregion

        public GameObject dimBg;

        private ValbeTia.SlotMachine.Sound.Room5500AudioManager audioManager5500;

        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        /// <summary>
        /// Reel numbers checked during the plain reveal in IdleBlurSymbols: the head entry is
        /// removed when the cell index reaches entry * 3 - 1, so entry 2 is removed at cell 5.
        /// ResetSpinStatus empties the list.
        /// </summary>
        [SerializeField]
        private List<int> blurReelIndex;

        /// <summary>
        /// One blur overlay per reel cell, indexed so that index / 3 is the reel number. Awake,
        /// StartBlurSymbols, PlayBlurSymbolIdle, InstantStopBlurSymbol and ResultPresentation all
        /// walk it by that index, and the switch cases up to 14 assume fifteen cells.
        /// </summary>
        public GameObject[] blurSymbols;
        /// <summary>
        /// Parallel to blurSymbols. PlayBlurSymbolIdle sets the entry's scale back to one when that
        /// cell is revealed.
        /// </summary>
        public GameObject[] room5500Symbols;

        public ExpandableWild_5500 expWild;
        /// <summary>
        /// Set by OnThisReelStop when expWild claims a stopped reel. ResultPresentation reads it to
        /// cancel the wild tween and re-layer the symbols at z -0.01, and ResetSpinStatus clears
        /// it.
        /// </summary>
        private bool haveExpandableWild;
        [SerializeField]
        private bool isInstantStop;
        private bool isFullReelSymPlay;

        public GameObject fullSymbolsWordingText;
        public Sprite[] fullSymbolsWordingTextImg;

        /// <summary>
        /// Per-spin counts of revealed cells showing icon 5 and icon 25. Each count picks the next
        /// clip from reelJackpotSFX or reelScatterSFX (first hit uses element 0), so those arrays
        /// need at least as many clips as such cells can appear in one spin.
        /// </summary>
        private int jackpotTempCount;
        private int freeSpinTempCount;
        /// <summary>
        /// LeanTween id of the delayed call made in OnFinishPlayWinLineAnimation. GetSpinInfo and
        /// GetFreeSpinInfo cancel it, so a PreparedCheckMove still pending from the last result
        /// cannot run during the new spin.
        /// </summary>
        private int ltOnFinishCall;

        private Room5500_WinLineGenerator lineGenerator;

        /// <summary>
        /// Built, but not started, in PreparingReelStop. It is kept so that PrepareInstantStop and
        /// ResultPresentation can stop it by reference.
        /// </summary>
        private IEnumerator idleBlurSymbol;
        [SerializeField]
        private int expandCount;
        [SerializeField]
        private List<GameObject> expandableReelList;
        [SerializeField]
        private List<GameObject> normalReelList;
        [SerializeField]
        private List<int> symbolList;
        [SerializeField]
        private List<int> preExpandCountList;

        /// <summary>
        /// Delay between revealed cells in the plain reveal during quick spin, used in place of
        /// REEL_WAIT_TIME.
        /// </summary>
        public float idleQuickSymStopTime = 0.15f;

        [Header("Custom Properties")]
        public float delayFreeSpinStartTime;

        public GameObject startButtonBlocker;
        /// <summary>
        /// Tween id of that delayed call, cancelled in OnDisable.
        /// </summary>
        int enterFreeSpinTween;

        public GameObject batEnterObject;
        /// <summary>
        /// One entry per reel, indexed by reel number in PlayBatShowWildAnimation. Hidden in Awake,
        /// shown after the free-spin entrance delay, and hidden again by DeactiveBatPanelObjects.
        /// </summary>
        public GameObject[] batObject;

        public AudioClip bat_expandWildSfx;
        public AudioClip coin_expandWildSfx;

        /// <summary>
        /// Handle to a running CheckFullReelSameSymbol so PrepareInstantStop can stop it directly.
        /// </summary>
        private Coroutine idleSymCoroutine;
        private int tempCountChecker;
        #region UNITY_METHODS
        /// <summary>
        /// The managers are looked up before base.Awake, and expWild.Init runs after it. Every blur
        /// cell is then put into its resting state with isAwake true, so no reel-stop sound and no
        /// bounce play. The full-reel caption is reset to idle, and all bat objects start hidden.
        /// </summary>
        protected override void Awake()
        {
            audioManager5500 = FindObjectOfType<Room5500AudioManager>();

            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();

            lineGenerator = FindObjectOfType<Room5500_WinLineGenerator>();

            base.Awake();
            expWild.Init();

            // Each call passes the tempInd gate and raises the counter. After this loop tempInd
            // equals blurSymbols.Length and stays there until ResetSpinStatus sets it back to
            // zero.
            for (int i = 0; i < blurSymbols.Length; i++)
            {
                PlayBlurSymbolIdle(i, true);
            }

            StopFullSymbolsInAllReels();

            for (int i = 0; i < batObject.Length; i++)
            {
                batObject[i].SetActive(false);
            }

            batEnterObject.SetActive(false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Cancelling here keeps the delayed free-spin entrance callback from toggling objects
            // after this component is disabled.
            LeanTween.cancel(enterFreeSpinTween);
        }

        protected override void Start()
        {
            base.Start();
            // The blocker is hidden once the base start-up has run. It is shown again only during
            // the free-spin entrance in EnterFreeSpinMode.
            startButtonBlocker.SetActive(false);
        }

        /// <summary>
        /// Reveal progress counters for PlayBlurSymbolIdle (tempInd) and PlaySymbolHit
        /// (tempISymHit). Both are zeroed in ResetSpinStatus.
        /// </summary>
        int tempInd = 0;
        int tempISymHit = 0;

        /// <summary>
        /// Plays the reveal sound for one cell of normalReelList, where index is the cell's
        /// position in that list. The last cell of each group of three gets the reel-stop clip.
        /// Icon 5 or icon 25 replaces it with the next jackpot or scatter clip, and icon 25 also
        /// plays its "25-Hit" animation. The clip goes to the audio source of reel index / 3.
        /// </summary>
        void PlaySymbolHit(GameObject tempSym, int index)
        {
            // The gate returns when index is below the counter and otherwise adds one to it. Calls
            // made in ascending order from 0 each run once, and a repeated index returns at once.
            if (index < tempISymHit)
                return;
            else
                tempISymHit++;

            AudioClip clip = null;
            // Integer division runs first, so CeilToInt gets a whole number and leaves it
            // unchanged. For example, index 7 gives 7 / 3 = 2, which is reel 2.
            int isLastSymbol = Mathf.CeilToInt(index / 3);


            // 2, 5, 8, 11 and 14 are the third cell of each group of three, which is the last cell
            // revealed on a reel.
            switch (index)
            {
                case 2:
                case 5:
                case 8:
                case 11:
                case 14:
                    clip = audioMixerManager.clip.reelStopSfx[0];
                    break;
            }

            // Because clip is reassigned here, an icon 5 or 25 sound replaces the reel-stop sound
            // chosen above rather than adding to it.
            if (tempSym.GetComponentInParent<Room5500SymbolManager>().Icon == 5)
            {
                jackpotTempCount++;
                clip = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
            }
            else if (tempSym.GetComponentInParent<Room5500SymbolManager>().Icon == 25)
            {
                freeSpinTempCount++;

                string animStr = "25-Hit";

                tempSym.GetComponentInParent<Room5500SymbolManager>().GetSpriteAnimator().Play(animStr);

                clip = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
            }

            // Playback is limited to reels 0 to 4, the same five sources that
            // InstantStopBlurSymbol stops.
            if (clip != null && isLastSymbol < 5)
            {
                audioMixerManager.PlaySfx(clip, audioMixerManager.asReels[isLastSymbol]);
            }
        }

        int idleTween;
        /// <summary>
        /// Turns one blur cell back into its real symbol. The first cell of a reel starts the 8031
        /// pre-expand if the reel holds that code. The last cell of a reel plays the reel-stop
        /// clip, and icons 5 and 25 play their own clips and animations. The blur returns to
        /// "idle", the symbol bounces, and the matching room5500Symbols entry is scaled back to
        /// one. isAwake skips the pre-expand, the reel-stop clip and the bounce; isInstant skips
        /// only the bounce.
        /// </summary>
        void PlayBlurSymbolIdle(int index, bool isAwake = false, bool isInstant = false)
        {
            
            // Same gate as in PlaySymbolHit. If the timed reveal has shown cells 0 to 6, tempInd
            // is 7, so an instant stop that loops 0 to 14 returns at once for 0 to 6 and reveals
            // only 7 to 14.
            if (index < tempInd)
                return;
            else
                tempInd++;

            AudioClip clip = null;
            int indSymbol = Mathf.CeilToInt(index / 3);

            if (!isAwake)
            {
                // 0, 3, 6, 9 and 12 are the first cell of each reel. Play8031PreExpand itself
                // makes sure the animation runs only once per reel.
                switch (index)
                {
                    case 0:
                    case 3:
                    case 6:
                    case 9:
                    case 12:
                        if(reelManager[indSymbol].IsReelContains(8031))
                        {
                            Play8031PreExpand(indSymbol);
                        }
                        break;
                }
            }

            if (!isAwake)
            {
                switch (index)
                {
                    case 2:
                    case 5:
                    case 8:
                    case 11:
                    case 14:
                        clip = audioMixerManager.clip.reelStopSfx[0];
                        break;
                }
            }

            // Icon 5 also switches its sprite animator to the clip named "5" before the jackpot
            // sound is chosen.
            if (blurSymbols[index].GetComponentInParent<Room5500SymbolManager>().Icon == 5)
            {
                jackpotTempCount++;
                blurSymbols[index].GetComponentInParent<Room5500SymbolManager>().GetSpriteAnimator().Play("5");
                clip = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
            }
            else if (blurSymbols[index].GetComponentInParent<Room5500SymbolManager>().Icon == 25)
            {
                freeSpinTempCount++;

                string animStr = "25-Hit";

                blurSymbols[index].GetComponentInParent<Room5500SymbolManager>().GetSpriteAnimator().Play(animStr);

                clip = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
            }

            if (clip != null)
            {
                audioMixerManager.PlaySfx(clip, audioMixerManager.asReels[indSymbol]);
            }

            blurSymbols[index].GetComponent<Animator>().Play("idle");

            // Revealing the last blur cell clears inSpinning, which is the flag StartSpining
            // checks before it accepts a new spin.
            if (index == blurSymbols.Length - 1)
            {
                inSpinning = false;
            }
            
            if (!isAwake && !isInstant)
            {
                // The bounce drops the symbol child to y = -0.1 and tweens it back to 0 over 0.1 s
                // with a bounce ease. Only the latest tween id is kept in idleTween, and that is
                // the one InstantStopBlurSymbol cancels.
                GameObject go = (blurSymbols[index].GetComponentInParent<Room5500SymbolManager>()).gameObject.transform.Find("symbol").gameObject;
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, -0.1f, go.transform.localPosition.z);
                idleTween = LeanTween.moveLocalY(go, 0f, 0.1f).setEase(LeanTweenType.easeInOutBounce).id;
            }

            room5500Symbols[index].transform.localScale = Vector2.one;
        }

        /// <summary>
        /// Reveals every cell at once for an instant stop. It silences the five reel sources,
        /// restores every symbol's scale, plays a single reel-stop clip and then runs the
        /// end-of-reveal cleanup.
        /// </summary>
        void InstantStopBlurSymbol()
        {
            for (var i = 0; i < blurSymbols.Length; i++)
            {
                // Cells the timed reveal already handled are skipped by the tempInd gate, and
                // isInstant leaves out the bounce.
                PlayBlurSymbolIdle(i, false, true);
            }

            audioMixerManager.asReels[0].Stop();
            audioMixerManager.asReels[1].Stop();
            audioMixerManager.asReels[2].Stop();
            audioMixerManager.asReels[3].Stop();
            audioMixerManager.asReels[4].Stop();

            LeanTween.cancel(idleTween);

            // Sets the scale back to one on every cell, whether or not its gate call above
            // returned early.
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5500SymbolManager)(slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j))).GetSymbolObject().transform.localScale = Vector2.one;
                }
            }

            // A single reel-stop clip on reel 4's source stands in for all reels stopping
            // together.
            audioMixerManager.PlaySfx(audioMixerManager.clip.reelStopSfx[0], audioMixerManager.asReels[4]);
            ResetReelEnd();
        }

        /// <summary>
        /// Reveals one normal cell during CheckFullReelSameSymbol. It plays that cell's hit sound,
        /// hides its BlurSymbol child, restores the symbol scale, starts the 8031 pre-expand for
        /// the cell's reel, and plays the same bounce as PlayBlurSymbolIdle.
        /// </summary>
        void DisableNormalReelListObject(int i)
        {
            PlaySymbolHit(normalReelList[i].gameObject, i);
            // The reel number comes from the ReelManagerV3 that holds the BlurSymbol child. When
            // some reels are expandable, a position in normalReelList no longer maps to a reel by
            // division.
            int normReelIndex = normalReelList[i].transform.Find("BlurSymbol").transform.GetComponentInParent<ReelManagerV3>().reelNumber;

            normalReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("Idle");
            normalReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
            normalReelList[i].transform.Find("symbol").transform.localScale = Vector2.one;
            if(reelManager[normReelIndex].IsReelContains(8031))
            {
                Play8031PreExpand(normReelIndex);
            }

                GameObject go = (normalReelList[i].transform.Find("BlurSymbol").transform.
                  GetComponentInParent<Room5500SymbolManager>()).gameObject.transform.Find("symbol").gameObject;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, -0.1f, go.transform.localPosition.z);
            idleTween = LeanTween.moveLocalY(go, 0f, 0.1f).setEase(LeanTweenType.easeInOutBounce).id;
        }

        /// <summary>
        /// Expandable cells only get their blur hidden and their scale restored; they play no sound
        /// and no bounce.
        /// </summary>
        void DisableExpandableReelListObject(int i)
        {
            expandableReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("Idle");
            expandableReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
            expandableReelList[i].transform.Find("symbol").transform.localScale = Vector2.one;
        }

        void PlayFullSymStopSfx(int i)
        {
        }

        /// <summary>
        /// Reveals the normal cells one at a time and then all expandable cells together. fakeSym
        /// is the first icon code among the normal cells that is not one of the skipped codes, or
        /// -1 if there is none. The caller passes REEL_WAIT_TIME, and every reassignment below uses
        /// REEL_WAIT_TIME too, so each cell waits that long.
        /// </summary>
        IEnumerator CheckFullReelSameSymbol(float expWaitTime)
        {
            int countCheck = 0;
            bool isSameSym = false;

            List<int> symbolList = new List<int>();

            for (int i = 0; i < normalReelList.Count; i++)
            {
                symbolList.Add(normalReelList[i].GetComponent<SlotIconManager>().Icon);
            }

            // Maps the number of claimed reels to a starting cell. With expandCount 2, for
            // example, indexClimax is 3. Any value other than 1, 2 or 3 leaves it at 0.
            int indexClimax = 0;
            if (expandCount == 3)
            {
                indexClimax = 0;
            }
            else if (expandCount == 2)
            {
                indexClimax = 3;
            }
            else if (expandCount == 1)
            {
                indexClimax = 6;
            }

            int fakeSym = SameSymbolInReel(symbolList);

            // countCheck rises for each cell whose icon differs from fakeSym. Once it is above
            // zero, the first two branches no longer match.
            for (int i = 0; i < normalReelList.Count; i++)
            {
                if (i == indexClimax && countCheck == 0 && normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
                {
                    isSameSym = (normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym);
                }
                else if (i > indexClimax && countCheck == 0 && isSameSym && normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
                {
                    isSameSym = (normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym);
                }
                else
                {
                    isSameSym = (normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym);
                    expWaitTime = REEL_WAIT_TIME;
                }

                if (!isSameSym)
                {
                    isSameSym = (normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym);
                    if (!isSameSym)
                    {
                        countCheck++;
                    }
                    expWaitTime = REEL_WAIT_TIME;
                }

                DisableNormalReelListObject(i);
                yield return new WaitForSeconds(expWaitTime);
            }

            // Runs after the last normal cell's wait, with no delay between the expandable cells.
            for (int i = 0; i < expandableReelList.Count; i++)
            {
                DisableExpandableReelListObject(i);
            }
        }

        /// <summary>
        /// The reveal phase that PreparingReelStop runs once the reels have stopped and any 801301
        /// expansion has played. When an 801301 is present, CheckFullReelSameSymbol does the
        /// reveal. Otherwise every blur cell is revealed in index order with a fixed delay. Both
        /// paths end with ResetReelEnd.
        /// </summary>
        IEnumerator IdleBlurSymbols()
        {
            if (IsExpendable())
            {
                float expWaitTime = REEL_WAIT_TIME;

                // Unity runs a coroutine started with StartCoroutine on its own, so stopping
                // idleBlurSymbol would not stop this one. Its handle is stored so
                // PrepareInstantStop can stop it.
                idleSymCoroutine = StartCoroutine(CheckFullReelSameSymbol(expWaitTime));

                yield return idleSymCoroutine;

            }
            else
            {
                Debug.LogWarning("enter freespin: " + enterFreeSpinMode);
                bool isSameSym = true;
                symbolList.Clear();

                for (int i = 0; i < normalReelList.Count; i++)
                {
                    symbolList.Add(normalReelList[i].GetComponent<SlotIconManager>().Icon);
                }

                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    float expWaitTime = 0;
                    SlotIconManager tempSymbol = blurSymbols[i].GetComponentInParent<SlotIconManager>();

                    if (blurReelIndex != null)
                    {
                        // Drops the head of blurReelIndex when the loop reaches that reel's third
                        // cell; entry 3, for example, is removed at cell 8.
                        if (blurReelIndex.Count > 0 && (i) == (blurReelIndex[0] * 3 - 1))
                        {
                            blurReelIndex.RemoveAt(0);
                        }
                    }

                    if (i == 8 && (i + 1) > 8 && IsSameSymbolInReel(symbolList))
                    {
                        int nextIcon = expandableReelList[i + 1 - 9].GetComponentInParent<SlotIconManager>().Icon;
                    }
                    else if (i > 8 && IsSameSymbolInReel(symbolList))
                    {
                        int currIcon = expandableReelList[i - 9].GetComponentInParent<SlotIconManager>().Icon;

                        if (isSameSym && currIcon == SameSymbolInReel(symbolList) || (currIcon == 1 || currIcon == 801301 || currIcon == 8021))
                        {
                            isSameSym = true;
                        }
                        else
                        {
                            isSameSym = false;
                        }
                    }

                    PlayBlurSymbolIdle(i);
                    // With quick spin each cell waits idleQuickSymStopTime, so fifteen cells at
                    // the default 0.15 s take 2.25 s in all. Otherwise each cell waits
                    // REEL_WAIT_TIME, since expWaitTime stays 0 here.
                    yield return new WaitForSeconds(IsQuickSpin ? idleQuickSymStopTime : REEL_WAIT_TIME + expWaitTime);
                }
            }

            ResetReelEnd();
        }

        /// <summary>
        /// End-of-reveal cleanup, shared by IdleBlurSymbols and InstantStopBlurSymbol. It fades out
        /// the BGM, reports the reel status, turns the settings and help buttons back on, resets
        /// any custom climax, stops the climax and spinning sounds, and clears inSpinning.
        /// </summary>
        void ResetReelEnd()
        {
            audioMixerManager.PlayBGMFadeOut();
            SlotMachineEvent.DoUpdateReelStatus(false, 4);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            //Stop doing climax effect sfx
            if (!AudioManager.IsAvailable && audioSourceClimaxSfx != null)
            {
                // AudioManager.IsAvailable chooses the sound path: the old SoundManager cross-fade
                // on the stored climax source, or GameAudioManager stopping all its effect
                // sources.
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }

            if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
            {
                // The spinning sound fades over 0.1 s in quick spin, and otherwise over its clip
                // length times REEL_WAIT_TIME; a 2 s clip with a 0.5 s wait time would fade over 1
                // s.
                SoundManager.CrossOut(IsQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * REEL_WAIT_TIME, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
            }

            //make sure enable reel spinning state next time doesn't have any problems
            inSpinning = false;
        }

        /// <summary>
        /// Begins the spinning look. Every blur overlay is turned on and set playing, and every
        /// real symbol is scaled to zero so only the blur shows until the reveal restores it.
        /// </summary>
        void StartBlurSymbols()
        {
            for (int i = 0; i < blurSymbols.Length; i++)
            {
                blurSymbols[i].SetActive(true);
                // The integer overload of Random.Range leaves out its upper bound, so each cell
                // gets its own animator speed between 1000 and 1999.
                blurSymbols[i].GetComponent<Animator>().speed = Random.Range(1000, 2000);
                blurSymbols[i].GetComponent<Animator>().Play("play");
            }

            // Scale zero is undone per cell by PlayBlurSymbolIdle, DisableNormalReelListObject and
            // DisableExpandableReelListObject, or for all cells at once by InstantStopBlurSymbol.
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5500SymbolManager)(slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j))).GetSymbolObject().transform.localScale = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// Start a spin !!!
        /// </summary>
        public override void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true)
        {
            // inSpinning is cleared when the last blur cell is revealed, in ResetReelEnd, and in
            // ResultPresentation. Until then, a repeated start request is ignored.
            if (inSpinning)
                return;
            base.StartSpining(autoSpinCount, canUpdateAutoSpinCount);
            StartBlurSymbols();
        }
        #endregion
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            // Every timed coroutine of the normal stop path is stopped first, so the timed reveal
            // and stop sequence cannot keep running beside the instant one.
            if (idleBlurSymbol != null)
            {
                StopCoroutine(idleBlurSymbol);
            }

            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }
        
            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            if (idleSymCoroutine != null)
            {
                StopCoroutine(idleSymCoroutine);
            }



            Debug.Log("<color=orange>Trigger instant stop spinning</color>");

            if (!AudioManager.IsAvailable)
            {
                SoundManager.StopSFX();
            }
            SM_PlayControllerManager.DisableSpinButton();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            // Every reel is stopped at once, with the first-reel event fired on column 0. Each
            // reel then goes through OnThisReelStop, so the normal and expandable lists are filled
            // just as in a timed stop.
            for (var i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (i == 0)
                {
                    TriggerFirstReelStopEvent();
                }

                bool isLastCol = (i == currentSlotMachine.LastCol());
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLastCol, true);
                OnThisReelStop(slotReelsObject[i], i);
            }

            // OnReelStopped is started here directly, so the rest of PreparingReelStop, including
            // the 801301 bat expansion, does not run after an instant stop.
            StartCoroutine(OnReelStopped(spinType));

            isInstantStop = true;
            InstantStopBlurSymbol();
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // && binds tighter than ||, so quick spin is forced when the parsed GameId is at least
            // 400 and auto-spin is available, or in free mode whatever the id. int.Parse throws if
            // GameId is not a number.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
        }

        /// <summary>
        /// Order matters here. First the reels stop one by one, filling the lists through
        /// OnThisReelStop. Next any 801301 bat expansion plays, the total win is reset, and the
        /// reveal runs. Only then does OnReelStopped start. Each handle is stored before it starts
        /// so PrepareInstantStop can stop it.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            var waitTime = GetWaitTimeIfQuickSpin();

            stopReelCo = StopReelAnimation();
            idleBlurSymbol = IdleBlurSymbols();
            yield return StartCoroutine(stopReelCo);

            // Waits 0.8 s, starts the bats, then holds 2.5 s. That covers the 1.8 s bat timeline
            // in PlayBatShowWildAnimation before the expand sound is stopped.
            if (IsExpendable())
            {
                yield return new WaitForSeconds(0.8f);
                DoExpendable();
                yield return new WaitForSeconds(2.5f);
                audioManager5500.StopExpandableWildSfx();
            }

            ResetTotalWin();
            yield return StartCoroutine(idleBlurSymbol);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Scans the result grid in masterSymbolsList, not the icons on display, and is true if any
        /// cell holds 801301. The break leaves only the inner loop, but once exp is true nothing
        /// sets it back to false.
        /// </summary>
        bool IsExpendable()
        {
            bool exp = false;

            for (var i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == 801301)
                    {
                        exp = true;

                    }

                    if (exp == true)
                        break;
                }
            }

            return exp;
        }

        /// <summary>
        /// Same scan as IsExpendable, looking for code 8031.
        /// </summary>
        bool IsExpendable_8031()
        {
            bool exp = false;

            for (var i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == 8031)
                    {
                        exp = true;
                    }

                    if (exp == true)
                        break;
                }
            }

            return exp;
        }

        /// <summary>
        /// Each reel that contains 801301 gets its own bat coroutine and its own play of the bat
        /// expand sound.
        /// </summary>
        void DoExpendable()
        {
            for (var i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].IsReelContains(801301))
                {
                    StartCoroutine(PlayBatShowWildAnimation(i));
                    expWild.PlayExpandWildSFX(bat_expandWildSfx);
                }
            }
        }

        /// <summary>
        /// Each reel that contains 8031 is passed to expWild.CheckAndExpand, and the coin expand
        /// sound is played once per such reel.
        /// </summary>
        void DoExpendable_8031()
        {
            for (var i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].IsReelContains(8031))
                {
                    expWild.CheckAndExpand(reelManager[i].gameObject, i);
                    expWild.PlayExpandWildSFX(coin_expandWildSfx);
                }
            }
        }

        /// <summary>
        /// Timeline for one reel: the bat plays at 0 s, the wild is activated on the reel at 0.8 s,
        /// and the bat returns to idle at 1.8 s.
        /// </summary>
        IEnumerator PlayBatShowWildAnimation(int index)
        {
            batObject[index].GetComponent<Animator>().Play("Play");

            yield return new WaitForSeconds(0.8f);
            expWild.CheckAndActive(reelManager[index].gameObject, index);
            yield return new WaitForSeconds(1f);

            batObject[index].GetComponent<Animator>().Play("Idle");
        }

        /// <summary>
        /// Starts the 8031 animation on a reel at most once per spin. The reel is recorded in
        /// preExpandCountList before any checks on its contents, so a later call returns at once
        /// even when the reel holds no 8031.
        /// </summary>
        void Play8031PreExpand(int index)
        {
            foreach (int item in preExpandCountList)
            {
                if (item == index)
                {
                    return;
                }
            }

            preExpandCountList.Add(index);

            if (reelManager[index].IsReelContains(8031))
            {
                GameObject currObj = (reelManager[index].GetSlotIconManagerOnRow(2)).gameObject;
                GameObject currObj2 = (reelManager[index].GetSlotIconManagerOnRow(1)).gameObject;
                GameObject currObj3 = (reelManager[index].GetSlotIconManagerOnRow(0)).gameObject;

                tk2dSpriteAnimator wildSprAnim = currObj.transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();
                tk2dSpriteAnimator wildSprAnim2 = currObj2.transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();
                tk2dSpriteAnimator wildSprAnim3 = currObj3.transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();

                // Row 2 plays "8031-Animate". Rows 1 and 0 each play a clip named by a random
                // number.
                wildSprAnim.Play("8031-Animate");

                //Randomize wild animation per row

                int randRow = UnityEngine.Random.Range(1, 3);                               //row choice 1 - 2
                // The integer Random.Range leaves out its upper bound, so each roll is 1 or 2.
                int randRow2 = UnityEngine.Random.Range(1, 3);                              //row choice 1 - 2

                // When randRow is 1 the clip name is 101 to 104; otherwise it is 201 to 204. Both
                // names below are chosen this way.
                int randColor = (randRow == 1) ? UnityEngine.Random.Range(101, 105) : UnityEngine.Random.Range(201, 205);
                int randColor2 = (randRow == 1) ? UnityEngine.Random.Range(101, 105) : UnityEngine.Random.Range(201, 205);

                string tempColor = randColor.ToString();
                wildSprAnim2.Play(tempColor);

                string tempColor2 = randColor2.ToString();
                wildSprAnim3.Play(tempColor2);
            }
        }

        /// <summary>
        /// Puts all three rows of a reel back on the static "8031" clip. ResultPresentation calls
        /// it after the 8031 expansion has played.
        /// </summary>
        void ResetWild8031(int index)
        {
            GameObject currObj = (reelManager[index].GetSlotIconManagerOnRow(2)).gameObject;
            GameObject currObj2 = (reelManager[index].GetSlotIconManagerOnRow(1)).gameObject;
            GameObject currObj3 = (reelManager[index].GetSlotIconManagerOnRow(0)).gameObject;

            tk2dSpriteAnimator wildSprAnim = currObj.transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();
            tk2dSpriteAnimator wildSprAnim2 = currObj2.transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();
            tk2dSpriteAnimator wildSprAnim3 = currObj3.transform.Find("symbol").GetComponent<tk2dSpriteAnimator>();

            wildSprAnim.Play("8031");
            wildSprAnim2.Play("8031");
            wildSprAnim3.Play("8031");
        }

        /// <summary>
        /// Sorts a stopped reel's cells into expandableReelList or normalReelList, adding them from
        /// the bottom row up. When the result holds an 801301, the reels that expWild claims become
        /// expandable and raise expandCount. Otherwise reels 0 to 2 count as normal and the later
        /// reels as expandable.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (IsExpendable())
            {
                if (expWild.IsThisExpandableWildReel(slotReelObject, index))
                {
                    haveExpandableWild = true;
                    expandCount++;

                    for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                    {
                        GameObject tempGO = (reelManager[index].GetSlotIconManagerOnRow(i)).gameObject;
                        expandableReelList.Add(tempGO);
                    }
                }
                else
                {
                    for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                    {
                        GameObject tempGO = (reelManager[index].GetSlotIconManagerOnRow(i)).gameObject;
                        normalReelList.Add(tempGO);
                    }
                }
            }
            else
            {
                // With three rows, reels 0 to 2 add nine normal cells. That matches the i - 9
                // offset IdleBlurSymbols uses to reach expandableReelList.
                if (index < 3)
                {
                    for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                    {
                        GameObject tempGO = (reelManager[index].GetSlotIconManagerOnRow(i)).gameObject;
                        normalReelList.Add(tempGO);
                    }
                }
                else
                {
                    for (int i = currentSlotMachine.Rows() - 1; i >= 0; i--)
                    {
                        GameObject tempGO = (reelManager[index].GetSlotIconManagerOnRow(i)).gameObject;
                        expandableReelList.Add(tempGO);
                    }
                }
            }
        }

        /// <summary>
        /// Skips codes 1, 801301, 8021 and 8031, then checks that every other code equals the first
        /// one found. [1, 7, 7] gives true and [7, 8] gives false. An empty list, or one holding
        /// only skipped codes, also gives true.
        /// </summary>
        bool IsSameSymbolInReel(List<int> symbolList)
        {
            int firstSymbol = -1;

            foreach (int sym in symbolList)
            {
                if (sym == 1 || sym == 801301 || sym == 8021 || sym == 8031)
                    continue;

                if (firstSymbol == -1)
                {
                    firstSymbol = sym;
                }
                else
                {
                    if (firstSymbol != sym) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first code that is not 1, 801301, 8021 or 8031. For example, [8021, 6, 9]
        /// gives 6, and a list of only skipped codes gives -1.
        /// </summary>
        int SameSymbolInReel(List<int> symbolList)
        {
            int firstSymbol = -1;

            foreach (int sym in symbolList)
            {
                if (sym == 1 || sym == 801301 || sym == 8021 || sym == 8031)
                    continue;

                if (firstSymbol == -1)
                {
                    firstSymbol = sym;
                }
            }
            return firstSymbol;
        }

        /// <summary>
        /// Clears all per-spin state before the base reset. Zeroing tempInd and tempISymHit re-arms
        /// both reveal gates, and clearing preExpandCountList lets the 8031 animation play again
        /// next spin.
        /// </summary>
        public override void ResetSpinStatus()
        {
            preExpandCountList.Clear();
            expandableReelList.Clear();
            normalReelList.Clear();
            expandCount = 0;
            haveExpandableWild = false;
            jackpotTempCount = 0;
            freeSpinTempCount = 0;
            tempInd = 0;
            tempISymHit = 0;
            expWild.CancelWildTween();
            isInstantStop = false;

            blurReelIndex.Clear();
            base.ResetSpinStatus();
        }

        

        protected override void DimNotWinningIcon()
        {
            // When numberOfScatterSymbolsInLine is 15, ResultPresentation marks every cell as
            // winning, so nothing is dimmed. Any other count dims every cell.
            if (numberOfScatterSymbolsInLine == 15)
            {
                return;
            }

            DimAllSym();
        }

        protected override void SpecialEventChecking(SpinManager.Type spinType)
        {
            // The full-reel case turns off input before the base checks run.
            if (numberOfScatterSymbolsInLine == 15)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            base.SpecialEventChecking(spinType);
        }

        /// <summary>
        /// Ends the spin after the reels stop. It locks instant stop, clears the blur overlays,
        /// plays the 8031 expansion if present, and then picks a path. A jackpot with an amount
        /// ends here. A win may play the full-reel sequence, the big-win hold, five-of-a-kind and
        /// win lines before OnFinishPlayWinLineAnimation. No win goes straight to
        /// OnFinishPlayWinLineAnimation.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Both controllers are unlocked again in GetSpinInfo and GetFreeSpinInfo at the start
            // of the next spin.
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            if (idleBlurSymbol != null)
            {
                StopCoroutine(idleBlurSymbol);
            }

            for (int i = 0; i < blurSymbols.Length; i++)
            {
                GameObject go = (blurSymbols[i].GetComponentInParent<Room5500SymbolManager>()).gameObject.transform.Find("symbol").gameObject;
                blurSymbols[i].GetComponent<Animator>().Play("idle");
                blurSymbols[i].SetActive(false);
                // Setting the position to zero also settles any bounce tween that was still moving
                // the symbol.
                go.transform.localPosition = Vector3.zero;

                if (i == blurSymbols.Length - 1)
                {
                    inSpinning = false;
                }
            }

            // Silences each reel's source and starts the 8031 animation on any reel not yet done.
            // The once-per-reel list in Play8031PreExpand keeps reels already done from repeating
            // it.
            for (int i = 0; i < reelManager.Length; i++)
            {
                audioMixerManager.asReels[i].Stop();

                if (reelManager[i].IsReelContains(8031))
                {
                    Play8031PreExpand(i);
                }
            }

            // Timeline: a 2 s pause, the expansion, a 7.5 s hold, the expand sound stopped, and
            // each 8031 reel set back to its static clip.
            if (IsExpendable_8031())
            {
                yield return new WaitForSeconds(2f);
                DoExpendable_8031();
                yield return new WaitForSeconds(7.5f);
                audioManager5500.StopExpandableWildSfx();

                for (int i = 0; i < reelManager.Length; i++)
                {
                    if (reelManager[i].IsReelContains(8031))
                    {
                        ResetWild8031(i);
                    }
                }

                expWild.CancelWildTween();
            }

            if (haveExpandableWild)
            {
                expWild.CancelWildTween();
                ShowSymbol(-0.01f);
            }

            StopIconAnimate();
            SpecialEventChecking(spinType);

            // A jackpot with a positive amount ends this coroutine here, before any win
            // presentation.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            float jackPKindDelay = 0f;
            if (totalCoinsWin > 0)
            {
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                // Full-reel case: PlayFullSymbolsInAllReels takes about 4 s. After that every cell
                // shows its win frame and plays its code plus "-Animate" (icon 101 plays
                // "101-Animate"), followed by a 5 s hold.
                if (numberOfScatterSymbolsInLine == 15)
                {
                    yield return PlayFullSymbolsInAllReels(scatterSymbol);

                    for (int i = 0; i < slotReelsObject.Length; i++)
                    {
                        for (int j = 0; j < currentSlotMachine.Rows(); j++)
                        {
                            SlotIconManager si = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                            int type = si.Icon;

                            si.transform.Find("WinFrame").gameObject.SetActive(true);
                            si.isWinningSymbol = true;

                            si.GetSpriteAnimator().Play(type + "-Animate");
                        }
                    }

                    yield return new WaitForSeconds(5f);
                }

                if (isBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // A five-of-a-kind result returns a delay, which is waited with 0.5 s added before
                // the next step.
                jackPKindDelay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (jackPKindDelay > 0f)
                {
                    yield return new WaitForSeconds(jackPKindDelay + 0.5f);
                }

                //Sound When any highic symbol win
                if (!inBigWin)
                {
                    PlayHighSymbolSfx();
                }

                if (isBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);

                    if (numberOfScatterSymbolsInLine == 15)
                        audioManager5500.StopFullReelSymSfx();

                    currentSlotMachine.ShowBigWin();
                }

                // A plain spin with no respin left and no auto-spin. In normal mode the spin
                // button comes back after 0.3 s, but only when no free spins were awarded and this
                // is not the full-reel case.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL &&
                        slotdata.freeSpinTotalCount == 0 &&
                        numberOfScatterSymbolsInLine != 15)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }


                    if (!isBigWin)
                    {
                        // When free spins or a bonus are pending, win lines play first if there
                        // are any; otherwise the finish step runs at once.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                        {
                            // Wait for special icon reward action to be done first
                            if (slotdata.winLineCount == 0)
                            {
                                OnFinishPlayWinLineAnimation();
                            }
                            else
                            {
                                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                            }
                        }
                        else if (slotdata.winLineCount > 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                }
                else
                {
                    // Auto-spin, respin and free-spin results skip the spin button. A big win here
                    // waits for OnBigWinFinish instead.
                    if (!isBigWin)
                    {
                        if (slotdata.winLineCount > 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                }
            }
            else
            {
                // No coins were won, so the finish step runs straight away.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Empty override, so the call at the start of OnFinishPlayWinLineAnimation does nothing
        /// here.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        /// <summary>
        /// Final step of a result. A plain line win (coins, no scatter, no jackpot) dims the grid,
        /// shows all wins, runs the coin count-up unless it is a big win, and holds 3.5 s; any
        /// other result uses no hold. After the hold, the icon and line-number animations stop, a
        /// jackpot refreshes the display, and PreparedCheckMove continues the flow.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();
            var waitTimeForHeighLight = 0.0f;
            if (totalCoinsWin > 0 && numberOfScatterSymbolsInLine == 0 && jackpotType == (int)JACKPOT_TYPE.NONE)
            {
                DimNotWinningIcon();
                ShowAllWins();
                //if less than big win, we'll auto update total in here, anyway we won't animate it
                if (!IsBigWin(currentMode, totalCoinsWin))
                {
                    StartCoroutine(UpdateCoinLoop(0));
                }

                waitTimeForHeighLight = 3.5f;
            }

            // The tween id is stored so the next spin can cancel this call.
            ltOnFinishCall = LeanTween.delayedCall(gameObject, waitTimeForHeighLight, () =>
            {
                StopIconAnimate();

                lineGenerator.StopLineNumberAnimation();

                if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
                {
                    DispatchUpdateDisplayEvent();
                }
                PreparedCheckMove(currentSpinType);
            }).id;
        }

        /// <summary>
        /// With a null callback nothing is shown, and no finish step follows.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction == null)
                return;
            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
        }

        /// <summary>
        /// Timeline: the caption for the symbol plays at once with its sound, the symbol's
        /// full-screen sound follows at 1 s, and at 4 s the line numbers animate and the looping
        /// full-reel sound starts. The big-win branch of ResultPresentation stops that loop.
        /// </summary>
        IEnumerator PlayFullSymbolsInAllReels(int symbol)
        {
            SetFullSymbolTextImage(symbol);

            fullSymbolsWordingText.GetComponent<Animator>().Play("Animate");
            audioManager5500.PlaySfx(audioManager5500.fullscreenTextShowSfx);
            yield return new WaitForSeconds(1f);

            audioManager5500.PlayFullScreenSymbolSfx(symbol);
            yield return new WaitForSeconds(3f);

            lineGenerator.PlayAllLineNumberAnimation();
            audioManager5500.PlayFullReelSymSfx();
        }

        void StopFullSymbolsInAllReels()
        {
            fullSymbolsWordingText.GetComponent<Animator>().Play("Idle");
        }

        /// <summary>
        /// Chooses the caption sprite by symbol code. Code 1 and any unlisted code use sprite 0,
        /// and codes 801301, 8021 and 8031 share sprite 9, so fullSymbolsWordingTextImg needs ten
        /// entries.
        /// </summary>
        void SetFullSymbolTextImage(int symbolCode)
        {
            switch (symbolCode)
            {
                case 1:
                default:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[0];
                    break;
                case 101:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[1];
                    break;
                case 102:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[2];
                    break;
                case 103:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[3];
                    break;
                case 104:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[4];
                    break;
                case 201:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[5];
                    break;
                case 202:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[6];
                    break;
                case 203:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[7];
                    break;
                case 204:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[8];
                    break;
                case 801301:
                case 8021:
                case 8031:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[9];
                    break;
            }
        }

        /// <summary>
        /// Free-spin trigger sequence. It locks input and zeroes the displayed win, waits
        /// REEL_WAIT_TIME, then plays the free-spin sound and highlight. After FreeSpinTimeDelay it
        /// hides the play controls, stops auto-spin and effects, and shows the entry popup. The
        /// toast message is shrunk to scale zero here; EnterFreeSpinMode and ExitFreeSpinMode scale
        /// it back to one.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            DimNotWinningIcon();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            //stop auto-spin in case it is triggered  
            AutoSpinStopFunction();
            //make sure SFX doesnt play duplicates
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            ShowSymbol();

            // A fresh free-spin award opens the selection popup and fades the win BGM before the
            // mode update. A continuing one shows the plain free-spin popup.
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            ((SlotMachineP056)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Shows the toast again, hides preFreeSpin, and blocks the start button while the entrance
        /// bat plays with a shake sound. After delayFreeSpinStartTime the blocker and entrance bat
        /// are hidden and the per-reel bats shown. The timer is set before base.EnterFreeSpinMode
        /// runs.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            enterFreeSpinMode = true;
            ((SlotMachineP056)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            Debug.Log("the blocker is here!");
            startButtonBlocker.SetActive(true);
            batEnterObject.SetActive(true);
            batEnterObject.GetComponent<Animator>().Play("Enter");
            audioManager5500.EnvironmentSfx(audioManager5500.clip.freeSpinShake);

            enterFreeSpinTween = LeanTween.delayedCall(delayFreeSpinStartTime, () =>
            {
                Debug.Log("the blocker is gone!");
                startButtonBlocker.SetActive(false);
                batEnterObject.SetActive(false);

                for (int i = 0; i < batObject.Length; i++)
                {
                    batObject[i].SetActive(true);
                }
            }).id;
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Hides every per-reel bat, undoing the activation done at the end of the free-spin
        /// entrance delay.
        /// </summary>
        public void DeactiveBatPanelObjects()
        {
            for (int i = 0; i < batObject.Length; i++)
            {
                batObject[i].SetActive(false);
            }
        }

        /// <summary>
        /// Switches the background only when the normal and free-spin backgrounds differ. It then
        /// shows the free-spin panel if one exists and stops every icon animation.
        /// </summary>
        public override void ChangeIntoFreeSpin()
        {
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }

            if (SM_FreeSpinControllerManager.Instance != null)
            {
                SM_FreeSpinControllerManager.Instance.ShowPanel(true);
            }

            //Stop icon animate to ready for free spin time
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager si = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    Room5500SymbolManager sima = ((Room5500SymbolManager)si);
                    sima.StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Clears the win and free type, restores the toast and coin text, switches the win BGM
        /// back to normal, cancels the wild tween and stops icon animation before the base exit.
        /// Afterwards every cell's sprite color is set to opaque white.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP056)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            expWild.CancelWildTween();
            StopIconAnimate();
            base.ExitFreeSpinMode();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager si = reelManager[i].GetSlotIconManagerOnRow(j);
                    int type = si.Icon;
                    si.Icon = type;
                    ((Room5500SymbolManager)si).GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }

        /// <summary>
        /// Reads the total and current free-spin counts and the free type from the response JSON,
        /// then shows the free-spin popup.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            var data = JSON.Parse(response);
            slotdata.freeSpinTotalCount = data["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = data["CurrentFreeSpins"].AsInt;
            freeType = data["FreeType"].AsInt;
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        /// <summary>
        /// Rebuilds winningLineList from the "WinningLines" array, but only when coins were won.
        /// Each entry also adds its coins, line and symbol count to the base lists. totalWinOfAKind
        /// ends as the largest symbol count seen, so counts 3, 5 and 4 leave it at 5.
        /// </summary>
        protected override void ProcessWinLines(string jsonData)
        {
            var jsonNode = JSON.Parse(jsonData)["WinningLines"];
            var data = jsonNode.AsArray;

            if (totalCoinsWin > 0)
            {
                winningLineList.Clear();
                totalWinOfAKind = 0;
                foreach (KeyValuePair<string, JSONNode> item in data)
                {
                    JSONNode values = item;
                    int coinsWinned = values["CoinsWin"].AsInt;
                    int lineWon = values["Line"].AsInt;
                    int symbolWon = values["Symbol"].AsInt;
                    int numberOfSymbolWon = values["NumberOfSymbol"].AsInt;
                    int direction = values["Direction"].AsInt;
                    // Any direction other than -1 becomes 1; for example, 0 becomes 1.
                    if (direction != -1) direction = 1;

                    coinsWin.Add(coinsWinned);
                    line.Add(lineWon);
                    numberOfSymbol.Add(numberOfSymbolWon);

                    totalWinOfAKind = numberOfSymbolWon > totalWinOfAKind ? numberOfSymbolWon : totalWinOfAKind;

                    winningLineList.Add(new WinningLine(lineWon, numberOfSymbolWon, coinsWinned, symbolWon, direction));
                }
            }
        }

        /// <summary>
        /// Counts queued results on one reel: code 25 adds to the free-spin count and code 5 to the
        /// jackpot count. The bonus count is never changed here.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int iconIndex = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
                switch (iconIndex)
                {
                    case 25:
                        {
                            ++freespinIconCount;
                            break;
                        }
                    case 5:
                        {
                            ++jackpotIcon;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Counts reels, not cells, holding codes 5, 2 and 3 before this reel. It then adds this
        /// reel's own 5 or 2 and zooms that symbol when CheckCanPlaySoundScheme allows it for the
        /// given pattern. A reel with two 5s counts once.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int bonusIcon = 0;
            int jackpotIcon = 0;
            int freeSpinIcon = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    jackpotIcon++;
                }
                if (reelManager[i].IsReelContains(2))
                {
                    bonusIcon++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    freeSpinIcon++;
                }
            }

            if (reelManager[index].IsReelContains(5))
            {
                jackpotIcon++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotIcon, 3, ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                bonusIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, bonusIcon, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }
        }

        /// <summary>
        /// Stops the columns left to right. Before each one it tallies the queued icons, waits the
        /// reel time (minus the quick-spin deduction), stops the reel, sorts its cells through
        /// OnThisReelStop and fires the first-reel event. The climax condition is computed after
        /// every column but the last.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            bool climaxEffectCondition = false;
            bool isLastCol = false;
            var timer = 0f;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (var i = 0; i < currentSlotMachine.Cols(); i++)
            {
                var waitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                timer = 0f;
                // climaxEffectCondition is false on column 0, and && short-circuits, so i - 1 is
                // never read at i = 0.
                while (climaxEffectCondition && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                {
                    timer += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                if (!AudioManager.IsAvailable && climaxEffectCondition && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && climaxEffectCondition)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                //Stop doing climax effect sfx
                if (currentSlotMachine is ICustomEffect && climaxEffectCondition)
                {
                    if (!AudioManager.IsAvailable && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }

                }

                // Time already spent waiting for the previous reel is taken off this reel's delay.
                yield return new WaitForSeconds(waitTime - timer);

                isLastCol = false;

                if (i == currentSlotMachine.LastCol())
                {
                    isLastCol = true;
                }

                StopReelSpinning(i, isLastCol, true);
                OnThisReelStop(slotReelsObject[i], i);
                FireFirstReelStopEvent(i);

                if (i != currentSlotMachine.LastCol())
                {
                    climaxEffectCondition = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                }
            }

            // timer is only raised inside the climax wait loop. With CanDoClimaxEffectCondition
            // returning false, that loop never runs and this final wait is 0 s.
            yield return new WaitForSeconds(timer);
        }

        /// <summary>
        /// Always false, so the climax wait and climax sound branches in StopReelAnimation are
        /// never entered.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            return false;
        }

        /// <summary>
        /// Runs when the big-win display closes with coins won. After 0.1 s it dims the grid, and
        /// after symbolAnimationTime more it plays win lines, or goes straight to the finish step
        /// when there are no lines or auto-spin is on.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                }));
            }
        }

        /// <summary>
        /// Unlocks instant stop, stops symbol sounds and cancels any pending finish call from the
        /// last result before the base spin request runs.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0.0f)
        {

            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            audioManager5500.StopSymbolSfx();
            LeanTween.cancel(ltOnFinishCall);
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Starts the blur overlays and resets the symbol layers. It also cancels the pending
        /// finish call and unlocks instant stop, the same way GetSpinInfo does, before the base
        /// free-spin request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            StartBlurSymbols();
            LeanTween.cancel(ltOnFinishCall);
            audioManager5500.StopSymbolSfx();

            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {
            // Check if is winning scatter line if so then display it
            ProcessWinningScatterData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Sets every cell's layer and position to posZ. The default is 0, and ResultPresentation
        /// uses -0.01 after an expandable wild.
        /// </summary>
        void ShowSymbol(float posZ = 0f)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5500SymbolManager)(reelManager[i].GetSlotIconManagerOnRow(j))).SetLayerAndPosition(posZ);
                }
            }
        }

        /// <summary>
        /// A jackpot icon is undimmed before it plays, since DimAllSym dims every cell.
        /// </summary>
        protected override void PrePlayJackpotIcon(SlotIconManager slotIcon)
        {
            ((Room5500SymbolManager)slotIcon).EnableDim(false);
        }

        /// <summary>
        /// Dims every cell on every reel.
        /// </summary>
        public void DimAllSym()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5500SymbolManager)(reelManager[i].GetSlotIconManagerOnRow(j))).EnableDim(true);
                }
            }
        }
    }
}
