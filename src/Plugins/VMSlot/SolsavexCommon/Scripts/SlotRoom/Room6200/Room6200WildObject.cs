/*
 * Runs one wild object: it grows in timed steps, reveals its content at a configured step, and
 * moves to a destination. A Growth call only sets the start and end scale, sets the step count and
 * starts a timer. Update then eases the scale over growthDuration and reports "GrowthReach{n}"
 * when the timer runs out. The step count changes at the moment of the call, not when the
 * animation ends. MoveObject starts two move transitions, and the finish of the y transition
 * triggers the stored completion callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6200
{
    public class Room6200WildObject : MonoBehaviour
    {
        [SerializeField] private int maxGrowth;
        [SerializeField] private int contentRevealOnGrowthCount;
        [SerializeField] private GameObject scaleObject;
        [SerializeField] private float growthScaleFactor;
        [SerializeField] private AnimationCurve growthScaleCurve;
        [SerializeField] private float growthDuration;
        [SerializeField] private Image contentImage;
        [SerializeField] private UITransitionHandler contentShowTransitionHandler;
        [SerializeField] private UITransitionHandler xMoveTransitionHandler;
        [SerializeField] private UITransitionHandler yMoveTransitionHandler;
        [SerializeField] private Animator animator;
        [SerializeField] private Transform pivotTransform;
        [SerializeField] private GenericUnityEventTriggerHandler stateReporter;
        
        public int reelIndex = -1;
        public int MaxGrowth { get => maxGrowth; }
        public Transform PivotTransform { get => pivotTransform; }
        public int Id { get => id; }
        public int GrowthProgress { get => growthProgress; }

        private int id;
        private float defaultScaleFactor;
        private float growthDurationCounter;
        private float startScaleFactor;
        private float endScaleFactor;
        private bool growthing;
        private int growthProgress;
        private Action objectMoveCompletedCallback;

        private Vector3 pivotOriginOffset;
        
        private void Awake()
        {
            // Scale steps are added on top of this starting x scale, so the prefab's own scale
            // counts as step zero.
            defaultScaleFactor = scaleObject.transform.localScale.x;
            // Kept so GetNextGrowthPivotPos can scale the pivot's offset from the object's origin.
            pivotOriginOffset = pivotTransform.transform.localPosition;
        }

        public void Setup(int id, Sprite imageSprite)
        {
            this.id = id;
            contentImage.sprite = imageSprite;
        }

        /// <summary>
        /// Jumps to a given step by animating only its last step. For example, target 3 animates
        /// from step 2 to step 3. A target of 0 does nothing, so the scale is not reset.
        /// </summary>
        public void Growth(int targetProgress)
        {
            if (targetProgress == 0) return;
            
            growthProgress = targetProgress - 1;
            Growth(growthProgress, targetProgress);
        }
        
        public void Growth()
        {
            Growth(growthProgress, growthProgress + 1);
        }

        /// <summary>
        /// Targets above maxGrowth are ignored, and nothing changes. For example, with a default
        /// scale of 1 and a factor of 0.2, steps 2 to 3 animate from 1.4 to 1.6. Calling this again
        /// during an animation restarts the timer from the new start scale.
        /// </summary>
        public void Growth(int startProgress, int targetProgress)
        {
            if (targetProgress > maxGrowth) return;
            
            growthDurationCounter = 0f;
            growthing = true;
            startScaleFactor = defaultScaleFactor + startProgress * growthScaleFactor;
            endScaleFactor = defaultScaleFactor + targetProgress * growthScaleFactor;
            growthProgress = targetProgress;
            
            ReportState("Growth");

            // The content is shown only when the step count lands exactly on the reveal count, so
            // a jump past it skips the reveal.
            if (growthProgress == contentRevealOnGrowthCount)
            {
                contentShowTransitionHandler.Show();
            }
        }
        
        public void ForceFinalGrowth()
        {
            if (growthProgress >= maxGrowth) return;
            Growth(growthProgress, maxGrowth);

            // Covers the case that the check in Growth misses: when the jump to maxGrowth passes
            // the reveal count, the content is shown here. When the two counts are equal, Growth
            // has already shown it.
            if (contentRevealOnGrowthCount != maxGrowth)
            {
                contentShowTransitionHandler.Show();
            }
        }

        public bool IsMatured()
        {
            // True as soon as a Growth call sets the final step, even while the scale is still
            // animating.
            return growthProgress >= maxGrowth;
        }

        public void PreDetachObject()
        {
            animator.Play("PreDetach");
            ReportState("PreDetach");
        }
        
        /// <summary>
        /// Both move handlers get the same start and end positions. Only the y handler's Show gets
        /// the arrival callback, so the y transition's finish decides when the move counts as
        /// complete.
        /// </summary>
        public void MoveObject(Vector3 destination, bool isDiscard, Action objectMoveCompletedCallback)
        {
            this.objectMoveCompletedCallback = objectMoveCompletedCallback;
            xMoveTransitionHandler.transformMoveTransitionExecutor.startPos = transform.localPosition;
            xMoveTransitionHandler.transformMoveTransitionExecutor.endPos = destination;
            yMoveTransitionHandler.transformMoveTransitionExecutor.startPos = transform.localPosition;
            yMoveTransitionHandler.transformMoveTransitionExecutor.endPos = destination;
            animator.Play("Detach");
            // Two keys are reported: a general one and one that carries the discard flag.
            ReportState("Detach");
            ReportState($"Detach/Discard:{isDiscard}");
            xMoveTransitionHandler.Show();
            yMoveTransitionHandler.Show(OnDestinationArrived);
        }

        /// <summary>
        /// The step after the current one, capped at maxGrowth. The offset is multiplied by step ×
        /// growthScaleFactor and by the world x scale. For example, offset (0,10,0), factor 0.2 and
        /// current step 1 give step 2, then 0.4, then (0,4,0) times the x scale.
        /// </summary>
        public Vector3 GetNextGrowthPivotPos()
        {
            int fetchGrowth = growthProgress + 1;
            if (fetchGrowth > maxGrowth) fetchGrowth = maxGrowth;
            return transform.position + pivotOriginOffset * (fetchGrowth * growthScaleFactor) * transform.lossyScale.x;
        }
        

        public void Update()
        {
            if (growthing)
            {
                // With growthDuration 0 this branch runs on the first frame, which avoids dividing
                // by zero below.
                if (growthDurationCounter >= growthDuration)
                {
                    ApplyGrowthProgress(1f);
                    ReportState($"GrowthReach{growthProgress}");
                    growthing = false;
                    return;
                }

                // The fraction is applied before the counter advances, so the first frame draws
                // step start exactly.
                ApplyGrowthProgress(growthDurationCounter / growthDuration);
                growthDurationCounter += Time.deltaTime;
            }
        }

        private void ApplyGrowthProgress(float progress)
        {
            
            // The curve changes the easing. Mathf.Lerp clamps its t to 0..1, so curve values
            // outside that range stop at the start or end scale.
            float targetScale = Mathf.Lerp(startScaleFactor, endScaleFactor, growthScaleCurve.Evaluate(progress));
            // z stays 1, so only x and y scale.
            scaleObject.transform.localScale = new Vector3(targetScale, targetScale, 1);
        }
        
        
        private void OnDestinationArrived()
        {
            animator.Play("Arrived");

            // The callback stored by the latest MoveObject call. It can be null.
            if (objectMoveCompletedCallback != null)
            {
                objectMoveCompletedCallback();
            }
        }

        public void ReportState(string key)
        {
            // The reporter is optional, so state keys are dropped when none is assigned.
            if (stateReporter != null)
            {
                stateReporter.TriggerEvent(key);
            }
        }
    }
}
