/*
 * Moves this object in local space at a constant rate each physics step; direction is not
 * normalized, so (2,0,0) at speed 3 travels 6 units per second.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ObjectMover : MonoBehaviour
    {
        [SerializeField]
        private Vector3 direction;
        [SerializeField]
        private float speed;

        private void FixedUpdate()
        {
            this.transform.localPosition += direction * speed * Time.fixedDeltaTime;
        }
    }
}
