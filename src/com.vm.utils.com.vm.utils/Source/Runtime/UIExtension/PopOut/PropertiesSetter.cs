/*
 * Abstract hook that applies parameters to a pop-out. PopOutPanel calls SetProperties during
 * pre-active setup, and it forwards to the subclass's ExecuteSetProperties.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
	public abstract class PropertiesSetter : MonoBehaviour
	{
		public void SetProperties(PopOutBase popOutControl, object[] parameter)
		{
			ExecuteSetProperties (popOutControl, parameter);
		}

		protected abstract void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter);
	} 
}
