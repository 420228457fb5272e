/*
 * Builds ReelResultData from a JSON response whose "GameResult" array holds one entry per result
 * set. Each entry's "Result" string lists reels separated by '|' and symbol ids within a reel
 * separated by ','; the optional "Hit" string uses the same layout. Both grids go through
 * CommonFunction.ReverseArrayDirection before being stored with the entry's "Set" and "State"
 * values.
 */
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Networking;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public class ReelResultResolverV2 : CustomReelResultResolver
    {
        public override ReelResultData ExecuteResolveReelData(JSONNode response, string overrideResponseKey = "")
        {
            var retData = response["GameResult"].AsArray;
            var reelDatas = new ReelResultData.ReelData[retData.Count];

            for (var i = 0; i < retData.Count; i++)
            {
                // ToString on a string node returns it wrapped in JSON quotes, which are stripped
                // before splitting; "1,2,3|4,5,6" gives two rows, [1,2,3] and [4,5,6].
                var resultData = retData[i]["Result"].ToString().Replace("\"", "").Split('|');
                var targetResultReelSymbols = new int[resultData.Length][];
                for (var j = 0; j < resultData.Length; j++)
                {
                    var dataOnReel = resultData[j].Split(',');
                    targetResultReelSymbols[j] = new int[dataOnReel.Length];
                    for (var k = 0; k < dataOnReel.Length; k++)
                    {
                        // int.Parse throws on any empty or non-numeric token, so a trailing '|' or
                        // ',' fails the whole resolve.
                        targetResultReelSymbols[j][k] = int.Parse(dataOnReel[k]);
                    }
                }
                
                int[][] targetHitData = null;
                // With no "Hit" value the hit grid stays null.
                if (!string.IsNullOrEmpty(retData[i]["Hit"]))
                {
                    resultData = retData[i]["Hit"].ToString().Replace("\"","").Split('|');
                    targetHitData = new int[resultData.Length][];
                    for (var j = 0; j < resultData.Length; j++)
                    {
                        var dataOnReel = resultData[j].Split(',');
                        targetHitData[j] = new int[dataOnReel.Length];
                        for (var k = 0; k < dataOnReel.Length; k++)
                        {
                            targetHitData[j][k] = int.Parse(dataOnReel[k]);
                        }
                    }
                    targetHitData = CommonFunction.ReverseArrayDirection(targetHitData);
                }

                reelDatas[i] = new ReelResultData.ReelData(retData[i]["Set"], retData[i]["State"], CommonFunction.ReverseArrayDirection(targetResultReelSymbols),targetHitData);
            }                        
            return new ReelResultData(reelDatas);
        }
    }
}
