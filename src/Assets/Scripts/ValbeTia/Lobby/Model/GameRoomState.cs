namespace ValbeTia.Lobby.Model
{
    /// <summary>
    /// Where a lobby game room stands with its download: what the room shows and what a click on it does.
    /// </summary>
    public enum GameRoomState
    {
        NeedDownload,
        NeedUpdate,
        PendingDownload,
        Downloading,
        Playable
    }
}
