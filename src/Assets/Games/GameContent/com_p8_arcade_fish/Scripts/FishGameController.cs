/*
 * Runs one fish-arcade table on the client. It registers itself with a FishDataManager found in
 * the scene and sends the local player's bet, gun and hit actions out through that manager.
 * Incoming table, round and gun events are passed on to the pool view (seats, guns, fish), the
 * frame view (round clock) and the error view. InitGame or OnGameRoundUpdate stores the current
 * Game and calls StartGame. From then on, Update advances the frame view's clock each frame,
 * raises the shoot status and message in the last 8 seconds, and calls EndGame once maxGameTime is
 * reached.
 */
using System.Collections.Generic;
using UnityEngine;
using MinoDex.Fish;
using UnityEngine.UI;
using MinoDex;
using GSLibrary.Common.Connection;

namespace MinoDex.Fish4
{
    public class FishGameController : Fish_ArcadeGameController
    {
        /// <summary>
        /// Pool view that receives every seat, gun, credit and fish update forwarded by this
        /// controller.
        /// </summary>
        [SerializeField]
        private PoolView pv;

        [SerializeField]
        private FrameView fv;

        [SerializeField]
        private Fish_ErrorView ev;


        
        /// <summary>
        /// Looked up once in Start; PlayerChangeBetAmount, PlayerChangeWeapon, the UpdateOwn*
        /// methods and UpdateHitedFishes all call through it without a null check.
        /// </summary>
        private FishDataManager fishingDataManager;
        /// <summary>
        /// Set by StartGame and cleared by Update when the clock passes maxGameTime, so the
        /// per-frame clock and end check run only while a round is live.
        /// </summary>
        private bool gameStart = false;
        /// <summary>
        /// Local player's id, stored by InitGame and compared against incoming shots to tell the
        /// player's own shots from other players'.
        /// </summary>
        private int playerId = 0;
        public GameObject reconnectObj;
        public GameObject messageObj;
        public MobileServices mobileS = null;
        /// <summary>
        /// Update reads maxGameTime from this while gameStart is true; InitGame sets it only when
        /// roundId is not negative, and OnGameRoundUpdate replaces it each round.
        /// </summary>
        private Game curGame;

        private void Start()
        {
            FishGameInfo.Init();
            this.fishingDataManager = FindObjectOfType<FishDataManager>();
            if (this.fishingDataManager != null)
            {
                // Registers only when this object is at the scene root or directly under an object
                // named "Game"; in any other placement the manager is never given this controller.
                if(transform.parent == null || transform.parent.gameObject.name == "Game")
                    this.fishingDataManager.Register(this);
            }
        }

        public void DisconnectBackLobby(){
            if(ev != null){
                ev.ShowDisconnect();
            }
        }

        public void Disconnect() {
            if (reconnectObj != null) {
                reconnectObj.SetActive(true);
            }
        }


        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
        {
            if (reconnectObj != null) {
                reconnectObj.SetActive(false);
            }
            var bgObj = FindObjectOfType<Fish_BackgroundBehavior>();
            // Seconds left out of a fixed 300, e.g. curGameTime 120 gives 180; a curGameTime past
            // 300 would go negative and is clamped to 0.
            float time = (float)(300 - game.curGameTime);
            if (time < 0) {
                time = 0;
            }
            bgObj.CheckBackground(game.mapId, time);
            pv.PlayerShootStatus(false);
            // Four gun skins with ids 1 to 4; ids 3 and 4 share the "VipGun" name but differ in
            // their float and last values.
            List<GunInfo> skins = new List<GunInfo>();
            skins.Add(new GunInfo(1, "NormalGun", 0.25f,1));
            skins.Add(new GunInfo(2, "SpecialGun", 0.15f,2));
            skins.Add(new GunInfo(3, "VipGun", 0.35f,3));
            skins.Add(new GunInfo(4, "VipGun", 0.15f,4));
            pv.Init(this, fishList, skins, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;
            fv.Init(game);
            Debug.Log("Init Game Fish Number : " + fishList.Count);
            // With a negative roundId the view is set up but the clock stays stopped until
            // OnGameRoundUpdate or a round 2 ACTIVE update calls StartGame.
            if (game.roundId > -1)
            {
                StartGame();
                curGame = game;
            }
        }

        private void Update()
        {
            if (gameStart)
            {
                // Passes the frame's elapsed seconds so the frame view accumulates curTime.
                fv.SetCurTime(Time.deltaTime);
                // Example: maxGameTime 300 and curTime 292.5 leave 7.5 seconds, so from here until
                // the round ends the shoot status is set true and the message stays visible every
                // frame.
                if(curGame.maxGameTime - fv.curTime <= 8)
                {
                    pv.PlayerShootStatus(true);
                    messageObj.SetActive(true);
                } else {
                    messageObj.SetActive(false);
                }
                // The cast drops the fraction, so curTime 299.9 still counts as 299 and updates
                // groups; gameStart is cleared before EndGame so the end runs only once.
                if ((int)fv.curTime < curGame.maxGameTime)
                {
                    pv.UpdateAllGroup(fv.curTime);
                } else {
                    gameStart = false;
                    EndGame();
                }
            }
        }

        public void StartGame()
        {
            gameStart = true;
            fv.StartGame();
        }

        public void EndGame()
        {
            fv.EndGame();
            pv.EndGameGroup();
        }

        public void PlayerChangeBetAmount(int changeValue)
        {
            this.fishingDataManager.ChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            this.fishingDataManager.UpdateGunType(null);
        }

        public void UpdateOwnGunMove(GunMove gunMove)
        {
            this.fishingDataManager.UpdateGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
            this.fishingDataManager.UpdateGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            this.fishingDataManager.UpdateGunType(gunChanged);
        }

        public void UpdateBetAmount(int playerId, int betAmount)
        {
            pv.UpdateBetAmount(playerId, betAmount);
        }

        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            this.fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);
        }

