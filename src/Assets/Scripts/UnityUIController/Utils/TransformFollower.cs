/*
 * Copies a target's world position onto this object every frame, and optionally its rotation and
 * local scale.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TransformFollower : MonoBehaviour
    {
        [SerializeField]
        private Transform targetTransform;

        [SerializeField]
        private bool followPosOnly;

        [SerializeField]
        private bool followScale;

        private bool initBlocked;

        void Awake()
        {
            if (targetTransform == null)
            {
                // Without a target the component disables itself, so Update never reads a null
                // transform. initBlocked records that this was the reason.
                enabled = false;
                initBlocked = true;
                Debug.LogError("on " + name + "->TransformFollower, targetTransform is Missing!");
            }
        }

        public void SetTargetTransform(Transform targetTransform)
        {
            this.targetTransform = targetTransform;

            // Only a disable made by Awake is undone here; a component disabled for any other
            // reason stays off when a target is set.
            if (!enabled && initBlocked)
            {
                enabled = true;
                initBlocked = false;
            }
        }

        // Update is called once per frame
        void Update()
        {
            transform.position = targetTransform.position;

            if (!followPosOnly)
            {
                transform.rotation = targetTransform.rotation;
            }

            if (followScale)
            {
                transform.localScale = targetTransform.localScale;
            }
        }

    }
}
