/*
 * Symbol cell that hides a child glow object on load and suppresses icon animation while the spin
 * manager reports a big win.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Slot2000SymbolManager : SymbolManager
    {
        public GameObject growLight;

        public override void Awake()
        {
            base.Awake();

            var growLightTransform = transform.Find("GrowLight");

            // If there is no GrowLight child, growLight keeps whatever was assigned before and is
            // not hidden.
            if (growLightTransform != null)
            {
                growLight = growLightTransform.gameObject;
                growLight.SetActive(false);
            }
        }

        #region Animation
        public override void AnimateIcon()
        {
            //Don't play animation when the win multiplier is showing
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            base.AnimateIcon();
        }
        #endregion
    }
}
