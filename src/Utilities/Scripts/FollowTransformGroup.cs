/*
 * Follows the first non-null transform in a fallback list. When that target is destroyed, the
 * component picks the first survivor again, and it disables itself once none remain.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FollowTransformGroup : MonoBehaviour
    {
        [SerializeField] private Transform[] transformsToFollow;

        private Transform currentTarget = null;

        private void Awake()
        {
            currentTarget = AcquireNextTransform();
        }


        // Update is called once per frame
        void Update()
        {
            if (currentTarget != null)
            {
                transform.position = currentTarget.position;
            }
            else
            {
                // No position is copied on the switching frame. Example: with [A, B, C] and A
                // destroyed, B is followed from the next frame.
                currentTarget = AcquireNextTransform();
                if (currentTarget == null)
                {
                    enabled = false;
                }
            }
        }

        private Transform AcquireNextTransform()
        {
            // The scan always starts at index 0, so array order decides the priority.
            for (var i = 0; i < transformsToFollow.Length; i++)
            {
                if (transformsToFollow[i] != null)
                {
                    return transformsToFollow[i];
                }
            }

            return null;
        }
    }
}
