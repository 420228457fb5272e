using UnityEngine;
using UnityEngine.SceneManagement;

namespace DrataVik.StarterPack {
    /// <summary>
    /// The game helper that a scene carries: it keeps the player's lobby session (token, operator,
    /// player), the game being played and its settings, and hosts the game (IGame) that asks it
    /// for a ticket. One instance lives at a time (instance).
    /// </summary>
    public abstract class AGameHelper : MonoBehaviour, IGameHelper {
        public static AGameHelper instance;
        public static bool hasEnteredLobby;

        protected string messageHeader = "[GameHelper] ";

        [Header("Game Helper")]
        public Shell.Data.Environment environment = Shell.Data.Environment.UNASSIGNED;
        public string gameId = "";
        public string gameServiceURL = "";
        public string playerId = "";
        public string password = "";
        public string lobbyToken = "";
        public string operatorId = "";

        protected IGame game;

        protected virtual void Awake() {
            if (instance == null || instance == this) {
                instance = this;
            }
        }

        protected virtual void OnDestroy() {
            if (instance == this) {
                instance = null;
            }
        }

        public static AGameHelper FindGameHelper() {
            if (instance == null) {
                instance = FindObjectOfType<AGameHelper>();
            }
            return instance;
        }

        public static void FindAndDestroyIt() {
            AGameHelper helper = FindObjectOfType<AGameHelper>();
            if (helper != null) {
                DestroyImmediate(helper.gameObject);
            }
        }

        public void CopyDataFrom(AGameHelper other) {
            environment = other.environment;
            gameId = other.gameId;
            gameServiceURL = other.gameServiceURL;
            playerId = other.playerId;
            password = other.password;
            lobbyToken = other.lobbyToken;
            operatorId = other.operatorId;
        }

        #region IGameHelper
        public virtual void Init(string gameId, IGame game) {
            if (!string.IsNullOrEmpty(gameId)) {
                this.gameId = gameId;
            }
            this.game = game;
            RequestGameTicket();
        }

        /// <summary>The host that holds a ticket hands it to the game (IGame.OnInitialize, or OnNewTicketArrived once it runs).</summary>
        public virtual void RequestGameTicket() {
        }

        public virtual void ReportError(int code, string message, string gameId) {
            Debug.LogError(messageHeader + "error " + code + " in game " + gameId + ": " + message);
        }

        public virtual void BackToLobby() {
            if (game != null) {
                game.OnCleanup();
                game = null;
            }
            SceneManager.LoadScene("AppLobby");
        }

        public virtual void BackToAppStart() {
            SceneManager.LoadScene("AppStart");
        }

        public virtual void ReloadScene() {
            if (game != null) {
                game.OnCleanup();
                game = null;
            }
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public abstract string GetGameIdFromLobby();
        public abstract int GetLanguageCode();
        public abstract void ChangeLanguage(int languageCode);
        public abstract float GetMusicVolume();
        public abstract float GetSfxVolume();
        public abstract void SetMusicVolume(float musicValue);
        public abstract void SetSfxVolume(float sfxValue);
        public abstract bool GetFullScreen();
        public abstract void SetFullScreen(bool isFull);
        public abstract bool GetVibrationOn();
        public abstract void SetVibrationOn(bool isOn);
        #endregion
    }
}
