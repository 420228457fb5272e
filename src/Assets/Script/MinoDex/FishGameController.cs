/*
 * Runs one fishing-game table on the client. It connects the server-facing data manager to the
 * pool view (pv), the frame and timer view (fv) and the error popup (ev). Start registers the
 * controller with FishDataManager. InitGame or OnGameRoundUpdate then loads fish, seats and guns
 * and may start the round timer. Update advances that timer each frame until curGame.maxGameTime
 * and then ends the round. Local player actions are forwarded to the data manager. Server events
 * for all players are forwarded to the pool view, and the local player's own shots are filtered or
 * given sound effects.
 */
using System.Collections.Generic;
using GSLibrary.Common;
using GSLibrary.Common.Connection;
using MinoDex.MicroFish;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish {
    public class FishGameController : Fish_ArcadeGameController {
        [SerializeField] private PoolView pv;
        [SerializeField] private FrameView fv;
        [SerializeField] private Fish_ErrorView ev;

        /// <summary>
        /// Found in Start. It stays null if no FishDataManager exists in the scene, and every
        /// data-manager forwarding method below dereferences it.
        /// </summary>
        private FishDataManager fishingDataManager;

        /// <summary>
        /// Gates the per-frame timer in Update. StartGame sets it and Update clears it when time
        /// runs out.
        /// </summary>
        private bool gameStart;
        private int playerId;
        /// <summary>
        /// Supplies maxGameTime to Update. InitGame sets it only when roundId &gt; -1, and
        /// OnGameRoundUpdate replaces it for each new round.
        /// </summary>
        private Game curGame;

        /// <summary>
        /// Consumed first-in first-out by CheckNextGun, one entry per call.
        /// </summary>
        private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

        public GameObject reconnectObj;
        public GameObject loadingObj;

        #region MonoBehaviors

        private void Start() {
            FishGameInfo.Init();

            if (loadingObj != null) {
                loadingObj.SetActive(true);
            }

            fishingDataManager = FindObjectOfType<FishDataManager>();

            if (fishingDataManager != null) {
                // Registration happens only for a root-level controller or one whose parent is
                // named "Game", so other copies in the scene are never registered.
                if (transform.parent == null || transform.parent.gameObject.name == "Game") {
                    fishingDataManager.Register(this);
                }
            }
        }

        public void OnDestroy() {
            Debug.Log("On set back physics");
        }

        #endregion

        public void Disconnect() {
            if (reconnectObj != null) {
                reconnectObj.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the reconnect overlay because fresh table state has arrived. It builds the three
        /// local gun definitions before calling pv.Init. With a valid round (roundId &gt; -1) it
        /// starts the timer; otherwise it calls pv.PlayerShootStatus(true) and waits for
        /// OnGameRoundUpdate.
        /// </summary>
        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId) {
            if (reconnectObj != null) {
                reconnectObj.SetActive(false);
            }

            var fBg = FindObjectOfType<Fish_BackgroundBehavior>();
            // Remaining time is counted down from 300. For example, curGameTime 120 gives 180, and
            // curGameTime 350 gives -50, which is clamped to 0.
            var totalRoundTime = 300 - game.curGameTime;
            if (totalRoundTime < 0) {
                totalRoundTime = 0;
            }

            fBg.CheckBackground(game.mapId, (float)totalRoundTime);
            var privGunList = new List<GunInfo>();
            // Arguments are id, name, a float value and an int. Ids 1 to 3 match the gunType
            // values that UpdateOwnShoot tests.
            privGunList.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
            privGunList.Add(new GunInfo(2, "SpecialGun", 0.15f, 2));
            privGunList.Add(new GunInfo(3, "VipGun", 0.25f, 3));
            pv.Init(this, fishList, privGunList, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;

            fv.Init(game);
            if (game.roundId > -1) {
                StartGame();
                curGame = game;
            }
            else {
                pv.PlayerShootStatus(true);
            }
        }

        /// <summary>
        /// Passes this frame's deltaTime to fv.SetCurTime and compares the truncated fv.curTime
        /// with maxGameTime. If maxGameTime is 300, a curTime of 299.9 truncates to 299 and the
        /// fish keep updating, while 300.0 ends the round. Clearing gameStart before EndGame makes
        /// EndGame run once per StartGame.
        /// </summary>
        private void Update() {
            if (gameStart) {
                fv.SetCurTime(Time.deltaTime);
                if ((int)fv.curTime < curGame.maxGameTime) {
                    pv.UpdateAllGroup(fv.curTime);
                }
                else {
                    gameStart = false;
                    EndGame();
                }
            }
        }

        #region Game Flow
        public void StartGame() {
            if (loadingObj != null) {
                loadingObj.SetActive(false);
            }
            gameStart = true;
            fv.StartGame();
        }

        public void EndGame() {
            Debug.Log("End Game");
            fv.EndGame();
            pv.EndGameGroup();
        }
        #endregion

        #region Data Manager
        public void PlayerChangeBetAmount(int changeValue) {
            fishingDataManager.ChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Passing null asks the data manager to pick the gun change itself, unlike
        /// UpdateOwnGunType, which sends a given change.
        /// </summary>
        public void PlayerChangeWeapon() {
            fishingDataManager.UpdateGunType(null);
        }

        public void UpdateOwnGunMove(GunMove gunMove) {
            fishingDataManager.UpdateGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot) {
            fishingDataManager.UpdateGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged) {
            fishingDataManager.UpdateGunType(gunChanged);
        }

        public void UpdateBetAmount(int playerId, int betAmount) {
            pv.UpdateBetAmount(playerId, betAmount);
        }

        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId) {
            fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);
        }
        #endregion

        #region Event Dispatcher

        public void UpdateAllGunMove(GunMove gunMove) {
            pv.UpdateAllGunMove(gunMove);
        }

        public void UpdatePlayerCredit(int playerId, double credit) {
            pv.UpdatePlayerCredit(playerId, credit);
        }

        /// <summary>
        /// Shots by the local player are dropped here; those reach the pool view through
        /// UpdateOwnShoot or ReceiveOwnGunShoot instead.
        /// </summary>
        public void UpdateAllGunShoot(GunShoot gunShoot) {
            if (playerId == gunShoot.playerId) {
                return;
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot) {
            var sfxController = FindObjectOfType<FishSfxController>();
            // Only the local player's shots play a sound. gunType 1 or 2 plays the shot sound, 3
            // plays the laser, and other players' shots are drawn silently.
            if (sfxController != null && playerId == gunShoot.playerId && gunShoot.gunType < 3) {
                sfxController.PlayShoot();
            }
            else if (sfxController != null && playerId == gunShoot.playerId && gunShoot.gunType == 3) {
                sfxController.PlayLaser();
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged) {
            // A gunType of -1 is ignored and nothing is forwarded.
            if (gunChanged.gunType == -1) {
                return;
            }

            if (gunChanged.playerId != playerId) {
                pv.UpdateAllGunType(gunChanged);
            }
            else {
                pv.UpdateAllGunType(gunChanged);
            }
        }

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo) {
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);

        }
        #endregion

        #region Game round's responder 
        public void ReceiveOwnGunShoot(GunShoot gunShoot) {
            pv.ReceiveOwnGunShoot(gunShoot);
        }

        /// <summary>
        /// Only round 2 triggers the switch: music change, background change, game-area reset, pool
        /// dictionary reset, then pv.PlayerShootStatus(true). Any other round number does nothing.
        /// </summary>
        public void ReceiveRoundUpdate(int roundNum) {
            if (roundNum == 2) {
                var fMusicController = FindObjectOfType<FishMusicController>();
                if (fMusicController != null) {
                    StartCoroutine(fMusicController.PlaySwitchMusic());
                }
                FindObjectOfType<Fish_BackgroundBehavior>().ChangeBackground();
                FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
                pv.ResetDict();
                pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw) {
        }
        #endregion

        #region Display Message
        public void ShowError(string errMsg) {
            ev.ShowWithNoButton(errMsg);
        }
        /// <summary>
        /// Status 1 and 2 each show their own message; any other status shows nothing.
        /// </summary>
        public void ReceiveSitInFail(int status) {
            if (status == 1) {
                ev.Show("An error occurred while joining table. Please try again.");
            }
            else if (status == 2) {
                ev.Show("Sit In Fail - Table Full");
            }
        }

        public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode) {

        }
        #endregion

        #region Main Flow

        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState) {
        }

        public override void OnPlayerCreditUpdate(double credit) {
        }

        public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status) {
            pv.OnReceiveTablePlayerLeave(playerId, seatId, status);
        }

        public override void OnUpdateServerRespondTime(double range) {
        }

        public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate) {

        }

        public override void OnReceiveJoinTableReject(string errorMsg) {
            ev.Show("An error occurred while joining the table. Please try again.");
        }

        public override void OnReceiveTableSitError(string message) {
            ev.Show("An error occurred while sitting the table. Please try again.");
        }

        public override void OnRecieveTableKick() {
            ev.Show("You have been kicked out from the table.");
        }

        /// <summary>
        /// The old fish are cleared and the dictionary reset before the new fish list is loaded, so
        /// the two rounds never mix. fv is re-initialised with the new game before StartGame
        /// restarts the timer from it.
        /// </summary>
        public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame) {
            pv.CleanPool();
            pv.ResetDict();
            this.curGame = curGame;
            pv.RoundUpdate(fishList, curGame);
            FindObjectOfType<Fish_BackgroundBehavior>().CheckBackground(curGame.mapId);

            pv.PlayerShootStatus(false);
            fv.Init(curGame);
            StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum) {
            pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
        }
        #endregion

        #region Not In Use
        public override void UpdateRoundInfo(RoundUpdate roundUpdate) {
            // Round 2 phase 1 starts the timer, round 2 phase 2 ends the game, and round 1 phase 1
            // only clears the pool.
            if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1) {// RoundPhase == 1 means Start Game
                Debug.LogWarning("Start Game !!");
                StartGame();
            }
            else if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2) {
                EndGame();
            }
            else if (roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1) {
                Debug.LogWarning("Clean Pool Game !!");
                pv.CleanPool();
            }
        }

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame) {
            FindObjectOfType<Fish_BackgroundBehavior>().CheckBackground(curGame.mapId);
            pv.ReceiveNextBatchFish(fishList, curGame);
        }

        public void ReceiveSwObj(TargetObject swObj) {
        }
        #endregion

        #region Battery

        /// <summary>
        /// Applies the oldest pending gun change and removes it. If the list is empty, the call
        /// does nothing.
        /// </summary>
        public void CheckNextGun() {
            if (pendingGunList.Count > 0) {
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }
        #endregion

        public void CleanUp() {
            dataManager.CleanUp();
        }

        public void CheckPlayerCredit(double credit) {
            // Any credit below 10 shows the popup. Nothing blocks play here; the check only
            // informs the player.
            if (credit < 10) {
                ev.Show("Credit is Less that Minimun Buy In.");
            }

        }
    }
}
