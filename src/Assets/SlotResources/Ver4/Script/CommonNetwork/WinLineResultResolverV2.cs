/*
 * Converts the "WinResult" array of a JSON response into one WinLineSetformat per entry, keyed by
 * the entry's "Set" index. Each entry's "Result" string holds '|'-separated line records of three
 * ','-separated integers.
 */
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using ValbeTia.SlotMachine.UnityUI.Networking;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public class WinLineResultResolverV2 : CustomWinLineResultResolver
    {
        public override WinLineSetformat[] ExecuteResolveWinLineData(JSONNode response, string overrideResponseKey = "")
        {            
            var retData = response["WinResult"].AsArray;
            // Returns an empty array when there are no entries or the first entry's Result is
            // empty; later entries are not checked.
            if (retData.Count == 0 || retData[0]["Result"] == "")
            {
                return new WinLineSetformat[0];
            }
            var winLineSetformats = new WinLineSetformat[retData.Count];
            for (var i = 0; i < retData.Count; i++)
            {

                var resultData = retData[i]["Result"].ToString().Replace("\"", "").Split('|');
                var setIndex = int.Parse(retData[i]["Set"]);      
                var appearLines = new WinLineFormat[resultData.Length];
                for (var j = 0; j < resultData.Length; j++)
                {
                    var parameters = resultData[j].Split(',');
                    // Fields 0, 1 and 2 go to the first, third and fourth WinLineFormat arguments,
                    // the rest fixed at 0 and null; the record "3,5,4" becomes WinLineFormat(3, 0,
                    // 5, 4, 0, null).
                    appearLines[j] = new WinLineFormat(int.Parse(parameters[0]), 0, int.Parse(parameters[1]), int.Parse(parameters[2]), 0, null);
                }
                winLineSetformats[i] = new WinLineSetformat(setIndex, appearLines);
            }
            return winLineSetformats;
        }
    }
}
