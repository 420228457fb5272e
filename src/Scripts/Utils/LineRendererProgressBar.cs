/*
 * Shows progress by trimming a LineRenderer's point list. Awake captures the full set of points as
 * the default path, taking them from the renderer or, if it has none, from the reference objects'
 * local positions. UpdateProgress records the old and new progress and emits the default points
 * between them. Callers then step ApplyLineRendererPointsBasedOnCurrentProgress with a 0..1 ratio
 * to interpolate between the two values. The renderer then shows the matching prefix of points, or
 * reversed points from the end when inverse activation is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	/// <summary>
	/// using LineRenderer to display the progress
	/// </summary>
	public class LineRendererProgressBar : MonoBehaviour
	{
		[SerializeField]
		private LineRenderer lineRenderer;
		[SerializeField ]
		private bool inverseActivation;
		[SerializeField]
		private Vector3ArrayEvent onProgressUpdated;
		[SerializeField]
		private UnityEvent onProgressCompleted;
		// for making position list
		[SerializeField]
		private GameObject[] pointObjectRefs;

		private Vector3[] defaultPoints;
		private float lastProgress;
		private float currentProgress;
		private float presentingProgress;

		private void Awake ()
		{
			if (this.lineRenderer == null)
				this.lineRenderer = GetComponent<LineRenderer> ();
			if (this.lineRenderer == null) {
				Debug.LogError ("on " + this.gameObject + " -> LineRendererProgressBar : lineRendererComponent is missing!");
				return;
			}

			// Reference objects are used only when the renderer has no preset positions; each one
			// gives its local position.
			if (this.lineRenderer.positionCount == 0) {
				this.lineRenderer.positionCount = pointObjectRefs.Length;
				for (int i = 0; i < this.lineRenderer.positionCount; i++) {
					this.lineRenderer.SetPosition (i, this.pointObjectRefs [i].transform.localPosition);
				}
			}

			// This copy of the full path lets later trimming be undone by ResetProgress.
			this.defaultPoints = new Vector3[ this.lineRenderer.positionCount ];
			for (int i = 0; i < this.lineRenderer.positionCount; i++) {
				this.defaultPoints [i] = this.lineRenderer.GetPosition (i);
			}
			this.ResetProgress ();
		}

		public void ResetProgress ()
		{
			this.lastProgress = 0F;
			this.currentProgress = 0F;

			this.lineRenderer.positionCount = this.defaultPoints.Length;

			this.lineRenderer.SetPositions (this.defaultPoints);
		}

		/// <summary>
		/// 由外部進度，updateProgress 接收  0~1 的進度。
		/// </summary>
		public void UpdateProgress (float targetProgress)
		{
			this.lastProgress = this.currentProgress;
			this.currentProgress = targetProgress;

			// Repeating the same progress, such as 0.5 twice, emits nothing.
			if (this.lastProgress == this.currentProgress)
				return;

			// get points instance
			Vector3[] points = this.GetPointsBasedOnProgress (this.lastProgress, targetProgress);
			// trigger event
			this.onProgressUpdated.Invoke (points);
		}

		public void ApplyLineRendererPointsBasedOnCurrentProgress(float progressRatio)
		{
			this.presentingProgress = progressRatio;
			// With last 0.2, current 0.6 and ratio 0.5, the line shows 0.4 of the path.
			this.ApplyLineRendererPoints (Mathf.Lerp (this.lastProgress, this.currentProgress, progressRatio));

			// Reaching ratio 1 clears the presenting value; completion fires only when the current
			// progress has reached 1.
			if (progressRatio >= 1) {
				this.presentingProgress = 0;
				if (this.currentProgress >= 1)
					this.onProgressCompleted.Invoke ();
			}
		}

		private void ApplyLineRendererPoints (float progressRatio)
		{
			Vector3[] targetPositions;

			if (this.inverseActivation) {
                // With 10 points and progress 0.3, this takes RoundToInt(7) = 7 points from the
                // end in reverse order (indices 9 down to 3). Without inversion it takes the first
                // 3. RoundToInt rounds halves to even, so 2.5 gives 2.
                targetPositions = new Vector3[Mathf.RoundToInt((1F - progressRatio) * this.defaultPoints.Length)];
				for (int i = 0; i < targetPositions.Length; i++) {
					targetPositions [i] = this.defaultPoints [this.defaultPoints.Length - 1 - i];
				}
			} else {
                targetPositions = new Vector3[Mathf.RoundToInt(progressRatio * this.defaultPoints.Length)];
				for (int i = 0; i < targetPositions.Length; i++) {
					targetPositions [i] = this.defaultPoints [i];
				}
			}

			this.lineRenderer.positionCount = targetPositions.Length;
			this.lineRenderer.SetPositions (targetPositions);
		}

		/// <summary>
		/// Gets the points based on progress.
		/// </summary>
		/// <returns>The points based on progress.</returns>
		/// <param name="startProgress">Start progress.</param>
		/// <param name="endProgress">End progress.</param>
		private Vector3[] GetPointsBasedOnProgress (float startProgress, float endProgress)
		{
            // The range is inclusive and indices past the end are dropped. With 10 points, 0.2→0.5
            // gives indices 2..5 (4 points); an end of 1.0 gives e = 10, which is skipped.
            // Decreasing progress leaves s above e and returns an empty array.
            int s = Mathf.RoundToInt(startProgress * this.defaultPoints.Length);
            int e = Mathf.RoundToInt(endProgress * this.defaultPoints.Length);

			List<Vector3> targetPoints = new List<Vector3> ();
			for (int i = s; i <= e; i++) {
				if (i < this.defaultPoints.Length) {
					targetPoints.Add (this.defaultPoints [i]);
				}
			}
			return targetPoints.ToArray ();
		}
	}

}
