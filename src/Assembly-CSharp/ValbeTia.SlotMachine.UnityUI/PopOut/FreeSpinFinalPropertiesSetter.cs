/*
 * Sets up a free-spin result pop-out from the win amount in the first parameter. It swaps between
 * zero-win and non-zero-win object groups and passes the amount to an EventWinPopOutPanel. If no
 * slider is configured, it writes the number immediately.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut {
    public class FreeSpinFinalPropertiesSetter : PropertiesSetter {
        public enum ShowProperties {
            Amount,
        }

        [SerializeField] private bool haveSlider;
        [SerializeField] private GameObject[] zeroWinObjects, nonZeroWinObjects;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            long amount = (long)parameter[0];

            // The zero-win objects are used only when the list has entries. With an empty list, a
            // zero amount shows the non-zero objects instead.
            if ( zeroWinObjects != null && zeroWinObjects.Length != 0 && amount == 0) {
                SetObjectsActivate( zeroWinObjects, true);
                SetObjectsActivate( nonZeroWinObjects, false);
            }else{
                SetObjectsActivate( zeroWinObjects, false);
                SetObjectsActivate( nonZeroWinObjects, true);
            }

            // The pop-out must be an EventWinPopOutPanel; any other type makes this cast throw.
            EventWinPopOutPanel panelControl = (EventWinPopOutPanel)popOutControl;

            panelControl.SetTargetAmount( amount);

            // With a slider, the displayed number is left for the slider to animate; without one,
            // it is set right away.
            if ( haveSlider == false) {
                panelControl.ExecuteSetNumber();
            }
        }

        void SetObjectsActivate( GameObject[] list, bool toActive)
        {
            for (int i = 0; i < list.Length; i++) {
                list[ i].SetActive( toActive);
            }
        }
    }
}
