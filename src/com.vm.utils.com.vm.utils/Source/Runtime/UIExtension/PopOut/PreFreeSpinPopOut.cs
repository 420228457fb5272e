/*
 * Popout shown before free spins. Setup reads a cloned pre-free-spin data object from the data
 * controller passed at index 0, and a notify passes response data at index 0. Both go to empty
 * virtual hooks meant for subclasses.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
	public class PreFreeSpinPopOut : PopOutPanel 
	{
		protected override void ExecutePreActiveSetup (object[] parameters)
		{
			base.ExecutePreActiveSetup (parameters);
			SlotDataController.PreFreeSpinData data = ((SlotDataController)parameters [0]).GetPreFreeSpinDataClone;
			ExecuteSetupPreFreeSpinPopOut (data);
		}

		protected override void ExecuteNotifyPopOut (object[] parameters)
		{
			base.ExecuteNotifyPopOut (parameters);
			ExecuteHandlePreFreeSpinResponse ((SlotDataController.PreFreeSpinData)parameters [0]);
		}

		public void SendRequest(int parameter)
		{
			// Sends the choice through the base string channel as "SendRequest/" followed by the
			// number.
			FireCustomStringFunction ("SendRequest/" + parameter);
		}

		protected virtual void ExecuteSetupPreFreeSpinPopOut(SlotDataController.PreFreeSpinData data)
		{

		}

		protected virtual void ExecuteHandlePreFreeSpinResponse(SlotDataController.PreFreeSpinData data)
		{

		}
	} 
}
