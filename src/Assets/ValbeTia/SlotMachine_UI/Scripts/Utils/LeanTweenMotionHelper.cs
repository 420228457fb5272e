/*
 * Runs LeanTween rotations, scales and moves on a target transform using one shared duration and
 * ease, raising onCompletedEvent when each tween finishes. Optionally every action first cancels
 * all tweens on the target. Multi-point moves split the duration evenly across legs and chain them
 * through completion callbacks, reporting elapsed time along the whole path and firing completion
 * once at the end. Awake falls back to this object's transform.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class LeanTweenMotionHelper : MonoBehaviour
    {
        #region UnityEditorSetting

        [SerializeField]
        private Transform targetTransform;

        [SerializeField]
        private float defaultDuration;

        [SerializeField]
        private LeanTweenType easeType = LeanTweenType.linear;

        /// <summary>
        /// When set, each action first cancels every tween on the target object, including ones
        /// started elsewhere.
        /// </summary>
        [SerializeField]
        private bool killExistTweenBeforeAction;

        /// <summary>
        /// Receives elapsed seconds along a multi-point path, not per leg.
        /// </summary>
        [SerializeField]
        private FloatEvent reportMovementEvent = new FloatEvent();

        [SerializeField]
        private UnityEvent onCompletedEvent = new UnityEvent();

        [SerializeField]
        private TransformReferenceTween transformReferenceTween;
        #endregion

        public Transform TargetTransform {
            get {
                return this.targetTransform;
            }
        }

        /// <summary>
        /// Adds a listener on each call; listeners accumulate and run on every completion from any
        /// tween here.
        /// </summary>
        public void SetCompletedCallback(System.Action callback)
        {
            onCompletedEvent.AddListener(()=> {
                callback();
            });
           
        }

        public void SetDuration(float duration) {
            this.defaultDuration = duration;
        }

        private void Awake() {
            if(this.targetTransform == null) {
                this.targetTransform = GetComponent<Transform>();
            }
        }

        /* <summary> Kill the tween </summary>
         */
        public void KillTween() {
            // Cancels every LeanTween tween on the target GameObject; cancelled tweens do not
            // raise onCompletedEvent, so an interrupted chain stops where it is.
            LeanTween.cancel(this.targetTransform.gameObject);
        }

        /* <summary> Execute the rotation tween on z axis </summary>
         * <param name="zEuler"> The z axis euler. </param> */
        public void TweenRotateZEuler(float zEuler) {
            if (killExistTweenBeforeAction) {
                KillTween();
            }
            // Keeps the current x and y angles and tweens only z.
            LeanTween.rotateLocal(this.targetTransform.gameObject, new Vector3(this.targetTransform.localEulerAngles.x, this.targetTransform.localEulerAngles.y, zEuler), defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        /* <summary> Execute the scale tween on local scale </summary>
         * <param name="factor"> The scale factor. </param> */
        public void TweenLocalScale(float factor) {
            if (killExistTweenBeforeAction) {
                KillTween();
            }

            // Uniform local scale: factor 2 scales to (2, 2, 2).
            LeanTween.scale(this.targetTransform.gameObject, new Vector3(factor, factor, factor), defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        /* <summary> Execute the scale tween on local scale for x axis </summary>
         * <param name="factor"> The factor. </param> */
        public void TweenLocalScaleX(float factor) {
            if (killExistTweenBeforeAction) {
                KillTween();
            }

            LeanTween.scale(this.targetTransform.gameObject, new Vector3(factor, this.targetTransform.localScale.y, this.targetTransform.localScale.z), defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        public void TweenMoveWorldPos(Vector3 destination) {
            if (killExistTweenBeforeAction) {
                KillTween();
            }
            LeanTween.move(this.targetTransform.gameObject, destination, defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        public void TweenMoveLocalPos(Vector3 destination)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }
            LeanTween.moveLocal(this.targetTransform.gameObject, destination, defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        public void ExecuteTransformReferenceTween() {
            if (killExistTweenBeforeAction) {
                KillTween();
            }

            // The cancel above runs even when no reference is set.
            if(transformReferenceTween == null) {
                return;
            }

            // Snaps to the start before moving, so each run begins from the same world position.
            this.targetTransform.position = transformReferenceTween.from.position;

			LeanTween.move(this.targetTransform.gameObject, transformReferenceTween.to.position, defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        public void TweenMoveLocalY(float value) {
            if (killExistTweenBeforeAction) {
                KillTween();
            }

            LeanTween.moveLocal(this.targetTransform.gameObject, new Vector3(this.targetTransform.localPosition.x, value, this.targetTransform.localPosition.z), defaultDuration)
                .setEase(easeType).setOnComplete(FireOnCompleted);
        }

        public void TweenMoveLocalPoses(Vector3[] destinations)
        {
            if (killExistTweenBeforeAction)
            {
                KillTween();
            }

            // Example: duration 2 over 4 points gives 0.5 s per leg. With an empty array the
            // quotient is unused and nothing runs, so no completion fires.
            float singleDuration = defaultDuration / destinations.Length;
            if (destinations.Length > 0) {
                ChainMoveLocalRecursive(destinations, singleDuration, 0, destinations.Length - 1, true);
            }
        }

        public void TweenMoveWorldPoses(Vector3[] destinations) {
            if (killExistTweenBeforeAction) {
                KillTween();
            }

            float singleDuration = defaultDuration / destinations.Length;
            if (destinations.Length > 0)
            {
                // Same chain as the local version but with localMode false, so the points are
                // world positions.
                ChainMoveLocalRecursive(destinations, singleDuration, 0, destinations.Length - 1, false);
            }
        }


        #region Internal Method

        /// <summary>
        /// Moves to destinations[currentIndex], then recurses from the completion callback for the
        /// next point, so legs run one after another; once past maxIndex it fires completion once.
        /// Legs do not apply easeType.
        /// </summary>
        private void ChainMoveLocalRecursive(Vector3[] destinations , float duration, int currentIndex, int maxIndex, bool localMode) {

            if(currentIndex > maxIndex) {
                FireOnCompleted();
                return;
            }

            if (localMode)
            {
                LeanTween.moveLocal(this.targetTransform.gameObject, destinations[currentIndex], duration)
                .setOnUpdate((float progress) => {
                    // Reports time elapsed over the whole path: with 0.5 s legs, index 2 and an
                    // update value of 0.4 it reports 1.0 + 0.2 = 1.2.
                    reportMovementEvent.Invoke(duration * currentIndex + (progress) * duration);
                })
                .setOnComplete(() =>
                    {
                        ChainMoveLocalRecursive(destinations, duration, currentIndex + 1, maxIndex, localMode);
                    }
                );
            }
            else {
				LeanTween.move(this.targetTransform.gameObject, destinations[currentIndex], duration)
                .setOnUpdate((float progress) => {
				    reportMovementEvent.Invoke(duration * currentIndex + (progress) * duration);
					})
				.setOnComplete(() =>
					{
						ChainMoveLocalRecursive(destinations, duration, currentIndex + 1, maxIndex, localMode);
					}
				);
            }
        }

        private void FireOnCompleted() {
            if (this.onCompletedEvent != null) {
                this.onCompletedEvent.Invoke();
            }
        }

        /// <summary>
        /// Start and end transforms, whose positions are read at call time by
        /// ExecuteTransformReferenceTween.
        /// </summary>
        [System.Serializable]
        public class TransformReferenceTween {
            public Transform from;
            public Transform to;
        }
        #endregion
    }
}
