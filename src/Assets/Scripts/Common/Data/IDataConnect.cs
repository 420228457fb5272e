namespace GSLibrary.Common.Data {
    /// <summary>A game's data manager as its GameImpl drives it: connect with a ticket, reconnect, clean up.</summary>
    public interface IDataConnect {
        void InitGame(string ip, int port, string token, int environment);
        void ReconnectToGame(string ip, int port, string token);
        void CleanUp();
    }
}
