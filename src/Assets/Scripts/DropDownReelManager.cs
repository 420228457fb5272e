/*
 * Forwards the free-spin, bonus and jackpot reel animations to the SlotIconManager on the same
 * GameObject, and plays a free-spin wild animation only when that manager's icon value matches.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
	{
	public class DropDownReelManager : BaseReelManager 
	{
		public bool slotReelsStop = false;
		float originalReelsPosition;
		float stopReelsPosition;

		LTDescr moveReel;

		public override void StartFreeSpinsReelAnimation()
		{
			GetComponent <SlotIconManager> ().AnimateFreeSpinIcon();
		}

		public override void StartBonusReelAnimation()
		{
			GetComponent <SlotIconManager> ().AnimateBonusIcon();
		}

		public override void StartJackpotReelAnimation()
		{
			GetComponent <SlotIconManager> ().AnimateJackpotIcon();
		}

        /// <summary>
        /// Does nothing unless the sibling SlotIconManager's Icon is exactly 301.
        /// </summary>
        public void ShowFreeSpinWild() {
            if (GetComponent<SlotIconManager>().Icon == 301)
            {
                GetComponent<SlotIconManager>().AnimateFreeSpinWildIcon();
            }
        }
	}
}
