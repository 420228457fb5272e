/*
 * Routes server packets and player input for one fish-shooting table to its views. The pool view
 * pv draws fish, guns and seats, the frame view fv keeps the round clock, the error view ev shows
 * messages, and FishDataManager handles the local player's gun, bet and hit data. InitGame or
 * OnGameRoundUpdate stores the Game and calls StartGame. After that, Update advances fv each frame
 * and drives pv until the clock reaches the game's maxGameTime. Round packets switch the
 * background, reset the game area and turn the player's shooting on or off. Packets about this
 * player and packets about every seat arrive through separate methods.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using GSLibrary.Common.Connection;

using Random = UnityEngine.Random;

namespace MinoDex.Fish10
{
    public class FishGameController : Fish_ArcadeGameController
    {
        [SerializeField]
        private PoolView pv;
        [SerializeField]
        private FrameView fv;
        [SerializeField]
        private Fish_ErrorView ev;

        /// <summary>
        /// Found in Start. If the scene has no FishDataManager it stays null, and every method that
        /// forwards to it then throws, so the scene must contain one.
        /// </summary>
        private FishDataManager fishingDataManager;
        /// <summary>
        /// Set by StartGame and cleared when Update sees the clock reach maxGameTime. While it is
        /// true, Update reads curGame, so curGame must be set before the next frame.
        /// </summary>
        private bool gameStart;
        /// <summary>
        /// Local player's id from InitGame, compared with the player ids in incoming shoot and
        /// gun-type packets.
        /// </summary>
        private int playerId;
        /// <summary>
        /// Pending gun changes, applied one at a time from the front by CheckNextGun.
        /// </summary>
        private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();
        /// <summary>
        /// Latest Game from InitGame or OnGameRoundUpdate; Update reads its maxGameTime.
        /// </summary>
        private Game curGame;

        public GameObject reconnectObj;

        void Start()
        {
            FishGameInfo.Init();

            // Initialize fishing data manager
            this.fishingDataManager = FindObjectOfType<FishDataManager>();

            if (fishingDataManager != null)
            {
                // Registers with the data manager only when this object sits at the scene root or
                // directly under an object named "Game"; any other placement skips registration.
                if (transform.parent == null || transform.parent.gameObject.name == "Game")
                {
                    this.fishingDataManager.Register(this);
                }
            }
        }

        public void Disconnect()
        {
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(true);
            }
        }

        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
        {
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(false);
            }

            Fish_BackgroundBehavior bgBehavior = FindObjectOfType<Fish_BackgroundBehavior>();
            // Time left out of 300 seconds, clamped at zero before it goes to the background:
            // curGameTime 120 gives 180, and 320 gives 0.
            float leftTime = 300f - (float)game.curGameTime;
            if (leftTime < 0)
            {
                leftTime = 0;
            }
            bgBehavior.CheckBackground(game.mapId, leftTime);

            // Shooting stays off after init; only ReceiveRoundUpdate(2) turns it back on.
            pv.PlayerShootStatus(false);
                        
            // A fixed table of four GunInfo entries is rebuilt on every call and handed to
            // pv.Init.
            List<GunInfo> gunInfoList = new List<GunInfo>();
            gunInfoList.Add(new GunInfo(1, "NormalGun", 0.2f, 1));
            gunInfoList.Add(new GunInfo(4, "Drill", 0.15f, 2));
            gunInfoList.Add(new GunInfo(13, "MachineGun", 0.15f, 3));
            gunInfoList.Add(new GunInfo(4, "VipGun", 0.15f, 4));

            this.pv.Init(this, fishList, gunInfoList, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;
            this.fv.Init(game);
            Debug.Log("Init Game Fish Number : " + fishList.Count);
            // Only a roundId above -1 starts the clock. curGame is stored in the same call, so it
            // is ready before Update reads it.
            if (game.roundId > -1)
            {
                this.StartGame();
                curGame = game;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (gameStart)
            {
                // The frame delta goes to fv, and fv's curTime is truncated to int before the
                // comparison. With maxGameTime 300, curTime 299.9 still updates the groups, while
                // 300.0 ends the game.
                this.fv.SetCurTime(Time.deltaTime);
                if ((int)this.fv.curTime < this.curGame.maxGameTime)
                {
                    this.pv.UpdateAllGroup(this.fv.curTime);
                }
                else
                {
                    // gameStart is cleared before EndGame so the end sequence runs once, not on
                    // every later frame.
                    gameStart = false;
                    this.EndGame();
                }
            }
        }

        #region FishGunControlDelegate

        public void StartGame()
        {
            this.gameStart = true;
            this.fv.StartGame();
        }

        public void EndGame()
        {
            this.fv.EndGame();
            this.pv.EndGameGroup();
        }

        # region Player Control

        public int PlayerChangeBetAmount(int changeValue)
        {
            // Returns the bet amount that FishDataManager reports after applying the change.
            return this.fishingDataManager.ChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            // Uses the same data-manager entry point as server gun-type packets, passing null in
            // place of a packet.
            this.fishingDataManager.UpdateGunType(null);
        }

        #endregion Player Control

        #endregion FishGunControlDelegate

        #region Packet Receiver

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
            this.pv.UpdateBetAmount(playerId, betAmount);
        }

        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            this.fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);

        }

        public void UpdateAllGunMove(GunMove gunMove)
        {
            this.pv.UpdateAllGunMove(gunMove);
        }

        public void UpdatePlayerCredit(int playerId, double credit)
        {
            this.pv.UpdatePlayerCredit(playerId, credit);
        }

        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // Skips this player's own shots. UpdateOwnShoot forwards to the same pv method without
            // this filter.
            if (this.playerId == gunShoot.playerId)
            {
                return;
            }
            this.pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            this.pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // A gunType of -1 is discarded; any other value reaches pv whichever player sent it.
            if (gunChanged.gunType == -1)
            {
                return;
            }
            if (gunChanged.playerId != this.playerId)
            {
                this.pv.UpdateAllGunType(gunChanged);
            }
            else
            {
                this.pv.UpdateAllGunType(gunChanged);
            }
        }

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo)
        {
            this.pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            this.pv.ReceiveOwnGunShoot(gunShoot);
        }

        public void ReceiveRoundUpdate(int roundNum)
        {
            // Only round number 2 acts: it switches the background, empties the game-area
            // dictionaries, resets pv's dictionary and enables shooting. Other numbers do nothing.
            if (roundNum == 2)
            {
                FindObjectOfType<Fish_BackgroundBehavior>().ChangeBackground();
                FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
                this.pv.ResetDict();
                this.pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {
        }

        public void ReceiveSitInFail(int status)
        {
            // Only statuses 1 and 2 show a message; any other status shows nothing.
            if (status == 1)
            {
                this.ev.Show("An error occurred while joining table. Please try again.");
            }
            else if (status == 2)
            {
                this.ev.Show("Sit In Fail - Table Full");
            }
        }

        # endregion Packet Receiver

#region IConnector BaseOnly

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
            this.pv.OnReceiveTablePlayerLeave(playerId, seatId, status);
        }

        public override void OnUpdateServerRespondTime(double range)
        {
            
        }

        public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate)
        {
            
        }

        public override void OnReceiveJoinTableReject(string errorMsg)
        {
            this.ev.Show("An error occurred while joining the table. Please try again.");
        }

        public override void OnReceiveTableSitError(string message)
        {
            this.ev.Show("An error occurred while sitting the table. Please try again.");
        }

        public override void OnRecieveTableKick()
        {
            this.ev.Show("You have been kicked out from the table.");
        }
#endregion IConnector BaseOnly

        public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            // The game is stored first so Update compares against the new round's maxGameTime. The
            // method then reloads fish, disables shooting, re-inits the frame clock and restarts
            // it.
            this.curGame = curGame;
            this.pv.RoundUpdate(fishList, curGame);

            FindObjectOfType<Fish_BackgroundBehavior>().CheckBackground(curGame.mapId);
            this.pv.PlayerShootStatus(false);
            this.fv.Init(curGame);
            this.StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum)
        {
            this.pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
        }

        public override void UpdateRoundInfo(RoundUpdate roundUpdate)
        {
            // Only three round/phase pairs act: round 2 phase 1 starts the clock, round 2 phase 2
            // ends it, and round 1 phase 1 clears the pool. Every other pair is ignored.
            if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1)
            {
                StartGame();
            }
            else if (roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2)
            {
                EndGame();
            }
            else if (roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1)
            {
                this.pv.CleanPool();
            }
        }

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            this.pv.ReceiveNextBatchFish(fishList, curGame);
        }

        public void ReceiveSwObj(TargetObject swObj)
        {

        }

        public void CheckNextGun()
        {
            // Applies and removes only the oldest pending change per call; an empty list does
            // nothing.
            if (pendingGunList.Count > 0)
            {
                this.pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }

        public void CleanUp()
        {
            this.fishingDataManager.CleanUp();
        }

        public void CheckPlayerCredit(double credit)
        {
            // Warns only when credit is below 10; exactly 10 shows nothing.
            if(credit < 10)
            {
                this.ev.Show("Credit is Less that Minimun Buy In.");
            }
        }

    }
}
