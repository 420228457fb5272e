/*
 * Holds which player caught which fish and how much it paid; none of it can change after
 * construction.
 */
namespace MinoDex.Fish9
{
    public class FishDeathInfo
    {
        public int playerId { get; private set; }
        public int fishId { get; private set; }
        public double winAmount { get; private set; }

        public FishDeathInfo(int _playerId, int _fishId, double _winAmount)
        {
            this.playerId = _playerId;
            this.fishId = _fishId;
            this.winAmount = _winAmount;
        }
    }
}
