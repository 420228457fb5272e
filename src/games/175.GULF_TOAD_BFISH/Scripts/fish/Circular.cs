using UnityEngine;

namespace MinoDex.BranoNex
{
    // Turns a fish around its own centre at a steady speed (degrees a second).
    public class Circular : MonoBehaviour
    {
        public float speed = 90f;

        private void Update()
        {
            transform.Rotate(0f, 0f, speed * Time.deltaTime);
        }
    }
}
