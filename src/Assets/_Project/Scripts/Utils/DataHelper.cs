/*
 * Turns the custom key/value data of an MData, passed as the first element of an object array,
 * into inspector-configured events. Execute hands the same dictionary first to the progress
 * operation and then to the value operation. The progress operation clears every Properties entry
 * and then feeds every pair to every entry. An entry fires its float event with fill divided by
 * base. The value operation fires the raw string for each entry whose key matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class MDataHelper : MonoBehaviour
	{
		[Serializable]
		public class ReportProgressOperation
		{
			public void Execute (Dictionary<string, string> customDataDictionary)
			{
				// Clearing first keeps base and fill values from an earlier dictionary out of this
				// call's ratios.
				for (int j = 0; j < this.propertieses.Length; j++) {
					this.propertieses [j].Reset ();
				}
				foreach (KeyValuePair<string, string> keyValuePair in customDataDictionary) {
					for (int k = 0; k < this.propertieses.Length; k++) {
						this.propertieses [k].ApplyProperties (keyValuePair);
					}
				}
			}



			[Serializable]
			public class Properties
			{
                public string baseKey;
				public string fillKey;

				private float baseValue;
				private float fillValue;

				public void ApplyProperties (KeyValuePair<string, string> kvp)
				{
					
					// float.Parse throws on a value that is not a number and reads it using the
					// current culture's format.
					if (kvp.Key == this.baseKey)
						this.baseValue = float.Parse (kvp.Value);
					else if (kvp.Key == this.fillKey) {
						this.fillValue = -1;
						this.fillValue = float.Parse (kvp.Value);
					}

					// This check runs on every pair, not only on matching ones, so the event can
					// fire several times per Execute. Reset leaves fill at 0, so a base of "100"
					// arriving first already fires 0. A fill of "50" then fires 0.5, and each
					// later pair fires 0.5 again.
					if (this.baseValue != 0 && this.fillValue != -1) {
						this.fireEvent.Invoke (this.fillValue / this.baseValue);
					}
				}

				public void Reset ()
				{
					this.baseValue = 0F;
					this.fillValue = 0F;
				}

				[SerializeField]
				private FloatEvent fireEvent = new FloatEvent ();
			}

			[SerializeField]
			private Properties[] propertieses;
		}


		[Serializable]
		public class ReportValueOperation
		{
			public void Execute (Dictionary<string, string> customDataDictionary)
			{
				foreach (KeyValuePair<string, string> kv in customDataDictionary) {
					for (int j = 0; j < this.eventPropertiesses.Length; j++) {
						EventProperties _ep = this.eventPropertiesses [j];
						// Keys must match exactly; when several entries share a key, each one
						// fires, in array order.
						if (_ep.key == kv.Key) {
							_ep.fireEvent.Invoke (kv.Value);
						}
					}
				}
			}

			[Serializable]
			public class EventProperties
			{
				public string key;
				public StringEvent fireEvent;
			}

			[SerializeField]
			private EventProperties[] eventPropertiesses = new EventProperties[ 0 ];
		}

		[SerializeField]
		private ReportProgressOperation reportProgressOperation = new ReportProgressOperation ();
		[SerializeField]
		private ReportValueOperation reportValueOperation = new ReportValueOperation();

		public void Execute (object[] parameter)
		{
			// The cast throws InvalidCastException if element 0 is not an MData.
			SlotDataController.MData _mData = (SlotDataController.MData)parameter [0];
			
			if (this.reportProgressOperation != null)
				this.reportProgressOperation.Execute (_mData.customData);

			if (this.reportValueOperation != null)
				this.reportValueOperation.Execute (_mData.customData);
		}
	}
}
