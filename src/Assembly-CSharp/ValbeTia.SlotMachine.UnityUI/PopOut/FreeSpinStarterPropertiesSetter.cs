using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut {
    /// <summary>
    /// Writes the current free-spin multiplier and remaining free-spin count, taken from a
    /// SlotDataController in the first parameter, into image-based or plain text fields.
    /// </summary>
    public class FreeSpinStarterPropertiesSetter : PropertiesSetter {
        public enum ShowProperties {
            Count, Multiplier,
        }

        [SerializeField] private Utils.ImageTextHandler multiplierText;
        [SerializeField] private Utils.ImageTextHandler countText;

        [SerializeField] private Text   countUIText;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            SlotDataController dataController = (SlotDataController)parameter[ 0];

            // The multiplier is written only if its handler is assigned; otherwise it is skipped.
            if ( multiplierText != null) {
                multiplierText.SetText( dataController.currentFreeSpinMultiplier.ToString());
            }

            // If there is no image-text handler for the count, the count goes to the plain Text
            // field instead.
            if ( countText != null) {
                countText.SetText( dataController.remainingFreeSpinCount.ToString());
            }else{
                countUIText.text = dataController.remainingFreeSpinCount.ToString();
            }
        }
    }
}
