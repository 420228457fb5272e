/*
 * Positions a lock marker and drives its Animator through one bool parameter, set true by Lock and
 * false by CancelLock.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class AutoShootLockIndicator : MonoBehaviour
    {
        [SerializeField]
        private string lockParam = "isLock";
        [SerializeField]
        private Animator animator;

        public void SetPos(Vector3 pos)
        {
            transform.position = pos;
        }

        public void Lock()
        {
            animator.SetBool(lockParam, true);
        }

        public void CancelLock()
        {
            animator.SetBool(lockParam, false);
        }
    }
}
