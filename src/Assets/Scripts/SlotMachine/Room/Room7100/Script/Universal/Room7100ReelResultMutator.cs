/*
 * Converts reel results between the grid of reelCount reels by rowCount rows and a flat layout
 * with one single-symbol column per cell. The flat layout lists cells reel by reel, with rows in
 * reverse order. Results, locations and reel counts are converted in matching directions so that
 * the forward and reverse mappings undo each other. In free-spin mode every method passes its
 * input through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    /// <summary>
    /// Some extra spinV2 provides fake stop symbols for assistating precision payin generation algo
    /// </summary>
    public class Room7100ReelResultMutator : ReelResultDataMutator
    {
        [SerializeField] private int rowCount = 4;
        [SerializeField] private int reelCount = 5;
        private bool freeSpinMode;

        public void SetFreeSpinMode(bool isFreeSpin)
        {
            freeSpinMode = isFreeSpin;
        }

        public override ReelResultData MutateReelData(ReelResultData originalData)
        {
            if (freeSpinMode)
            {
                return originalData;
            }

            // This local reelCount is the number of data sets, not the field of the same name.
            var reelCount = originalData.GetTotalDataCount();
            var mutatedDatas = new ReelResultData.ReelData[reelCount];
            for (int i = 0; i < reelCount; i++)
            {
                var symbolIdList = new List<int[]>();
                var originalReelData = originalData.GetReelData(i);
                for (int j = 0; j < originalReelData.symbolIds.Length; j++)
                {
                    // Rows are read from last to first. Reel 0 with rows {a,b,c,d} becomes entries
                    // d, c, b, a.
                    for (int k = originalReelData.symbolIds[j].Length - 1; k >= 0; k--)
                    {
                        symbolIdList.Add(new int[]
                        {
                            originalReelData.symbolIds[j][k]
                        });
                    }
                }
                mutatedDatas[i] = new ReelResultData.ReelData(symbolIdList.ToArray(), null);
                mutatedDatas[i].reelSetIndex = originalReelData.reelSetIndex;
                mutatedDatas[i].stateIndex = originalReelData.stateIndex;
            }
            return new ReelResultData(mutatedDatas);
        }

        public override ReelResultData UnMutateReelData(ReelResultData mutatedData)
        {
            if (freeSpinMode)
            {
                return mutatedData;
            }

            var reelCount = mutatedData.GetTotalDataCount();
            var mutatedDatas = new ReelResultData.ReelData[reelCount];
            for (int i = 0; i < reelCount; i++)
            {
                // Expects reelCount × rowCount entries, for example 20 for 5 × 4. Each reel's row
                // array is allocated when the previous reel fills, and it is filled from the last
                // row down, reversing MutateReelData.
                var symbolIdList = new int[this.reelCount][];
                symbolIdList[0] = new int[rowCount];
                var originalReelData = mutatedData.GetReelData(i);
                int rowIndex = rowCount - 1;
                int reelIndex = 0;
                for (int j = 0; j < originalReelData.symbolIds.Length; j++)
                {
                    symbolIdList[reelIndex][rowIndex] = originalReelData.symbolIds[j][0];
                    rowIndex--;
                    if (rowIndex < 0)
                    {
                        reelIndex++;
                        if (reelIndex < symbolIdList.Length)
                        {
                            symbolIdList[reelIndex] = new int[rowCount];
                        }
                        rowIndex = rowCount - 1;
                    }
                }
                mutatedDatas[i] = new ReelResultData.ReelData(symbolIdList, null);
                mutatedDatas[i].reelSetIndex = originalReelData.reelSetIndex;
                mutatedDatas[i].stateIndex = originalReelData.stateIndex;
            }
            return new ReelResultData(mutatedDatas);
        }

        public override Vector2Int MutateLocationIndex(Vector2Int originalLocation)
        {
            if (freeSpinMode)
            {
                return originalLocation;
            }
            // Cell (x, y) maps to column x·rowCount + (rowCount−1−y). With 4 rows, (2,1) → 8 + 2 =
            // 10.
            return new Vector2Int(originalLocation.x * rowCount + (rowCount - 1 - originalLocation.y), 0);
        }

        public override Vector2Int UnMutateLocationIndex(Vector2Int mutatedLocation)
        {
            if (freeSpinMode)
            {
                return mutatedLocation;
            }
            // Inverts MutateLocationIndex: 10 / 4 = 2 and 4 − 10 % 4 − 1 = 1, giving back (2,1).
            return new Vector2Int(mutatedLocation.x / rowCount, rowCount - mutatedLocation.x % rowCount - 1);
        }

        public override int[] UnMutateReelCounts(int[] reelCounts)
        {
            if (freeSpinMode)
            {
                return reelCounts;
            }
            int[] result = new int[reelCounts.Length];
            for (int i = 0; i < reelCounts.Length; i++)
            {
                // Every entry becomes the configured reel count, whatever value it held.
                result[i] = this.reelCount;
            }
            return result;
        }
    }
}
