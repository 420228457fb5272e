/*
 * Runs one horse race view from the incoming run result to the result panel. OnReceiveRunResults
 * resets the horses and may swap the two winners at random. GenerateRunDetails then fills the
 * per-waypoint time and position lists, and UpdateHorsesDetails reads those lists back, so the two
 * must run in that order. After that the track camera is shown, and either the StartRun coroutine
 * animates the race or turbo places every horse at its end point at once. While isRacing is set,
 * Update re-sorts draw order and moves the track camera after the leading horse. The static finish
 * event stops the horses, and ShowResult shows the result and then restores the main camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Arcade
{
    public class HorseRacingMainView : MonoBehaviour
    {
        /// <summary>
        /// Track section of the leader, 0 to 7, as computed by CheckCamStage, or -1 when it gets no
        /// transform. Update passes the previous frame's value to GetFastestHorse, so the rule for
        /// picking the leader lags one frame behind. It starts at 1, and Reset sets it back to 1.
        /// </summary>
        private int camStage = 1;
        [SerializeField]
        private BaseTopPanelMainView topMainView;
        /// <summary>
        /// Minimum (x) and maximum (y) of the extra seconds added to winnerTime for each horse that
        /// is neither winner1 nor winner2.
        /// </summary>
        public Vector2 loserTimeRange;
        /// <summary>
        /// Index a holds horse number a + 1, since winner numbers become indices through winner -
        /// 1.
        /// </summary>
        public HorseRacingHorseController[] horseList;

        //Waypoint0
        List<float> waypoint0HorseTime = new List<float>();

        //Waypoint1
        List<float> waypoint1HorseTime = new List<float>();

        //Waypoint2
        List<float> waypoint2HorseTime = new List<float>();

        //Waypoint3
        List<float> waypoint3HorseTime = new List<float>();

        //Waypoint4
        List<float> waypoint4HorseTime = new List<float>();

        //Waypoint5
        List<float> waypoint5HorseTime = new List<float>();

        //Waypoint6
        List<float> waypoint6HorseTime = new List<float>();

        //Waypoint7
        List<float> waypoint7HorseTime = new List<float>();

        //Waypoint8
        List<float> waypoint8HorseTime = new List<float>();

        //Waypoint9
        List<float> waypoint9HorseTime = new List<float>();

        //Waypoint10
        List<float> waypoint10HorseTime = new List<float>();

        //Waypoint0
        List<Vector2> waypoint0HorsePos = new List<Vector2>();
        //Waypoint1
        List<Vector2> waypoint1HorsePos = new List<Vector2>();
        //Waypoint2
        List<Vector2> waypoint2HorsePos = new List<Vector2>();
        //Waypoint3
        List<Vector2> waypoint3HorsePos = new List<Vector2>();
        //Waypoint4
        List<Vector2> waypoint4HorsePos = new List<Vector2>();
        //Waypoint5
        List<Vector2> waypoint5HorsePos = new List<Vector2>();
        //Waypoint6
        List<Vector2> waypoint6HorsePos = new List<Vector2>();
        //Waypoint7
        List<Vector2> waypoint7HorsePos = new List<Vector2>();
        //Waypoint8
        List<Vector2> waypoint8HorsePos = new List<Vector2>();
        //Waypoint9
        List<Vector2> waypoint9HorsePos = new List<Vector2>();
        //Waypoint10
        List<Vector2> waypoint10HorsePos = new List<Vector2>();

        /// <summary>
        /// The track camera is active during a race and mainCam at other times. The top panel
        /// canvas has its worldCamera switched to whichever of the two is active.
        /// </summary>
        public GameObject trackCam;
        public GameObject mainCam;
        Transform trackCamT;
        /// <summary>
        /// Leader chosen in the most recent Update; Update checks it before moving the camera.
        /// </summary>
        Transform fastestHorse;

        float topXInterpolate = 0;
        float topYInterpolate = 0;
        /// <summary>
        /// Lerp factor for camera y in stage 1. It grows by 0.3 per second, so y moves from 39 to
        /// 31 in about 3.3 seconds, and Mathf.Lerp clamps the factor at 1. Reset sets it back to 0.
        /// </summary>
        float topY2Interpolate = 0;

        /// <summary>
        /// RectTransforms of horseList, filled in Awake in the same index order. Sorting, leader
        /// search and Reset all work on this array.
        /// </summary>
        RectTransform[] horseRectList = new RectTransform[6];

        public GameObject trackCanvas;
        public GameObject door;
        public GameObject finishRaceResult;
        public GameObject betOption;
        public GameObject tipsObject;
        [Header("Text Object")]
        public TextMeshProUGUI resultOdds;
        public TextMeshProUGUI resultID;

        [Header("Default Positions")]
        public RectTransform[] defaultPosArr;

        [Header("Waypoint Time")]
        public float waypoint0Time;
        public float waypoint1Time;
        public float waypoint2Time;
        public float waypoint3Time;
        public float waypoint4Time;
        public float waypoint5Time;
        public float waypoint6Time;
        public float waypoint7Time;
        public float waypoint8Time;
        public float waypoint9Time;

        [Header("Pattern Content")]
        [SerializeField]
        public Pattern[] patternArr;

        [SerializeField]
        Transform stageBorderOne;
        [SerializeField]
        Transform stageBorderTwo;
        [SerializeField]
        Transform stageBorderThree;
        [SerializeField]
        Transform stageBorderFour;
        [SerializeField]
        Transform stageBorderFive;
        [SerializeField]
        Transform stageBorderSixth;
        [SerializeField]
        Transform stageBorderSeventh;

        HorseRacingGameController gameController;

        [SerializeField]
        private HorseRacingHistoryMainView currentHistoryView;
        [SerializeField]
        private HorseRacingHistoryMainView previousHistoryView;
        [SerializeField]
        private HorseRacingPreviousBetMainView previousBetMainView;

        [SerializeField]
        Button onClickNewOdds;

        /// <summary>
        /// Camera start x and y. In stage 0 the camera x never goes below -170, and y stays at 39.
        /// </summary>
        private float defaultCamXPos = -170;
        private float defaultCamYPos = 39;
        /// <summary>
        /// Camera position used at the end of a turbo race. Its y of -40 matches the lowest y that
        /// Update allows in the later stages.
        /// </summary>
        private Vector3 defaultEndCamPos = new Vector3(-165, -40, -29);

        /// <summary>
        /// Controls whether Update follows the race. StartRun sets it true once the horses are
        /// running, and ShowResult sets it false. The turbo path never sets it.
        /// </summary>
        bool isRacing = false;

        public delegate void OnStartRace();
        /// <summary>
        /// Static events are shared by every instance; DoStartRaceEvent invokes the event only when
        /// something is subscribed.
        /// </summary>
        public static event OnStartRace OnStartRaceEvent;
        public static void DoStartRaceEvent()
        {
            if (OnStartRaceEvent != null)
            {
                OnStartRaceEvent();
            }
        }

        public delegate void OnFinishRace();
        /// <summary>
        /// Raised by StartRun after winnerTime, or at once in the turbo path. FinishRace listens to
        /// it.
        /// </summary>
        public static event OnFinishRace OnFinishRaceEvent;
        public static void DoFinishRaceEvent()
        {
            if (OnFinishRaceEvent != null)
            {
                OnFinishRaceEvent();
            }
        }

        /// <summary>
        /// Subscribes while enabled; OnDisable removes the same handler so a disabled view stops
        /// reacting.
        /// </summary>
        void OnEnable()
        {
            OnFinishRaceEvent += FinishRace;
        }

        void OnDisable()
        {
            OnFinishRaceEvent -= FinishRace;
        }

        /// <summary>
        /// Always switches the background music off. Horses are stopped only outside turbo, because
        /// in turbo they were already placed with InstantResult.
        /// </summary>
        void FinishRace()
        {
            ArcadeSoundManager.instance.EnableBGM(false, false);
            if (!gameController.isTurbo)
            {
                foreach (HorseRacingHorseController horse in horseList)
                {
                    horse.StopMove();
                }
            }
        }

        /// <summary>
        /// Replaces the serialized previousBetMainView and topMainView with the first instances
        /// found in the scene.
        /// </summary>
        void Awake()
        {
            gameController = FindObjectOfType<HorseRacingGameController>();
            previousBetMainView = FindObjectOfType<HorseRacingPreviousBetMainView>();
            topMainView = FindObjectOfType<BaseTopPanelMainView>();
            trackCamT = trackCam.transform;

            for (int a = 0; a < horseList.Length; ++a)
            {
                horseRectList[a] = horseList[a].GetComponent<RectTransform>();
            }
        }

        public void OnReceiveSystemConnected(string playerName, double credit)
        {
            topMainView.UpdatePlayerDetail(playerName, credit);
        }

        public void OnReceiveStartGame(HorseRacingArcadeBetModel data)
        {
            previousBetMainView.OnReceiveStartGame(data);
        }

        public void OnResultRoundUpdate()
        {
        }

        /// <summary>
        /// Cancels any StartRun or DisplayResult sequence that is still running.
        /// </summary>
        public void OnClickSubmitBet()
        {
            StopAllCoroutines();
        }

        void Start()
        {
            SetGameObjectStatus(trackCanvas, false);
            SetGameObjectStatus(finishRaceResult, false);
        }

        /// <summary>
        /// Each racing frame, Update sorts draw order, then picks the leader using last frame's
        /// stage, then recomputes the stage from that leader before placing the camera. Example: in
        /// stage 0 a leader at x -200 is clamped to -170, and y is fixed at 39. In stage 7 y is
        /// fixed at -40. In stages 2 to 6 the camera takes the leader's y, but never goes below
        /// -40.
        /// </summary>
        void Update()
        {
            if (isRacing == true)
            {
                UpdateHorseSorting();
                // This local shadows the field; the camera uses the local, and the next line
                // copies it into the field.
                Transform fastestHorse = GetFastestHorse(camStage);
                camStage = CheckCamStage(fastestHorse);
                this.fastestHorse = fastestHorse;
                float x = fastestHorse.position.x;
                float y = fastestHorse.position.y;

                if (camStage == 0)
                {
                    if (x < defaultCamXPos)
                    {
                        x = defaultCamXPos;
                    }

                    y = defaultCamYPos;
                }
                else if (camStage == 1)
                {
                    y = Mathf.Lerp(defaultCamYPos, 31, topY2Interpolate);
                    topY2Interpolate += 0.3f * Time.deltaTime;
                    if (y < 31)
                    {
                        y = 31;
                    }
                }
                else if (camStage == 7)
                {
                    y = -40;
                }
                else
                {
                    if (y < -40)
                    {
                        y = -40;
                    }
                }

                if (this.fastestHorse != null)
                {
                    // The camera z is always -29; only x and y follow the leader.
                    trackCamT.position = new Vector3(x, y, -29);
                }
            }
        }

        /// <summary>
        /// Maps a world position to a track section. Above border two it returns 0 at or left of
        /// border one's x, otherwise 1. Between borders two and five it returns 2, 3 or 4, going
        /// down past borders three, four and five. Below border five it returns 7 at or left of
        /// border seven's x, 6 at or left of border six's x, otherwise 5. Example: y between
        /// borders three and two gives 2.
        /// </summary>
        int CheckCamStage(Transform t)
        {
            if (t == null)
            {
                return -1;
            }

            float x = t.position.x;
            float y = t.position.y;
            bool isAbove = true;
            bool isBelow = false;

            if (t.position.y > stageBorderTwo.position.y)
            {
                isAbove = true;
            }
            else
            {
                isAbove = false;
                if (t.position.y < stageBorderFive.position.y)
                {
                    isBelow = true;
                }
            }

            if (isAbove)
            {
                if (x <= stageBorderOne.position.x)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (!isBelow)
                {
                    if (y >= stageBorderThree.position.y)
                    {
                        return 2;
                    }
                    else if (y >= stageBorderFour.position.y)
                    {
                        return 3;
                    }
                    else if (y >= stageBorderFive.position.y)
                    {
                        return 4;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (x <= stageBorderSeventh.position.x)
                    {
                        return 7;
                    }
                    else if (x <= stageBorderSixth.position.x)
                    {
                        return 6;
                    }
                    else
                    {
                        return 5;
                    }
                }
            }
        }

        /// <summary>
        /// The leader is the horse with the largest x in stages 0 to 2, the smallest y in stages 3
        /// to 5, and the smallest x in any other stage. The comparisons are strict, so on a tie the
        /// lower index is kept.
        /// </summary>
        Transform GetFastestHorse(int camStage)
        {
            if (camStage == 0 || camStage == 1 || camStage == 2)
            {
                Transform a = null;
                foreach (Transform t in horseRectList)
                {
                    if (a == null)
                    {
                        a = t;
                    }
                    else
                    {
                        if (t.position.x > a.position.x)
                        {
                            a = t;
                        }
                    }
                }

                return a;
            }
            else if (camStage == 3 || camStage == 4 || camStage == 5)
            {
                Transform a = null;
                foreach (Transform t in horseRectList)
                {
                    if (a == null)
                    {
                        a = t;
                    }
                    else
                    {
                        if (t.position.y < a.position.y)
                        {
                            a = t;
                        }
                    }
                }

                return a;
            }
            else
            {
                Transform a = null;
                foreach (Transform t in horseRectList)
                {
                    if (a == null)
                    {
                        a = t;
                    }
                    else
                    {
                        if (t.position.x < a.position.x)
                        {
                            a = t;
                        }
                    }
                }

                return a;
            }
        }

        /// <summary>
        /// Stops camera following before the result sequence starts.
        /// </summary>
        public void ShowResult(int winner1, int winner2, int oddRate, int freeHorse, double winningAmount)
        {
            isRacing = false;
            StartCoroutine(DisplayResult(winner1, winner2, oddRate, freeHorse, winningAmount));
        }

        /// <summary>
        /// Sorts the draw order once, then fills the result texts; for winners 3 and 5 the ID text
        /// is "3-5". A freeHorse value of -1 means none. The panel shows for 5 seconds. Then the
        /// previous bet view slides in, and 1 second later the credit is refreshed and the view
        /// goes back to the main camera.
        /// </summary>
        IEnumerator DisplayResult(int winner1, int winner2, int oddRate, int freeHorse, double winningAmount)
        {
            UpdateHorseSorting();
            resultID.text = winner1 + "-" + winner2;
            resultOdds.text = oddRate.ToString();
            winL.text = winningAmount.ToString();

            if (freeHorse != -1)
            {
                ShowFreeHorseContent(freeHorse);
            }
            else
            {
                HideFreeHorseContent();
            }

            SetGameObjectStatus(finishRaceResult, true);

            yield return new WaitForSeconds(5);

            SetGameObjectStatus(finishRaceResult, false);
            previousBetMainView.Show(true);
            yield return new WaitForSeconds(1);

            gameController.UpdatePlayerCredit();
            SetGameObjectStatus(trackCanvas, false);
            mainCam.SetActive(true);
            trackCam.SetActive(false);
            topMainView.gameObject.GetComponent<Canvas>().worldCamera = mainCam.GetComponent<Camera>();
            trackBottomCanvas.SetActive(false);
        }

        /// <summary>
        /// Press and release are paired. The flag stops repeated Show or Hide calls. Show(false)
        /// also hides the winning markers, following the code of Show.
        /// </summary>
        public void OnPointerDownPreviousBetB()
        {
            if (isShowPreviousBetView == false)
            {
                isShowPreviousBetView = true;
                previousBetMainView.Show(false);
            }
        }

        public void OnPointerUpPreviousBetB()
        {
            if (isShowPreviousBetView == true)
            {
                isShowPreviousBetView = false;
                previousBetMainView.Hide();
            }
        }

        /// <summary>
        /// Reset also calls this, so each new race starts with an empty free horse label.
        /// </summary>
        void HideFreeHorseContent()
        {
            freeHorseL.text = "";
        }

        public void ShowFreeHorseContent(int horse)
        {
            Debug.Log("ShowFreeHorseContent::" + horse);
            freeHorseL.text = "FREE HORSE - " + horse;
        }

        public void OnRequestBetResult(int[] data, HorseRacingArcadeBetModel betModel)
        {
            previousBetMainView.OnRequestBetResult(data, betModel);
        }

        /// <summary>
        /// Order matters here. Reset stops coroutines, restores the start positions and clears the
        /// time lists before new data is built. Next the start event is raised, and
        /// GenerateRunDetails runs before UpdateHorsesDetails, which reads what it built.
        /// </summary>
        public void OnReceiveRunResults(HorseRacingArcadeBetModel data, bool isTurbo, int totalBet)
        {
            Reset();
            coinL.text = totalBet.ToString();
            previousBetMainView.OnReceiveWinGameData2(data);

            int winner1 = data.winningModel.winner1;
            int winner2 = data.winningModel.winner2;

            // Random.Range(0, 2) with ints returns 0 or 1, so winner1 and winner2 swap half the
            // time. The swapped winner1 then picks the pattern and gets the fastest time.
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                winner1 = data.winningModel.winner2;
                winner2 = data.winningModel.winner1;
            }

            DoStartRaceEvent();

            GenerateRunDetails(winner1, winner2);
            UpdateHorsesDetails();

            mainCam.SetActive(false);
            trackCam.SetActive(true);
            topMainView.gameObject.GetComponent<Canvas>().worldCamera = trackCam.GetComponent<Camera>();
            door.SetActive(false);
            trackCanvas.SetActive(true);
            trackBottomCanvas.SetActive(true);

            // Cleared for the race; DisplayResult later writes the real winning amount.
            winL.text = "0";
            if (!isTurbo)
            {

                StartCoroutine(StartRun(data.bonusMultiplier));
            }
            else
            {
                // Turbo path: only the waypoint 10 positions of the winner's pattern are needed.
                // Every horse keeps its pattern y, and x is the winner's pattern x plus an offset.
                // Winner1 gets +10, winner2 gets 10 to 39, and the rest get 100 to 199, because
                // integer Random.Range leaves out its upper bound. Example: a top x of -300 puts
                // winner1 at -290 and the others at -200 to -101.
                int winner1Index = winner1 - 1;
                int winner2Index = winner2 - 1;
                Pattern pattern = patternArr[winner1Index];
                waypoint10HorsePos = GetWaypointPatternPosArr(10, pattern);


                float topPosX = waypoint10HorsePos[winner1Index].x;


                for (int a = 0; a < horseList.Length; ++a)
                {
                    if (a == winner1Index)
                    {
                        horseList[a].InstantResult(new Vector2(topPosX + 10, waypoint10HorsePos[a].y));
                    }
                    else if (a == winner2Index)
                    {
                        int randomOffset = UnityEngine.Random.Range(10, 40);
                        horseList[a].InstantResult(new Vector2(topPosX + randomOffset, waypoint10HorsePos[a].y));
                    }
                    else
                    {
                        int randomOffset = UnityEngine.Random.Range(100, 200);
                        horseList[a].InstantResult(new Vector2(topPosX + randomOffset, waypoint10HorsePos[a].y));
                    }
                }

                // Turbo never sets isRacing, so the camera is placed once at the end position and
                // the finish event fires at once.
                trackCamT.position = defaultEndCamPos;
                DoFinishRaceEvent();
            }
        }

        [SerializeField]
        UnityEngine.GameObject bonusMultiplierGo;
        [SerializeField]
        TMPro.TextMeshProUGUI bonusMultiplierL;
        [SerializeField]
        UnityEngine.GameObject trackBottomCanvas;

        /// <summary>
        /// The camera is set to the start position first. A bonus above 1 is shown for 5 seconds
        /// before the music starts. The horses first MoveRight, and their waypoint run starts 0.5
        /// seconds later. The final wait equals winner1's total scheduled time, so the finish event
        /// fires when that schedule ends.
        /// </summary>
        IEnumerator StartRun(int bonusMultiplier)
        {
            trackCamT.position = new Vector3(defaultCamXPos, defaultCamYPos, -29);

            if (bonusMultiplier > 1)
            {
                SetGameObjectStatus(bonusMultiplierGo, true);
                bonusMultiplierL.text = "x" + bonusMultiplier;
                yield return new WaitForSeconds(5);
            }

            ArcadeSoundManager.instance.SwitchBGM(1);
            ArcadeSoundManager.instance.EnableBGM(true, false);

            SetGameObjectStatus(bonusMultiplierGo, false);
            for (int a = 0; a < horseList.Length; ++a)
            {
                horseList[a].MoveRight();
            }

            yield return new WaitForSeconds(0.5f);

            for (int a = 0; a < horseList.Length; ++a)
            {
                horseList[a].StartRunSequence();
            }

            door.SetActive(true);
            isRacing = true;

            yield return new WaitForSeconds(winnerTime);

            DoFinishRaceEvent();
        }

        [SerializeField]
        private float winnerTime;

        /// <summary>
        /// Builds one 11-entry time array per horse and then turns them into per-waypoint lists.
        /// Example: with winnerTime 20 and loserTimeRange (1, 3), winner1 totals 20, winner2 totals
        /// 20.5, and each of the others totals between 21 and 23. Positions come from
        /// patternArr[winner1 - 1], so the formation depends only on which horse wins.
        /// </summary>
        void GenerateRunDetails(int winner1, int winner2)
        {
            int winner1Index = winner1 - 1;
            int winner2Index = winner2 - 1;
            Dictionary<int, float[]> horseTimeDic = new Dictionary<int, float[]>();

            for (int a = 0; a < horseList.Length; ++a)
            {
                if (a == winner1Index)
                {
                    float[] timeArr = GenerateWaypointTime(winnerTime);
                    horseTimeDic.Add(a, timeArr);
                }
                else if (a == winner2Index)
                {
                    float[] timeArr = GenerateWaypointTime(winnerTime + 0.5f);
                    horseTimeDic.Add(a, timeArr);
                }
                else
                {
                    float randomVal = UnityEngine.Random.Range(loserTimeRange.x, loserTimeRange.y);

                    float[] timeArr = GenerateWaypointTime(winnerTime + randomVal);

                    horseTimeDic.Add(a, timeArr);
                }
            }

            waypoint0HorseTime = GetWaypointTime(0, horseTimeDic);
            waypoint1HorseTime = GetWaypointTime(1, horseTimeDic);
            waypoint2HorseTime = GetWaypointTime(2, horseTimeDic);
            waypoint3HorseTime = GetWaypointTime(3, horseTimeDic);
            waypoint4HorseTime = GetWaypointTime(4, horseTimeDic);
            waypoint5HorseTime = GetWaypointTime(5, horseTimeDic);
            waypoint6HorseTime = GetWaypointTime(6, horseTimeDic);
            waypoint7HorseTime = GetWaypointTime(7, horseTimeDic);
            waypoint8HorseTime = GetWaypointTime(8, horseTimeDic);
            waypoint9HorseTime = GetWaypointTime(9, horseTimeDic);
            waypoint10HorseTime = GetWaypointTime(10, horseTimeDic);


            Pattern pattern = patternArr[winner1Index];

            waypoint0HorsePos = GetWaypointPatternPosArr(0, pattern);
            waypoint1HorsePos = GetWaypointPatternPosArr(1, pattern);
            waypoint2HorsePos = GetWaypointPatternPosArr(2, pattern);
            waypoint3HorsePos = GetWaypointPatternPosArr(3, pattern);
            waypoint4HorsePos = GetWaypointPatternPosArr(4, pattern);
            waypoint5HorsePos = GetWaypointPatternPosArr(5, pattern);
            waypoint6HorsePos = GetWaypointPatternPosArr(6, pattern);
            waypoint7HorsePos = GetWaypointPatternPosArr(7, pattern);
            waypoint8HorsePos = GetWaypointPatternPosArr(8, pattern);
            waypoint9HorsePos = GetWaypointPatternPosArr(9, pattern);
            waypoint10HorsePos = GetWaypointPatternPosArr(10, pattern);
        }

        /// <summary>
        /// Reassembles the per-waypoint lists into each horse's 11 times and 11 positions, in
        /// waypoint order. Every list must hold at least one entry per horse.
        /// </summary>
        void UpdateHorsesDetails()
        {
            for (int a = 0; a < horseList.Length; ++a)
            {
                float[] timeArr = new float[] { waypoint0HorseTime[a]
                    ,waypoint1HorseTime[a]
                    ,waypoint2HorseTime[a]
                    ,waypoint3HorseTime[a]
                    ,waypoint4HorseTime[a]
                    ,waypoint5HorseTime[a]
                    ,waypoint6HorseTime[a]
                    ,waypoint7HorseTime[a]
                    ,waypoint8HorseTime[a]
                    ,waypoint9HorseTime[a]
                    ,waypoint10HorseTime[a]};

                Vector2[] horsePosArr = new Vector2[] { waypoint0HorsePos[a]
                    ,waypoint1HorsePos[a]
                    ,waypoint2HorsePos[a]
                    ,waypoint3HorsePos[a]
                    ,waypoint4HorsePos[a]
                    ,waypoint5HorsePos[a]
                    ,waypoint6HorsePos[a]
                    ,waypoint7HorsePos[a]
                    ,waypoint8HorsePos[a]
                    ,waypoint9HorsePos[a]
                    ,waypoint10HorsePos[a]};

                horseList[a].SetWaypointDetails(timeArr, horsePosArr);
            }
        }

        /// <summary>
        /// Chooses the pattern's array for waypoint 0 to 10 and copies each anchoredPosition in
        /// order, so entry a is horse a's target.
        /// </summary>
        List<Vector2> GetWaypointPatternPosArr(int waypoint, Pattern pattern)
        {
            List<Vector2> list = new List<Vector2>();
            RectTransform[] rectArr = new RectTransform[horseList.Length];

            if (waypoint == 0)
            {
                rectArr = pattern.waypoint0Arr;
            }
            else if (waypoint == 1)
            {
                rectArr = pattern.waypoint1Arr;
            }
            else if (waypoint == 2)
            {
                rectArr = pattern.waypoint2Arr;
            }
            else if (waypoint == 3)
            {
                rectArr = pattern.waypoint3Arr;
            }
            else if (waypoint == 4)
            {
                rectArr = pattern.waypoint4Arr;
            }
            else if (waypoint == 5)
            {
                rectArr = pattern.waypoint5Arr;
            }
            else if (waypoint == 6)
            {
                rectArr = pattern.waypoint6Arr;
            }
            else if (waypoint == 7)
            {
                rectArr = pattern.waypoint7Arr;
            }
            else if (waypoint == 8)
            {
                rectArr = pattern.waypoint8Arr;
            }
            else if (waypoint == 9)
            {
                rectArr = pattern.waypoint9Arr;
            }
            else if (waypoint == 10)
            {
                rectArr = pattern.waypoint10Arr;
            }

            for (int a = 0; a < rectArr.Length; ++a)
            {
                list.Add(new Vector2(rectArr[a].anchoredPosition.x, rectArr[a].anchoredPosition.y));
            }

            return list;
        }

        /// <summary>
        /// Takes entry number waypoint from each horse's array. GenerateRunDetails adds a key for
        /// every horse index, so each lookup exists.
        /// </summary>
        List<float> GetWaypointTime(int waypoint, Dictionary<int, float[]> timeDic)
        {
            List<float> s = new List<float>();

            for (int a = 0; a < horseList.Length; ++a)
            {
                float val = timeDic[a][waypoint];
                s.Add(val);
            }

            return s;
        }

        /// <summary>
        /// Entries 0 to 9 are the fixed leg lengths, and entry 10 is whatever is left, so the
        /// entries add up to time. Example: ten legs of 1.5 seconds total 15, so a time of 20
        /// leaves 5 for the last leg. The time must be larger than that fixed sum for the last leg
        /// to stay positive.
        /// </summary>
        float[] GenerateWaypointTime(float time)
        {
            float total = time;
            float[] timeArr = new float[11];
            timeArr[0] = waypoint0Time;

            total = total - timeArr[0];

            timeArr[1] = waypoint1Time;

            total = total - timeArr[1];

            timeArr[2] = waypoint2Time;

            total = total - timeArr[2];
            timeArr[3] = waypoint3Time;

            total = total - timeArr[3];

            timeArr[4] = waypoint4Time;

            total = total - timeArr[4];

            timeArr[5] = waypoint5Time;

            total = total - timeArr[5];

            timeArr[6] = waypoint6Time;

            total = total - timeArr[6];
            timeArr[7] = waypoint7Time;

            total = total - timeArr[7];

            timeArr[8] = waypoint8Time;
            total = total - timeArr[8];

            timeArr[9] = waypoint9Time;
            total = total - timeArr[9];

            timeArr[10] = total;

            return timeArr;
        }

        /// <summary>
        /// Orders horses by anchored y from highest to lowest and moves each to the last sibling in
        /// turn, so lower horses are drawn over higher ones. Example: y values 10, 3 and -5 end
        /// with the horse at -5 drawn on top.
        /// </summary>
        void UpdateHorseSorting()
        {
            Dictionary<int, float> yPosDic = new Dictionary<int, float>();

            for (int a = 0; a < horseRectList.Length; ++a)
            {
                float y = horseRectList[a].anchoredPosition.y;
                yPosDic.Add(a, y);
            }

            foreach (KeyValuePair<int, float> item in yPosDic.OrderBy(i => i.Value).Reverse())
            {
                horseRectList[item.Key].SetAsLastSibling();
            }
        }

        /// <summary>
        /// Returning each horse to last sibling in index order makes the highest index draw on top.
        /// Only the time lists are cleared here; GenerateRunDetails replaces the position lists.
        /// </summary>
        void Reset()
        {
            StopAllCoroutines();

            topXInterpolate = 0;
            topYInterpolate = 0;
            topY2Interpolate = 0;
            this.camStage = 1;

            for (int a = 0; a < horseRectList.Length; ++a)
            {
                horseRectList[a].anchoredPosition = defaultPosArr[a].anchoredPosition;
            }

            for (int a = 0; a < horseRectList.Length; ++a)
            {
                horseRectList[a].SetAsLastSibling();
            }

            waypoint0HorseTime.Clear();
            waypoint1HorseTime.Clear();
            waypoint2HorseTime.Clear();
            waypoint3HorseTime.Clear();
            waypoint4HorseTime.Clear();
            waypoint5HorseTime.Clear();
            waypoint6HorseTime.Clear();
            waypoint7HorseTime.Clear();
            waypoint8HorseTime.Clear();
            waypoint9HorseTime.Clear();
            waypoint10HorseTime.Clear();

            HideFreeHorseContent();
        }

        [SerializeField]
        TextMeshProUGUI coinL;
        [SerializeField]
        TextMeshProUGUI winL;
        [SerializeField]
        TextMeshProUGUI freeHorseL;

        bool isShowPreviousBetView = false;

        /// <summary>
        /// Does nothing when the object is null.
        /// </summary>
        void SetGameObjectStatus(GameObject go, bool isVisible)
        {
            if (go != null)
            {
                go.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Toggles the button's whole GameObject, not just its interactable state.
        /// </summary>
        void SetGameObjectStatus(Button button, bool isVisible)
        {
            if (button != null)
            {
                button.gameObject.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Raised through the previous bet view's new odds button before that panel hides.
        /// </summary>
        public void OnClickNewOdds()
        {
            gameController.OnEndResult();
        }
    }
}
