/*
 * Holds a player id and the gun type that player switched to. Both are set once in the constructor
 * and exposed read-only.
 */
namespace MinoDex.Fish9
{
    public class GunTypeChanged
    {

        int _playerId;
        int _gunType;


        public GunTypeChanged(int _playerId, int _gunType)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
        }

        public int playerId
        {
            get
            {
                return _playerId;
            }
        }
        public int gunType
        {
            get
            {
                return _gunType;
            }
        }
    }
}
