/*
 * Moves a coin from where it stands to a target transform over flyDuration seconds, then reports
 * arrival through a callback. Execute stores the target and callback and starts a coroutine. That
 * coroutine may play an animation, waits the pre-move delay, fixes the travel vector and turns the
 * coin toward the target. Update then advances the position each frame until the duration is used
 * up.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class PayoutCoin : MonoBehaviour
    {
        [SerializeField]
        private Animation animationComponent = null;

        [SerializeField]
        private string animationKey = "";

        [SerializeField]
        private float flyDuration = 1f;               

        [SerializeField]
        private float preMoveDuration = 0;

        private Action<PayoutCoin> onCompleteCallback;

        private bool flying = false;

        private float flyingDurationCounter = 0;

        private float targetPreMoveDuration = 0;

        private Transform targetTransform;

        private Vector3 traverseVector;

        private bool playAnimation = true;



        public void Execute(Transform targetTransform, Action<PayoutCoin> onCompleteCallback, float overridePrepreMoveDuration = -1, bool playAnimation = true)
        {
            // Passing -1 selects the serialized preMoveDuration; any other value, including 0,
            // overrides it.
            if (overridePrepreMoveDuration == -1)
            {
                targetPreMoveDuration = this.preMoveDuration;
            }
            else
            {
                targetPreMoveDuration = overridePrepreMoveDuration;
            }
            this.targetTransform = targetTransform;
            transform.rotation = Quaternion.identity;
            this.onCompleteCallback = onCompleteCallback;
            this.flying = false;
            this.flyingDurationCounter = 0;
            this.playAnimation = playAnimation;
            StartCoroutine(SetFlying());           
        }

        private IEnumerator SetFlying()
        {
            if (playAnimation && animationComponent != null)
            {
                animationComponent.Play(animationKey);
            }

            yield return new WaitForSeconds(targetPreMoveDuration);
            this.traverseVector = targetTransform.position - transform.position;
            this.flying = true;
            this.flyingDurationCounter = 0;
            // The coin's local up axis is turned toward the target: a target straight above gives
            // an atan2 of 90 degrees, minus 90, so no rotation.
            float targetFacingAngle = Mathf.Atan2(traverseVector.y, traverseVector.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(targetFacingAngle - 90, Vector3.forward);             // coin to be rotated towards the target
        }


        private void Update()
        {
            if (this.flying)
            {
                if (flyingDurationCounter >= flyDuration)
                {
                    flyingDurationCounter = flyDuration;
                    transform.position = this.targetTransform.position;
                    flying = false;
                    if (onCompleteCallback != null)
                    {
                        onCompleteCallback.Invoke(this);
                    }
                }

                // Position is the target's current position minus the remaining share of the fixed
                // vector, so a moving target is followed; with flyDuration 1 and 0.25 elapsed, the
                // coin sits at the target minus 0.75 of the vector.
                SetPosAccordingToProgress(flyingDurationCounter / flyDuration); 
                flyingDurationCounter += Time.deltaTime;
            }
        }

        private void SetPosAccordingToProgress(float progress)
        {
            transform.position = targetTransform.position - traverseVector * (1 - progress);
        }
    }
}
