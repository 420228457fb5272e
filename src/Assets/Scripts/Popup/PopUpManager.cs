/*
 * Keeps a static reference to the most recently enabled popup manager, cleared on disable, and
 * toggles the loading indicator: hiding popups when loading starts and re-enabling setting and
 * help buttons when it ends.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public abstract class PopUpManager : MonoBehaviour
	{
		protected static PopUpManager instance;

		protected virtual void OnEnable ()
		{
			instance = this;
		}
		protected virtual void OnDisable ()
		{
			instance = null;
		}

		public static PopUpManager GetInstance ()
		{
			return instance;
		}

		public virtual void LoadingScreen (bool Condition)
		{
			if (Condition) {
				SM_TopUIBarManager.Instance.HideAllPopUp ();
				LoadingIndicatorManager.Show ();
			} else {
				SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
				LoadingIndicatorManager.Hide ();
			}
		}
	}
}
