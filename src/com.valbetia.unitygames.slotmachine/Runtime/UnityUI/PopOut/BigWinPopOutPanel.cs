/*
 * Turns a win into a big-win presentation: the pre-active setup reads the win ratio and amount,
 * picks the big-win tier whose trigger ratio fits, and sets the amount as the panel's target. The
 * chosen tier is added to the state reports and can be sent as an "Active_" event through the
 * state trigger handler.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BigWinPopOutPanel : EventWinPopOutPanel
    {
        [System.Serializable]
        public class BinWinProperties
        {
            public BigWinType bigWinType;
            public float ratio; // A big win triggering ratio was set
            public float duration; // After a period of time it will be forced to end
        }

        [SerializeField] BinWinProperties[] bigWinPropertieses;
        [SerializeField] bool manualFireBigWinPresentation;

        float winRatio;
        long winAmount;
        BigWinType currentBigWinType;

        protected BinWinProperties[] BigWinPropertieses { get { return bigWinPropertieses; } }
        protected bool ManualFireBigWinPresentation { get { return manualFireBigWinPresentation; } }
        protected float WinRatio { get { return winRatio; } }
        protected long WinAmount { get { return winAmount; } }

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // parameters[0] must hold a boxed float and parameters[1] a boxed long, because
            // unboxing casts need the exact type.
            winRatio = (float)parameters[0];
            currentBigWinType = IdentifyBigWin(winRatio);
            winAmount = (long)parameters[1];

            SetTargetAmount(winAmount);
        }

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();

            ReportState("PreActivePanel/Target:" + currentBigWinType);
        }

        public void FireActiveCurrentBigWinType()
        {
            FireActiveBigWinType(currentBigWinType);
        }

        public float GetWinTriggerRatio(BigWinType targetType)
        {
            // The first entry with a matching type wins, and a missing type logs an error and
            // returns 0.
            for (int i = 0; i < bigWinPropertieses.Length; i++)
                if (bigWinPropertieses[i].bigWinType == targetType)
                    return bigWinPropertieses[i].ratio;

            Debug.LogError("Returning default value for big win popout");
            return 0f;
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
            ReportState("ActivePanel/Target:" + currentBigWinType);
        }

        /// <summary>
        /// Picks the highest trigger ratio not above the given ratio, with later entries winning
        /// ties. With ratios 10, 20 and 50, a ratio of 25 picks the 20 entry, while a ratio of 5
        /// matches none and falls back to entry 0.
        /// </summary>
        BigWinType IdentifyBigWin(float ratio)
        {
            float largestRatio = 0;
            int targetRatioIndex = 0;

            for (int i = 0; i < bigWinPropertieses.Length; i++)
                if ((ratio >= bigWinPropertieses[i].ratio) && bigWinPropertieses[i].ratio >= largestRatio)
                {
                    largestRatio = bigWinPropertieses[i].ratio;
                    targetRatioIndex = i;
                }

            return bigWinPropertieses[targetRatioIndex].bigWinType;
        }

        protected void FireActiveBigWinType(BigWinType targetBigWin)
        {
            // The event name is "Active_" followed by the enum's name, such as "Active_" plus the
            // current tier.
            stateTriggerHandler.TriggerEvent("Active_" + targetBigWin);
        }
    }
}
