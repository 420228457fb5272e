/*
 * Converts the "WinResult" array of a JSON response into one WinScatterSetFormat per entry,
 * reading '|'-separated scatter records from each entry's "SResult" string and keying them by the
 * entry's "Set" index.
 */
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using ValbeTia.SlotMachine.UnityUI.Networking;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public class WinScatterResultResolverV2 : CustomWinScatterResultResolver
    {
        public override WinScatterSetFormat[] ExecuteResolverWinScatterData(JSONNode response, string overrideResponseKey = "")
        {
            var retData = response["WinResult"].AsArray;
            // Returns an empty array when there are no entries or the first entry has no SResult;
            // only the first entry is checked.
            if (retData.Count == 0 || retData[0]["SResult"] == "" || retData[0]["SResult"] == null)
            {
                return new WinScatterSetFormat[0];
            }
            var winScatterSetformat = new WinScatterSetFormat[retData.Count];
            for (var i = 0; i < retData.Count; i++)
            {

                var resultData = retData[i]["SResult"].ToString().Replace("\"", "").Split('|');
                var setIndex = int.Parse(retData[i]["Set"]);
                var appearScatterPropertieses = new WinScatterFormat[resultData.Length];
                for (var j = 0; j < resultData.Length; j++)
                {
                    var parameters = resultData[j].Split(',');
                    // Field 1 becomes a one-element array, field 2 the second argument, and field
                    // 0 fills both the third and fourth; "2,9,3" gives WinScatterFormat([9], 3, 2,
                    // 2, 0).
                    appearScatterPropertieses[j] = new WinScatterFormat(new[]{int.Parse(parameters[1])}, int.Parse(parameters[2]), int.Parse(parameters[0]), int.Parse(parameters[0]), 0);
                }
                winScatterSetformat[i] = new WinScatterSetFormat(setIndex, appearScatterPropertieses);
            }
            return winScatterSetformat;
        }
    }
}
