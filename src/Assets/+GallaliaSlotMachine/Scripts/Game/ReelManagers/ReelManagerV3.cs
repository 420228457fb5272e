/*
 * Replaces the tween loop with frame-by-frame movement. While spinning, Update accelerates the
 * reel toward a target speed and moves it down. Whenever the reel passes reelEndsPositionY, Update
 * shifts it back up by reelLength and copies icons so the view does not change. StopSpinningReel
 * either finishes at once or, for a smooth stop, realigns the strip to a whole-slot position,
 * writes the result above the visible rows, and lets Update carry it down until it crosses the
 * stop line. ReelCompleteSpinning then places the final icons, parks the reel overSpinDeltaY below
 * rest and starts ReelBounceBack, which eases the reel back and reports the stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    [System.Serializable]
    public class ReelManagerV3 : ReelManagerV2
    {
        /// <summary>
        /// Index of this reel. StopSpinningReel overwrites it with the number it receives, and it
        /// selects the climax object that ReelCompleteSpinning hides.
        /// </summary>
        public int reelNumber;
        /// <summary>
        /// Speeds are in local units per second, and acceleration is the per-second change applied
        /// in Update. Example: acceleration 11 and maxSpeed 11 reach full speed in about one second
        /// at multiplier 1.
        /// </summary>
        public float minBlurSpeed = 1f, acceleration = 11f, maxSpeed = 11f;
        /// <summary>
        /// When quick spin is on at spin start, this multiplies both the target speed and the
        /// acceleration.
        /// </summary>
        public float quickSpinMultiplier = 1f;
        public float bounceBackTime_Auto = 0.25f;
        public float bounceBackTime_Immediate = 0.1f;
        /// <summary>
        /// For automatic and immediate stops, the smooth-stop flags choose between running the reel
        /// on to the result and snapping to it at once.
        /// </summary>
        public bool useBlur, useSmoothStop_Auto, useSmoothStop_Immediate;
        /// <summary>
        /// Speed used for a smooth immediate stop; zero or less falls back to maxSpeed.
        /// </summary>
        public float smoothStopSpeed_Immediate;

        protected bool isReelBlur;
        /// <summary>
        /// Set once a smooth stop has placed the result above the visible rows; Update then watches
        /// for the stop line.
        /// </summary>
        protected bool isSetStopSpining;
        protected float speedMultiplier;
        protected float symbolYDistance;
        protected float reelLength;
        protected float targetMaxSpeed;
        protected float reelEndsPositionY_StopSpining;
        /// <summary>
        /// Gap between the visible rows and where a smooth stop writes the result. With 3 rows and
        /// spacing 1, the result goes into indices 4 to 6, and index 3 stays between them.
        /// </summary>
        protected int slotResultSpacing = 1;

        protected StopSpinningReelParams stopReelParams;

        protected SlotIconManager[] symbolArray;

        /// <summary>
        /// Kept so that a new spin or a new stop can halt a bounce still in progress.
        /// </summary>
        protected IEnumerator bounceBackCo;
        protected AnimationCurve bounceBackCurve;

        protected bool _isSpinning;
        public bool isSpinning => _isSpinning;

        public bool lastPropertyChecker;

        protected override void Awake()
        {
            base.Awake();

            // Caches each slot's SlotIconManager once, so Update and the stop logic avoid calling
            // GetComponent every frame.
            symbolArray = new SlotIconManager[slotReels.Length];
            for (int a = 0; a < symbolArray.Length; a++)
            {
                symbolArray[a] = slotReels[a].GetComponent<SlotIconManager>();
            }

            speedMultiplier = spinManager.IsQuickSpin ? quickSpinMultiplier : 1f;
            // reelSpeed here is a live speed that starts at 0 and is ramped in Update, not the
            // tween duration used by ReelManagerV2.
            reelOption.reelSpeed = 0;
            _isSpinning = false;
            isSetStopSpining = false;

            // Distance between neighbouring slots, scaled into the space where localPosition
            // moves; this needs at least two slots.
            symbolYDistance = (slotReels[1].transform.localPosition.y - slotReels[0].transform.localPosition.y) * transform.localScale.y;

            originalReelsPosition = this.transform.localPosition.y;
            // Example: with 10 slots, 3 rows and distance 1, reelLength is 6 and the wrap point
            // sits 6 below rest. This equals the 6-slot shift made when icons 6 to 9 are copied
            // into 0 to 3.
            reelLength = (slotReels.Length - currentSlotMachine.Rows() - 1) * symbolYDistance;
            reelEndsPositionY = originalReelsPosition - reelLength;

            // Smooth-stop line: the result written Rows()+spacing slots up must travel that far,
            // plus the overspin, to land in the visible rows. With 3 rows, spacing 1 and distance
            // 1, the line is 4 + overSpinDeltaY below rest.
            reelEndsPositionY_StopSpining = originalReelsPosition - ((currentSlotMachine.Rows() + slotResultSpacing) * symbolYDistance) - reelOption.overSpinDeltaY;
        }

        protected override void Start()
        {
            SetRandomIcons();

            audioManager = FindObjectOfType<Sound.GameAudioManager>();

            // Bounce shape: the curve starts at 0 with a steep slope, overshoots to 1.11 at 55% of
            // the time and settles at 1, so the reel passes slightly above rest before settling.
            bounceBackCurve = new AnimationCurve();
            bounceBackCurve.AddKey(new Keyframe(0f, 0, 4.5f, 4.5f));
            bounceBackCurve.AddKey(new Keyframe(0.55f, 1.11f, 0f, 0f));
            bounceBackCurve.AddKey(new Keyframe(1, 1f, 0, 0));
        }

        protected virtual void Update()
        {
            if (_isSpinning)
            {
                #region Reel Speed

                // Ramps toward targetMaxSpeed times the multiplier in either direction and clamps
                // there, so a lowered target decelerates the reel and a raised one accelerates it.
                if (reelOption.reelSpeed != targetMaxSpeed * speedMultiplier)
                {
                    if (reelOption.reelSpeed < targetMaxSpeed * speedMultiplier)
                    {
                        reelOption.reelSpeed += (acceleration * speedMultiplier * Time.deltaTime);
                        if (reelOption.reelSpeed >= targetMaxSpeed * speedMultiplier)
                        {
                            reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                        }
                    }
                    else
                    {
                        reelOption.reelSpeed -= (acceleration * speedMultiplier * Time.deltaTime);
                        if (reelOption.reelSpeed <= targetMaxSpeed * speedMultiplier)
                        {
                            reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                        }
                    }
                }

                // Blur switches on once per spin when the speed passes minBlurSpeed;
                // ReelCompleteSpinning clears it.
                if (useBlur && !isReelBlur)
                {
                    if (reelOption.reelSpeed > minBlurSpeed)
                    {
                        SetReelBlur(true);
                    }
                }
                #endregion

                // The stop check below runs before the wrap check, so a frame that crosses both
                // lines stops the reel instead of wrapping it.
                transform.localPosition -= new Vector3(0, reelOption.reelSpeed * Time.deltaTime, 0);

                //this next part is to make sure the stopped reelresult is on net, not slightly overspinning half of the icon
                //it will stop automatically when the reel result is already on the right place. 
                //any case, the bounce reel will make it still look natural when you watch it.
                if (isSetStopSpining && transform.localPosition.y <= reelEndsPositionY_StopSpining)
                {
                    ReelCompleteSpinning();
                    return;
                }

                //the icon moves utill the space to copy from the generated symbol behind the visible symbol
                if (transform.localPosition.y <= reelEndsPositionY)
                {
                    // The copy keeps the picture unchanged while the reel jumps up by reelLength.
                    // With 10 slots and 3 rows, icons 6 to 9 move into 0 to 3, the same 6 slots
                    // the reel shifts.
                    CopyPartToBeginSection();
                    transform.localPosition += new Vector3(0, reelLength, 0);
                    // Only indices above Rows() are rerolled; index Rows() holds the slot just
                    // above the visible rows and keeps its icon.
                    RandomizeNonVisibleIcons();
                }
            }
        }

        public override void StartReelAnimation(string label = null)
        {
            // Recomputed on each spin, so a quick-spin toggle between spins takes effect.
            speedMultiplier = spinManager.IsQuickSpin ? quickSpinMultiplier : 1f;
            isSetStopSpining = false;
            targetMaxSpeed = maxSpeed;
            reelOption.reelSpeed = 0;

            if (bounceBackCo != null)
            {
                // A bounce still running would keep writing the position and later report a stop,
                // so it is halted first.
                StopCoroutine(bounceBackCo);
            }
            ResetSymbolPositionZ();

            LeanTween.cancel(fadeOutBGMTween);
            // A locked reel returns before _isSpinning is set, so Update leaves it still.
            if (isReelLocked)
            {
                return;
            }

            for (int a = 0; a < symbolArray.Length; a++)
            {
                symbolArray[a].StopAnimateIcon();
                symbolArray[a].ResetPosition();
            }

            RandomizeNonVisibleIcons();
            _isSpinning = true;
        }

        public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
        {
            // Stop calls on a reel that is not spinning are ignored.
            if (isSpinning == false)
            {
                return;
            }

            if (isSetStopSpining) //reel was stopped with the smooth stop(with overspinning effects) and clicking stop button again
            {
                // A second stop during a smooth stop only raises the speed or finishes at once;
                // stopReelParams keeps the values from the first call.
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                }
                return;
            }

            //For debuging
            SlotMachineEvent.DoUpdateReelStatus(false, reelNumber);
            // A mismatched number is logged and then adopted, so later steps and the climax lookup
            // use the caller's number.
            if (this.reelNumber != reelNumber)
            {
                Debug.LogWarning($"Reel number does not match. Make sure the reel number is set correctly.\n<color=cyan>Target: {this.gameObject.name}</color> <color=magenta>SetNumber: {this.reelNumber}</color> <color=yellow>ReceiveNumber: {reelNumber}</color>");
                this.reelNumber = reelNumber;
            }

            stopReelParams = new StopSpinningReelParams();
            stopReelParams.reelNumber = reelNumber;
            stopReelParams.isImmediately = isImmediately;
            stopReelParams.isLastReel = isLastReel;
            stopReelParams.playStopReelSfx = playStopReelSfx;

            // Only two cases continue to the smooth-stop setup below: an immediate stop with
            // useSmoothStop_Immediate, or an automatic stop with useSmoothStop_Auto. Every other
            // case finishes at once.
            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
                    reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;
                }
                else
                {
                    ReelCompleteSpinning();
                    return;
                }
            }
            else
            {
                if (useSmoothStop_Auto == false)
                {
                    ReelCompleteSpinning();
                    return;
                }
            }

            // Counts the whole slots travelled since rest and moves the reel back up by that many,
            // leaving it less than one slot below rest. The icons shift by the same amount, so
            // nothing visibly jumps. Example: with distance 1, 3 rows and Y 2.4 below rest,
            // symbolDiff is 2, Y becomes 0.4 below rest, and icons 2 to 5 are copied into 0 to 3.
            int symbolDiff = (int)(Mathf.Abs(transform.localPosition.y - originalReelsPosition) / symbolYDistance);
            transform.localPosition += new Vector3(0, symbolDiff * symbolYDistance, 0);
            CopyPartToBeginSection(symbolDiff, currentSlotMachine.Rows() + 1);
            // Writes the result Rows()+spacing slots up; Update stops the reel once it has carried
            // the result down to the stop line.
            SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);

            isSetStopSpining = true;
        }

        /// <summary>
        /// Finishes the stop, and the icons written depend on the kind of stop. A smooth automatic
        /// stop shifts the strip down by Rows()+spacing slots, so the result already placed above
        /// lands in the visible rows. Every other case writes the queue straight into the rows from
        /// 0 up.
        /// </summary>
        protected virtual void ReelCompleteSpinning()
        {
            _isSpinning = false;
            isSetStopSpining = false;
            reelOption.reelSpeed = 0;

            if (isReelBlur)
            {
                SetReelBlur(false);
            }

            if (stopReelParams.isImmediately)
            {
                if (useSmoothStop_Immediate)
                {
                    // With 3 rows and spacing 1, this copies index 7 (the slot just above a result
                    // written by a smooth stop) into index 3, before the result goes into rows 0
                    // to 2.
                    SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon); //keep the result on the top
                }
                SetAllIconsFromTheQueue(); //Actual result
            }
            else if (useSmoothStop_Auto)
            {
                // With 10 slots, 3 rows and spacing 1, icons 4 to 9 move into 0 to 5.
                CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing);
            }
            else
            {
                SetAllIconsFromTheQueue();   //----called the actual result 	
            }

            // Parks the reel at the bottom of the bounce; ReelBounceBack starts from exactly this
            // offset.
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);

            RepositionHighSymbol(repositionSymbolArray, coverFromUp);
            (currentSlotMachine as Extra.ICustomEffect).customReelClimax[reelNumber].SetActive(false);

            if (stopReelParams.playStopReelSfx)
            {
                PlayReelStopSoundScheme(stopReelParams.reelNumber);
            }

            if (bounceBackCo != null)
            {
                StopCoroutine(bounceBackCo);
            }

            bounceBackCo = ReelBounceBack();
            StartCoroutine(bounceBackCo);

            // DoReelSpinComplete fires as soon as the reel is parked, while DelegateThisReelStop
            // runs only after the bounce finishes.
            SlotMachineEvent.DoReelSpinComplete(reelNumber); //motion control event
        }

        /// <summary>
        /// Y is rest minus overSpinDeltaY times (1 - curve(t)). At t 0 the reel is at the parked
        /// offset, near 0.55 it is 0.11 of the overspin above rest, and at the end it is exactly at
        /// rest. A bounce time of zero or less skips the loop and snaps to rest.
        /// </summary>
        protected virtual IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - (reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime))), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
            // The stop is reported only after the reel rests.
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
                    fadeOutBGMTween = LeanTween.delayedCall(this.gameObject, 2f, AudioMixerFadeOutBGM).id;
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1, 2);
                }
                spinManager.inSpinning = false;
                ResetStats();
            }
        }

        #region Helper Method
        public SlotIconManager GetSymbol(int row)
        {
            return symbolArray[row];
        }

        /// <summary>
        /// Each symbol component must be a SymbolManager, or the cast throws.
        /// </summary>
        public void SetReelBlur(bool isBlur)
        {
            for (int a = 0; a < symbolArray.Length; a++)
            {
                ((SymbolManager)symbolArray[a]).isBlur = isBlur;
            }
            this.isReelBlur = isBlur;
        }

        protected override void RandomizeNonVisibleIcons()
        {
            int[] pool = (spinManager.currentMode == SlotMachineCore.GameMode.NORMAL) ? randomSlotIconPool : randomFSIconPool;

            // Starts at Rows()+1, so the slot just above the visible rows keeps its icon across
            // wraps.
            for (int i = currentSlotMachine.Rows() + 1; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(pool);
            }
        }

        protected override void CopyPartToBeginSection()
        {
            int startIndex = currentSlotMachine.Rows() + 1; //skips overspinning visible symbol
            int copyLength = symbolArray.Length - currentSlotMachine.Rows() - 1;
            // The first argument is the source offset and the second the count, so here the offset
            // is slots minus rows minus 1 and the count is rows plus 1. With 10 slots and 3 rows,
            // icons 6 to 9 move into 0 to 3.
            CopyPartToBeginSection(copyLength, startIndex);
        }

        /// <summary>
        /// Copies copyLength icons down by startingIndex slots, lowest index first, so in
        /// overlapping ranges each source is read before it is overwritten.
        /// </summary>
        protected virtual void CopyPartToBeginSection(int startingIndex, int copyLength)
        {
            for (int i = 0; i < copyLength; i++)
            {
                symbolArray[i].Icon = symbolArray[i + startingIndex].Icon;
            }
        }
        public override void SetAllIconsFromTheQueue()
        {
            SetAllIconsFromTheQueue(0);
        }

        /// <summary>
        /// Writes the queue in reverse order from reelStartingIndex upward: with 3 rows and start
        /// 4, index 4 gets queueIconResult[2], 5 gets [1] and 6 gets [0].
        /// </summary>
        protected virtual void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }
        }

        /// <summary>
        /// Checks the queued result instead of the icons on screen, so it can answer before the
        /// reel has stopped.
        /// </summary>
        public override bool IsReelContains(int code)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (queueIconResult[i] == code)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only if each of the first Rows() queued entries equals code.
        /// </summary>
        public virtual bool IsFullReelSameSymbols(int code)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (queueIconResult[i] != code)
                {
                    return false;
                }
            }

            return true;
        }

        public void AssignReelNumber(int index)
        {
            reelNumber = index;
        }

        /// <summary>
        /// Maps queue index i to row Rows()-i-1, the inverse of the reversed order used when
        /// placing results, and zooms every match.
        /// </summary>
        public virtual void ZoomSymbolOfType(int symbol)
        {
            for (int i = 0; i < queueIconResult.Length; i++)
            {
                if (queueIconResult[i] == symbol)
                {
                    ZoomSymbolInRow(currentSlotMachine.Rows() - i - 1);
                }
            }
        }

        public virtual void ZoomSymbolInRow(int row)
        {
            // The second TweenScale runs in the first one's completion callback with the two scale
            // values swapped, so the symbol grows and then returns.
            CommonFunction.TweenScale(this, GetSymbol(row).gameObject, Axis.XY, 1f, 1.4f, 0.2f, 0f, () =>
            {
                CommonFunction.TweenScale(this, GetSymbol(row).gameObject, Axis.XY, 1.4f, 1f, 0.2f, 0f);
            });
        }
        #endregion

        /// <summary>
        /// Holds the stop call's arguments so that ReelCompleteSpinning and ReelBounceBack, which
        /// run frames later, can read them.
        /// </summary>
        protected class StopSpinningReelParams
        {
            public int reelNumber;
            public bool isImmediately;
            public bool isLastReel;
            public bool playStopReelSfx;
        }
    }
}
