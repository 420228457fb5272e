/*
 * Holds the control points of a cubic Bézier curve that CubicBezierRouteFollower reads. When
 * drawGizmos is on, it draws the curve in the Scene view as small spheres, plus the two handle
 * lines.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils.Motion
{
    public class CubicBezierRoute : MonoBehaviour
    {
        [SerializeField]
        private Transform[] controlPoints;

        [SerializeField]
        private bool drawGizmos;

        public Transform[] ControlPoints
        {
            get
            {
                return controlPoints;
            }
        }

        private Vector2 gizmosPosition;

        private void OnDrawGizmos()
        {
            if (!drawGizmos)
                return;

            if (controlPoints == null)
                return;

            // Only the first four points are used, and with fewer than four the indexing below
            // would go out of range, so nothing is drawn.
            if (controlPoints.Length < 4)
                return;
            
            // Sampling t from 0 in steps of 0.025 places about forty spheres along the curve.
            for (float t = 0; t <= 1; t += 0.025f)
            {
                // Bernstein weights (1-t)^3, 3(1-t)^2 t, 3(1-t)t^2 and t^3; at t = 0.5 they are
                // 0.125, 0.375, 0.375 and 0.125.
                gizmosPosition = (Mathf.Pow(1f - t, 3f) * controlPoints[0].position +
                         3f * Mathf.Pow(1f - t, 2f) * t * controlPoints[1].position +
                         3f * (1f - t) * Mathf.Pow(t, 2f) * controlPoints[2].position +
                         Mathf.Pow(t, 3f) * controlPoints[3].position);

                Gizmos.DrawSphere(gizmosPosition, 0.025f);
            }
            Gizmos.DrawLine(new Vector2(controlPoints[0].position.x, controlPoints[0].position.y), new Vector2(controlPoints[1].position.x, controlPoints[1].position.y));
            Gizmos.DrawLine(new Vector2(controlPoints[2].position.x, controlPoints[2].position.y), new Vector2(controlPoints[3].position.x, controlPoints[3].position.y));
        }
    }
}
