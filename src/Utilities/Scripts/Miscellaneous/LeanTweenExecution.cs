/*
 * Tweens this object's local rotation to (0, 0, zEuler) over duration seconds, resetting X and Y
 * to 0.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class LeanTweenExecution : MonoBehaviour
    {
        [SerializeField] private float duration;
        public void ExecuteRotateZ(float zEuler)
        {
            LeanTween.rotateLocal(gameObject, new Vector3(0, 0, zEuler), duration);
        }
    }
}
