/*
 * Shows a lock marker that follows a target Transform through FollowTransform and sets the
 * Animator's IsLock flag. CancelLock stops position following and clears the flag but leaves the
 * object active and the follower enabled.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class LockShootIndicator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private FollowTransform transformFollower;

        public void Lock(Transform targetTransform)
        {
            gameObject.SetActive(true);
            transformFollower.SetTargetTransform(targetTransform);
            transformFollower.SetFollowPosition(true);
            transformFollower.enabled = true;

            animator.SetBool("IsLock", true);
        }

        public void CancelLock()
        {
            transformFollower.SetFollowPosition(false);
            animator.SetBool("IsLock", false);
        }
    }
}
