/*
 * Picks the animation clip for icon 21 when a line shows its special icons, using the scene's spin
 * manager to tell scatter play from normal play.
 */
using System;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class HuatReelLineManager : LineManagerV2
	{
		private HuatReelSpinManager spinManager;

		protected override void Awake()
		{
			// This runs before base.Awake, and DisplaySpecialSlotIcon dereferences it, so a scene
			// without this manager fails there.
			spinManager = UnityEngine.Object.FindObjectOfType<HuatReelSpinManager>();
			base.Awake();
		}

		protected override bool DisplaySpecialSlotIcon(SlotIconManager slotIconManager)
		{
			bool result = false;
			if (!spinManager.IsPlayScatterAnimation())
			{
				if (slotIconManager.Icon == 21)
				{
					slotIconManager.GetSpriteAnimator().Play("21-WildAnimate");
					result = true;
				}
			}
			else if (slotIconManager.Icon == 21)
			{
				slotIconManager.GetSpriteAnimator().Play("21-Animate");
				result = true;
			}
			return result;
		}

		public override void ResetWinInfo()
		{
			base.ResetWinInfo();
		}
	}
}
