/*
 * Swings one transform back and forth about its local z axis with LeanTween. Each step picks a
 * random angle from the configured range, alternates its sign, and tweens the local rotation to
 * that angle over a random duration; Update starts the next step once that duration has passed.
 * SetRotate cancels the current tween, snaps the rotation to zero, then starts or stops stepping.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Motion
{
    public class SwingRotationMotionController : MonoBehaviour
    {
        [SerializeField] private Transform targetTransform;
        [SerializeField] private float iterateAngleMin;
        [SerializeField] private float iterateAngleMax;
        [SerializeField] private float intervalMin;
        [SerializeField] private float intervalMax;

        [SerializeField]
        private LeanTweenType easeType = LeanTweenType.linear;

        private bool rotating;
        /// <summary>
        /// Flips between 1 and -1 on each step, starting at 1 from Awake.
        /// </summary>
        private int direction;
        private float intervalCounter;
        private float nextInterval;
        private float currAngle;

        /// <summary>
        /// Stays -1 until the first tween is created; SetRotate cancels only once an id has been
        /// stored.
        /// </summary>
        private int tweenId = -1;

        private void Awake()
        {
            direction = 1;
        }

        /// <summary>
        /// Set the state of rotating (true/false)
        /// </summary>
        /// <param name="startRotate"></param>
        public void SetRotate(bool startRotate)
        {
            if (tweenId != -1)
            {
                LeanTween.cancel(tweenId);
            }
            // Rotation is zeroed on both start and stop, so each run of swings begins from rest.
            targetTransform.localEulerAngles = Vector3.zero;
            if (startRotate)
            {
                PerformRotate();
            }
            // Set after PerformRotate has already zeroed the counter, so Update waits a full
            // interval before the next step.
            rotating = startRotate;
        }

        // Update is called once per frame
        void Update()
        {
            if (rotating)
            {
                if (intervalCounter >= nextInterval)
                {
                    PerformRotate();
                    intervalCounter = 0;
                }
                intervalCounter += Time.deltaTime;
            }           
        }

        private void PerformRotate()
        {
            CaptureNextInterval();
            // With a range of 10 to 20 the steps might go +15, -12, +18 degrees, so the transform
            // swings to alternating sides of zero.
            currAngle = Random.Range(iterateAngleMin, iterateAngleMax) * direction;
            direction = -direction;
            tweenId = LeanTween.rotateLocal(targetTransform.gameObject, new Vector3(0,0,currAngle), nextInterval).setEase(easeType).uniqueId;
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
