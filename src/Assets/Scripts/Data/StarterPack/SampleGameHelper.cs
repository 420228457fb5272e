using UnityEngine;

namespace DrataVik.StarterPack {
    /// <summary>
    /// The game helper of a game scene run on its own, without the lobby: it keeps the settings
    /// itself, and the player (playerId, password) that the scene's tester picks.
    /// </summary>
    public class SampleGameHelper : AGameHelper {
        [Header("Settings")]
        public int languageCode;
        public float musicVolume = 1f;
        public float sfxVolume = 1f;
        public bool fullScreen;
        public bool vibrationOn = true;

        public override string GetGameIdFromLobby() {
            return gameId;
        }

        public override int GetLanguageCode() {
            return languageCode;
        }

        public override void ChangeLanguage(int languageCode) {
            this.languageCode = languageCode;
        }

        public override float GetMusicVolume() {
            return musicVolume;
        }

        public override float GetSfxVolume() {
            return sfxVolume;
        }

        public override void SetMusicVolume(float musicValue) {
            musicVolume = musicValue;
        }

        public override void SetSfxVolume(float sfxValue) {
            sfxVolume = sfxValue;
        }

        public override bool GetFullScreen() {
            return fullScreen;
        }

        public override void SetFullScreen(bool isFull) {
            fullScreen = isFull;
        }

        public override bool GetVibrationOn() {
            return vibrationOn;
        }

        public override void SetVibrationOn(bool isOn) {
            vibrationOn = isOn;
        }
    }
}
