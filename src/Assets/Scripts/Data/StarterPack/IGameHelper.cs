namespace DrataVik.StarterPack {
    /// <summary>The host of a game: hands it its ticket, settings and language, takes its errors and sends it back to the lobby.</summary>
    public interface IGameHelper {
        void Init(string gameId, IGame game);
        string GetGameIdFromLobby();
        void RequestGameTicket();
        void ReportError(int code, string message, string gameId);
        void BackToLobby();
        void BackToAppStart();
        void ReloadScene();
        int GetLanguageCode();
        void ChangeLanguage(int languageCode);
        float GetMusicVolume();
        float GetSfxVolume();
        void SetMusicVolume(float musicValue);
        void SetSfxVolume(float sfxValue);
        bool GetFullScreen();
        void SetFullScreen(bool isFull);
        bool GetVibrationOn();
        void SetVibrationOn(bool isOn);
    }
}
