/*
 * Moves this object along a polyline of points in a fixed time, at constant speed over the whole
 * path. Awake splits the path into segments and records where each starts and how much it covers
 * as fractions of the total length. Travel restarts the clock, and FixedUpdate turns elapsed time
 * into overall progress, finds the segment that progress falls in and interpolates within it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class PointsTravelHelper : MonoBehaviour
    {
        [SerializeField]
        private Transform[] points;
        [SerializeField]
        private float duration;

        private ProgressProperties[] progressPropertieses;
        private bool traveling;
        private float durationCounter;

        private void Awake()
        {
            // Example: segment lengths 3 and 1 give a total of 4, so segment 0 starts at 0 and
            // covers 0.75, and segment 1 starts at 0.75 and covers 0.25.
            float totalDistance = 0f;
            for (int i = 0; i < points.Length - 1; i++)
            {
                totalDistance += Vector3.Distance(points[i].position, points[i + 1].position);
            }

            // Point positions are captured here, so moving the points later changes the path only
            // for the final snap, which reads the last point's live position.
            this.progressPropertieses = new ProgressProperties[points.Length - 1];

            float usedDistance = 0f;

            for (int i = 0; i < points.Length - 1; i++)
            {
                float curDistance = Vector3.Distance(points[i].position, points[i + 1].position);

                this.progressPropertieses[i] = new ProgressProperties(
                    points[i].position, 
                    points[i + 1].position, 
                    usedDistance / totalDistance, 
                    curDistance / totalDistance
                    );

                usedDistance += curDistance;
            }
        }

        public void Travel()
        {
            this.traveling = true;
            // Does not move the object itself; the next physics step places it on the path.
            this.durationCounter = 0f;
        }

        private void FixedUpdate()
        {
            if (!this.traveling)
            {
                return;
            }

            // The step that reaches duration still interpolates with progress clamped to 1; the
            // following step snaps exactly onto the last point and ends travel.
            if (this.durationCounter >= duration)
            {
                this.traveling = false;
                this.transform.position = points[points.Length - 1].position;

                return;
            }

            this.durationCounter += Time.fixedDeltaTime;
            float normalizeProgress = this.durationCounter / duration;

            if(normalizeProgress >= 1f)
            {
                normalizeProgress = 1f;
            }

            ProgressProperties progressProperties = GetProgressProperties(normalizeProgress);

            // Local fraction within the segment: at progress 0.9 in the example above, (0.9 -
            // 0.75) / 0.25 = 0.6 of the way along the second segment.
            this.transform.position = Vector3.Lerp(
                progressProperties.startPoint, 
                progressProperties.endPoint, 
                (normalizeProgress- progressProperties.startProgressRatio) / progressProperties.progressProportion);
        }

        private ProgressProperties GetProgressProperties(float progress)
        {
            // Scans from the last segment down and returns the first whose start is not past the
            // progress; since segment 0 starts at 0, any non-negative progress finds one.
            for(int i = this.progressPropertieses.Length -1; i >=0; i--)
            {
                if (progress >= this.progressPropertieses[i].startProgressRatio)
                {
                    return this.progressPropertieses[i];
                }
            }

            return null;
        }

        /// <summary>
        /// One precomputed segment: its endpoints, plus its start and its length as fractions of
        /// the total path.
        /// </summary>
        public class ProgressProperties
        {
            public Vector3 startPoint;
            public Vector3 endPoint;
            public float startProgressRatio;
            public float progressProportion;

            public ProgressProperties(Vector3 startPoint, Vector3 endPoint, float startProgressRatio, float progressProportion)
            {
                this.startPoint = startPoint;
                this.endPoint = endPoint;
                this.startProgressRatio = startProgressRatio;
                this.progressProportion = progressProportion;
            }
        }
    }
}
