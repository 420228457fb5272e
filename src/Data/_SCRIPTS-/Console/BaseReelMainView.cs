/*
 * Drives a row of Unity slot reels: each reel's child objects scroll down and wrap in Update, are
 * steered onto a result grid, stop one at a time with a bounce, and then have their winning cells
 * animated. A spin begins when SlotEvent's spin event calls StartSpin, which resets state and puts
 * Update into the loop state. ProcessResult then counts result symbols against the climax rules,
 * switches to the soft-stop state and starts a chain of OnReelStop coroutines, one per reel, each
 * waiting until its reel shows the result before stopping it and starting the next. SlotEvent's
 * stop event instead switches to the quick-stop state, and the next Update snaps every remaining
 * reel to its result at once. Both stop paths end in controller.ReelStop; after that, StartWinLine
 * or StartLineByLine show wins from the lists given to UpdateWinningList, using the controller's
 * line table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fenrivia.Slot;

namespace Fenrivia.Slot
{
    #region Main Declaration
    /// <summary>
    /// Symbols are the children of each reelObj: child j is row j, and once the reel stops it plays
    /// the Animator state named by resultSymbolIcon[j]. Children past the result rows show random
    /// symbols, so they give the scrolling strip extra length.
    /// </summary>
    public class BaseReelMainView : MonoBehaviour
    {
        /// <summary>
        /// Found in Start with FindObjectOfType, so a BaseController must be in the scene by then;
        /// it supplies ReelStop, LineDefinition and CheckSpecialEvent to the stop and win paths.
        /// </summary>
        protected BaseController controller;
        [Header("ReelPattern")]
        [SerializeField]
        private SpinPattern spinPattern;
        /// <summary>
        /// When true, StartWinLine calls its callback at once and skips the all-lines display,
        /// unless free-spin mode is on or the controller reports a special event.
        /// </summary>
        public bool isSkipFullWinLine;
        [SerializeField]
        private bool isDisplayAllAnimation;
        [SerializeField]
        private bool isWaysSlot;                
        [SerializeField]
        private bool isSpecialWildWinAnimation;
        [SerializeField]
        private bool isScatterWithWild;

        [Header("PositionConfiguration")]
        public float[] stopPosY;
        public int resultDisplayIndex;

        [Header("Reel Component")]
        public ReelComponent[] reelComponent;

        [Header("Climax Component")]
        public ClimaxComponent[] climaxComponent;

        [Header("Blur Component")]
        [SerializeField]
        private bool isBlur;
        [SerializeField]
        protected GameObject[] blurObject;
        [Header("SymbolAnimate")]
        public bool isFullLoopAnimate;

        /// <summary>
        /// Selects the branch Update runs: StartSpin sets loop, ProcessResult sets softstop, and
        /// StopSpin sets quickstop.
        /// </summary>
        private ReelState reelState;
        /// <summary>
        /// Gates all Update work and blocks StartSpin from running again mid-spin; it is cleared
        /// when the last reel stops or when a quick stop is applied.
        /// </summary>
        private bool isAllSpinnig;
        [SerializeField]
        float symbolStartPoint;
        /// <summary>
        /// Wrap threshold: the local y of child 0 minus that of child 1 on the first reel, as
        /// computed in Start.
        /// </summary>
        float symbolEndingPoint;
        /// <summary>
        /// Current scroll speed; StartSpin sets it to zero, and the loop branch raises it to
        /// maxSpeed.
        /// </summary>
        float speed;
        /// <summary>
        /// Update scrolls only reels 0 to startedNumReel-1; pattern2 raises this one reel at a time
        /// as each start bounce finishes.
        /// </summary>
        int startedNumReel;
        /// <summary>
        /// Number of reels already stopped. The soft and quick stop branches touch only reels from
        /// this index up, and OnReelStop always stops the reel at this index.
        /// </summary>
        int stopedNumReel;
        /// <summary>
        /// Rest y for each row, taken from the first reel's children and applied to every reel, so
        /// all reels need the same child count and layout.
        /// </summary>
        protected List<float> symbolPositionY = new List<float>();
        /// <summary>
        /// Time spent holding the reel about to stop in climax; it is cut off at maxClimaxTime and
        /// reset to zero when any reel stops.
        /// </summary>
        private float climaxTime;
        /// <summary>
        /// Set after the first full pass of StartLoopLineByLine; later passes skip symbol sounds
        /// and may use half the per-line time.
        /// </summary>
        protected bool isFinishFirstLineWin;
        [SerializeField]
        private bool isFinishFirstLineWinPlayFaster;
        /// <summary>
        /// Holds the running stop coroutine so StopSpin can halt it before a quick stop takes over.
        /// </summary>
        private IEnumerator reelStopIE;
        /// <summary>
        /// Kept so StartSpin and ExitFreeSpinMode can stop an unfinished win display.
        /// </summary>
        protected IEnumerator loopWinningIE;
        private IEnumerator loopLineByLineIE;

        [Header("Spin Attribute")]
        [SerializeField]
        private float startTimeDelay = 0.1f;
        [Header("Reel Start Bounce")]
        [SerializeField]
        private float startBouceY = 0.3f;
        [SerializeField]
        private float timeStartBouce = 0.3f;
        /// <summary>
        /// Scales how fast speed climbs: each step adds maxSpeed * accerationSpeed *
        /// fixedDeltaTime, so at 2 the reel reaches maxSpeed after 0.5 seconds' worth of fixed
        /// steps.
        /// </summary>
        [SerializeField]
        private float accerationSpeed = 2f;
        [SerializeField]
        private float maxSpeed = 25f;

        [Header("Reel Stop Bounce")]
        [SerializeField]
        private float reelStopTimeDiff = 0.3f;
        /// <summary>
        /// Distance a stopping reel is pushed below its rest height before tweening back over
        /// timeBouce.
        /// </summary>
        [SerializeField]
        private float bounceY = 0.3f;
        [SerializeField]
        private float timeBouce = 0.1f;
        /// <summary>
        /// Seconds a climax reel is kept spinning before its flag clears and it may land.
        /// </summary>
        [SerializeField]
        private float maxClimaxTime = 5;

        [Header("Winning Line Attribute")]
        [SerializeField]
        protected float timeForEachLine = 2;
        /// <summary>
        /// Seconds the all-lines display stays up before its frames and lines are cleared.
        /// </summary>
        [SerializeField]
        private float timeForPlayAllLine = 2;
        /// <summary>
        /// The win lists are parallel, one entry per win. winLineList holds a 1-based line number,
        /// or 0 for a win not tied to a line; symbolWinCountList holds how many cells to mark;
        /// symbolWinList holds the symbol code.
        /// </summary>
        protected List<double> symbolWinNumList = new List<double>();
        public List<int> symbolWinCountList = new List<int>();
        public List<int> winLineList = new List<int>();
        public List<string> symbolWinList = new List<string>();
        /// <summary>
        /// Direction of each line win: 1 walks reels left to right, -1 right to left; any other
        /// value shows nothing for that win in the line-based displays.
        /// </summary>
        protected List<int> winWayList = new List<int>();
        
        [Header("Symbol Stop Component")]
        public ClimaxComponent[] symbolStopIndex;

        [Header("Sound Effect Pattern")]
        public bool isPlayOnceWinSound;
        /// <summary>
        /// When a shown line contains a cell whose code starts with "w", the "w1" sound replaces
        /// the line symbol's own sound.
        /// </summary>
        public bool isPlayWildSoundEffectFirst;
        /// <summary>
        /// When true, a line whose symbol has no sound index does not fall back to the "w1" sound
        /// just because it holds a "w" cell.
        /// </summary>
        public bool isNotPlayWildSoundWithLine;
        /// <summary>
        /// Maps a symbol code to a 1-based index into symbolClip; 0, or a missing key, means no
        /// sound plays.
        /// </summary>
        protected Dictionary<string, int> symbolSoundIndex = new Dictionary<string, int>();

        /// <summary>
        /// Subscribing here and removing in OnDisable keeps a disabled view from reacting to spin
        /// or stop events and stops handlers from being added twice.
        /// </summary>
        protected virtual void OnEnable()
        {
            SlotEvent.OnSpinEvent += StartSpin;
            SlotEvent.OnStopEvent += StopSpin;
        }

        protected virtual void OnDisable()
        {
            SlotEvent.OnSpinEvent -= StartSpin;
            SlotEvent.OnStopEvent -= StopSpin;
        }

        protected void Start()
        {
            // Every later call to controller depends on this lookup having found one.
            controller = FindObjectOfType<BaseController>();

            // Row heights and wrap points are read from the first reel only; the loop recomputes
            // the same two points on each pass while collecting every child's y.
            if (reelComponent.Length > 0) //set the very first reel's child obj position
            {
                for (int i = 0; i < reelComponent[0].reelObj.transform.childCount; i++) {
                    symbolEndingPoint = reelComponent[0].reelObj.transform.GetChild(0).localPosition.y - reelComponent[0].reelObj.transform.GetChild(1).localPosition.y;// get the internal height
                    symbolStartPoint = reelComponent[0].reelObj.transform.GetChild(reelComponent[0].reelObj.transform.childCount - 1).localPosition.y;//get the end position
                    symbolPositionY.Add(reelComponent[0].reelObj.transform.GetChild(i).localPosition.y);//all children local position
                }
            }
            else {
                Debug.Log("No Reel Assign!");
            }

            // Fills every reel before the first spin: result rows get their result symbol and the
            // rest get random ones, so the machine shows a full grid at rest.
            for (int i = 0; i < reelComponent.Length; i++)
            {
                for (int j = 0; j < reelComponent[i].reelObj.transform.childCount; j++)
                {
                    GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                    if (j < reelComponent[i].resultSymbolIcon.Length)
                    {
                        symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j]);                        
                    }
                    else
                    {
                        symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].randomSymbolIcon[Random.Range(0, reelComponent[i].randomSymbolIcon.Length)]);                        
                    }
                    // Speed zero freezes each symbol on its first frame; SetAllSymbolAnimate sets
                    // it back to 1 for winning cells.
                    symbolObj.GetComponentInChildren<Animator>().speed = 0.0f;
                }
            }
            SetSymbolAnimationSound();
        }

        protected void Update()
        {
            /* Scrolling reel module */
            if (isAllSpinnig)
            {
                if (reelState == ReelState.loop)
                {
                    // Ramps speed up to maxSpeed and clamps it; for example, with maxSpeed 25,
                    // accerationSpeed 2 and a 0.02 fixed step, it gains 1 per frame and caps after
                    // 25 frames.
                    if (speed != maxSpeed)
                    {
                        speed += maxSpeed * accerationSpeed * Time.fixedDeltaTime;
                        if (speed >= maxSpeed)
                        {
                            speed = maxSpeed;
                        }
                    }

                    // Under pattern2 this covers only reels whose start bounce has finished, so
                    // later reels stay still until their turn.
                    for (int i = 0; i < startedNumReel; i++)
                    {
                        EnableBlurObject(i);
                        for (int j = 0; j < reelComponent[i].reelObj.transform.childCount; j++)
                        {
                            GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                            symbolObj.transform.Translate(Vector2.down * Time.fixedDeltaTime * speed);//moving down
                            // A symbol that reaches the threshold jumps to symbolStartPoint and
                            // gets a new random face, so the strip keeps scrolling with varied
                            // symbols.
                            if (symbolObj.transform.localPosition.y <= symbolEndingPoint)
                            {
                                symbolObj.transform.localPosition = new Vector2(symbolObj.transform.localPosition.x, symbolStartPoint);//reset to top
                                symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].randomSymbolIcon[Random.Range(0, reelComponent[i].randomSymbolIcon.Length)]);
                                symbolObj.GetComponentInChildren<Animator>().speed = 0.0f;
                            }
                        }
                    }
                }
                else if (reelState == ReelState.quickstop)
                {
                    // Cleared first so this branch runs only once per quick stop.
                    isAllSpinnig = false;

                    // Reels already stopped by OnReelStop are left as they are; the rest get their
                    // result and rest positions in a single frame.
                    for (int i = stopedNumReel; i < reelComponent.Length; i++)
                    {
                        for (int j = 0; j < reelComponent[i].reelObj.transform.childCount; j++)
                        {
                            GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                            if (j < reelComponent[i].resultSymbolIcon.Length)
                            {
                                symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j]);
                            }
                            else
                            {
                                symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].randomSymbolIcon[Random.Range(0, reelComponent[i].randomSymbolIcon.Length)]);
                            }

                            symbolObj.GetComponentInChildren<Animator>().speed = 0.0f;

                            symbolObj.transform.localPosition = new Vector2(symbolObj.transform.localPosition.x, symbolPositionY[j]);
                        }
                    }

                    // OneWaySlot reels are also moved to their stopPosY height; other patterns
                    // return at once.
                    OnSetAllReelPosition();

                    for (int i = 0; i < reelComponent.Length; i++)
                    {                        
                        EnableBlurObject(i, false);
                    }

                    // Quick stop calls controller.ReelStop directly; only the OnReelStop path
                    // raises SlotEvent.DoFinishReelStopEvent.
                    ClearClimax();
                    controller.ReelStop();
                }
                else if (reelState == ReelState.softstop)
                {
                    // Soft stop keeps the reels not yet stopped scrolling at the speed reached in
                    // the loop state; OnReelStop decides when each one lands.
                    for (int i = stopedNumReel; i < reelComponent.Length; i++)
                    {
                        // While the next reel to stop is flagged climax, its climax object is
                        // shown and climaxTime grows; at maxClimaxTime the flag clears and the
                        // reel may take its result.
                        if (reelComponent[stopedNumReel].isClimax)
                        {
                            reelComponent[stopedNumReel].reelClimax.SetActive(true);
                            climaxTime += Time.deltaTime;
                        }

                        if (climaxTime >= maxClimaxTime)
                        {
                            reelComponent[stopedNumReel].isClimax = false;
                        }
                        
                        for (int j = 0; j < reelComponent[i].reelObj.transform.childCount; j++)
                        {                            
                            GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                            symbolObj.transform.Translate(Vector2.down * Time.fixedDeltaTime * speed);
                            if (symbolObj.transform.localPosition.y <= symbolEndingPoint)
                            {
                                symbolObj.transform.localPosition = new Vector2(symbolObj.transform.localPosition.x, symbolStartPoint);
                                // A climax reel keeps taking random faces, so it cannot land until
                                // its flag clears.
                                if (!reelComponent[i].isClimax)
                                {
                                    // The first time child 0 wraps, the reel switches to its
                                    // result; OnReelStop waits for this flag before it stops the
                                    // reel.
                                    if (j == 0)
                                    {
                                        reelComponent[i].displayResult = true;
                                        if (reelComponent[i].reelClimax != null)
                                            reelComponent[i].reelClimax.SetActive(false);
                                    }

                                    // Once displayResult is set, result rows take their result
                                    // faces as they wrap; rows past the result and rows wrapping
                                    // before the switch take random faces.
                                    if (j < reelComponent[i].resultSymbolIcon.Length && reelComponent[i].displayResult)
                                    {
                                        symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j]);
                                        symbolObj.GetComponentInChildren<Animator>().speed = 0.0f;
                                    }
                                    else
                                    {
                                        symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].randomSymbolIcon[Random.Range(0, reelComponent[i].randomSymbolIcon.Length)]);
                                        symbolObj.GetComponentInChildren<Animator>().speed = 0.0f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Reel Related
        /// <summary>
        /// Polled each frame, it always stops the reel at stopedNumReel; reelNum only decides
        /// whether the climax sound starts. Each call stops one reel and then starts the next call.
        /// </summary>
        protected IEnumerator OnReelStop(int reelNum)
        {
            bool checkPos = false;            
            if (reelComponent[reelNum].isClimax)
            {
                BaseSoundMainView.instance.PlayClimaxEffect(BaseSoundMainView.instance.climaxClip, true, true);
            }

            while (!checkPos)
            {
                // Returns if a quick stop has already finished every reel.
                if (stopedNumReel == reelComponent.Length)
                    yield break;

                // The reel lands once child 0 has reached or passed its rest height and the reel
                // is showing its result.
                if (reelComponent[stopedNumReel].reelObj.transform.GetChild(0).gameObject.transform.localPosition.y <= symbolPositionY[0] && reelComponent[stopedNumReel].displayResult)
                {// if arrive ending point
                    // Incrementing first makes stopedNumReel - 1 this reel from here on and takes
                    // it out of the Update soft-stop loop.
                    stopedNumReel++;
                    checkPos = true;
                    climaxTime = 0;

                    // Children snap to exact rest heights so the result rows line up regardless of
                    // how far the last frame moved them.
                    for (int j = 0; j < reelComponent[stopedNumReel - 1].reelObj.transform.childCount; j++)
                    {
                        GameObject symbolObj = reelComponent[stopedNumReel - 1].reelObj.transform.GetChild(j).gameObject;                        
                        symbolObj.transform.localPosition = new Vector2(symbolObj.transform.localPosition.x, symbolPositionY[j]);
                    }

                    // Bounce target: the reel's current y, or its stopPosY entry under OneWaySlot.
                    // With bounceY 0.3 and a target of 0, the reel jumps to -0.3 and tweens back
                    // to 0 over timeBouce.
                    float _original = reelComponent[stopedNumReel - 1].reelObj.transform.localPosition.y;
                    if (spinPattern == SpinPattern.OneWaySlot)
                    {
                        _original = stopPosY[reelComponent[stopedNumReel - 1].position];
                    }

                    reelComponent[stopedNumReel - 1].reelObj.transform.localPosition = new Vector3(reelComponent[stopedNumReel - 1].reelObj.transform.localPosition.x, _original - bounceY);                    
                    BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.reelStopClip);
                    LeanTween.moveLocalY(reelComponent[stopedNumReel - 1].reelObj, _original, timeBouce);

                    // Checks this reel's result cells against the stop-sound rules once it has
                    // landed.
                    PlaySoundEffectCondition(stopedNumReel - 1);

                    // Last reel: the wait lets the final bounce finish before blur, climax sound
                    // and climax objects are cleared and the controller is told.
                    if (stopedNumReel == reelComponent.Length)
                    {
                        isAllSpinnig = false;
                       
                        yield return new WaitForSeconds(reelStopTimeDiff + timeBouce);
                                          
                        EnableBlurObject(stopedNumReel - 1, false);
                        BaseSoundMainView.instance.PlayClimaxEffect(BaseSoundMainView.instance.climaxClip, false, false);
                        ClearClimax();

                        controller.ReelStop();
                        SlotEvent.DoFinishReelStopEvent();
                        // Leaves the polling loop and ends this coroutine.
                        break;
                    }

                    // The next reel's coroutine starts only after reelStopTimeDiff, which spaces
                    // the stops out.
                    yield return new WaitForSeconds(reelStopTimeDiff);
                    BaseSoundMainView.instance.PlayClimaxEffect(BaseSoundMainView.instance.climaxClip, false, false);
                    EnableBlurObject(stopedNumReel - 1, false);
                    reelStopIE = OnReelStop(reelNum + 1);
                    StartCoroutine(reelStopIE);
                }

                // Not yet landed: check again next frame.
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Does nothing unless blur is enabled and objects are assigned; blurObject is indexed by
        /// reel, so it needs an entry for every reel.
        /// </summary>
        protected virtual void EnableBlurObject(int reel,bool isEnable=true)
        {
            if (!isBlur)
                return;

            if (blurObject.Length == 0)
                return;

            blurObject[reel].SetActive(isEnable);
        }
        #endregion

        #region Reel Spin / Stop
        /// <summary>
        /// Ignored while reels are spinning, so repeated spin events cannot restart a spin already
        /// under way.
        /// </summary>
        protected virtual void StartSpin()
        {
            if (!isAllSpinnig)
            {
                // OneWaySlot reels tween back to local y 0 over 0.3 seconds from their last stop
                // height.
                if (spinPattern == SpinPattern.OneWaySlot)
                {
                    for (int i = 0; i < reelComponent.Length; i++)
                    {
                        LeanTween.moveLocalY(reelComponent[i].reelObj, 0.0f, 0.3f);
                    }
                }

                // Stops a win display left running from the last spin before its animations are
                // reset.
                if (loopWinningIE != null)
                    StopCoroutine(loopWinningIE);

                if (loopLineByLineIE != null)
                    StopCoroutine(loopLineByLineIE);

                // All reels scroll from the first frame unless OnReelStart lowers startedNumReel
                // for pattern2.
                stopedNumReel = 0;
                startedNumReel = reelComponent.Length;

                isAllSpinnig = true;
                isFinishFirstLineWin = false;
                speed = 0.0f;
                reelState = ReelState.loop;
                // Freezes the previous result's winning animations and puts their z back to 0.
                SetAllSymbolAnimate(false);

                // Runs synchronously up to its first yield, so pattern2 sets startedNumReel to 0
                // and starts the first lift before this method returns.
                StartCoroutine(OnReelStart());

                // Clears last spin's flags; ProcessClimax sets isClimax again when the result
                // arrives.
                for (int i = 0; i < reelComponent.Length; i++)
                {
                    reelComponent[i].displayResult = false;
                    reelComponent[i].isClimax = false;
                }

                // UpdateWinningList stores the caller's lists by reference, so these Clear calls
                // also empty the lists the caller passed in.
                symbolWinList.Clear();
                symbolWinCountList.Clear();
                winLineList.Clear();
                symbolWinNumList.Clear();
            }            
        }

        /// <summary>
        /// Only pattern2 does anything here: each reel lifts by startBouceY, startTimeDelay apart,
        /// and starts scrolling when its lift ends.
        /// </summary>
        protected IEnumerator OnReelStart()
        {
            if (spinPattern == SpinPattern.pattern2)//left--->right
            {
                startedNumReel = 0;//1st not bounce
            }
            for (int i = 0; i < reelComponent.Length; i++)
            {
                if (spinPattern == SpinPattern.pattern2)
                {
                    float _original = reelComponent[i].reelObj.transform.localPosition.y;
                    // Each completion puts the reel at index startedNumReel back at its captured
                    // pre-lift y and counts it as started, which lets Update begin scrolling it.
                    LeanTween.moveLocalY(reelComponent[i].reelObj, _original + startBouceY, timeStartBouce).setOnComplete(() => {
                        reelComponent[startedNumReel].reelObj.transform.localPosition = new Vector3(reelComponent[startedNumReel].reelObj.transform.localPosition.x, _original);
                        startedNumReel++;
                    });
                    // No delay after the last reel.
                    if (i != reelComponent.Length - 1)
                    {
                        yield return new WaitForSeconds(startTimeDelay);
                    }
                }                
            }
            yield return null;
        }

        /// <summary>
        /// No effect once every reel has stopped. Otherwise it halts the stop chain and lets the
        /// next Update snap the remaining reels.
        /// </summary>
        protected void StopSpin()
        {
            if (stopedNumReel == reelComponent.Length)
                return;

            if (reelStopIE != null)
            {
                StopCoroutine(reelStopIE);
            }
            // Cancels tweens on this component's own GameObject.
            LeanTween.cancel(this.gameObject);          
            reelState = ReelState.quickstop;
        }

        /// <summary>
        /// The chain always begins with OnReelStop(0); later reels are reached as each call starts
        /// the next.
        /// </summary>
        protected void StopReel()
        {            
            reelStopIE = OnReelStop(0);
            StartCoroutine(reelStopIE);
        }

        /// <summary>
        /// Result symbols, and the win lists read by CheckIsFollowWinLine, must be set before this
        /// call. ProcessClimax runs before the state change so the isClimax flags are ready when
        /// Update starts soft-stopping.
        /// </summary>
        public void ProcessResult()
        {
            ProcessClimax();
            reelState = ReelState.softstop;            
            StopReel();
        }
        #endregion

        #region Reel Climax Module
        /// <summary>
        /// Counts result symbols for each climax and stop-sound rule, and flags each reel after the
        /// first as climax using counts from the earlier reels only.
        /// </summary>
        protected virtual void ProcessClimax()
        {
            for (int i = 0; i < climaxComponent.Length; i++)
            {
                climaxComponent[i].totalCount = 0;
            }

            for (int i = 0; i < symbolStopIndex.Length; i++)
            {
                symbolStopIndex[i].totalCount = 0;
                symbolStopIndex[i].currentSound = 0;
            }

            for (int i = 0; i < reelComponent.Length; i++)
            {                
                // The flag for reel i is decided before reel i's own symbols are counted. For
                // example, with symbol matches on reels 0 and 1, reel 2 sees totalCount 2; reel 0
                // is never flagged and keeps the false set by StartSpin.
                if (i != 0)
                {
                    reelComponent[i].isClimax = CanDoClimaxEffectCondition(i);
                }

                for (int j = 0; j < reelComponent[i].resultSymbolIcon.Length; j++)
                {
                    for (int k = 0; k < climaxComponent.Length; k++)
                    {
                        if (climaxComponent[k].isFollowWinLine && CheckIsFollowWinLine(climaxComponent[k].symbol))
                        {
                            if (climaxComponent[k].symbol == reelComponent[i].resultSymbolIcon[j])
                            {
                                climaxComponent[k].totalCount += 1;
                            }
                        }
                        else
                        {
                            if (climaxComponent[k].symbol == reelComponent[i].resultSymbolIcon[j])
                            {
                                climaxComponent[k].totalCount += 1;                                
                            }
                        }
                    }

                    // Stop-sound rules count across every reel here, so PlaySoundEffectCondition
                    // later sees the total for the whole grid.
                    for (int k = 0; k < symbolStopIndex.Length; k++)
                    {
                        if (symbolStopIndex[k].symbol == reelComponent[i].resultSymbolIcon[j])
                        {
                            symbolStopIndex[k].totalCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the symbol appears anywhere in the current win list.
        /// </summary>
        protected virtual bool CheckIsFollowWinLine(string symbol)
        {
            for (int i = 0; i < symbolWinList.Count; i++)
            {
                if (symbol == symbolWinList[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides every reel's climax object; reels with none assigned are skipped.
        /// </summary>
        private void ClearClimax()
        {
            for (int i = 0; i < reelComponent.Length; i++)
            {
                if (reelComponent[i].reelClimax != null)
                    reelComponent[i].reelClimax.SetActive(false);
            }
        }

        /// <summary>
        /// A reel qualifies if any one climax rule passes for it.
        /// </summary>
        private bool CanDoClimaxEffectCondition(int currentReelIndex)
        {
            for (int i = 0; i < climaxComponent.Length; i++)
            {
                if (CheckCanDoClimax(currentReelIndex, climaxComponent[i].totalCount, climaxComponent[i].minCount, climaxComponent[i].reelPattern, climaxComponent[i].isContinuous))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: minCount 3, 2 symbols seen, reel 3. It passes the count test, since 2 is not
        /// below 2, and needs pattern[3] true; with fromLeftToRightOnly it fails, since 2 is below
        /// 3. pattern needs an entry for every reel index checked.
        /// </summary>
        private bool CheckCanDoClimax(int currentReel, int symbolCounter, int minCountRequired, bool[] pattern, bool fromLeftToRightOnly = false)
        {
            if (symbolCounter < minCountRequired - 1)
            {
                return false;
            }

            if (!pattern[currentReel])
            {
                return false;
            }

            if (fromLeftToRightOnly && symbolCounter < currentReel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each result cell on the landed reel that matches a stop-sound rule which passes, it
        /// plays symbolStopClip[currentSound] and advances it, so three such plays use clips 0, 1
        /// and 2. The clip array must be long enough for every play.
        /// </summary>
        private void PlaySoundEffectCondition(int currentReelIndex)
        {
            for (int i = 0; i < reelComponent[currentReelIndex].resultSymbolIcon.Length; i++)
            {
                for (int j = 0; j < symbolStopIndex.Length; j++)
                {
                    if (reelComponent[currentReelIndex].resultSymbolIcon[i] == symbolStopIndex[j].symbol)
                    {
                        if (CheckCanDoClimax(currentReelIndex, symbolStopIndex[j].totalCount, symbolStopIndex[j].minCount, symbolStopIndex[j].reelPattern, symbolStopIndex[j].isContinuous))
                        {
                            Debug.Log("currentReelIndex : " + currentReelIndex);
                            BaseSoundMainView.instance.PlaySymbolEffect(BaseSoundMainView.instance.symbolStopClip[symbolStopIndex[j].currentSound], true);
                            symbolStopIndex[j].currentSound++;
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Stores the given lists themselves, not copies, so later changes on either side are
        /// shared; winWayList is left as it was.
        /// </summary>
        public void UpdateWinningList(List<int> _winLine, List<double> _symbolWinNum, List<int> _symbolWinCount, List<string> _symbol)
        {
            winLineList = _winLine;
            symbolWinNumList = _symbolWinNum;
            symbolWinCountList = _symbolWinCount;
            symbolWinList = _symbol;
        }

        /// <summary>
        /// The line-based displays read winWayList[i] for each win, so this overload, with one
        /// direction per win, is the one that feeds them.
        /// </summary>
        public void UpdateWinningList(List<int> _winLine, List<double> _symbolWinNum, List<int> _symbolWinCount, List<string> _symbol,List<int> _symbolWayCount)
        {
            winLineList = _winLine;
            symbolWinNumList = _symbolWinNum;
            symbolWinCountList = _symbolWinCount;
            symbolWinList = _symbol;
            winWayList = _symbolWayCount;
        }

        public float GetTimeAllLine()
        {
            return timeForPlayAllLine;
        }

        /// <summary>
        /// The callback is invoked either here, when the display is skipped, or by StartLoopWinning
        /// when it finishes the paths that reach its end.
        /// </summary>
        public virtual void StartWinLine(System.Action onComplete)
        {
            if (isSkipFullWinLine && !enterFreeSpin && !controller.CheckSpecialEvent())
            {
                onComplete();
                return;
            }

            loopWinningIE = StartLoopWinning(onComplete);
            StartCoroutine(loopWinningIE);
        }

        /// <summary>
        /// Ways slots have no lines to cycle, so nothing starts.
        /// </summary>
        public void StartLineByLine()
        {
            if (isWaysSlot)
            {
                return;
            }
            loopLineByLineIE = StartLoopLineByLine();
            StartCoroutine(loopLineByLineIE);
        }

        /// <summary>
        /// Marks every win at once: line wins follow the controller's line table, non-line wins
        /// scan the grid for their symbol, and ways wins use SetAllWaysSymbolAnimate. It then waits
        /// timeForPlayAllLine, clears the highlights and calls onComplete.
        /// </summary>
        protected virtual IEnumerator StartLoopWinning(System.Action onComplete)
        {
            // OneWaySlot only announces the first win's symbol and plays the line sound, then
            // stops here.
            if (spinPattern == SpinPattern.OneWaySlot)
            {
                if (winLineList.Count > 0)
                {
                    SlotEvent.DoUpdateLineSymbol(symbolWinList[0]);
                    BaseSoundMainView.instance.PlayLineSoundEffect(BaseSoundMainView.instance.winningLineClip);
                }
                yield break;
            }

            // With no winning lines, onComplete runs only when the controller reports a special
            // event.
            if (winLineList.Count == 0)
            {
                if (controller.CheckSpecialEvent())
                {
                    if (isFullLoopAnimate)
                    {
                        SetAllSymbolAnimate(false);
                    }
                    onComplete();
                }
                yield break;
            }

            // One row per line; entry j is the child index on reel j that the line passes through.
            int[][] _lineReference = controller.LineDefinition();
            int count = 0;

            for (int i = 0; i < winLineList.Count; i++)
            {
                if (!isWaysSlot)
                {
                    count = 0;

                    if (winWayList[i] == 1)
                    {
                        if (winLineList[i] != 0)//exclude scatter/wild/bonus
                        {
                            for (int j = 0; j < reelComponent.Length; j++)
                            {
                                if (count < symbolWinCountList[i])
                                {
                                    SetAllSymbolAnimate(j, _lineReference[winLineList[i] - 1][j]);
                                    if (!isDisplayAllAnimation)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, _lineReference[winLineList[i] - 1][j]);
                                    }
                                    else if(enterFreeSpin)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, _lineReference[winLineList[i] - 1][j]);
                                    }
                                    count++;
                                }
                            }
                            if (!isDisplayAllAnimation)
                            {
                                SlotEvent.DoUpdateLines(winLineList[i]);
                            }
                            else if (enterFreeSpin)
                            {
                                SlotEvent.DoUpdateLines(winLineList[i]);
                            }
                        }
                        else//scatter/wild/bonus
                        {
                            // Line number 0 means the win is counted on the grid: cells are taken
                            // reel by reel, top row first, until symbolWinCountList[i] are marked.
                            for (int j = 0; j < reelComponent.Length; j++)
                            {
                                for (int k = 0; k < reelComponent[j].resultSymbolIcon.Length; k++)
                                {
                                    if (reelComponent[j].resultSymbolIcon[k] == symbolWinList[i] && count < symbolWinCountList[i])
                                    {
                                        count++;
                                        SetAllSymbolAnimate(j, k);

                                        if (!isDisplayAllAnimation)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }
                                        else if (enterFreeSpin)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }

                                        // break only leaves this reel's row loop; the count test
                                        // stops further marks on later reels.
                                        if (count >= symbolWinCountList[i])
                                            break;
                                        else
                                            continue;
                                    }

                                    else if(isScatterWithWild)
                                    {
                                        // With isScatterWithWild, "w1" cells fill the same count
                                        // as the win symbol.
                                        if (reelComponent[j].resultSymbolIcon[k] == "w1" && count < symbolWinCountList[i])
                                        {
                                            count++;
                                            SetAllSymbolAnimate(j, k);

                                            if (!isDisplayAllAnimation)
                                            {
                                                SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                            }

                                            else if (enterFreeSpin)
                                            {
                                                SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                            }

                                            if (count >= symbolWinCountList[i])
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (winWayList[i] == -1)
                    {
                        if (winLineList[i] != 0)//exclude scatter/wild/bonus
                        {
                            // Same walk from the rightmost reel, so the first count cells counted
                            // from the right are marked.
                            for (int j = reelComponent.Length - 1; j >= 0; j--)
                            {
                                if (count < symbolWinCountList[i])
                                {
                                    SetAllSymbolAnimate(j, _lineReference[winLineList[i] - 1][j]);
                                    if (!isDisplayAllAnimation)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, _lineReference[winLineList[i] - 1][j]);
                                    }
                                    count++;
                                }
                            }
                            if (!isDisplayAllAnimation)
                            {
                                SlotEvent.DoUpdateLines(winLineList[i]);
                            }
                        }
                        else//scatter/wild/bonus
                        {
                            // Right-to-left grid scan: reels from last to first, rows top down.
                            for (int j = reelComponent.Length - 1; j >= 0; j--)
                            {
                                for (int k = 0; k < reelComponent[j].resultSymbolIcon.Length; k++)
                                {
                                    if (reelComponent[j].resultSymbolIcon[k] == symbolWinList[i] && count < symbolWinCountList[i])
                                    {
                                        count++;
                                        SetAllSymbolAnimate(j, k);

                                        if (!isDisplayAllAnimation)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }
                                        else if (enterFreeSpin)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }

                                        if (count >= symbolWinCountList[i])
                                            break;
                                        else
                                            continue;
                                    }
                                    else if (isScatterWithWild)
                                    {
                                        if (reelComponent[j].resultSymbolIcon[k] == "w1" && count < symbolWinCountList[i])
                                        {
                                            count++;
                                            SetAllSymbolAnimate(j, k);

                                            if (!isDisplayAllAnimation)
                                            {
                                                SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                            }

                                            else if (enterFreeSpin)
                                            {
                                                SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                            }

                                            if (count >= symbolWinCountList[i])
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Ways wins animate matching symbols, and any whose code starts with "w", on
                    // the first symbolWinCountList[i] reels.
                    if (count < symbolWinCountList[i])
                    {
                        SetAllWaysSymbolAnimate(symbolWinList[i], symbolWinCountList[i]);
                        count++;
                    }

                    if (!isDisplayAllAnimation)
                    {
                        SlotEvent.DoUpdateLines(winLineList[i]);
                    }
                    else if (enterFreeSpin)
                    {
                        SlotEvent.DoUpdateLines(winLineList[i]);
                    }
                }
            }

            // After the pause, line -1 with the true flag clears all frames and lines raised
            // above.
            if (!isDisplayAllAnimation)
            {
                yield return new WaitForSeconds(timeForPlayAllLine);
                SlotEvent.DoUpdateFrames(-1, 0, 0, true);
                SlotEvent.DoUpdateLines(-1, true);
            }
            else if (enterFreeSpin)
            {
                yield return new WaitForSeconds(timeForPlayAllLine);
                SlotEvent.DoUpdateFrames(-1, 0, 0, true);
                SlotEvent.DoUpdateLines(-1, true);
            }

            // With isFullLoopAnimate the winning symbols keep animating after the display ends.
            if (!isFullLoopAnimate)
            {
                SetAllSymbolAnimate(false);
            }

            onComplete();
        }

        /// <summary>
        /// Shows one win at a time and loops forever until StopCoroutine: each win is marked, given
        /// its sound on the first pass, held for the per-line time, then cleared when the next
        /// starts.
        /// </summary>
        IEnumerator StartLoopLineByLine()
        {
            int[][] _lineReference = controller.LineDefinition();
            int count = 0;

            for (int i = 0; i < winLineList.Count; i++)
            {
                bool isWild = false;

                // Clears the previous win's frames and lines before the next is drawn; the first
                // win has nothing to clear.
                if (i != 0)
                {
                    SlotEvent.DoUpdateFrames(-1, 0, 0, true);
                    SlotEvent.DoUpdateLines(-1, true, isFinishFirstLineWin);
                    if (!isFullLoopAnimate)
                    {
                        SetAllSymbolAnimate(false);
                    }
                }

                count = 0;
                string wLine = "";
                bool isAllWild = true;
                if (symbolWinList[i][0].ToString() != "w")
                {
                    isAllWild = false;
                }

                // Wins whose direction is neither 1 nor -1 show nothing but still get the sound
                // lookup and the wait.
                if (winWayList[i] == 1)
                {
                    if (winLineList[i] != 0)
                    {
                        //Play Line Animation
                        for (int j = 0; j < reelComponent.Length; j++)
                        {
                            // First character of the cell's code; a "w" marks the line as having a
                            // "w" cell for the sound choice below.
                            string _symbolType = reelComponent[j].resultSymbolIcon[_lineReference[winLineList[i] - 1][j]][0].ToString();
                            if (count < symbolWinCountList[i])
                            {
                                if (_symbolType == "w")
                                {
                                    isWild = true;
                                }

                                if (isAllWild && _symbolType != "w")
                                {
                                    isAllWild = false;
                                }

                                // Subclass hook called per marked cell, before the cell is
                                // animated.
                                SetSpecialSymbol(j, _lineReference[winLineList[i] - 1][j], symbolWinList[i]);
                                SetAllSymbolAnimate(j, _lineReference[winLineList[i] - 1][j]);
                                SlotEvent.DoUpdateFrames(winLineList[i], j, _lineReference[winLineList[i] - 1][j]);
                                count++;
                            }
                        }

                        // Subclass hook given the symbol, count and "w" flag after the line is
                        // marked.
                        PlayLineByLineWithSpecialEffect(symbolWinList[i], symbolWinCountList[i], isWild);
                        SlotEvent.DoUpdateLines(winLineList[i], false, isFinishFirstLineWin);
                        SlotEvent.DoUpdateLineSymbol(symbolWinList[i]);
                    }
                    else//scatter/wild/bonus
                    {
                        for (int j = 0; j < reelComponent.Length; j++)
                        {
                            for (int k = 0; k < reelComponent[j].resultSymbolIcon.Length; k++)
                            {
                                if (reelComponent[j].resultSymbolIcon[k] == symbolWinList[i] && count < symbolWinCountList[i])
                                {
                                    count++;
                                    SetAllSymbolAnimate(j, k);

                                    if (!isDisplayAllAnimation)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                    }
                                    else if (enterFreeSpin)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                    }

                                    if (count >= symbolWinCountList[i])
                                        break;
                                    else
                                        continue;
                                }

                                else if (isScatterWithWild)
                                {
                                    if (reelComponent[j].resultSymbolIcon[k] == "w1" && count < symbolWinCountList[i])
                                    {
                                        count++;
                                        SetAllSymbolAnimate(j, k);

                                        if (!isDisplayAllAnimation)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }

                                        else if (enterFreeSpin)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }

                                        if (count >= symbolWinCountList[i])
                                            break;
                                    }
                                }
                            }
                            SlotEvent.DoUpdateLineSymbol(symbolWinList[i]);
                        }
                    }

                }
                else if (winWayList[i] == -1)
                {
                    if (winLineList[i] != 0)
                    {
                        //Play Line Animation
                        for (int j = reelComponent.Length - 1; j >= 0; j--)
                        {
                            string _symbolType = reelComponent[j].resultSymbolIcon[_lineReference[winLineList[i] - 1][j]][0].ToString();
                            if (count < symbolWinCountList[i])
                            {
                                if (_symbolType == "w")
                                {
                                    isWild = true;
                                }

                                if (isAllWild && _symbolType != "w")
                                {
                                    isAllWild = false;
                                }

                                SetSpecialSymbol(j, _lineReference[winLineList[i] - 1][j], symbolWinList[i]);
                                SetAllSymbolAnimate(j, _lineReference[winLineList[i] - 1][j]);
                                SlotEvent.DoUpdateFrames(winLineList[i], j, _lineReference[winLineList[i] - 1][j]);
                                count++;
                            }
                        }

                        PlayLineByLineWithSpecialEffect(symbolWinList[i], symbolWinCountList[i], isWild);
                        SlotEvent.DoUpdateLineSymbol(symbolWinList[i]);
                        SlotEvent.DoUpdateLines(winLineList[i], false, isFinishFirstLineWin);
                    }
                    else
                    {
                        for (int j = reelComponent.Length - 1; j >= 0; j--)
                        {
                            for (int k = 0; k < reelComponent[j].resultSymbolIcon.Length; k++)
                            {
                                if (reelComponent[j].resultSymbolIcon[k] == symbolWinList[i] && count < symbolWinCountList[i])
                                {
                                    count++;
                                    SetAllSymbolAnimate(j, k);

                                    if (!isDisplayAllAnimation)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                    }
                                    else if (enterFreeSpin)
                                    {
                                        SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                    }

                                    if (count >= symbolWinCountList[i])
                                        break;
                                }
                                else if (isScatterWithWild)
                                {
                                    if (reelComponent[j].resultSymbolIcon[k] == "w1" && count < symbolWinCountList[i])
                                    {
                                        count++;
                                        SetAllSymbolAnimate(j, k);

                                        if (!isDisplayAllAnimation)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }

                                        else if (enterFreeSpin)
                                        {
                                            SlotEvent.DoUpdateFrames(winLineList[i], j, k);
                                        }

                                        if (count >= symbolWinCountList[i])
                                            break;
                                    }
                                }
                                SlotEvent.DoUpdateLineSymbol(symbolWinList[i]);
                            }
                        }

                    }
                }

                // Sound choice example with the defaults from SetSymbolAnimationSound: "s3" maps
                // to 2 and plays symbolClip[1], while "s1" maps to 0 and plays nothing unless a
                // "w" cell pulls in "w1", which maps to 4 and plays symbolClip[3]. TryGetValue
                // leaves 0 for unknown codes.
                wLine = symbolWinList[i];
                int lineIndex = 0;
                symbolSoundIndex.TryGetValue(wLine, out lineIndex);

                //check play wild first
                if (isPlayWildSoundEffectFirst && isWild)
                {
                    // Wild-first mode uses the "w1" index whenever the line holds a "w" cell, even
                    // if the line symbol has its own sound.
                    symbolSoundIndex.TryGetValue("w1", out lineIndex);
                }
                else if (lineIndex == 0 && isWild && !isNotPlayWildSoundWithLine)//wildsymbol
                {
                    symbolSoundIndex.TryGetValue("w1", out lineIndex);
                }

                //fo calculation climax line
                if (lineIndex == 0 && wLine == "c1")
                {
                    // A "c1" line with no index yet looks up "c1" again; the default map has no
                    // "c1", so this yields a sound only where a subclass adds one.
                    symbolSoundIndex.TryGetValue("c1", out lineIndex);
                }

                // Sounds play only on the first pass and only for indexes within 1 to
                // symbolClip.Length.
                if (!isFinishFirstLineWin && lineIndex > 0 && lineIndex <= BaseSoundMainView.instance.symbolClip.Length)
                {
                    BaseSoundMainView.instance.PlaySymbolEffect(BaseSoundMainView.instance.symbolClip[lineIndex - 1], true);
                }

                // For example, timeForEachLine 2 gives 1 second per line on repeat passes when
                // faster replay is on, and 2 seconds otherwise.
                float _t = isFinishFirstLineWin ? timeForEachLine / 2.0f : timeForEachLine;
                if (!isFinishFirstLineWinPlayFaster)
                {
                    _t = timeForEachLine;
                }

                yield return new WaitForSeconds(_t);

                // After the last win, the display is cleared and i becomes -1, so the loop's
                // increment starts the next pass at win 0.
                if (i == winLineList.Count - 1)
                {
                    isFinishFirstLineWin = true;
                    if (!isFullLoopAnimate)
                    {
                        SetAllSymbolAnimate(false);
                    }
                    SlotEvent.DoUpdateFrames(-1, 0, 0, true);
                    SlotEvent.DoUpdateLines(-1, true, isFinishFirstLineWin);
                    i = -1;
                }
            }
        }

        /// <summary>
        /// Empty here; subclasses add effects per displayed line.
        /// </summary>
        protected virtual void PlayLineByLineWithSpecialEffect(string _symbol, int count, bool hasWild)
        {

        }
        #endregion

        /// <summary>
        /// Read by the win displays: it forces frame and line events under isDisplayAllAnimation
        /// and bypasses isSkipFullWinLine.
        /// </summary>
        protected bool enterFreeSpin;
        public virtual void EnterFreeSpin()
        {
            enterFreeSpin = true;
        }
        /// <summary>
        /// Stops both win coroutines before freezing the symbols, so neither can start animations
        /// again afterwards.
        /// </summary>
        public void ExitFreeSpinMode()
        {
            if (loopWinningIE != null)
                StopCoroutine(loopWinningIE);

            if (loopLineByLineIE != null)
                StopCoroutine(loopLineByLineIE);

            SetAllSymbolAnimate(false);
            enterFreeSpin = false;
        }
        #region Symbol Animate
        /// <summary>
        /// Covers only the result rows of each reel. Animating sets Animator speed 1 and z -1 to
        /// bring the cell forward; stopping sets speed 0 and z 0 and restarts the result state at
        /// time 0, so the cell shows its first frame.
        /// </summary>
        public virtual void SetAllSymbolAnimate(bool _isAnimate = true)
        {
            int _animateChange = 1;
            float _zChange = -1.0f;
            if (!_isAnimate)
            {
                _animateChange = 0;
                _zChange = 0.0f;
            }
            for (int i = 0; i < reelComponent.Length; i++)
            {
                for (int j = 0; j < reelComponent[i].resultSymbolIcon.Length; j++)
                {
                    GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                    symbolObj.GetComponentInChildren<Animator>().speed = _animateChange;
                    symbolObj.transform.localPosition = new Vector3(symbolObj.transform.localPosition.x, symbolObj.transform.localPosition.y, _zChange);
                    if (_animateChange == 0)
                    {
                        if (j < reelComponent[i].resultSymbolIcon.Length)
                        {
                            symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j], 0, 0f);
                        }
                    }
                }
            }
        }

        protected virtual void SetAllWaysSymbolAnimate(string _symbolCode, int _count, bool _isAnimate = true)
        {
            int _animateChange = 1;
            float _zChange = -1.0f;
            if (!_isAnimate)
            {
                _animateChange = 0;
                _zChange = 0.0f;
            }

            for (int i = 0; i < _count; i++)
            {
                for (int j = 0; j < reelComponent[i].resultSymbolIcon.Length; j++)
                {
                    string currentSymbol = reelComponent[i].resultSymbolIcon[j][0].ToString();
                    if (_symbolCode == reelComponent[i].resultSymbolIcon[j] || currentSymbol == "w")
                    {
                        GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                        symbolObj.GetComponentInChildren<Animator>().speed = _animateChange;
                        symbolObj.transform.localPosition = new Vector3(symbolObj.transform.localPosition.x, symbolObj.transform.localPosition.y, _zChange);
                        SlotEvent.DoUpdateFrames(1, i, j);

                        if (_animateChange == 0)
                        {
                            symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j], 0, 0f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the first _count cells showing _symbolCode, scanning reel by reel, top row first,
        /// and returns as soon as that many are marked.
        /// </summary>
        protected void SetAllSymbolAnimate(string _symbolCode, int _count, bool _isAnimate = true)
        {
            int _animateChange = 1;
            float _zChange = -1.0f;
            if (!_isAnimate)
            {
                _animateChange = 0;
                _zChange = 0.0f;
            }
            int scatterIndex = 0;
            for (int i = 0; i < reelComponent.Length; i++)
            {
                for (int j = 0; j < reelComponent[i].resultSymbolIcon.Length; j++)
                {
                    if (_symbolCode == reelComponent[i].resultSymbolIcon[j])
                    {
                        GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                        symbolObj.GetComponentInChildren<Animator>().speed = _animateChange;
                        symbolObj.transform.localPosition = new Vector3(symbolObj.transform.localPosition.x, symbolObj.transform.localPosition.y, _zChange);
                        SlotEvent.DoUpdateFrames(1, i, j);
                        if (_animateChange == 0)
                        {
                            if (j < reelComponent[i].resultSymbolIcon.Length)
                            {
                                symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j], 0, 0f);
                            }
                        }
                        scatterIndex++;

                        if (scatterIndex == _count)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Animates or resets one cell: reel i, child j, with the same speed and z rules as the
        /// whole-grid overload.
        /// </summary>
        protected virtual void SetAllSymbolAnimate(int i, int j, bool _isAnimate = true)
        {
            int _animateChange = 1;
            float _zChange = -1.0f;
            if (!_isAnimate)
            {
                _animateChange = 0;
                _zChange = 0.0f;
            }
            GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
            symbolObj.GetComponentInChildren<Animator>().speed = _animateChange;
            symbolObj.transform.localPosition = new Vector3(symbolObj.transform.localPosition.x, symbolObj.transform.localPosition.y, _zChange);
            if (_animateChange == 0)
            {
                if (j < reelComponent[i].resultSymbolIcon.Length)
                {
                    symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j], 0, 0f);
                }
            }
        }

        /// <summary>
        /// Empty here; called for each cell of a shown line so subclasses can swap in special art.
        /// </summary>
        protected virtual void SetSpecialSymbol(int i,int j,string _animateIcon)
        {
            
        }

        /// <summary>
        /// Animates every result cell showing the given code, with no win list needed.
        /// </summary>
        public void SetSpecialSymbolAnimate(string special)
        {
            for (int i = 0; i < reelComponent.Length; i++)
            {
                for (int j = 0; j < reelComponent[i].resultSymbolIcon.Length; j++)
                {
                    if (reelComponent[i].resultSymbolIcon[j] == special)
                    {
                        SetAllSymbolAnimate(i, j);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the named Animator state instead of the symbol's own on every matching cell,
        /// bringing it forward to z -1.
        /// </summary>
        public void SetSpecialSymbolAnimate(string special, string animationClip)
        {
            for (int i = 0; i < reelComponent.Length; i++)
            {
                for (int j = 0; j < reelComponent[i].resultSymbolIcon.Length; j++)
                {
                    if (reelComponent[i].resultSymbolIcon[j] == special)
                    {
                        GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                        symbolObj.GetComponentInChildren<Animator>().speed = 1f;
                        symbolObj.GetComponentInChildren<Animator>().Play(animationClip);
                        symbolObj.transform.localPosition = new Vector3(symbolObj.transform.localPosition.x, symbolObj.transform.localPosition.y, -1.0f);
                    }
                }
            }
        }
        #endregion

        #region Sound Module
        /// <summary>
        /// Takes effect on the next gap between reel stops, including a soft stop already under
        /// way.
        /// </summary>
        public void UpdateReelStopTime(float value)
        {
            reelStopTimeDiff = value;
        }

        public void CheckStopSound(int reel)
        {
        }

        /// <summary>
        /// Called once from Start; Dictionary.Add throws on a duplicate key, so calling it again on
        /// the same instance fails. Subclasses can override it to supply their own map.
        /// </summary>
        public virtual void SetSymbolAnimationSound()
        {
            symbolSoundIndex.Add("s1", 0);
            symbolSoundIndex.Add("s2", 1);
            symbolSoundIndex.Add("s3", 2);
            symbolSoundIndex.Add("s4", 3);
            symbolSoundIndex.Add("w1", 4);
        }
        #endregion

        #region One Way Slot
        /// <summary>
        /// Sets every reel to its result and rest row heights at once, with no animation or events.
        /// </summary>
        public void OnSetAllReelResult()
        {
            for (int i = 0; i < reelComponent.Length; i++)
            {
                for (int j = 0; j < reelComponent[i].reelObj.transform.childCount; j++)
                {
                    GameObject symbolObj = reelComponent[i].reelObj.transform.GetChild(j).gameObject;
                    if (j < reelComponent[i].resultSymbolIcon.Length)
                    {
                        symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].resultSymbolIcon[j]);
                    }
                    else
                    {
                        symbolObj.GetComponentInChildren<Animator>().Play(reelComponent[i].randomSymbolIcon[Random.Range(0, reelComponent[i].randomSymbolIcon.Length)]);
                    }
                    symbolObj.GetComponentInChildren<Animator>().speed = 0.0f;
                    symbolObj.transform.localPosition = new Vector2(symbolObj.transform.localPosition.x, symbolPositionY[j]);
                }
            }
        }

        /// <summary>
        /// Only OneWaySlot reels have stored stop heights; each reel moves to stopPosY at its own
        /// position index.
        /// </summary>
        public void OnSetAllReelPosition()
        {
            if (spinPattern != SpinPattern.OneWaySlot)
                return;

            for (int i = 0; i < reelComponent.Length; i++)
            {
                float original = stopPosY[reelComponent[i].position];
                reelComponent[i].reelObj.transform.localPosition = new Vector2(reelComponent[i].reelObj.transform.localPosition.x, original);
            }
        }
        #endregion

        /// <summary>
        /// Empty here; subclasses decide what the number selects.
        /// </summary>
        public virtual void SetWildSymbolSelection(int num)
        {
        }

        /// <summary>
        /// Per-reel settings and runtime flags, edited in the inspector as elements of
        /// reelComponent.
        /// </summary>
        [System.Serializable]
        public class ReelComponent
        {
            public GameObject reelObj;
            /// <summary>
            /// Shown while the reel is held in climax during a soft stop and hidden when it lands
            /// or stops.
            /// </summary>
            public GameObject reelClimax;
            [HideInInspector]
            public bool displayResult;
            [HideInInspector]
            public bool isClimax;
            /// <summary>
            /// Index into stopPosY, used for OneWaySlot rest heights.
            /// </summary>
            public int position;
            [HideInInspector]
            public bool[] isWinningSymbol;

            /// <summary>
            /// Animator state names for the visible rows, top child first; their count sets how
            /// many children are result rows.
            /// </summary>
            public string[] resultSymbolIcon;
            /// <summary>
            /// Pool of state names for non-result children and for symbols scrolling past; it must
            /// not be empty.
            /// </summary>
            public string[] randomSymbolIcon;
        }

        /// <summary>
        /// Rule for counting a symbol in the result, used both for climax reels and for stop
        /// sounds.
        /// </summary>
        [System.Serializable]
        public class ClimaxComponent
        {
            public string symbol;
            public int minCount;
            public bool isContinuous;
            public bool isFollowWinLine;
            /// <summary>
            /// One flag per reel; a reel whose flag is false never qualifies under this rule.
            /// </summary>
            public bool[] reelPattern;
            [HideInInspector]
            public int totalCount;
            public int startSoundIndex;
            [HideInInspector]
            public int currentSound;
        }

        /// <summary>
        /// loop accelerates and scrolls, softstop lets OnReelStop land reels one by one, and
        /// quickstop snaps the rest in a single frame.
        /// </summary>
        private enum ReelState
        {
            loop = 0,
            softstop = 1,
            quickstop = 2
        }

        /// <summary>
        /// pattern1 has no branch of its own, so it behaves like the default: all reels start
        /// together with no positional tween.
        /// </summary>
        [SerializeField]
        private enum SpinPattern
        {
            pattern1 = 0,
            pattern2 = 1,
            OneWaySlot = 2
        }
    }
}
