/*
 * Copies a target's world position onto this object every frame while following is on. Rotation
 * and scale are left unchanged.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FollowTransform : MonoBehaviour
    {
        [SerializeField] private Transform targetTransform;
        [SerializeField] private bool followPosition = false;

        public void SetTargetTransform(Transform targetTransform)
        {
            this.targetTransform = targetTransform;
        }

        public void SetFollowPosition(bool isActive)
        {
            followPosition = isActive;
        }

        private void Awake()
        {
            if (targetTransform == null)
            {
                // With no target at Awake, the component disables itself. SetTargetTransform does
                // not re-enable it, so the caller must set enabled.
                enabled = false;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Both the flag and the target are required. A destroyed target compares equal to
            // null, so following simply stops.
            if (followPosition && targetTransform != null)
            {
                transform.position = targetTransform.position;
            }
        }
    }
}
