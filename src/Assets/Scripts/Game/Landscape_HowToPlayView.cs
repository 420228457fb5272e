using CybeTra.Lobby;

namespace CybeTra.Game
{
    // The rules page at the table: the same page as the lobby's.
    public class Landscape_HowToPlayView : Baccarat_LobbyHowToPlayView
    {
    }
}
