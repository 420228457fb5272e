namespace DrataVik.StarterPack {
    /// <summary>A game as its host (the game helper) drives it.</summary>
    public interface IGame {
        void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment);
        void OnNewTicketArrived(int code, string ticket);
        void OnCleanup();
    }
}
