/*
 * Reads one result row from a JSON array by fixed position: indices 0–3 and 6–8 fill the winner
 * fields, while indices 4 and 5 are skipped.
 */
using SimpleJSON;

namespace Fenrivia.Arcade
{
    public class HorseRacingArcadeHistoryModel : ArcadeHistoryModel
    {
        public override void Init(JSONNode jsonResult)
        {
            winner1 = jsonResult[0].AsInt;
            winner2 = jsonResult[1].AsInt;
            winnerMultiply = jsonResult[2].AsInt;
            bonusNum = jsonResult[3].AsInt;
            winnerPos1 = jsonResult[6].AsInt;
            winnerPos2 = jsonResult[7].AsInt;
            winnerPos3 = jsonResult[8].AsInt;
        }
    }
}
