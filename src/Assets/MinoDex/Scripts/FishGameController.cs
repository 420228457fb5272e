/*
 * Scene controller for a fish table. Network and data-manager events reach it, and it routes them
 * to the pool view (fish, guns, players), the frame view (round clock) and the error view. It also
 * sends the local player's actions to the data manager. Per frame it advances the round clock,
 * updates fish groups, shows the map-change warning in the last five seconds and ends the round
 * when the time is up. While a stun is active, group updates and the end check pause for ten
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace MinoDex.Fish5
{
    public class FishGameController : Fish_ArcadeGameController
    {
        #region Serialized Variables

        [SerializeField]
        private PoolView pv;
        [SerializeField]
        private FrameView fv;
        [SerializeField]
        private Fish_ErrorView ev;


		#endregion

		private FishDataManager fishingDataManager;

		private bool gameStart;

		private int playerId;

        private Game curGame;

        public GameObject reconnectObj;
        public GameObject changeMapMessage;

        // Use this for initialization
        void Start()
        {
            FishGameInfo.Init();
            fishingDataManager = FindObjectOfType<FishDataManager>();

            if (fishingDataManager != null)
            {
                // Only registers with the data manager when the controller is at the scene root or
                // directly under an object named "Game".
                if (transform.parent == null || transform.parent.gameObject.name == "Game")
                {
                    fishingDataManager.Register(this);
                }
            }
        }

        /// <summary>
        /// Queue of gun changes that CheckNextGun applies one at a time, oldest first.
        /// </summary>
        List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

        #region Game Result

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

        #endregion

        #region Init Game Methods

        /// <summary>
        /// Sets up the table from a server snapshot. InitGame must run before Update does any work,
        /// because Update reads curGame and the views it sets up.
        /// </summary>
        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
        {
            if(reconnectObj != null)
            {
                reconnectObj.SetActive(false);
            }
            Fish_BackgroundBehavior bg = GameObject.FindObjectOfType<Fish_BackgroundBehavior>();
            // Time left for the background, counted from a fixed 300 seconds and clamped at 0.
            // With curGameTime 120 it is 180; with 320 it is 0.
            float time = 300f - (float)game.curGameTime;
            if(time < 0)
            {
                time = 0;
            }
            bg.CheckBackground(game.mapId, time);
            pv.PlayerShootStatus(false);
            List<GunInfo> gunList = new List<GunInfo>();
            // Gun definitions passed to the pool view. Gun types 3 and 4 share the "VipGun" name.
            gunList.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
            gunList.Add(new GunInfo(2, "SpecialGun", 0.1f, 2));
            gunList.Add(new GunInfo(3, "VipGun", 0.1f, 3));
            gunList.Add(new GunInfo(4, "VipGun", 0.1f, 4));
            pv.Init(this, fishList, gunList, seatInfoList, game.curGameTime, playerId);
            this.playerId = playerId;
            fv.Init(game);
            UnityEngine.Debug.Log("Init Game Fish Number : " + fishList.Count);
            // A negative roundId means no round is running, so the game doesn't start and curGame
            // stays unset until OnGameRoundUpdate.
            if (game.roundId > -1)
            {
                StartGame();
                curGame = game;
            }
        }

        #endregion

        #region Update Callback

        void Update()
        {
            if (gameStart)
            {
                // The clock advances even during a stun. Only group updates and the end check are
                // paused.
                fv.SetCurTime(Time.deltaTime);
                if (!isStun)
                {
                    // Warns of the map change once five seconds or less remain: with maxGameTime
                    // 300, this starts at curTime 295.
                    if (curGame.maxGameTime - fv.curTime <= 5)
                    {
                        changeMapMessage.SetActive(true);
                        pv.PlayerShootStatus(true);
                    }
                    else
                    {
                        changeMapMessage.SetActive(false);
                    }
                    // The (int) cast means groups keep updating through the whole last second.
                    // EndGame then runs once, because gameStart is cleared first.
                    if ((int)fv.curTime < curGame.maxGameTime)
                    {
                        pv.UpdateAllGroup(fv.curTime, curGame.statusSustainTime);
                    }
                    else
                    {
                        gameStart = false;

                        EndGame();
                    }
                }
                else
                {
                    // The stun runs on its own timer and clears itself after stunTime seconds, 10
                    // by default.
                    stunTime -= Time.deltaTime;
                    if (stunTime <= 0)
                    {
                        isStun = false;
                    }
                }
            }
        }

        private float stunTime = 10f;

        private bool isStun;

        /// <summary>
        /// Starting a new stun while one is active resets the countdown to a full 10 seconds.
        /// </summary>
        public void EnableStunEffect()
        {
            isStun = true;
            stunTime = 10f;
        }

        #endregion

        #region Game Round Callback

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

        #endregion

        #region Player Action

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

        public long UpdateSlashGunShoot(GunShoot gunShoot)
        {
            return fishingDataManager.UpdateSlashGun(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
			fishingDataManager.UpdateGunType(gunChanged);
        }

        #endregion

        #region Receive Player Action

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

        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // The local player's own shots are skipped here; they are shown through UpdateOwnShoot
            // instead.
            if (playerId == gunShoot.playerId)
            {
                return;
            }
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            pv.UpdateAllGunShoot(gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            // A gun type of -1 is ignored. Every other change goes to the pool view for both the
            // local player and other players.
            if (gunChanged.gunType == -1) return;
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

        public void ReceiveRoundUpdate(int roundNum)
        {
            // Only round 2 triggers the switch: switch music if a music controller exists, next
            // background, game area types reset, pool dictionary reset, then
            // PlayerShootStatus(true).
            if(roundNum == 2)
            {
                FishMusicController music = GameObject.FindObjectOfType<FishMusicController>();
                if(music != null)
                {
                    StartCoroutine(music.PlaySwitchMusic());
                }

                GameObject.FindObjectOfType<Fish_BackgroundBehavior>().ChangeBackground();
                GameObject.FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
                pv.ResetDict();
                pv.PlayerShootStatus(true);
            }
        }

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {
        }

        public void ReceiveSitInFail(int status)
        {
            // Status 1 is a general join error and 2 is a full table. Any other status shows
            // nothing.
            if(status == 1)
            {
                ev.Show("An error occurred while joining table. Please try again.");
            }
            if(status == 2)
            {
                ev.Show("Sit In Fail - Table Full");
            }
        }

        #endregion

        #region IConnector Callback

        public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
        {
            
        }

        public override void OnConnectionClosed(GSLibrary.Common.Connection.GSConnectionErrorType type, GSLibrary.Common.Connection.GSGameState gameState)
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
        /// Starts a new round: it replaces curGame, reloads the pool with the new fish, sets the
        /// background for the map, resets the frame clock and restarts the per-frame loop.
        /// </summary>
        public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            this.curGame = curGame;
            pv.RoundUpdate(fishList, curGame);
            GameObject.FindObjectOfType<Fish_BackgroundBehavior>().CheckBackground(curGame.mapId);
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
            // Round 2 phase 1 starts the game and round 2 phase 2 ends it. Round 1 phase 1 empties
            // the pool. Other round and phase pairs are ignored.
            if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1)
            {
                StartGame();
            }
            else if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2)
            {
                EndGame();
            }
            else if(roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1)
            {
                pv.CleanPool();
            }
        }

        #endregion

        #region Fish Spawn Batch

        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            pv.ReceiveNextBatchFish(fishList, curGame);
        }

        public void ReceiveSwObj(TargetObject swObj)
        {
        }

        #endregion

        #region Update Next Gun Detail

        public void CheckNextGun()
        {
            if(pendingGunList.Count > 0)
            {
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }
        #endregion

        #region Clean up dataManager

        public void CleanUp()
        {
            fishingDataManager.CleanUp();
        }

        #endregion

        #region PlayerDataCheck

        public void CheckPlayerCredit(double credit)
        {
            // Below 10 credits, the error view shows its exit message.
            if(credit < 10)
            {
                ev.ShowExit("Credit is Less that Minimun Buy In.");
            }
        }

        #endregion
    }
}
