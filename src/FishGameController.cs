/*
 * Runs one fishing-game table on the client. Network callbacks from the connector base class and
 * game-data calls arrive here and are forwarded to the pool view, the frame timer view, the
 * background, the error view or FishDataManager. InitGame and OnGameRoundUpdate load a round and
 * call StartGame. From then on, Update advances the round clock each frame, updates fish groups
 * and ends the round once maxGameTime is reached. A stun effect pauses group updates for ten
 * seconds.
 */
using System;
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class FishGameController : Fish_ArcadeGameController
    {
        [SerializeField] PoolView pv;
        [SerializeField] FrameView fv;
        [SerializeField] Fish_ErrorView ev;

        FishDataManager fishingDataManager = null;
        private bool gameStart = false;
        int playerId;
        private Game curGame;
        public GameObject reconnectObj;
        public GameObject changeMapMessage;
        public double sustainTime = 0;
        /// <summary>
        /// First-in, first-out queue of gun changes that CheckNextGun applies one per call.
        /// </summary>
        List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

        /// <summary>
        /// While isStun is set, Update counts stunTime down instead of updating fish groups.
        /// EnableStunEffect resets it to 10 seconds.
        /// </summary>
        bool isStun=false;
        float stunTime = 10;

        void Start ()
        {
            CallFishInit();
            
            fishingDataManager = FindObjectOfType<FishDataManager>();
            if(fishingDataManager != null)
            {
                // The controller registers only when it is a root object or sits under an object
                // named Game.
                if(transform.parent == null || transform.parent.gameObject.name == "Game")
                {
                    fishingDataManager.Register(this);
                }
            }
        }

        /// <summary>
        /// Fills the static FishGameInfo tables with fresh dictionaries, so each call replaces
        /// earlier contents instead of adding duplicate keys.
        /// </summary>
        public virtual void CallFishInit()
        {
            FishGameInfo.groupInfo = new Dictionary<int, int>();
            FishGameInfo.routeOffsetRange = new Dictionary<string, int[]>();

            FishGameInfo.groupInfo.Add(1, 1);
            FishGameInfo.groupInfo.Add(2, 4);
            FishGameInfo.groupInfo.Add(3, 4);
            FishGameInfo.groupInfo.Add(4, 4);
            FishGameInfo.groupInfo.Add(5, 6);
            FishGameInfo.groupInfo.Add(6, 157);
            FishGameInfo.groupInfo.Add(7, 164);
            FishGameInfo.groupInfo.Add(8, 192);
            FishGameInfo.groupInfo.Add(9, 105);

            FishGameInfo.routeOffsetRange.Add("r1", new int[2] { -1, 1 });
        }
        
        public void DisconnectBackLobby()
        {
            if(ev != null)
            {
                ev.ShowDisconnect();
            }
        }

        public void Disconnect()
        {
            if(reconnectObj != null)
            {
                reconnectObj.SetActive(true);
            }
        }

        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
        {
            if(reconnectObj != null)
            {
                reconnectObj.SetActive(false);
            }

            Fish_BackgroundBehavior backgroundBehavior = FindObjectOfType<Fish_BackgroundBehavior>();
            // Time left in a 300-second map. A curGameTime of 120 gives 180, and 320 gives -20,
            // which is clamped to 0.
            float tempTime = 300 - (float)(game.curGameTime);
            if (tempTime < 0){
                tempTime = 0;
            }
            backgroundBehavior.InitBackground(game.mapId, tempTime);
            

            pv.PlayerShootStatus(false);

            List<GunInfo> gunInfo = new List<GunInfo>();
            // Four gun definitions are built with ids 1 to 4 and the same 0.2 value. Ids 3 and 4
            // share the name VipGun.
            gunInfo.Add(new GunInfo(1, "NormalGun", 0.2f, 1));
            gunInfo.Add(new GunInfo(2, "SpecialGun", 0.2f, 2));
            gunInfo.Add(new GunInfo(3, "VipGun", 0.2f, 3));
            gunInfo.Add(new GunInfo(4, "VipGun", 0.2f, 4));
            pv.Init(this, fishList, gunInfo, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;

            fv.Init(game);
            Debug.Log("Init Game Fish Number : "+fishList.Count);
            // Only a round id of 0 or more starts the clock. Otherwise the table is drawn but
            // Update stays idle until a round update arrives.
            if(game.roundId > -1)
            {
                StartGame();
                curGame = game;
            }
        }

        /// <summary>
        /// The frame timer advances on every frame of a running round, stunned or not, so the clock
        /// keeps moving during a stun while fish groups stand still.
        /// </summary>
        private void Update ()
        {
            if(gameStart)
            {
                fv.SetCurTime(Time.deltaTime);
                if(isStun == false){
                    // Within the last 4 seconds, for example at curTime 296.5 of 300, the
                    // change-map message shows and shooting status is set to true. The
                    // background's changeMap sets it back to false after the next map loads.
                    if ((curGame.maxGameTime - fv.curTime) <= 4)
                    {
                        changeMapMessage.SetActive(true);
                        pv.PlayerShootStatus(true);
                    }
                    else{
                        changeMapMessage.SetActive(false);
                    }

                    // curTime is truncated before the comparison, so with a maxGameTime of 300 a
                    // time of 299.9 still updates groups and 300.0 ends the round. gameStart is
                    // cleared first, so EndGame runs once.
                    if((int)fv.curTime < curGame.maxGameTime)
                    {
                        pv.UpdateAllGroup(fv.curTime, curGame.statusSustainTime);
                    }
                    else
                    {
                        gameStart = false;
                        EndGame();
                    }
                }
                else{
                    stunTime -= Time.deltaTime;
                    if(stunTime <= 0)
                    {
                        isStun = false;
                    }
                }
            }
        }

        public void EnableStunEffect(){
            isStun = true;
            stunTime = 10;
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
            fishingDataManager.ChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            fishingDataManager.UpdateGunType(null);
        }

        public void UpdateOwnGunMove(GunMove gunMove)
        {
            fishingDataManager.UpdateGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
            fishingDataManager.UpdateGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            fishingDataManager.UpdateGunType(gunChanged);
        }

        public void UpdateBetAmount(int playerId, int betAmount)
        {
            pv.UpdateBetAmount(playerId, betAmount);
        }

        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);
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
        /// The local player's own shots are skipped here because they arrive through
        /// UpdateOwnShoot.
        /// </summary>
        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            if(this.playerId == gunShoot.playerId)
            {
                return;
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            FishSfxController audio = FindObjectOfType<FishSfxController>();
            // The shot sound plays only for the local player and only for gun types up to 3. Every
            // shot is then passed to the pool view.
            if(audio != null && this.playerId == gunShoot.playerId && gunShoot.gunType <= 3)
            {
                audio.PlayShoot();
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // A gun type of -1 is ignored.
            if(gunChanged.gunType == -1)
            {
                return;
            }

            if(gunChanged.playerId != playerId)
            {
                pv.UpdateAllGunType(gunChanged);
            }
            else
            {
                pv.UpdateAllGunType(gunChanged);
            }
        }

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo)
        {
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            pv.ReceiveOwnGunShoot(gunShoot);
        }

        /// <summary>
        /// Only round 2 triggers the reset of background, game area type and pool dictionary, and
        /// sets shooting status to true.
        /// </summary>
        public void ReceiveRoundUpdate(int roundNum)
        {
            if(roundNum == 2)
            {
                FindObjectOfType<Fish_BackgroundBehavior>().ChangeBackground();
                FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
                pv.ResetDict();
                pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {
        }

        /// <summary>
        /// Status 1 reports a general join error and 2 a full table. Other status values show
        /// nothing.
        /// </summary>
        public void ReceiveSitInFail(int status)
        {
            if(status == 1)
            {
                ev.Show("An error occurred while joining table. Please try again.");
            }
            else if(status == 2)
            {
                ev.Show("Sit In Fail - Table Full");
            }
        }

        #region GPO Listener Interface

        public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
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
        /// curGame is replaced before StartGame so that Update reads the new round's maxGameTime
        /// and statusSustainTime. The background is switched to the new map with its transition.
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

        /// <summary>
        /// Only three combinations act: round 2 phase 1 starts the clock, round 2 phase 2 ends the
        /// round, and round 1 phase 1 empties the pool. All others are ignored.
        /// </summary>
        public override void UpdateRoundInfo(RoundUpdate roundUpdate)
        {
            if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1 )
            {
                StartGame();
            }
            else if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2 )
            {
                EndGame();
            }
            else if(roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1 )
            {
                pv.CleanPool();
            }
        }

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            pv.ReceiveNextBatchFish(fishList, curGame);
        }

        public void ReceiveSwObj(TargetObject swObj)
        {

        }

        #endregion

        #region Basic Event Handler

        public void CheckNextGun()
        {
            if(pendingGunList.Count > 0)
            {
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }

        public void CleanUp()
        {
            fishingDataManager.CleanUp();
        }

        /// <summary>
        /// Credit below 10 shows the exit dialog. The value 10 is compared directly with no
        /// currency conversion.
        /// </summary>
        public void CheckPlayerCredit(double credit)
        {
            if(credit < 10)
            {
                ev.ShowExit("Credit is Less that Minimun Buy In.");
            }
        }

        void OnApplicationFocus(bool hasFocus)
        {
            Debug.Log("Application Focus : "+hasFocus);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log("Application Pause : "+pauseStatus);
        }

        #endregion
    }
}
