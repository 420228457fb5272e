/*
 * Holds the last two progress values given to it. ReportProgress sends the previous value and then
 * the current value through separate float events.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class GenericProgressBar : MonoBehaviour
	{
		[SerializeField]
		private FloatEvent previousProgressReportEvent;
		[SerializeField ]
		private FloatEvent progressReportEvent;

		private float currentProgress;
		private float previousProgress;

		/// <summary>
		/// Reset goes through SetProgress, so the old current value becomes the previous one. From
		/// 0.6, Reset gives previous 0.6 and current 0.
		/// </summary>
		public void Reset ()
		{
			SetProgress (0F);
		}

		public void SetProgress (float value)
		{
			this.previousProgress = this.currentProgress;
			this.currentProgress = value;
		}

		public void ReportProgress ()
		{
			this.previousProgressReportEvent.Invoke (this.previousProgress);
			this.progressReportEvent.Invoke (this.currentProgress);
		}
	}
}
