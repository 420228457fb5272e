/*
 * Moves an object from its start point to destinationReference in a set number of falling hops.
 * Awake precomputes, from the object's position at that moment, one height per bounce where the
 * fall is caught and one landing point per bounce. Execute adds a Rigidbody2D so the object falls.
 * Update snaps it to each height as it passes and launches it toward that bounce's landing point
 * over a random duration. After the last bounce, EndBounce removes the body and snaps the object
 * to the destination.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils.Physics
{
    public class FallBouncer : MonoBehaviour
    {
        [System.Serializable]
        public class BounceDurationProperties
        {
            public float minDuration;
            public float maxDuration;

            public float GetRandomized()
            {
                return UnityEngine.Random.Range(minDuration, maxDuration);
            }
        }

        [SerializeField]
        private int bounceTimes;

        [SerializeField]
        private BounceDurationProperties[] bounceDurationPropertieses;

        [SerializeField]
        private Transform destinationReference;

        private Rigidbody2D rigidBody;
        private float[] bounceYTriggerValue;
        private Vector2[] bounceDestinateValue;
        private int targetBounceIndex;

        private bool bouncing;

        void Awake()
        {
            // Each bounce reads its duration range by its own index, so the array needs one entry
            // per bounce.
            if (bounceDurationPropertieses.Length != bounceTimes)
                Debug.LogError("Please make sure bounce duration properties had the same count with bounceTimes!");

            CalculateBounceTriggerValue();
        }

        public void Execute()
        {
            rigidBody = this.gameObject.AddComponent<Rigidbody2D>();

            targetBounceIndex = 0;
            bouncing = true;
        }

        /// <summary>
        /// Calculate value which will trigger bounce.
        /// </summary>
        private void CalculateBounceTriggerValue()
        {
            // The vertical distance is cut into bounceTimes + 1 equal steps and the horizontal
            // distance into bounceTimes. Start (0,10), destination (4,0) and bounceTimes 4 give a
            // y step of -2 and an x step of 1. Triggers then sit at y 8, 6, 4 and 2, with landing
            // points (1,6), (2,4), (3,2) and (4,0), so the last landing point is the destination.
            float triggerValue = (destinationReference.position.y - transform.position.y) / (bounceTimes + 1);
            float xValue = (destinationReference.position.x - transform.position.x) / bounceTimes;
            bounceYTriggerValue = new float[bounceTimes];
            bounceDestinateValue = new Vector2[bounceTimes];
            for (int i = 0; i < bounceTimes; i++)
            {
                bounceYTriggerValue[i] = transform.position.y + triggerValue * (i + 1);
                bounceDestinateValue[i] = new Vector2(transform.position.x + xValue * (i + 1), transform.position.y + triggerValue * (i + 2));
            }
        }

        private void Update()
        {
            if (!bouncing)
                return;
            if (targetBounceIndex >= bounceYTriggerValue.Length)
                return;

            // Triggers are consumed in order, at most one per frame. Snapping to the trigger
            // height first makes each launch start from the precomputed point.
            if (transform.position.y <= bounceYTriggerValue[targetBounceIndex])
            {
                transform.position = new Vector3(transform.position.x, bounceYTriggerValue[targetBounceIndex], transform.position.z);
                var bounceDurations = bounceDurationPropertieses[targetBounceIndex].GetRandomized();
                rigidBody.velocity = CalculateBounceForce(bounceDestinateValue[targetBounceIndex], bounceDurations);
                targetBounceIndex++;

                // No trigger follows the last bounce, so EndBounce is scheduled after that hop's
                // flight time; CancelInvoke keeps a single pending call.
                if (targetBounceIndex >= bounceTimes)
                {
                    CancelInvoke("EndBounce");
                    Invoke("EndBounce", bounceDurations);
                }
            }
        }

        private void EndBounce()
        {
            bouncing = false;
            Destroy(rigidBody);
            transform.position = destinationReference.position;
        }

        /// <summary>
        /// Solves d = v·t + ½·g·t² for v on each axis, with no gravity term on x. For d = (1, -2),
        /// t = 0.5 and gravity -9.81, the result is v = (2, -1.5475).
        /// </summary>
        private Vector3 CalculateBounceForce(Vector2 targetPosition, float time)
        {
            float gravity = UnityEngine.Physics.gravity.y;
            var displacement = targetPosition - new Vector2(transform.position.x, transform.position.y);

            Vector3 velocityOutput = new Vector2(displacement.x / time, displacement.y / time + 0.5f * -gravity * time);

            return velocityOutput;
        }
    }
}
