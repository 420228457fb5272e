/*
 * Picks an auto-spin hit delay based on the slot machine's current win ratio and passes it to the
 * controller. The entry chosen is the one with the highest threshold that the ratio has reached;
 * when none qualifies, the controller is left unchanged.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;

    public class WinRatioAutoSpinHitDelayExecutor : MonoBehaviour
    {
        [System.Serializable]
        public class DelayProperties
        {
            public float targetWinRate;
            public float delayDuration;
        }

        [SerializeField] DelayProperties[] delayPropertiesList = default;
        [SerializeField] SlotMachineController slotController = default;

        void Awake()
        {
            if (this.slotController == null)
                this.slotController = FindObjectOfType<SlotMachineController>();
        }

        public void Execute()
        {
            int selectedIndex = -1;
            // Starting at 0 means entries with negative thresholds can never be selected.
            float selectedTargetWinRate = 0f;
            var currentWinRate = this.slotController.SlotDataHandler.WinRatio;

            for (int i = 0; i < this.delayPropertiesList.Length; i++)
            {
                // For entries (1.0, 0.5s), (2.0, 1.0s) and (5.0, 2.0s), a ratio of 3.2 selects 2.0
                // and a delay of 1.0s; on equal thresholds the later entry wins, because of the >=
                // comparison.
                if (currentWinRate >= this.delayPropertiesList[i].targetWinRate &&
                    this.delayPropertiesList[i].targetWinRate >= selectedTargetWinRate)
                {
                    selectedTargetWinRate = this.delayPropertiesList[i].targetWinRate;
                    selectedIndex = i;
                }
            }

            // With a ratio below every threshold, for example 0.8 above, no update is made and the
            // previous delay stays in effect.
            if (selectedIndex != -1)
                this.slotController.UpdateAutoSpinHitDelay(this.delayPropertiesList[selectedIndex].delayDuration);
        }
    }
}
