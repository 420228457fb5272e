/*
 * Moves this object along a chain of CubicBezierRoute curves in a coroutine, going first to last
 * or last to first. StartMove sets the direction, builds the visiting order in pathIndex and
 * restarts the coroutine. ExecuteMovement then advances tParam each frame by deltaTime times
 * speedModifier and evaluates the current curve. Once RouteCompleted reports the end for that
 * direction, it moves on to the next route.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils.Motion
{
    public class CubicBezierRouteFollower : MonoBehaviour
    {
        [SerializeField]
        private CubicBezierRoute[] routes;

        [SerializeField]
        private float speedModifier;

        private int routeToGo;
        private float tParam;
        private Coroutine movementCr;

        private int directionMultiplier;

        private int[] pathIndex;

        void Awake()
        {
            routeToGo = 0;
            tParam = 0f;
        }

        public void StartMove(bool forward)
        {
            if (forward == true)
            {
                directionMultiplier = 1;
                tParam = 0f;
            }
            else
            {
                directionMultiplier = -1;
                tParam = 1f;
            }

            pathIndex = new int[routes.Length];
            for (int i = 0; i < routes.Length; i++)
            {
                // Backward order reverses the list, so with three routes pathIndex is 2, 1, 0.
                pathIndex[i] = forward ? i : routes.Length - 1 - i;
            }

            // Stopping a running movement first keeps two coroutines from writing the position at
            // once.
            if (movementCr != null)
                StopCoroutine(movementCr);

            movementCr = StartCoroutine(ExecuteMovement());
        }

        private IEnumerator ExecuteMovement()
        {
            int executedRoute = 0;
            do
            {
                // Each route restarts at its own start: t = 0 going forward, or t = 1 going
                // backward, which also runs the curve in reverse.
                tParam = directionMultiplier == -1 ? 1f : 0;
                // Positions are read once per route, so moving the control points mid-route
                // doesn't affect the current pass.
                Vector2 p0 = routes[pathIndex[executedRoute]].ControlPoints[0].position;
                Vector2 p1 = routes[pathIndex[executedRoute]].ControlPoints[1].position;
                Vector2 p2 = routes[pathIndex[executedRoute]].ControlPoints[2].position;
                Vector2 p3 = routes[pathIndex[executedRoute]].ControlPoints[3].position;
                while (!RouteCompleted())
                {
                    tParam += Time.deltaTime * speedModifier * directionMultiplier;

                    // Clamping makes the last frame land exactly on the endpoint so that
                    // RouteCompleted ends the loop.
                    if (tParam > 1)
                        tParam = 1;
                    else if (tParam < 0)
                        tParam = 0;
                    
                    transform.position =
                        Mathf.Pow(1f - tParam, 3f) * p0 +
                        3f * Mathf.Pow(1f - tParam, 2f) * tParam * p1 +
                        3f * (1f - tParam) * Mathf.Pow(tParam, 2f) * p2 +
                        Mathf.Pow(tParam, 3f) * p3;
                    
                    yield return new WaitForEndOfFrame();
                }
                executedRoute++;

            } while (executedRoute < routes.Length);
        }

        private bool RouteCompleted()
        {
            if (directionMultiplier == 1)
                return tParam >= 1f;
            else
                return tParam <= 0f;

        }
    }
}
