/*
 * Exposes a Rigidbody2D's velocity and body type to Unity events; a Static body does not move
 * under physics, and SetToDynamic returns it to simulation.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RigidBody2DHelper : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody2D rigidbody;

        /// <summary>
        /// Only x and y of the Vector3 are used when Unity converts it to a Vector2.
        /// </summary>
        public void SetVelocity(Vector3 velocity)
        {
            this.rigidbody.velocity = velocity;
        }

        public void SetToStatic()
        {
            this.rigidbody.bodyType = RigidbodyType2D.Static;
        }

        public void SetToDynamic()
        {
            this.rigidbody.bodyType = RigidbodyType2D.Dynamic;
        }
    }
}
