/*
 * Shakes a transform around a stored origin for a short time. StartShake records the current
 * position, in local or world space as useLocal picks, and sets the shake strength; Update then
 * moves the object to a random offset from that origin each frame while the strength shrinks.
 * StopShake ends the shake at once and, through Reset, puts the object back at the stored origin.
 */
using UnityEngine;

namespace ValbeTia.Quest.UI
{
    public class Shake : MonoBehaviour
    {

        [SerializeField]
        private Vector3 factor = new Vector3(1,1,1);
        [SerializeField]
        private float shakeDecay;
        [SerializeField]
        private float shakeItensity;

        [SerializeField]
        private bool useLocal;

        private Vector3 originPosition;
        private float currentShakeItensity;

        private float startShakeTime;
        public float StartShakeTime
        {
            get { return startShakeTime; }
        }

        // Update is called once per frame
        void Update()
        {
            if (currentShakeItensity > 0)
            {
                // The offset is a random point inside a sphere whose radius is the current
                // strength, scaled on each axis by factor, so a zero factor component pins that
                // axis.
                Vector3 randomFactor = Random.insideUnitSphere * currentShakeItensity;
                Vector3 finalFactor = new Vector3(factor.x * randomFactor.x, factor.y *  randomFactor.y, factor.z * randomFactor.z);
                Vector3 newPosition = originPosition + finalFactor;

                if (useLocal)
                {
                    transform.localPosition = newPosition;
                }
                else
                {
                    transform.position = newPosition;
                }

                // Linear decay: with shakeItensity 1 and shakeDecay 2 the shake lasts about 0.5 s.
                // When it ends the last offset stays in place, so Reset or StopShake is needed to
                // return to the origin.
                currentShakeItensity -= shakeDecay * Time.deltaTime;
            }
        }

        public void StartShake()
        {
            startShakeTime = Time.time;

            // The origin must be read in the same space Update and Reset write to.
            originPosition = useLocal ? transform.localPosition : transform.position;
            currentShakeItensity = shakeItensity;
        }

        /// <summary>
        /// Restores the origin saved by the latest StartShake; before any StartShake that origin is
        /// the zero vector.
        /// </summary>
        public void Reset()
        {
            if (useLocal)
            {
                transform.localPosition = originPosition;
            }
            else
            {
                transform.position = originPosition;

            }
        }

        public void StopShake()
        {
            currentShakeItensity = 0f;
            Reset();
        }
    }
}
