/*
 * Reads state from a SlotDataController found in an object array and forwards it through four
 * optional groups of inspector events. Execute takes the controller at the configured index and
 * runs the groups in a fixed order: sub-feature type, next respin, free spin type/mode/remaining
 * count, then win flag and multiplier. Each group skips its work when it is null. The value groups
 * can also skip a zero value when ignoreZero is set.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
	public class SlotDataControllerEventHelper : MonoBehaviour
	{
		[Serializable ]
		public class SubFeatureEvent
		{
			public void Execute (SlotDataController sdc)
			{
				int ft = sdc.GetSubFeatureDataClone.featureType;
				// Fires unless the value is zero and ignoreZero is set. For example, type 0 with
				// ignoreZero true is skipped, and type 3 always fires.
				if (ft != 0 || this.ignoreZero != true) {
					this.fireEvent.Invoke (ft);
				}
			}

			[SerializeField]
			private IntEvent fireEvent;
			[SerializeField]
			private bool ignoreZero;
		}

		[Serializable ]
		public class ReSpinDataEvent
		{
			public void Execute (SlotDataController sdc)
			{
				int val = sdc.GetRespinDataClone.nextRespin;
				if (val != 0 || this.ignoreZero != true) {
					this.fireEvent.Invoke (val);
				}
			}

			[SerializeField]
			private IntEvent fireEvent;
			[SerializeField]
			private bool ignoreZero;
		}

		[Serializable]
		public class FreeSpinDataEvent
		{
			public void Execute (SlotDataController sdc)
			{
				// The free spin clone getter is read separately for each event, and each event is
				// null-checked on its own.
				if (this.freeTypeEvent != null)
					this.freeTypeEvent.Invoke (sdc.GetFreeSpinDataClone.freeType);

				if (this.freeModeEvent != null)
					this.freeModeEvent.Invoke (sdc.GetFreeSpinDataClone.mode);

				if (this.remainingCountEvent != null)
					this.remainingCountEvent.Invoke (sdc.remainingFreeSpinCount);
			}

			[SerializeField]
			private IntEvent freeTypeEvent;
			[SerializeField]
			private IntEvent freeModeEvent;
			[SerializeField]
			private IntEvent remainingCountEvent;
		}

		[Serializable]
		public class WinDataEvent
		{
			public void Execute (SlotDataController sdc)
			{
				if (this.hasWinEvent != null)
					this.hasWinEvent.Invoke (sdc.TotalWin > 0);

				if (this.multiplierEvent != null)
					this.multiplierEvent.Invoke (sdc.Multiplier);
			}

			[SerializeField]
			private BoolEvent hasWinEvent;
			[SerializeField]
			private IntEvent multiplierEvent;
		}


		/// <summary>
		/// Index of the SlotDataController within the parameters array; a different type at that
		/// index makes the cast throw InvalidCastException.
		/// </summary>
		[SerializeField ]
		private int objectParameterTargetIndex;
		[SerializeField]
		private SubFeatureEvent subFeatureEvent;
		[SerializeField]
		private ReSpinDataEvent reSpinDataEvent;
		[SerializeField]
		private FreeSpinDataEvent freeSpinDataEvent;
		[SerializeField]
		private WinDataEvent winDataEvent;

		private SlotDataController slotData;

		public void Execute (object [] parameters)
		{
			// Kept in a field, but it is replaced on every Execute and used only within that call.
			this.slotData = (SlotDataController)parameters [this.objectParameterTargetIndex];
			if (this.subFeatureEvent != null)
				this.subFeatureEvent.Execute (this.slotData);
			if (this.reSpinDataEvent != null)
				this.reSpinDataEvent.Execute (this.slotData);
			if (this.freeSpinDataEvent != null)
				this.freeSpinDataEvent.Execute (this.slotData);
			if (this.winDataEvent != null)
				this.winDataEvent.Execute (this.slotData);
		}

	}
}
