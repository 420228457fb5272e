/*
 * Runs the spin cycle of a five-reel slot room that lays animated blur sprites over the reels and
 * has an expandable wild (symbol 801301). Starting a spin turns the blur sprites on.
 * PreparingReelStop then stops the reels one by one through StopReelAnimation, and OnThisReelStop
 * sorts each stopped reel's icons into a normal list or an expandable list. Next the wilds open,
 * and the blur sprites are revealed in a timed order with climax effects. ResultPresentation then
 * hides the blur sprites and presents big wins, the 15-symbol full-screen win and the win lines.
 * OnFinishPlayWinLineAnimation hands off to the next step through a LeanTween delayed call, which
 * the next spin request cancels. Per-spin lists, counters and flags build up while the reels stop,
 * and ResetSpinStatus clears them. Instant stop skips the timed sequence by stopping the stored
 * coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Spin manager for this room; it overrides the reel-stop, result and free-spin hooks of
    /// ReelSpinManagerV3 and adds the blur-symbol and expandable-wild sequences.
    /// </summary>
    public class Room5900SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Seconds between successive blur-symbol reveals in StopBlurSymbols, used in quick spin
        /// (18) or normal spin (19).
        /// </summary>
        public float idleQuickSymStopTime = 0.15f;
        public float idleNormalSymStopTime = 0.3f;
        /// <summary>
        /// Bounds for the random blur Animator speed; Random.Range with ints excludes the upper
        /// bound, so the speed falls in 100..199.
        /// </summary>
        [SerializeField] int minRange=100, maxRange=200;

        public GameObject preFreeSpin;
        Room5900AudioManager audioManager5900;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;
        public GameObject freeSpinMultiplierTxt;
        /// <summary>
        /// Reel indices whose stop gets a climax effect; CanDoClimaxEffectCondition adds to it and
        /// ResetSpinStatus clears it.
        /// </summary>
        [SerializeField] List<int> blurReelIndex;
        public GameObject[] blurSymbols;
        public ExpandableWild_5900 expWild;
        private bool haveExpandableWild;
        private bool isInstantStop;
        private bool isFullReelSymPlay = false;
        public GameObject fullSymbolsWordingText;
        public Sprite[] fullSymbolsWordingTextImg;
        /// <summary>
        /// Running counts of jackpot (icon 5) and scatter (icon 25) hits this spin; each picks the
        /// next clip from the reel SFX arrays, so the first hit plays clip 0 and the second plays
        /// clip 1.
        /// </summary>
        private int jackpotTempCount = 0, freeSpinTempCount = 0;
        /// <summary>
        /// Id of the delayed call scheduled in OnFinishPlayWinLineAnimation, kept so that
        /// GetSpinInfo and GetFreeSpinInfo can cancel it before a new spin.
        /// </summary>
        int ltOnFinishCall;
        private WinLineGenerator lineGenerator;


        /// <summary>
        /// Stored coroutine handles, so PrepareInstantStop and ResultPresentation can stop a blur
        /// reveal or wild expansion that is still running.
        /// </summary>
        private IEnumerator idleBlurSymbol;
        IEnumerator doExpandableIEnumerator;
        /// <summary>
        /// Number of stopped reels that IsThisExpandableWildReel identified as wild reels;
        /// CheckFullReelSameSymbol uses it to pick where the climax check starts.
        /// </summary>
        [SerializeField] private int expandCount;
        /// <summary>
        /// Icon objects of stopped reels, filled bottom row first by OnThisReelStop, split into
        /// expandable-wild reels and normal reels.
        /// </summary>
        [SerializeField] List<GameObject> expandableReelList;
        [SerializeField] List<GameObject> normalReelList;
        [SerializeField] List<int> symbolList;
        [SerializeField] private GameObject enterFSSymbolBlinkObj;
        [SerializeField] private Room5900_ExtraWild extraWild;
        private int tempCountChecker;

        #region Overwrite Methods

        /// <summary>
        /// Looks up the sibling managers first, because PlayBlurSymbolIdle and later steps use the
        /// audio manager and the line generator. It then sets every blur sprite and the full-symbol
        /// wording to their idle animation, so nothing shows an active state on load.
        /// </summary>
        protected override void Awake()
        {
            audioManager5900 = FindObjectOfType<Room5900AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            lineGenerator = FindObjectOfType<WinLineGenerator>();
            base.Awake();
            //call extra wild method here
            extraWild.Init();
            // Calling PlayBlurSymbolIdle here also advances the jackpot and scatter counters for
            // any blur symbol sitting on icon 5 or 25.
            for (int i = 0; i < blurSymbols.Length; i++)
            {
                PlayBlurSymbolIdle(i);
            }

            StopFullSymbolsInAllReels();
        }

        private int tempInd = 0;
        private int tempISymHit = 0;
        /// <summary>
        /// Plays the landing sound for a jackpot or scatter icon in the normal-reel list. The call
        /// goes ahead only when index is at least the number of calls that have gone ahead so far,
        /// so the increasing loop in CheckFullReelSameSymbol sounds each icon once.
        /// </summary>
        private void PlaySymbolHit(GameObject tempSym, int index)
        {
            if (index < tempISymHit)
                return;

            tempISymHit++;

            AudioClip reelSymHit = null;
            // index / 3 is integer division, so the ceiling has nothing to round: for example,
            // index 7 gives 2 and selects reel audio source 2.
            int tempIndex = Mathf.CeilToInt(index / 3);
            if (tempSym.GetComponentInParent<Room5900SymbolManager>().Icon == 5)
            {
                jackpotTempCount++;
                reelSymHit = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
            }
            else if (tempSym.GetComponentInParent<Room5900SymbolManager>().Icon == 25)
            {
                freeSpinTempCount++;
                reelSymHit = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
            }

            if (reelSymHit != null)
                audioMixerManager.PlaySfx(reelSymHit, audioMixerManager.asReels[tempIndex]);
        }

        /// <summary>
        /// Reveals one blur symbol. A jackpot (5) or scatter (25) icon under it gets its hit
        /// animation and the next landing clip, and the scatter uses the free-spin variant when
        /// free-spin mode is on. The blur sprite then goes back to idle. Revealing the last index
        /// clears inSpinning.
        /// </summary>
        private void PlayBlurSymbolIdle(int index)
        {
            tempInd++;

            AudioClip reelSymHit = null;
            int tempIndex = Mathf.CeilToInt(index / 3);
            if (blurSymbols[index].GetComponentInParent<Room5900SymbolManager>().Icon == 5)
            {
                jackpotTempCount++;
                blurSymbols[index].GetComponentInParent<Room5900SymbolManager>().GetSpriteAnimator()
                    .Play("5-Hit");
                reelSymHit = audioMixerManager.clip.reelJackpotSFX[jackpotTempCount - 1];
            }
            else if (blurSymbols[index].GetComponentInParent<Room5900SymbolManager>().Icon == 25)
            {
                freeSpinTempCount++;
                string anim = enterFreeSpinMode ? "25-FSHit" : "25-Hit";
                blurSymbols[index].GetComponentInParent<Room5900SymbolManager>().GetSpriteAnimator().Play(anim);
                reelSymHit = audioMixerManager.clip.reelScatterSFX[freeSpinTempCount - 1];
            }

            if (reelSymHit != null)
                audioMixerManager.PlaySfx(reelSymHit, audioMixerManager.asReels[tempIndex]);

            blurSymbols[index].GetComponent<Animator>().Play("idle");
            if (index == blurSymbols.Length - 1)
            {
                inSpinning = false;
            }
        }

        /// <summary>
        /// Reveals every blur symbol at once without delays, then runs the end-of-reel cleanup; it
        /// is used by PrepareInstantStop.
        /// </summary>
        void InstantStopBlurSymbol()
        {
            for (int i = 0; i < blurSymbols.Length; i++)
            {
                PlayBlurSymbolIdle(i);
            }

            ResetReelEnd();
        }

        /// <summary>
        /// Sounds the icon at position i in the normal list and hides its blur overlay; the overlay
        /// is reset to idle before it is deactivated.
        /// </summary>
        void DisableNormalReelListObject(int i)
        {
            PlaySymbolHit(normalReelList[i].gameObject, i);
            normalReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("idle");
            normalReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
        }

        void DisableExpandableReelListObject(int i)
        {
            expandableReelList[i].transform.Find("BlurSymbol").GetComponent<Animator>().Play("idle");
            expandableReelList[i].transform.Find("BlurSymbol").transform.gameObject.SetActive(false);
        }

        void PlayFullSymStopSfx(int i)
        {
        }

        /// <summary>
        /// Reveals the normal-reel icons one at a time when an expandable wild landed, and plays a
        /// climax when they all show the same symbol. The list is scanned in order. Once an icon
        /// differs from the target symbol, countCheck becomes non-zero, and every later icon waits
        /// REEL_WAIT_TIME. Matching icons after the climax wait only 0.5 s.
        /// </summary>
        IEnumerator CheckFullReelSameSymbol(float expWaitTime)
        {
            int reelClimaxStage = 0;
            float climaxTime = 0f;
            int countCheck = 0;
            bool isSameSym = false;
            List<int> tempSymbolList = new List<int>();
            for (int i = 0; i < normalReelList.Count; i++)
            {
                // Collects the icon codes so SameSymbolInReel can pick the target symbol, which is
                // the first one that is not 1 or 801301.
                tempSymbolList.Add(normalReelList[i].GetComponent<SlotIconManager>().Icon);
            }

            int indexClimax = 0;

            // The climax starts at list position 0, 3 or 6 when three, two or one reel expanded.
            // With any other count it stays at 0.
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

            int fakeSym = SameSymbolInReel(tempSymbolList);
            for (int i = 0; i < normalReelList.Count; i++)
            {
                if (i == indexClimax && countCheck == 0 && normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
                {
                    // The climax runs only at indexClimax and only while no mismatch has been
                    // seen. The coroutine waits for the time PlayReelClimaxEffect returns before
                    // it continues.
                    climaxTime += PlayReelClimaxEffect(reelClimaxStage, 3);
                    // Advances the climax stage and wraps it at the length of the climax sequence
                    // array, taken from the mixer if present or from SoundBox otherwise.
                    reelClimaxStage = (reelClimaxStage + 1) %
                                      (audioMixerManager != null
                                          ? audioMixerManager.clip.reelClimaxSequences.Length
                                          : SoundBox.Instance.reelClimaxSequences.Length);
                    yield return new WaitForSeconds(climaxTime);

                    PlayFullSymStopSfx(i);
                    expWaitTime = 0.5f;
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                }
                else if (i > indexClimax && countCheck == 0 && isSameSym &&
                         normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym)
                {
                    PlayFullSymStopSfx(i);
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                    expWaitTime = 0.5f;
                }
                else
                {
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                    expWaitTime = REEL_WAIT_TIME;
                }

                if (!isSameSym)
                {
                    isSameSym = normalReelList[i].GetComponent<SlotIconManager>().Icon == fakeSym;
                    if (!isSameSym)
                    {
                        countCheck++;
                    }

                    expWaitTime = REEL_WAIT_TIME;
                }

                DisableNormalReelListObject(i);
                yield return new WaitForSeconds(expWaitTime);
            }

            // The wild-reel icons have no staged reveal; all their blur overlays are hidden
            // together after the normal ones.
            for (int i = 0; i < expandableReelList.Count; i++)
            {
                DisableExpandableReelListObject(i);
            }
        }

        /// <summary>
        /// Reveals the blur symbols after the reels stop. There are three orders. With an
        /// expandable wild it defers to CheckFullReelSameSymbol. With the free-spin trigger in the
        /// centre cell it shows index 7 first, then the others, then 4 and 10 with climax waits.
        /// Otherwise it shows index 7 first and the rest in array order. It always finishes with
        /// ResetReelEnd.
        /// </summary>
        IEnumerator StopBlurSymbols()
        {
            int reelClimaxStage = 0;

            #region  IDLE Or Exp

            if (IsExpendable())
            {
                float expWaitTime = REEL_WAIT_TIME;
                //Full reel with same Symbol
                yield return StartCoroutine(CheckFullReelSameSymbol(expWaitTime));
            }
            else if (CanEnterFreeSpin())
            {
                //idle all from left
                PlayBlurSymbolIdle(7);

                // Only index 7 is checked for icon 201, and only indices 4 and 10 for icon 202
                // further down.
                if (blurSymbols[7].GetComponentInParent<Room5900SymbolManager>().Icon == 201)
                {
                    audioManager5900.Play201HitSfx();
                    blurSymbols[7].GetComponentInParent<Room5900SymbolManager>().GetSpriteAnimator().Play("201-Hit");
                }

                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    float climax = 0;
                    // Indices 4, 10 and 7 are skipped here because they are revealed separately,
                    // before and after this loop.
                    if (i != 4 && i != 10 && i != 7)
                    {
                        PlayBlurSymbolIdle(i);
                    }


                    if (i == blurSymbols.Length - 1)
                    {
                        climax += PlayReelClimaxEffect(reelClimaxStage, 0);
                        reelClimaxStage = (reelClimaxStage + 1) %
                                          (audioMixerManager != null
                                              ? audioMixerManager.clip.reelClimaxSequences.Length
                                              : SoundBox.Instance.reelClimaxSequences.Length);
                        // The time returned by PlayReelClimaxEffect is replaced by a fixed 2 s.
                        climax = 2f;
                    }


                    // The ternary applies the climax only on the normal-speed side. In normal spin
                    // the last reveal waits 0.3 + 2 = 2.3 s; in quick spin it waits 0.15 s.
                    yield return new WaitForSeconds(IsQuickSpin ? idleQuickSymStopTime : idleNormalSymStopTime + climax);
                }

                float climaxTime = 2f;

                PlayBlurSymbolIdle(4);
                if (blurSymbols[4].GetComponentInParent<Room5900SymbolManager>().Icon == 202)
                {
                    audioManager5900.Play202HitSfx();
                    blurSymbols[4].GetComponentInParent<Room5900SymbolManager>().GetSpriteAnimator().Play("202-Hit");
                }

                // The climax for index 4 uses stage 1 and a fixed 2 s wait, whatever index 4
                // shows. Index 10 gets an extra 2 s wait only when it shows 202.
                PlayReelClimaxEffect(reelClimaxStage, 1);
                reelClimaxStage = (reelClimaxStage + 1) %
                                  (audioMixerManager != null
                                      ? audioMixerManager.clip.reelClimaxSequences.Length
                                      : SoundBox.Instance.reelClimaxSequences.Length);
                yield return new WaitForSeconds(climaxTime);

                PlayBlurSymbolIdle(10);
                if (blurSymbols[10].GetComponentInParent<Room5900SymbolManager>().Icon == 202)
                {
                    audioManager5900.Play202HitSfx();
                    blurSymbols[10].GetComponentInParent<Room5900SymbolManager>().GetSpriteAnimator().Play("202-Hit");
                    yield return new WaitForSeconds(climaxTime);
                }
            }
            else
            {
                PlayBlurSymbolIdle(7);

                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    if (i != 7)
                    {
                        PlayBlurSymbolIdle(i);
                    }

                    yield return new WaitForSeconds(IsQuickSpin ? idleQuickSymStopTime : idleNormalSymStopTime);
                }
            }


            #endregion

            ResetReelEnd();
        }

        /// <summary>
        /// Ends the reel phase: it fades the BGM, reports the reel status, re-enables the settings
        /// and help buttons, stops the climax audio through the custom-effect hook or the available
        /// sound system, fades out the spinning SFX and clears inSpinning.
        /// </summary>
        void ResetReelEnd()
        {
            audioMixerManager.PlayBGMFadeOut();
            SlotMachineEvent.DoUpdateReelStatus(false, 4);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect) // for module that have extra effect
            {
                (currentSlotMachine as ICustomEffect).ResetCustomReelClimax(); //Custom reel climax sfx stop
            }
            else
            {
                // for old module with no custom sfx effect
                if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && audioSourceClimaxSfx != null)
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                else if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }


            //Spinning Sfx need to add after cross out
            if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                SoundManager.CrossOut(IsQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length*REEL_WAIT_TIME,
                    audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
            inSpinning = false;
        }

        /// <summary>
        /// Turns on every blur sprite with a random Animator speed and a start offset of 0.1 ×
        /// index in normalized time, for example 0.5 for index 5, so the sprites do not move in
        /// step. The "freespin" state is used only when free-spin mode is on and free spins remain.
        /// </summary>
        void StartBlurSymbols()
        {
            if (enterFreeSpinMode == true && slotdata.freeSpinTotalCount > 0)
            {
                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    blurSymbols[i].SetActive(true);
                    blurSymbols[i].GetComponent<Animator>().speed = Random.Range(minRange, maxRange);
                    blurSymbols[i].GetComponent<Animator>().Play("freespin", -1, 0.1f * i);
                }
            }
            else
            {
                for (int i = 0; i < blurSymbols.Length; i++)
                {
                    blurSymbols[i].SetActive(true);
                    blurSymbols[i].GetComponent<Animator>().speed = Random.Range(minRange, maxRange);
                    blurSymbols[i].GetComponent<Animator>().Play("normal", -1, 0.1f * i);
                }
            }
        }

        /// <summary>
        /// Ignores the request while a spin is still in progress; base.StartSpining runs before the
        /// blur sprites turn on.
        /// </summary>
        public override void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true)
        {
            if (inSpinning)
                return;

            base.StartSpining(autoSpinCount, canUpdateAutoSpinCount);
            StartBlurSymbols();
        }

        /// <summary>
        /// Stops every stored stop coroutine, then stops all reels at once. OnThisReelStop still
        /// runs for each reel, so the normal and expandable lists fill as in a timed stop. The
        /// first-reel event fires once, for column 0.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (idleBlurSymbol != null)
                StopCoroutine(idleBlurSymbol);

            if (stopReelCo != null)
                StopCoroutine(stopReelCo);

            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            Debug.Log("<color=orange>Trigger instant stop spinning</color>");

            if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                SoundManager.StopSFX();
            SM_PlayControllerManager.DisableSpinButton();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (i == 0)
                {
                    TriggerFirstReelStopEvent();
                }

                bool isLastReel = (i == currentSlotMachine.LastCol());
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLastReel,
                    true);
                OnThisReelStop(slotReelsObject[i], i);
            }

            StartCoroutine(OnReelStopped(spinType));
            isInstantStop = true;

            // The blur symbols are revealed last, after OnReelStopped has started.
            InstantStopBlurSymbol();
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // && binds tighter than ||, so quick spin is forced off when the game id is 400 or
            // above and auto spin is on, or whenever the mode is FREE.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = false;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
        }

        /// <summary>
        /// Creates the reel-stop and blur-reveal coroutines up front and stores them in fields, so
        /// PrepareInstantStop can stop them at any time. Reels stop first, then any expandable
        /// wilds open, then the win total resets, then blur symbols are revealed, and only then
        /// does OnReelStopped start.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            //process wait time for reel to stop first
            GetWaitTimeIfQuickSpin();

            stopReelCo = StopReelAnimation();
            idleBlurSymbol = StopBlurSymbols();

            yield return StartCoroutine(stopReelCo);

            //process Expandable wild
            if (IsExpendable())
            {
                doExpandableIEnumerator = DoExpendable();
                yield return StartCoroutine(doExpandableIEnumerator);
                yield return new WaitForSeconds(0.5f);
                audioManager5900.StopExpandableWildSfx();
            }

            ResetTotalWin();
            yield return StartCoroutine(idleBlurSymbol);
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// The free-spin reveal order is chosen only by icon 201 in the result grid at column 2,
        /// row 1.
        /// </summary>
        bool CanEnterFreeSpin()
        {
            bool result = false;
            if (masterSymbolsList[2][1].symbol == 201)
            {
                result = true;
            }

            return result;
        }

        bool isExpand = false;

        /// <summary>
        /// Returns true when any cell of the result grid holds 801301. The break leaves only the
        /// row loop. The result is stored in isExpand and stays true until ResetSpinStatus clears
        /// it, so later calls in the same spin return true without a new match.
        /// </summary>
        bool IsExpendable()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == 801301)
                    {
                        isExpand = true;
                        break;
                    }
                }
            }

            return isExpand;
        }

        /// <summary>
        /// Opens the wild on each reel that contains 801301, from left to right, and waits 1.4 s
        /// after each; two wild reels take 2.8 s.
        /// </summary>
        IEnumerator DoExpendable()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].IsReelContains(801301))
                {
                    extraWild.CheckAndOpen(reelManager[i].gameObject, i);
                    yield return new WaitForSeconds(1.4f);
                }
            }
        }

        /// <summary>
        /// Adds each stopped reel's icons, bottom row first, to one of the two lists. With an
        /// expandable wild in the result, a reel goes to the expandable list only if extraWild
        /// identifies it as a wild reel; that also sets haveExpandableWild and counts the reel.
        /// Without a wild, reels 0–2 go to the normal list and the rest to the expandable list.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (IsExpendable()) //re-order expandable icon
            {
                if (extraWild.IsThisExpandableWildReel(slotReelObject, index))
                {
                    haveExpandableWild = true;

                    expandCount++;

                    for (int i = (currentSlotMachine.Rows() - 1); i >= 0; i--)
                    {
                        GameObject tempObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                        expandableReelList.Add(tempObject);
                    }
                }
                else
                {
                    for (int i = (currentSlotMachine.Rows() - 1); i >= 0; i--)
                    {
                        GameObject tempObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                        normalReelList.Add(tempObject);
                    }
                }
            }
            else if (index < 3)
            {
                for (int i = (currentSlotMachine.Rows() - 1); i >= 0; i--)
                {
                    GameObject tempObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                    normalReelList.Add(tempObject);
                }
            }
            else
            {
                for (int i = (currentSlotMachine.Rows() - 1); i >= 0; i--)
                {
                    GameObject tempObject = reelManager[index].GetSlotIconManagerOnRow(i).gameObject;
                    expandableReelList.Add(tempObject);
                }
            }
        }


        /// <summary>
        /// Returns false as soon as two countable icons differ, skipping icons 1 and 801301; for
        /// example, [1, 104, 104] gives true and [104, 102] gives false. A list with only skipped
        /// icons gives true.
        /// </summary>
        bool IsSameSymbolInReel(List<int> symbolList)
        {
            int tempSymbol = -1;
            foreach (int item in symbolList)
            {
                if (item == 1 || 801301 == item)
                    continue;

                if (tempSymbol == -1)
                {
                    tempSymbol = item;
                }

                if (tempSymbol != item)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first icon that is not 1 or 801301, or -1 if there is none; for example,
        /// [801301, 1, 103, 102] gives 103.
        /// </summary>
        int SameSymbolInReel(List<int> symbolList)
        {
            int tempSymbol = -1;
            foreach (int item in symbolList)
            {
                if (item == 1 || 801301 == item)
                    continue;

                if (tempSymbol == -1)
                {
                    tempSymbol = item;
                }
            }

            return tempSymbol;
        }

        /// <summary>
        /// Clears the per-spin state that OnThisReelStop, PlaySymbolHit, PlayBlurSymbolIdle and
        /// CanDoClimaxEffectCondition add to, and cancels any wild tween, before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            expandableReelList.Clear();
            normalReelList.Clear();
            expandCount = 0;
            haveExpandableWild = false;
            isExpand = false;
            jackpotTempCount = 0;
            freeSpinTempCount = 0;
            tempInd = 0;
            tempISymHit = 0;

            extraWild.CancelWildTween();

            isInstantStop = false;
            blurReelIndex.Clear();
            base.ResetSpinStatus();
           
        }

        #region dim set icon setting

        /// <summary>
        /// With 15 scatter symbols in line (a full screen), no icon is dimmed; otherwise every icon
        /// runs its dim animation.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (numberOfScatterSymbolsInLine == 15)
                return;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5900SymbolManager) slotReelsObject[i].GetComponent<ReelManager>()
                            .GetSlotIconManagerOnRow(j)).AnimateDimIcon();
                }
            }
        }

        #endregion

        protected override void SpecialEventChecking(SpinManager.Type spinType)
        {
            // Input stays disabled during the 15-symbol presentation.
            if (numberOfScatterSymbolsInLine == 15)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            base.SpecialEventChecking(spinType);
        }

        /// <summary>
        /// Locks instant stop and hides the blur sprites, then presents the result in this order:
        /// jackpot exit, no-win exit, big-win hold, 15-symbol celebration, wild delay,
        /// five-of-a-kind wait, big-win popup, and win lines or the finish step. With a big win the
        /// method returns before the win lines, and OnBigWinFinish plays them once the popup
        /// closes.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            SpecialEventChecking(spinType);
            if (doExpandableIEnumerator != null)
                StopCoroutine(doExpandableIEnumerator);
            if (idleBlurSymbol != null)
                StopCoroutine(idleBlurSymbol);

            //disable all gameobject after finish
            for (int i = 0; i < blurSymbols.Length; i++)
            {
                blurSymbols[i].GetComponent<Animator>().Play("idle");
                blurSymbols[i].SetActive(false);
                if (i == blurSymbols.Length - 1)
                {
                    inSpinning = false;
                }
            }

            // The icons move to z = -0.01 for presentation; GetFreeSpinInfo moves them back to 0.
            ShowSymbol(-0.01f);
            extraWild.CancelWildTween();

            // A jackpot win with an amount ends the presentation here; the rest of the win display
            // is skipped.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            float onFinishPlayWinLineAnimate = 0f;
            if (totalCoinsWin <= 0)
            {
                OnFinishPlayWinLineAnimation();
                yield break;
            }

            yield return new WaitForSeconds(0.2f);
            bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
            if (isBigWin)
            {
                inBigWin = true;
                yield return new WaitForSeconds(bigWinHoldTime);
            }


            //play full symbol in all reel
            if (numberOfScatterSymbolsInLine == 15)
            {
                int icon = -1;
                audioManager5900.PlayFullReelSymSfx();
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>()
                            .GetSlotIconManagerOnRow(j);
                        icon = slotIcon.Icon;

                        slotIcon.transform.Find("WinFrame").gameObject.SetActive(true);
                        slotIcon.isWinningSymbol = true;
                        slotIcon.GetSpriteAnimator().Play(icon + "-Animate");
                    }
                }

                //play text
                onFinishPlayWinLineAnimate += PlayFullSymbolsInAllReels(scatterSymbol);
                yield return new WaitForSeconds(5f);
            }


            if (haveExpandableWild)
            {
                yield return new WaitForSeconds(1.5f);
            }

            // CheckFiveOfAKind's time replaces any value set above. When it is positive, the
            // coroutine waits that time plus 0.5 s before continuing.
            onFinishPlayWinLineAnimate = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

            if (currentSlotMachine is ISupportCustomAudioV2)
            {
                (currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();
            }

            
            if (onFinishPlayWinLineAnimate > 0)
                yield return new WaitForSeconds(onFinishPlayWinLineAnimate+0.5f);
            
            if (!inBigWin)
            {
                PlayHighSymbolSfx();
            }


            if (isBigWin)
            {
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                if (numberOfScatterSymbolsInLine == 15)
                {
                    audioManager5900.StopFullReelSymSfx();
                }

                currentSlotMachine.ShowBigWin();
            }

            //for press auto spin
            if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
            {
                if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0 &&
                    numberOfScatterSymbolsInLine != 15)
                {
                    SM_PlayControllerManager.ShowSpinButton(0.3f);
                }

                if (isBigWin)
                {
                    yield break;
                }

                if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                {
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
            else
            {
                if (isBigWin)
                    yield break;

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

        protected override void EnableFreeSpinButton()
        {
        }

        /// <summary>
        /// When there is a plain line win (no scatter, no jackpot), it shows all wins, counts up
        /// coins unless the win is big, and delays the hand-off by 2.3 s; otherwise the delay is 0.
        /// The delayed call stops icon animations, updates the jackpot display when needed and
        /// calls PreparedCheckMove.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();
            float onFinishPlayWinLineAnimate = 0f;

            if (totalCoinsWin > 0 && numberOfScatterSymbolsInLine == 0 && jackpotType == (int)JACKPOT_TYPE.NONE)
            {
                ShowAllWins();
                if (IsBigWin(currentMode, totalCoinsWin) == false)
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                onFinishPlayWinLineAnimate = 2.3f;
            }

            ltOnFinishCall = LeanTween.delayedCall(this.gameObject, onFinishPlayWinLineAnimate, () =>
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

        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            // A null callback returns before any win lines are shown.
            if (callbackFunction == null)
                return;

            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
        }

        /// <summary>
        /// Shows the full-screen wording for the symbol, animates all line numbers and plays the
        /// full-reel SFX; it returns a fixed 2 s.
        /// </summary>
        private float PlayFullSymbolsInAllReels(int symbol)
        {
            //return time of animation
            float timeElapse = 2f;
            audioManager5900.PlayFullReelSymSfx();
            SetFullSymbolTextImage(symbol);
            lineGenerator.PlayAllLineNumberAnimation();
            fullSymbolsWordingText.GetComponent<Animator>().Play("Animate");
            return timeElapse;
        }

        private void StopFullSymbolsInAllReels()
        {
            fullSymbolsWordingText.GetComponent<Animator>().Play("Idle");
        }

        /// <summary>
        /// Maps the symbol to a wording sprite: 101–104 use slots 1–4, 201–204 use slots 5–8, and
        /// any other code uses slot 0, so the array needs at least nine entries.
        /// </summary>
        private void SetFullSymbolTextImage(int symbolCode)
        {
            switch (symbolCode)
            {
                case 101:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[1];
                    break;
                case 102:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[2];
                    break;
                case 103:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[3];
                    break;
                case 104:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[4];
                    break;

                case 201:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[5];
                    break;
                case 202:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[6];
                    break;
                case 203:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[7];
                    break;
                case 204:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[8];
                    break;
                default:
                    fullSymbolsWordingText.GetComponentInChildren<UnityEngine.UI.Image>().sprite =
                        fullSymbolsWordingTextImg[0];
                    break;
            }
        }

        /// <summary>
        /// Disables input, clears the displayed total, waits REEL_WAIT_TIME, plays the free-spin
        /// win SFX and blinks the trigger symbols for FreeSpinTimeDelay. It then stops the blink,
        /// hides the play controls and auto spin, and opens the feature popup. In INIT_FREE mode it
        /// opens the free-spin selection and switches the mode from NORMAL to BONUS; otherwise it
        /// opens the free-spin popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            //Play freespin win sfx.
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            DoEnterFreeSpinSymbolBlink();

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Stop");
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(EnterFeaturePopUp.FREESPINENTER);
            ShowSymbol(0);

            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager) audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Hides the toast message by scaling it to zero and hides preFreeSpin before the base
        /// switch; ExitFreeSpinMode sets the scale back to 1.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            enterFreeSpinMode = true;
            ((SlotMachineP060) currentSlotMachine).ToastMessageObject().transform.localScale =
                new Vector3(0f, 0f, 0f);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Switches to the free-spin background only when it differs from the normal one, shows the
        /// free-spin panel if there is one, and stops every icon's animation.
        /// </summary>
        public override void ChangeIntoFreeSpin()
        {
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }

            if (currentSlotMachine.freeSpinPlayController)
            {
                Debug.Log("About to show the free spin panel");
                currentSlotMachine.freeSpinPlayController.ShowPanel(true);
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5900SymbolManager) slotReelsObject[i].GetComponent<ReelManager>()
                        .GetSlotIconManagerOnRow(j)).StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Resets win state, UI sizes and the win BGM, and stops icon animations before the base
        /// exit. Afterwards it reassigns each icon its current code and sets its sprite colour back
        /// to opaque white, undoing any dimming from the previous spin.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP060) currentSlotMachine).ToastMessageObject().transform.localScale =
                new Vector3(1f, 1f, 1f);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((WinBgmGameAudioManager) audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            StopIconAnimate();
            base.ExitFreeSpinMode();

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcom =
                        reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcom.Icon = slotIcom.Icon;

                    ((Room5900SymbolManager) slotIcom).GetSymbolObject().GetComponent<tk2dSprite>().color =
                        new Color(1f, 1f, 1f, 1f);
                }
            }
        }

        /// <summary>
        /// Reads the free-spin totals and type from the server JSON, then shows the free-spin
        /// popup.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            var freeSpinObject = JSON.Parse(response);
            slotdata.freeSpinTotalCount = freeSpinObject["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = freeSpinObject["CurrentFreeSpins"].AsInt;

            freeType = freeSpinObject["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        /// <summary>
        /// Rebuilds winningLineList from the server's WinningLines only when there is a coin win.
        /// Any direction other than -1 is turned into 1. totalWinOfAKind keeps the longest match;
        /// lines of 3 and 5 symbols leave it at 5.
        /// </summary>
        protected override void ProcessWinLines(string jsonData)
        {
            var winningLineArray = JSON.Parse(jsonData);
            var lineArray = winningLineArray["WinningLines"].AsArray;
            if (totalCoinsWin > 0)
            {
                winningLineList.Clear();
                totalWinOfAKind = 0;
                foreach (KeyValuePair<string, JSONNode> kvp in lineArray)
                {
                    JSONNode tempWinLines = (JSONNode) kvp;
                    int coinWin = tempWinLines["CoinsWin"].AsInt;
                    int lineIndex = tempWinLines["Line"].AsInt;
                    int symbol = tempWinLines["Symbol"].AsInt;
                    int numberOfSymbol = tempWinLines["NumberOfSymbol"].AsInt;
                    int direction = tempWinLines["Direction"].AsInt;
                    if (direction != -1)
                    {
                        direction = 1; //reverse it due to server setting
                    }

                    coinsWin.Add(coinWin);
                    line.Add(lineIndex);
                    this.numberOfSymbol.Add(numberOfSymbol);
                    totalWinOfAKind =
                        (numberOfSymbol > totalWinOfAKind) ? numberOfSymbol : totalWinOfAKind;
                    winningLineList.Add(new WinningLine(lineIndex, numberOfSymbol, coinWin, symbol, direction));
                }
            }
        }

        /// <summary>
        /// Counts the queued result icons of one reel: icon 5 adds to the jackpot count and icon 25
        /// to the free-spin count. The bonus count is left as passed in.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount,
            ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                int icon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                switch (icon)
                {
                    case 5:
                        jackpotIcon++;
                        break;
                    case 25:
                        freespinIconCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Counts how many earlier reels contain a jackpot or scatter icon, adds the current reel
        /// if it has one, and zooms that symbol when the sound scheme allows it. Jackpot uses the
        /// 1-3-5 reel pattern and scatter uses all five reels. Jackpot takes priority when a reel
        /// contains both. For example, at index 2, with 5 on reels 0 and 2, tempJP becomes 2.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int tempFreespin = 0,
                tempJP = 0,
                tempRoyal = 0;
            // total the symbol so far
            for (int j = 0; j < index; j++)
            {
                if (reelManager[j].IsReelContains(5))
                {
                    tempJP++;
                }

                if (reelManager[j].IsReelContains(25))
                {
                    tempFreespin++;
                }

                if (reelManager[j].IsReelContains(3))
                {
                    tempRoyal++;
                }
            }


            // try to zoom and play sound
            if (reelManager[index].IsReelContains(5))
            {
                tempJP++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, tempJP, 3,
                    ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                tempFreespin++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, tempFreespin, 3,
                    ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType(25);
                }
            }
        }

        /// <summary>
        /// Stops the reels from left to right. Before each reel it waits for the previous reel to
        /// finish spinning if a climax was running, and counts that time in count so the normal
        /// wait is shortened by it. It then stops the reel, sorts its icons and decides whether the
        /// next reel gets a climax. On the first reel doReelClimaxEffect is still false, so
        /// slotReelsObject[i - 1] is never read with i = 0.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            bool doReelClimaxEffect = false;

            float waittime;
            float count = 0f;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // Each reel's base wait is ReelWaitTime, reduced by DeductQuickSpinReelWaitTime in
                // quick spin.
                waittime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                //delayed when it reaches the next reel and due to climax effect on previous reel

                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon,
                    ref totalJackpotIcon);

                count = 0f;
                while (doReelClimaxEffect && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                {
                    count += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                //this stop the spinning sfx
                if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && doReelClimaxEffect &&
                    audioSourceClimaxSfx != null)
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                else if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && doReelClimaxEffect)
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();

                // for custom audio stop
                if (currentSlotMachine is ICustomEffect && doReelClimaxEffect && !ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable &&
                    doReelClimaxEffect && audioSourceClimaxSfx != null)
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);

                // For example, with a 0.5 s wait and 0.2 s already spent waiting on the previous
                // reel, this waits 0.3 s.
                yield return new WaitForSeconds(waittime - count);

                //=================================

                bool isLastReel = (i == currentSlotMachine.LastCol());
                StopReelSpinning(i, isLastReel, true);
                OnThisReelStop(slotReelsObject[i], i);
                FireFirstReelStopEvent(i); //only for first reel

                // No climax check is made after the last column, since there is no next reel to
                // apply it to.
                if (i != currentSlotMachine.LastCol())
                {
                    doReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon,
                        i);
                }
            }

            yield return new WaitForSeconds(count);
        }

        /// <summary>
        /// Checks whether the next reel (currentReelIndex + 1) can bring three jackpot icons on the
        /// 1-3-5 pattern or three scatters on the full pattern. On a match it records that reel in
        /// blurReelIndex.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(
            int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (ValbeTia.Utils.CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3,
                ReelPattern.R5_135))
            {
                blurReelIndex.Add(currentReelIndex + 1);
                return true;
            }

            if (ValbeTia.Utils.CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon,
                3,
                ReelPattern.R5_12345))
            {
                blurReelIndex.Add(currentReelIndex + 1);

                return true;
            }

            return false;
        }

        /// <summary>
        /// When the big-win popup closes on a win, it waits 0.1 s and then symbolAnimationTime
        /// before playing win lines. If there are no lines or auto spin is on, it goes straight to
        /// the finish step.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (isShow == false && totalCoinsWin > 0)
            {
                StartCoroutine(OnCompleteAction(.1f, () =>
                {
                    completeActionCO =
                        StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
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
        /// Re-enables instant stop, stops symbol SFX and cancels the pending finish call before the
        /// next spin request, so the old delayed call cannot fire during the new spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            audioManager5900.StopSymbolSfx();
            LeanTween.cancel(ltOnFinishCall);
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Prepares a free spin the same way as GetSpinInfo, and also starts the blur sprites,
        /// stops the trigger blink and moves the icons back to z = 0.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            StartBlurSymbols();
            enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Stop");
            LeanTween.cancel(ltOnFinishCall);
            audioManager5900.StopSymbolSfx();
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        #endregion

        #region process win data result

        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {
            // The winning scatter data is processed before the base handler reads the free-spin
            // data.
            ProcessWinningScatterData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }

        #endregion

        #region special method for this game

        /// <summary>
        /// Sets the layer and z position of every icon; ResultPresentation passes -0.01 and the
        /// other callers use the default 0.
        /// </summary>
        private void ShowSymbol(float posZ = 0)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5900SymbolManager) reelManager[i].GetSlotIconManagerOnRow(j))
                        .SetLayerAndPosition(posZ);
                }
            }
        }
        
        
        protected override void ShowExtraFreeSpin()
        {
            DoEnterFreeSpinSymbolBlink();
            base.ShowExtraFreeSpin();
        }

        /// <summary>
        /// Plays the free-spin transition SFX when a mixer exists, waits the given time, hides the
        /// extra-free-spin display and starts the next free spin after a further 1 s.
        /// </summary>
        protected override IEnumerator ProceedExtraFreeSpinAnimation(float time)
        {
            if (audioMixerManager != null)
            {
                audioMixerManager.PlaySfx(audioManager5900.clip.FreeSpinTransitionSfx);
            }

            yield return new WaitForSeconds(time);
            HideExtraFreeSpin();
            yield return new WaitForSeconds(1.0f); // 一点待ち
            //Play the next free spin.
            PrepareNextFreeSpin();
        }

        /// <summary>
        /// Highlights the free-spin symbols, then resets the blink animator to "Stop" and picks a
        /// blink by where icon 202 sits in row 1. It plays "Center" when columns 1 and 3 both have
        /// 202, "Left" when only column 1 has it and "Right" when only column 3 has it. With
        /// neither, it stays on "Stop".
        /// </summary>
        private void DoEnterFreeSpinSymbolBlink()
        {
            //add wording and blink
            HighLightFreeSpinSymbol();
            enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Stop");
            if (masterSymbolsList[1][1].symbol == 202 && masterSymbolsList[3][1].symbol == 202)
            {
                enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Center");
            }
            else if (masterSymbolsList[1][1].symbol == 202 && masterSymbolsList[3][1].symbol != 202)
            {
                enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Left");
            }
            else if (masterSymbolsList[1][1].symbol != 202 && masterSymbolsList[3][1].symbol == 202)
            {
                enterFSSymbolBlinkObj.GetComponent<Animator>().Play("Right");
            }
        }

        #endregion
    }
}