        public void UpdateAllGunMove(GunMove gunMove)
        {
            pv.UpdateAllGunMove(gunMove);
        }

        public void UpdatePlayerCredit(int playerId, double credit)
        {
            pv.UpdatePlayerCredit(playerId, credit);
        }

        /// <summary>
        /// The local player's own shots are skipped here and left to UpdateOwnShoot, which also
        /// plays their sound.
        /// </summary>
        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            if (playerId == gunShoot.playerId)
            {
                return;
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null && playerId == gunShoot.playerId)
            {
                // Gun types below 3 play the normal shot sound and type 3 the laser; higher types
                // play nothing. The view is updated for every shot either way.
                if (gunShoot.gunType < 3)
                {
                    sfx.PlayShoot();
                } else if(gunShoot.gunType == 3)
                {
                    sfx.PlayLaser();
                }
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // A gun type of -1 is ignored entirely.
            if (gunChanged.gunType == -1) {
                return;
            }
            if (gunChanged.playerId != playerId)
            {
                pv.UpdateAllGunType(gunChanged);
            } else {
                pv.UpdateAllGunType(gunChanged);
            }
        }

        private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo)
        {
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
        }
        

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            pv.ReceiveOwnGunShoot(gunShoot);
        }

        /// <summary>
        /// Only round 2 has an effect: switch the music, change the background, end mobile services
        /// if present, reset the game area and the pool's dictionary, and set the shoot status.
        /// </summary>
        public void ReceiveRoundUpdate(int roundNum)
        {
            if (roundNum == 2)
            {
                FishMusicController musicObj = FindObjectOfType<FishMusicController>();
                if (musicObj != null)
                {
                    StartCoroutine(musicObj.PlaySwitchMusic());
                }
                FindObjectOfType<Fish_BackgroundBehavior>().ChangeBackground();
                if (mobileS != null) {
                    mobileS.EndGame();
                }
                FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
                pv.ResetDict();
                pv.PlayerShootStatus(true);
            }
        }


        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {
        }

        /// <summary>
        /// Status 1 and 2 show their own messages; any other status shows nothing.
        /// </summary>
        public void ReceiveSitInFail(int status){
            if (status == 1){
                ev.Show("An error occurred while joining table. Please try again.");
            } else if (status == 2){
                ev.Show("Sit In Fail - Table Full");
            }
        }

        public override void OnReceiveSystemConnected(long id,
            string username,
            double credit,
            string dateTime,
            int avatarId,
            int baseCurrType,
            double baseCurrRate,
            int playerCurrType,
            double playerCurrRate,
            string countryCode)
        {

        }

        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {

        }

        public override void OnPlayerCreditUpdate(double credit)
        {

        }

        public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status)
        {
            pv.OnReceiveTablePlayerLeave(playerId, seatId, status);
        }

        public override void OnUpdateServerRespondTime(double range)
        {

        }

        public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate)
        {

        }

        public override void OnReceiveJoinTableReject(string errorMsg)
        {
            ev.Show("An error occurred while joining the table. Please try again.");
        }

        public override void OnReceiveTableSitError(string message)
        {
            ev.Show("An error occurred while sitting the table. Please try again.");
        }

        public override void OnRecieveTableKick()
        {
            ev.Show("You have been kicked out from the table.");
        }

        /// <summary>
        /// curGame is replaced before StartGame so that Update measures the new round against its
        /// own maxGameTime.
        /// </summary>
        public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            this.curGame = curGame;
            pv.RoundUpdate(fishList, curGame);
            FindObjectOfType<Fish_BackgroundBehavior>().CheckBackground(curGame.mapId);
            pv.PlayerShootStatus(false);
            fv.Init(curGame);
            StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum)
        {
            pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
        }

        public override void UpdateRoundInfo(RoundUpdate roundUpdate)
        {
            // Only three combinations act: round 2 ACTIVE starts the clock, round 2 ENDING ends
            // the game, round 1 ACTIVE clears the pool; every other round and phase is ignored.
            if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == (int)FishRoundPhase.ACTIVE)
            {
                StartGame();
            }
            else if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == (int)FishRoundPhase.ENDING)
            {
                EndGame();
            } else if (roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == (int)FishRoundPhase.ACTIVE){
                pv.CleanPool();
            }
        }

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame){
            pv.ReceiveNextBatchFish(fishList, curGame);
        }

        public void ReceiveSwObj(TargetObject swObj){
        }

        /// <summary>
        /// Applies at most one queued gun change per call, oldest first.
        /// </summary>
        public void CheckNextGun() {
            if (pendingGunList.Count > 0) {
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }

        public void CleanUp() {
            this.dataManager.CleanUp();
        }

        public void CheckPlayerCredit(double credit) {
            // Ten is the threshold: a credit of 9.99 shows the back-to-lobby message, while
            // exactly 10 does not.
            if(credit < 10) {
                ev.ShowBackLobbyMessage("Credit is Less that Minimun Buy In.");
            }
        }
    }

}
