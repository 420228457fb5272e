/*
 * Rotates this object's transform around Z by a set angle over a set time, with the pace shaped by
 * an AnimationCurve. StartSpin samples the curve into segments once and records the starting
 * angle, then Update turns elapsed time into progress, and ApplyProgress maps that progress
 * through the segments to an angle. The curve's values act as relative speeds: a stretch where the
 * curve is higher covers more of the angle in the same time. When progress reaches 1, the spin
 * stops and the optional completion callback fires once.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// using a AnimationCurve to control the motion of a spin rotator
    /// in order to make play spinning in any direction at any duration
    /// </summary>
    public class CurveRotator : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve curve;

        [SerializeField]
        private float duration;

        [SerializeField]
        private int direction;

        [SerializeField]
        private float totalAngle;

        [SerializeField]
        private int curveSegmentEvaluateCount;

        [SerializeField]
        private bool playOnEnable;

        /// <summary>
        /// Seconds elapsed since the last StartSpin; Update divides it by duration to get progress.
        /// </summary>
        private float durationCounter;
        private bool spining;

        /// <summary>
        /// Rebuilt on every StartSpin, so changes to the curve, totalAngle or segment count take
        /// effect on the next spin.
        /// </summary>
        private SegementProperties[] currentSegments;
        private System.Action spinCompletedCallback;
        /// <summary>
        /// The Z angle at spin start; rotation is added to it, so each spin is relative to where
        /// the object already was.
        /// </summary>
        private float initialEuler;

        public void StartSpin(System.Action spinCompletedCallback = null)
        {
            spining = true;
            durationCounter = 0;
            currentSegments = EvaluateSegments();
            this.spinCompletedCallback = spinCompletedCallback;
            initialEuler = transform.localEulerAngles.z;
        }

        /// <summary>
        /// Overrides the serialized angle and duration, and these values stay in place for later
        /// parameterless spins.
        /// </summary>
        public void StartSpin(float totalAngle, float duration, System.Action spinCompletedCallback = null)
        {
            this.totalAngle = totalAngle;
            this.duration = duration;
            StartSpin(spinCompletedCallback);
        }

        /// <summary>
        /// Progress 1 falls through every segment in GetRotation, so the object lands exactly on
        /// initialEuler plus totalAngle. It also ends the spin and fires any pending callback.
        /// </summary>
        public void SnapToFinal()
        {
            ApplyProgress(1);
        }

        private void OnEnable()
        {
            if(playOnEnable)
            {
                StartSpin();
            }
        }

        private void Update()
        {
            if (spining)
            {
                durationCounter += Time.deltaTime;
                ApplyProgress(durationCounter / duration);
            }
        }

        private void ApplyProgress(float timeProgress)
        {
            float rotation = GetRotation(timeProgress);
            // Multiplying by direction lets a value of -1 spin the other way without changing the
            // segments.
            transform.localEulerAngles = new Vector3(0, 0, initialEuler + (rotation * direction));

            if(timeProgress >= 1f)
            {
                spining = false;
                if(spinCompletedCallback != null)
                {
                    spinCompletedCallback();
                    // The callback is cleared after it runs, so a later SnapToFinal or a repeated
                    // final frame does not call it again.
                    spinCompletedCallback = null;
                }
            }
        }

        /// <summary>
        /// Samples the curve at evenly spaced points and gives each segment an equal time slice,
        /// with a share of the angle in proportion to its sample. For example, with 4 segments, a
        /// flat curve and totalAngle 360, each segment covers 0.25 of the time and 90 degrees, and
        /// the cumulative marks are 90, 180, 270 and 360.
        /// </summary>
        private SegementProperties[] EvaluateSegments()
        {
            SegementProperties[] props = new SegementProperties[curveSegmentEvaluateCount];

            float totalWeight = 0;
            for (int i = 0; i < props.Length; i++)
            {
                SegementProperties p = new SegementProperties();
                p.progress = i / (float)props.Length;

                p.curveMark = curve.Evaluate(p.progress);
                totalWeight += p.curveMark;

                props[i] = p;
            }

            float currentTotalWeight = 0;
            for (int i = 0; i < props.Length; i++)
            {
                float localWeight = props[i].curveMark / totalWeight;

                props[i].localRotationMark = localWeight * totalAngle;
                // globalRotationMark is the angle reached at the end of segment i, which
                // GetRotation uses as the base for segment i+1.
                props[i].globalRotationMark = (currentTotalWeight + localWeight) * totalAngle;

                currentTotalWeight += localWeight;
            }

            return props;
        }

        /// <summary>
        /// Finds the segment that contains progress and interpolates linearly inside it. With the
        /// 4-segment example, progress 0.6 falls in segment 2 (0.5 to 0.75), giving t = 0.4 and 180
        /// + 0.4 * 90 = 216 degrees.
        /// </summary>
        private float GetRotation(float progress)
        {
            for (int j = 0; j < currentSegments.Length; j++)
            {
                float segmentStart = currentSegments[j].progress;
                float segmentEnd = j < currentSegments.Length - 1 ? currentSegments[j + 1].progress : 1f;

                if (progress >= segmentStart && progress < segmentEnd)
                {
                    float t = (progress - segmentStart) / (segmentEnd - segmentStart);
                    float prevMark = j == 0 ? 0 : currentSegments[j - 1].globalRotationMark;
                    return prevMark + t * currentSegments[j].localRotationMark;
                }
            }

            // Reached for progress of 1 or more, and whenever there are no segments.
            return totalAngle;
        }

        private class SegementProperties
        {
            public float progress;
            public float curveMark;
            public float globalRotationMark;
            public float localRotationMark;
        }
    }
}
