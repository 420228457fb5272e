/*
 * Moves the indicator to the given world position and replays the named Animator state there on
 * each DoClick call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class ClickIndicator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private string animationKey;

        public void DoClick(Vector3 position)
        {
            transform.position = position;
            animator.Play(animationKey);
        }
    }
}
