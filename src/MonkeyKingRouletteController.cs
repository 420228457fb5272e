/*
 * Drives a 24-slot roulette ring. Once the game timer reports -1, Update advances a pointer one
 * slot per interval, lighting the new slot and dimming the one behind it. CalculateFinalPosition
 * then supplies the stop slot and derives two earlier checkpoints. As the pointer passes them, the
 * interval grows in two phases until it halts on the stop slot. Further entries in the game data's
 * result list become bonus stops, each reached after more than one lap at normal speed. When none
 * remain, every winning slot blinks and plays its trigger animation, and the callback given to
 * CalculateFinalPosition is invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// _rouletteGameCharacters is indexed directly by pointer positions that wrap at 24, so it
    /// needs 24 slots. Each slot needs a MonkeyKingRingObject and an Animator.
    /// </summary>
    public class MonkeyKingRouletteController : MonoBehaviour
    {
        public GameObject[] _rouletteGameCharacters;
        /// <summary>
        /// Slot the pointer must halt on, from 0 to 23, or -1 while no result is set. In bonus
        /// rounds it is overwritten with the next result's Position.
        /// </summary>
        [SerializeField]
        private int _finalStop = -1;
        /// <summary>
        /// Checkpoints slowRoundMedCount and slowRoundCount slots before the stop, wrapped into 0
        /// to 23.
        /// </summary>
        private int _medSpeedPos = -1;
        private int _slowSpeedPos = -1;
        private int _tempStopPos = -1;
        private int _tempStopPos2 = -1;
        /// <summary>
        /// The first slowdown starts 10 slots before the stop and the second 3 slots before. 24 is
        /// the slot count of one lap.
        /// </summary>
        private int slowRoundCount = 3;
        private int oneRoundCount = 24;
        private int slowRoundMedCount = 10;
        /// <summary>
        /// Seconds between pointer steps at full speed. slowSpeed and slowerSpeed are the intervals
        /// for the two slowdown phases.
        /// </summary>
        private float normalSpeed = 0.03f;
        public float slowSpeed = 0.1f;
        public float slowerSpeed = 0.6f;
        MonkeyKingGameController gameController;
        public GameObject resultPanel;
        MonkeyKingAudioManager audioManager;
        MonkeyKingSideBetController sideBetController;
        /// <summary>
        /// Stop slots gathered across the main stop and every bonus stop, blinked together after
        /// the last one.
        /// </summary>
        List<int> winningIconPositionList = new List<int>();

        [Header("Debug Panel here")]
        private int _nextPosition;
        /// <summary>
        /// currentSpeed is the step interval Update compares against. lightUpSpeed is the speed
        /// handed to each slot's LightUp and DimDown.
        /// </summary>
        private float currentSpeed;
        private float lightUpSpeed;
        private const float DIM_SPEED = 0.6f;
        private bool isBonus = false;
        /// <summary>
        /// Steps taken since the current bonus run began.
        /// </summary>
        private int roundCounter = 0;
        /// <summary>
        /// Results still to be reached. Its head is always the next target, because
        /// CalculateFinalPosition drops the first entry and each bonus stop removes the head before
        /// showing it.
        /// </summary>
        [SerializeField]
        private List<GameData.ResultIconListData> tempResultIconList;

        private bool _isSpinning = false;
        public bool isSpinning { get { return _isSpinning; } }
        private bool isPrepareToStop = false;
        private bool isPlayLightSfx = false;
        private int winIcon = -1;
        private string winSideBet = null;
        /// <summary>
        /// Time accumulated toward the next step.
        /// </summary>
        private float lastActivateTime = 0f;

        [Header("Roulette Pointer")]
        [SerializeField]
        private RoulettePointer pointer;

        private Action onBlinkFinished;

        /// <summary>
        /// Tracks the lit slot and three flags that latch in order. Only Reset clears them.
        /// </summary>
        [Serializable]
        class RoulettePointer
        {
            public bool reachPointOne = false;
            public bool reachPointTwo = false;
            public bool canStop = false;
            /// <summary>
            /// Starts at -1, so the first Move lights slot 0. Reset leaves it alone, so a new spin
            /// continues from where the last one halted.
            /// </summary>
            public int currentPos = -1;

            [Header("FlagPoints")]
            [SerializeField]
            private int checkPoint1;
            [SerializeField]
            private int checkPoint2;
            [SerializeField]
            private int endPoint;

            private const int MaxCountInARound = 24;

            public void Move()
            {
                // Wraps 23 back to 0.
                currentPos = (++currentPos) % MaxCountInARound;
            }

            /// <summary>
            /// Called once per step. A flag turns on only when the pointer lands exactly on its
            /// point and the earlier flag is already set, so a point passed too early is caught on
            /// the next lap. The targets are stored in serialized fields so they can be inspected.
            /// </summary>
            public void Validate(int checkPoint1, int checkPoint2, int endPoint)
            {
                this.checkPoint1 = checkPoint1;
                this.checkPoint2 = checkPoint2;
                this.endPoint = endPoint;

                if(!reachPointOne)
                {
                    reachPointOne = currentPos == checkPoint1;
                }

                if(reachPointOne && !reachPointTwo)
                {
                    reachPointTwo = currentPos == checkPoint2;
                }

                if(reachPointOne && reachPointTwo && !canStop)
                {
                    canStop = currentPos == endPoint;
                }
            }

            public void Reset()
            {
                reachPointOne = false;
                reachPointTwo = false;
                canStop = false;
                checkPoint1 = 0;
                checkPoint2 = 0;
                endPoint = 0;

            }
        }

        [SerializeField]
        private List<GameObject> tempGO;
        
        private void OnEnable()
        {
            // Awake runs before OnEnable, so gameController is already found when this subscribes.
            gameController.onTimerTick += StartRunningAnimation;
        }

        private void OnDisable()
        {
            gameController.onTimerTick -= StartRunningAnimation;
        }

        private void Awake()
        {
            _isSpinning = false;
            isBonus = false;
            // These lookups take the first object of each type in the scene. Later calls fail if
            // any is absent.
            gameController = UnityEngine.Object.FindObjectOfType<MonkeyKingGameController>();

            audioManager = UnityEngine.Object.FindObjectOfType<MonkeyKingAudioManager>();
            sideBetController = UnityEngine.Object.FindObjectOfType<MonkeyKingSideBetController>();
            DetectIphoneX();
        }

        /// <summary>
        /// Rounds to two decimals, e.g. 2.1653 becomes 216.53, then 217, then 2.17.
        /// </summary>
        private float RoundUpRatio(float ratio)
        {
            return Mathf.Round(ratio * 100.0f) / 100.0f;
        }

        private void DetectIphoneX()
        {
            Resize();
        }


        /// <summary>
        /// Aspect 2.16 or wider scales to 0.85. From 1.95 up to 2.16 it scales to 0.9. Narrower
        /// screens keep their current scale.
        /// </summary>
        private void Resize()
        {
            var ratio = Camera.main.aspect;
            if (ratio >= 2.16)
            {
                GetComponent<RectTransform>().localScale = new Vector3(0.85f, 0.85f, 1f);
            }
            else if (ratio >= 2.05)
            {
                GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
            }
            else if (ratio >= 1.95)
            {
                GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
            }
        }

        private void Update()
        {
            if (_isSpinning)
            {
                // At most one step per frame. Extra time left over from a long frame is spent on
                // later frames.
                lastActivateTime += Time.deltaTime;
                if (lastActivateTime > currentSpeed)
                {
                    pointer.Move();
                    // Subtracting rather than zeroing keeps the overshoot, so the average step
                    // rate holds on uneven frames.
                    lastActivateTime -= currentSpeed;

                    _rouletteGameCharacters[pointer.currentPos].GetComponent<MonkeyKingRingObject>().LightUp(lightUpSpeed, isPlayLightSfx);

                    // The slot just behind the pointer is dimmed, wrapping from 0 to 23.
                    int nextPos = (pointer.currentPos - 1) < 0 ? 23 : (pointer.currentPos - 1);
                    _rouletteGameCharacters[nextPos].GetComponent<MonkeyKingRingObject>().DimDown(DIM_SPEED);

                    if (isPrepareToStop)
                    {
                        // Bonus stops skip the checkpoints and run at normal speed. They halt on
                        // the target only after more than 24 steps. E.g. from slot 5 to target 8,
                        // the pointer passes 8 after 3 steps and stops there after 27.
                        if (isBonus)
                        {
                            roundCounter++;
                            if (roundCounter > oneRoundCount && pointer.currentPos == _finalStop)
                            {
                                // Removing the reached entry first lets ShowResultOnRoulette see
                                // either the next target or an empty list.
                                tempResultIconList.RemoveAt(0);
                                ShowResultOnRoulette();
                                audioManager.PlayGeneralSfx(audioManager.clip.bonusStopSfx);
                                return;
                            }
                        }
                        else
                        {
                            // Each step from the first checkpoint up to the second calls
                            // StartSlowDown, which raises slowSpeed by 0.02. With the defaults,
                            // landing 10 through 4 slots before the stop sets intervals of 0.10,
                            // 0.12 up to 0.22 seconds. From 3 slots out every step uses
                            // slowerSpeed.
                            pointer.Validate(_medSpeedPos, _slowSpeedPos, _finalStop);
                            if (pointer.reachPointOne && pointer.reachPointTwo && pointer.canStop)
                            {
                                ShowResultOnRoulette();
                            }
                            else if(pointer.reachPointOne && pointer.reachPointTwo)
                            { 
                                StartSecondSlowDown();
                            }
                            else if(pointer.reachPointOne)
                            {
                                StartSlowDown();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for gameController.onTimerTick, ignoring positive ticks. Only -1 resets state,
        /// dims every slot and starts the ring and side bet. Zero and other negative values do
        /// nothing.
        /// </summary>
        public void StartRunningAnimation(int time)
        {
            if (time > 0)
            {
                return;
            }

            if (time == -1)
            {
                Reset();

                for (int i = 0; i < _rouletteGameCharacters.Length; i++)
                {
                    _rouletteGameCharacters[i].GetComponent<MonkeyKingRingObject>().DimDown(lightUpSpeed);
                }
               
                _isSpinning = true;
                audioManager.PlayGeneralSfx(audioManager.clip.wukongHaikSfx);
                audioManager.PlayUISfx(audioManager.clip.startRunningSfx);

                sideBetController.SpinSideBet();
            }

        }

        private void StartSlowDown()
        {
            lightUpSpeed = slowSpeed;
            currentSpeed = slowSpeed;
            // Mirrors the interval to the side bet so it slows with the ring.
            sideBetController.currentSpeed = currentSpeed;
            isPlayLightSfx = true;
            slowSpeed += 0.02f;
        }

        private void StartSecondSlowDown()
        {
            lightUpSpeed = slowerSpeed;
            currentSpeed = slowerSpeed;
            sideBetController.currentSpeed = currentSpeed;
            isPlayLightSfx = true;
        }

        /// <summary>
        /// Sets the stop slot and derives the checkpoints. Adding a lap before subtracting keeps
        /// them in range, e.g. pos 5 gives a medium point of 29 - 10 = 19 and a slow point of 5 - 3
        /// = 2. icon picks the win animation sound, and onFinish runs 0.5 seconds after the last
        /// stop.
        /// </summary>
        public void CalculateFinalPosition(int icon, int pos, Action onFinish)
        {
            isPrepareToStop = true;
            _finalStop = pos;
            onBlinkFinished = onFinish;
            isBonus = false;

            winIcon = icon;

            _medSpeedPos = _finalStop - slowRoundMedCount;
            if (_finalStop < slowRoundMedCount)
            {
                _tempStopPos = _finalStop + oneRoundCount;
                _medSpeedPos = _tempStopPos - slowRoundMedCount;
            }
            
            _slowSpeedPos = _finalStop - slowRoundCount;

            if (_finalStop < slowRoundCount)
            {
                _tempStopPos2 = _finalStop + oneRoundCount;
                _slowSpeedPos = _tempStopPos2 - slowRoundCount;
            }

            // A new list, so later removals leave the game data's list intact.
            tempResultIconList = new List<GameData.ResultIconListData>(gameController.gameData.resultIconList);
            tempResultIconList.RemoveAt(0);

        }

        /// <summary>
        /// Started once per winning slot in the same frame. Calls with isLastOneCanCallFinish false
        /// never yield, so they finish at once after adding their icon to tempGO. The last call
        /// therefore sees every winner when it plays Trigger on them all.
        /// </summary>
        IEnumerator BlinkWinIcon(GameObject icon, bool isLastOneCanCallFinish = false)
        {
            audioManager.PlayGeneralSfx(audioManager.clip.betResultSfx);

            int count = 0;
            float delayTriggerIcon = 1f;
            tempGO.Add(icon);

            if (isLastOneCanCallFinish)
            {
                // Realtime waits keep this timing independent of Time.timeScale.
                yield return new WaitForSecondsRealtime(0.5f);
                onBlinkFinished();
                if (isBonus)
                    gameController.DoShowBonusWording();
                while (count < 5)
                {
                    icon.GetComponent<MonkeyKingRingObject>().DimDown(DIM_SPEED);
                    yield return new WaitForSecondsRealtime(0.5f);
                    icon.GetComponent<MonkeyKingRingObject>().LightUp(DIM_SPEED, false);
                    count++;
                }

                // The pause before triggering grows from 1 to 2 seconds when resultBonusWin is 1.
                if (gameController.gameData.resultBonusWin == 1)
                {
                    delayTriggerIcon = 2f;
                }
                yield return new WaitForSecondsRealtime(delayTriggerIcon);
                foreach(var item in tempGO)
                {
                    item.GetComponent<Animator>().Play("Trigger");
                }

                audioManager.PlayIconAnimationSfx(winIcon);
            }
        }
        
        /// <summary>
        /// Halts on _finalStop and sets that slot's isNonDimmable flag, which ResetAllIcon clears.
        /// Only one of the two blocks below runs, since the first leaves the list length unchanged.
        /// </summary>
        private void ShowResultOnRoulette()
        {
            _isSpinning = false;
            // Adding 24 before the modulo maps slot 0's predecessor to 23.
            int prevPos = (24 + (pointer.currentPos-1)) % 24;
            _rouletteGameCharacters[prevPos].GetComponent<MonkeyKingRingObject>().DimDown(DIM_SPEED);
            MonkeyKingRingObject stopDot = _rouletteGameCharacters[_finalStop].GetComponent<MonkeyKingRingObject>();
            stopDot.LightUp(DIM_SPEED, false);
            stopDot.isNonDimmable = true;

            winningIconPositionList.Add(_finalStop);

            if (tempResultIconList.Count > 0)
            {
                isBonus = true;
                _finalStop = tempResultIconList[0].Position;
                lightUpSpeed = normalSpeed;
                currentSpeed = normalSpeed;
                if (winSideBet != null)
                {
                    sideBetController.currentSpeed = 0;
                    sideBetController.StopSideBet(winSideBet);
                }

                // Resumes after a 2 second pause. isPrepareToStop stays true, so Update keeps
                // counting toward the new target.
                LeanTween.delayedCall(gameObject, 2f, () =>
                {
                    BeginBonusRunningAnimation();
                });
                isPlayLightSfx = false;
            }

            if (tempResultIconList.Count == 0)
            {

                int count = 0;
                foreach (var item in winningIconPositionList)
                {
                    // The last entry in insertion order is the final stop reached, and only its
                    // coroutine fires the callback.
                    bool isLastOne = ++count == winningIconPositionList.Count;
                    StartCoroutine(BlinkWinIcon(_rouletteGameCharacters[item], isLastOne));
                }
                
                if (winSideBet != null)
                {
                    sideBetController.StopSideBet(winSideBet);
                }
            }
        }

        public void SetSideBetResult(string type)
        {
            winSideBet = type;
        }

        private void BeginBonusRunningAnimation()
        {
            _isSpinning = true;
            // Restarting the count here makes each bonus stop need its own lap.
            roundCounter = 0;
            sideBetController.currentSpeed = 0;
            sideBetController.StopSideBet(winSideBet);
            audioManager.PlayGeneralSfx(audioManager.clip.bonusRunningSfx);
        }

        /// <summary>
        /// Restores defaults before a new spin, including the slowSpeed that StartSlowDown kept
        /// raising. pointer.currentPos is kept.
        /// </summary>
        public void Reset()
        {
            currentSpeed = normalSpeed;
            sideBetController.currentSpeed = currentSpeed;
            isPrepareToStop = false;
            _finalStop = -1;
            _medSpeedPos = -1;
            _slowSpeedPos = -1;
            lightUpSpeed = normalSpeed;
            _tempStopPos = -1;
            slowSpeed = 0.1f;
            isBonus = false;
            winningIconPositionList.Clear();
            isPlayLightSfx = false;
            winIcon = -1;
            winSideBet = null;
            tempGO.Clear();
            pointer.Reset();
        }

        /// <summary>
        /// Lights every slot, clears the isNonDimmable flags set by ShowResultOnRoulette and
        /// returns each animator to Idle.
        /// </summary>
        public void ResetAllIcon()
        {
            for (int i = 0; i < _rouletteGameCharacters.Length; i++)
            {
                _rouletteGameCharacters[i].GetComponent<MonkeyKingRingObject>().LightUp(lightUpSpeed, false);
                _rouletteGameCharacters[i].GetComponent<MonkeyKingRingObject>().isNonDimmable = false;
                _rouletteGameCharacters[i].GetComponent<Animator>().Play("Idle");
            }
        }
    }
}
