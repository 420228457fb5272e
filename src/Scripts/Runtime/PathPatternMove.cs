using UnityEngine;

namespace MinoDex
{
    // Moves a fish along its pattern (forward on its own right, turning at turnSpeed degrees a second)
    // until the fish dies.
    public class PathPatternMove : MonoBehaviour
    {
        public float speed;
        public float turnSpeed;
        public bool isDeath;

        private void Update()
        {
            if (isDeath)
            {
                return;
            }

            transform.Rotate(0f, 0f, turnSpeed * Time.deltaTime);
            transform.Translate(Vector3.right * speed * Time.deltaTime);
        }
    }
}
