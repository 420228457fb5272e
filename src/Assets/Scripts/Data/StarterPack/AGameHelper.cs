/*
 * Keeps a static instance, takes lobby session data through CopyDataFrom, and starts a game with
 * Init, which asks the lobby service for a game ticket through a connector run as a coroutine.
 * Replies arrive through the Net.IRequester callbacks: the first good one initializes the game
 * with the subclass's settings, later ones hand it a fresh ticket, and errors go to ReportError.
 * BackToLobby and ReloadScene clean the game up before loading a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DrataVik.StarterPack {
    /// <summary>
    /// The game helper that a scene carries: it keeps the player's lobby session (token, operator,
    /// player), the game being played and its settings, and hosts the game (IGame) that asks it
    /// for a ticket. One instance lives at a time (instance).
    /// </summary>
    public abstract class AGameHelper : MonoBehaviour, IGameHelper, Net.IRequester {
        public static AGameHelper instance;
        public static bool hasEnteredLobby;

        protected string messageHeader = "[GameHelper] ";

        [Header("Game Helper")]
        public global::Shell.Data.Environment environment = global::Shell.Data.Environment.UNASSIGNED;
        public string gameId = "";
        public string gameServiceURL = "";
        public string playerId = "";
        public string password = "";
        public string lobbyToken = "";
        public string operatorId = "";

        protected IGame game;
        private bool gameHasTicket;

        protected virtual void Awake() {
            // The first helper to wake claims instance; a later one leaves it in place and does
            // not destroy itself.
            if (instance == null || instance == this) {
                instance = this;
            }
        }

        protected virtual void OnDestroy() {
            // Only the helper held in instance clears it, so destroying a second helper keeps the
            // first one reachable.
            if (instance == this) {
                instance = null;
            }
        }

        public static AGameHelper FindGameHelper() {
            if (instance == null) {
                // Falls back to a scene search when no helper has woken yet or the held one was
                // cleared.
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

        /// <summary>
        /// Copies the session and inspector fields only; the hosted game and its ticket flag stay
        /// with this helper.
        /// </summary>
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
            // Clearing the flag makes the next successful reply go to OnInitialize rather than
            // OnNewTicketArrived.
            gameHasTicket = false;
            RequestGameTicket();
        }

        /// <summary>The host that holds a lobby session gets the game a ticket from the lobby service's game login and hands it
        /// to the game (IGame.OnInitialize, or OnNewTicketArrived once it runs); a scene run on its own has no session to ask with.</summary>
        public virtual void RequestGameTicket() {
            if (string.IsNullOrEmpty(lobbyToken)) {
                return;
            }
            var gameLogin = new ValbeTia.Arcade.MonkeyKing.GameLoginConnector();
            // The connector reports back to this helper through OnRequestSuccess or
            // OnRequestFailed; its Connect coroutine runs on this MonoBehaviour.
            gameLogin.SetRequester(this);
            gameLogin.SetGameData(lobbyToken, gameId, operatorId, (int)global::Shell.Data.Configuration.Instance.ClientPlatform);
            StartCoroutine(gameLogin.Connect());
        }

        public void OnRequestSuccess(string response, string connectorId) {
            SimpleJSON.JSONNode reply = SimpleJSON.JSON.Parse(response);
            int code = reply["details"]["status"].AsInt;
            // Any status other than 200 in details.status is reported with details.description and
            // the game hears nothing; a failed first request leaves gameHasTicket false, so a
            // retried one still initializes.
            if (code != 200) {
                ReportError(code, reply["details"]["description"], gameId);
            } else if (gameHasTicket) {
                game.OnNewTicketArrived(code, reply["gameLogin"]["gameToken"]);
            } else {
                gameHasTicket = true;
                // Example: after Init, a 200 reply calls OnInitialize with gameLogin.gameToken
                // plus volumes, language and environment; a later RequestGameTicket with another
                // 200 reply calls OnNewTicketArrived instead.
                game.OnInitialize(code, reply["gameLogin"]["gameToken"], GetMusicVolume(), GetSfxVolume(), GetLanguageCode(), (int)environment);
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId) {
            ReportError(code, message, gameId);
        }

        public virtual void ReportError(int code, string message, string gameId) {
            Debug.LogError(messageHeader + "error " + code + " in game " + gameId + ": " + message);
        }

        public virtual void BackToLobby() {
            if (game != null) {
                // The game gets OnCleanup and is dropped before the scene load, so a repeated call
                // skips it.
                game.OnCleanup();
                game = null;
            }
            SceneManager.LoadScene("AppLobby");
        }

        public virtual void BackToAppStart() {
            // Unlike BackToLobby and ReloadScene, this does not call OnCleanup on the game.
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
