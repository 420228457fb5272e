/*
 * Builds a sequence of big-win tiers for one win. It keeps every configured tier whose ratio does
 * not exceed WinRatio, sorts them by ratio in ascending order, and records each tier's type,
 * trigger amount and duration. The presentation fires each tier type in turn, scheduling the next
 * tier after the current one's duration through Invoke. Collecting cancels the schedule and jumps
 * to the last tier. The amount slider runs for the sum of all tier durations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class ProgressiveBigWinPopOutPanel : BigWinPopOutPanel
    {
        ProgressProperties[] progressPropertieses;
        int progressIndex;

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            List<BinWinProperties> properties = new List<BinWinProperties>();

            for (int i = 0; i < BigWinPropertieses.Length; i++)
            {
                if (BigWinPropertieses[i].ratio <= WinRatio)
                {
                    properties.Add(BigWinPropertieses[i]);
                }
            }

            properties = SortBigWinProperties(properties);
            // With no match, the first configured entry is used even if its ratio exceeds
            // WinRatio, so BigWinPropertieses must not be empty.
            if (properties.Count == 0)
            {
                Debug.LogError("Dint aquired matched big win properties, attempt to use default");
                properties.Add(BigWinPropertieses[0]);
            }

            float totalDuration = 0f;
            progressPropertieses = new ProgressProperties[properties.Count];
            for (int i = 0; i < properties.Count; i++)
            {
                // Each tier's trigger amount is the win scaled to that tier's ratio. For example,
                // WinAmount 5000, WinRatio 25 and tier ratio 10 give 5000 / 25 * 10 = 2000.
                progressPropertieses[i] = new ProgressProperties(properties[i].bigWinType, CalculateTriggerAmount(properties[i].ratio, WinRatio, WinAmount), properties[i].duration);
                totalDuration += properties[i].duration;
            }

            // The slider runs for the combined tier time; for example, tiers of 2 s and 3 s give a
            // 5-second slide.
            SetSliderDuration(totalDuration);
            progressIndex = 0;

            // With manual firing, the caller must call StartProgressiveBigWinPresentation itself
            // after this setup.
            if (!ManualFireBigWinPresentation)
            {
                StartProgressiveBigWinPresentation();
            }
        }

        /// <summary>
        /// This depends on PreActiveSetup having filled progressPropertieses and reset
        /// progressIndex to 0.
        /// </summary>
        public void StartProgressiveBigWinPresentation()
        {
            FireActiveBigWinType(progressPropertieses[progressIndex].bigWinType);
            CancelInvoke("CheckNextBigWin");
            Invoke("CheckNextBigWin", progressPropertieses[progressIndex].duration);
        }

        protected override void OnAmountSliding(long currentAmount)
        {
            base.OnAmountSliding(currentAmount);
        }

        void CheckNextBigWin()
        {
            // At the last tier nothing is rescheduled, so the final tier type stays active.
            if (progressIndex < progressPropertieses.Length - 1)
            {
                progressIndex++;
                FireActiveBigWinType(progressPropertieses[progressIndex].bigWinType);
                CancelInvoke("CheckNextBigWin");
                Invoke("CheckNextBigWin", progressPropertieses[progressIndex].duration);
            }
        }

        protected override void OnCollectButtonClicked()
        {
            base.OnCollectButtonClicked();
            CancelInvoke("CheckNextBigWin");
            // The last tier is fired only if the sequence had not already reached it.
            if (progressIndex != progressPropertieses.Length - 1)
            {
                FireActiveBigWinType(progressPropertieses[progressPropertieses.Length - 1].bigWinType);
            }
        }

        private long CalculateTriggerAmount(float targetRatio, float currentWinRatio, long currentWinAmount)
        {
            // The long is divided by a float, so the math is done in float and truncated to a
            // long.
            return (long)(currentWinAmount / currentWinRatio * targetRatio);
        }

        /// <summary>
        /// A selection sort that empties the input list. For example, ratios [10, 5, 20] come out
        /// as [5, 10, 20]. Because the comparison is strict, of two equal ratios the earlier one is
        /// taken first.
        /// </summary>
        List<BinWinProperties> SortBigWinProperties(List<BinWinProperties> propertieses)
        {
            List<BinWinProperties> sorted = new List<BinWinProperties>();

            while (propertieses.Count != 0)
            {
                int index = 0;
                float minRatio = propertieses[0].ratio;
                for (int i = 0; i < propertieses.Count; i++)
                {
                    if (propertieses[i].ratio < minRatio)
                    {
                        index = i;
                        minRatio = propertieses[i].ratio;
                    }
                }
                sorted.Add(propertieses[index]);
                propertieses.RemoveAt(index);
            }

            return sorted;
        }

        /// <summary>
        /// One tier in the sequence: the type to fire, the win amount it corresponds to, and how
        /// long it stays before the next tier.
        /// </summary>
        public class ProgressProperties
        {
            public BigWinType bigWinType;
            public long triggerAmount;
            public float duration;
            public ProgressProperties(BigWinType bigWinType, long triggerAmount, float duration)
            {
                this.bigWinType = bigWinType;
                this.triggerAmount = triggerAmount;
                this.duration = duration;
            }
        }
    }
}
