/*
 * Shakes a group of transforms together with LeanTween. Each shake step adds a random angle to a
 * running angle, turns it into a direction, scales it by a random radius, and tweens every
 * transform toward its Awake-time local position plus that shared offset. SetShake cancels running
 * tweens, then either starts stepping or snaps every transform back to its stored origin. While
 * shaking, Update starts a new step once the elapsed time reaches the step's random duration plus
 * intervalCheckOffset.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Motion
{
    /// <summary>
    /// This is the simple use of Lean Tween to achieve motion of circling and shaking effect by giving parameter
    /// </summary>
    public class CircleShakeMotionController : MonoBehaviour
    {
        [SerializeField] private Transform[] targetTransforms;
        /// <summary>
        /// Range in degrees added to the running angle on each step.
        /// </summary>
        [SerializeField] private float iterateAngleMin;
        [SerializeField] private float iterateAngleMax;
        /// <summary>
        /// Range for the offset length, in local-space units.
        /// </summary>
        [SerializeField] private float iterateRadiusMin;
        [SerializeField] private float iterateRadiusMax;

        /// <summary>
        /// Range in seconds for each step's tween duration.
        /// </summary>
        [SerializeField] private float intervalMin;
        [SerializeField] private float intervalMax;
        /// <summary>
        /// Extra seconds waited after a step's tween duration before the next step begins.
        /// </summary>
        [SerializeField] private float intervalCheckOffset;

        [SerializeField]
        private LeanTweenType easeType = LeanTweenType.linear;

        private bool shaking;
        private float intervalCounter;
        private float nextInterval;
        /// <summary>
        /// Local positions captured in Awake; every offset and every reset is relative to these.
        /// </summary>
        private Vector3[] originPos;
        /// <summary>
        /// Accumulates across steps and is never reset, so each new direction continues on from the
        /// previous one.
        /// </summary>
        private float currAngle;

        private int[] tweenIds;

        private void Awake()
        {
            originPos = new Vector3[targetTransforms.Length];
            tweenIds = new int[targetTransforms.Length];
            for (var i = 0; i < targetTransforms.Length; i++)
            {
                originPos[i] = targetTransforms[i].localPosition;
            }
        }

        /// <summary>
        /// Set the state of shaking (true/false)
        /// </summary>
        /// <param name="startShake"></param>
        public void SetShake(bool startShake)
        {
            // Cancelling first keeps tweens from an earlier shake from running on after a stop or
            // restart.
            shaking = startShake;
            if (tweenIds != null)
            {
                for (var i = 0; i < tweenIds.Length; i++)
                {
                    LeanTween.cancel(tweenIds[i]);
                }
            }
            
            if (shaking)
            {
                PerformShake();
            }
            else
            {
                ResetPos();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (shaking)
            {
                if (intervalCounter >= nextInterval + intervalCheckOffset)
                {
                    PerformShake();
                    intervalCounter = 0;
                }
                intervalCounter += Time.deltaTime;
            }
        }

        private void ResetPos()
        {
            for (var i = 0; i < targetTransforms.Length; i++)
            {
                targetTransforms[i].localPosition = originPos[i];
            }
        }

        private void PerformShake()
        {
            if (tweenIds == null)
            {
                tweenIds = new int[targetTransforms.Length];
            }
            CaptureNextInterval();
            currAngle += Random.Range(iterateAngleMin, iterateAngleMax);
            // The direction is (sin, cos) of the angle, so 0 degrees points along +y and 90 along
            // +x; a radius of 5 at 90 degrees gives (5, 0), with z left at 0 by the
            // Vector2-to-Vector3 conversion.
            Vector3 offsetPos = GetDirectionVector(currAngle) * Random.Range(iterateRadiusMin, iterateRadiusMax);

            for (var i = 0; i < targetTransforms.Length; i++)
            {
                // All transforms share one offset, so they move in unison; the uniqueId is kept so
                // SetShake can cancel the tween.
                tweenIds[i] = LeanTween.moveLocal(targetTransforms[i].gameObject, originPos[i] + offsetPos, nextInterval).setEase(easeType).uniqueId;
            }
        }

        private void CaptureNextInterval()
        {
            intervalCounter = 0;
            nextInterval = Random.Range(intervalMin, intervalMax);
        }

        private Vector2 GetDirectionVector(float angle)
        {
            angle *= Mathf.Deg2Rad;
            return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
        }
    }
}
