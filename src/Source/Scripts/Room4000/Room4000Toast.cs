/*
 * Extends the toast for Room4000 by showing and hiding two sets of win objects through their
 * scale, and then deferring to the base toast logic. Both sets are collapsed to zero scale on
 * Start and whenever the reels spin. When all win lines play, the win objects are restored to unit
 * scale, and the win amount objects are stretched to 1.4 by 1.7. A single win line hides only the
 * win objects, so the amounts stay visible.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Component
{
    public class Room4000Toast : SlotGameToastV2
    {
        public GameObject[] winObjects;
        public GameObject[] winAmountObjects;
        protected override void Start()
        {
            base.Start();
            for (int i = 0; i < winObjects.Length; i++)
            {
                // A zero scale hides the object while it stays active.
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
        }

        public override void IsAllWinLinePlay()
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(1, 1, 1);
            }
            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(1.4f, 1.7f, 1f);
            }
            // The toasts are cleared only outside a big win and while the toast is in WINING mode.
            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
            {
                toastAttribute.DisableAllToast();
            }
        }

        public override void IsWinLinePlay(WinningLine line)
        {
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
            // Only the win objects are hidden here, so any amounts already shown stay visible
            // during single-line playback.
            base.IsWinLinePlay(line);
        }

		public override void IsSpingningNow(bool starting, int reelIndex)
		{
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
            for (int i = 0; i < winAmountObjects.Length; i++)
            {
                winAmountObjects[i].transform.localScale = new Vector3(0, 0, 0);
            }
			// Both sets are hidden before the base spin handling runs.
			base.IsSpingningNow(starting, reelIndex);
		}
    }
}
