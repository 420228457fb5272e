/*
 * While shaking, jitters the object's local position every frame by a random offset of radius
 * magnitude around the position saved when the shake began. ShakeLoop starts an open shake,
 * StopLoop ends it and restores that position, and Shake runs one timed shake through both.
 */
using UnityEngine;

namespace MinoDex
{
    // Shakes the object it sits on (the camera) around its resting place while a bomb explodes.
    public class ShakeCamera : MonoBehaviour
    {
        public float magnitude = 0.1f;
        public float shakeTime = 0.5f;

        private bool isShaking;
        private Vector3 restPosition;

        public void ShakeLoop()
        {
            if (!isShaking)
            {
                restPosition = transform.localPosition;
                isShaking = true;
            }
        }

        // One shake of shakeTime seconds.
        public void Shake()
        {
            ShakeLoop();
            // Cancelling first restarts the timer on a repeat call, so the shake ends shakeTime
            // after the latest call.
            CancelInvoke("StopLoop");
            Invoke("StopLoop", shakeTime);
        }

        public void StopLoop()
        {
            if (isShaking)
            {
                isShaking = false;
                transform.localPosition = restPosition;
            }
        }

        private void Update()
        {
            if (isShaking)
            {
                Vector2 offset = Random.insideUnitCircle * magnitude;
                transform.localPosition = restPosition + new Vector3(offset.x, offset.y, 0f);
            }
        }
    }
}
