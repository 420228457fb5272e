/*
 * Builds a FreeSpinData record from a server response: top-level fields give the mode, free type
 * and spin counts, and an optional FSState node, either a JSON object or a string holding JSON,
 * can override those counts, set the average line bet and pass other keys through as text.
 */
using System.Collections.Generic;
using ValbeTia.SlotMachine.UnityUI.Networking;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public class FreeSpinDataResolverV2 : CustomFreeSpinDataResolver
    {
        public override SlotDataController.FreeSpinData ExecuteResolveFreeSpinData(JSONNode response, string overrideResponseKey = "")
        {
            var targetData = new SlotDataController.FreeSpinData();
            var freeSpinStateDataParameterPairs = new Dictionary<string, string>();
            targetData.mode = response["CurrentMode"].AsInt;
            targetData.freeType = response["FreeType"].AsInt;
            targetData.freeSpinTotalCount = response["TotalFreeSpins"].AsInt;
            targetData.freeSpinExecutedCount = response["CurrentFreeSpins"].AsInt;
            // FSState may be an object, or a string whose contents are JSON text.
            var fsState = response["FSState"];

            /*
             *The free spin state data which has no parameter, will just return current free and total free count as response data 
             */
            if (fsState.Count == 0 && (!fsState.IsString || string.IsNullOrEmpty(fsState.Value)))
            {
                // freeSpinStateData is assigned only further down, so it stays unset when FSState
                // has no content.
                return targetData;
            }

            /*
             *The free spin data which has multiple parameters, it will returns as string and we will convert it into JSON objects
             */
            if (!fsState.IsObject)
            {
                fsState = JSON.Parse(fsState.Value.ToString());
            }

            foreach (var stateDataEntry in fsState)
            {
                // These entries are read after the top-level fields, so an FSState TotalFreeSpins
                // of 10 replaces a top-level value of 8.
                if (stateDataEntry.Key == "TotalFreeSpins")
                {
                    targetData.freeSpinTotalCount = stateDataEntry.Value.AsInt;
                }
                else if (stateDataEntry.Key == "CurrentFreeSpins")
                {
                    targetData.freeSpinExecutedCount = stateDataEntry.Value.AsInt;
                }
                else if (stateDataEntry.Key == "AvgLineBet")
                {
                    targetData.averageLineBet = stateDataEntry.Value.AsInt;
                }
                else
                {
                    // Every other key is kept with its node's ToString text, so callers must parse
                    // these values themselves.
                    freeSpinStateDataParameterPairs.Add(stateDataEntry.Key, stateDataEntry.Value.ToString());
                }
            }

            targetData.freeSpinStateData = freeSpinStateDataParameterPairs;
            return targetData;
        }
    }
}
