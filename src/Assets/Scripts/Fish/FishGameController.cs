/*
 * Runs the fishing scene: it passes player input to FishDataManager and passes server updates to
 * the pool view, frame view and error view. Start registers this controller with the data manager
 * only when it is the scene's root controller. InitGame resets the background and the shooting
 * state, builds the gun table, fills the pool, and starts the round when roundId is at least 0.
 * While gameStart is set, Update advances the frame timer and drives every group's time update
 * until maxGameTime. It then ends the game once. Round updates from the server can restart, end or
 * clear the game independently of that timer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GSLibrary.Common.Connection;
using UnityEngine.SceneManagement;

namespace MinoDex.Fish
{
	public class FishGameController : Fish_ArcadeGameController
	{
		[SerializeField]
		PoolView pv;
		[SerializeField]
		FrameView fv;
		[SerializeField]
		Fish_ErrorView ev;

		// 遊戲資料管理
		FishDataManager fishingDataManager;

		/// <summary>
		/// Gates Update. StartGame sets it, and Update clears it when time runs out.
		/// </summary>
		bool gameStart = false;

		// 玩家UUId
		int playerId;
		// 當前遊戲資訊
		Game curGame;

        // 斷線重連時顯示的物件
        public GameObject reconnectObj;

        // 购枪升级跳转之前列表
        List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

		void Start()
		{
			// Runs before looking up the data manager, so the game info is set up before any
			// registration.
			FishGameInfo.Init();

			fishingDataManager = FindObjectOfType<FishDataManager>();
			if (fishingDataManager != null)
            {
                // higher order table will also have its controller in the game scene
                // we want to make sure only the root one is registered
                if (transform.parent == null || transform.parent.gameObject.name == "Game")
                {
                    fishingDataManager.Register(this);
                }
			}
		}

        public void Disconnect()
        {
            // Shows the reconnect overlay if one is assigned; InitGame hides it again.
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(true);
            }
        }

		/// <summary>
		/// 初始化遊戲，應該總該有一次遊戲結束的跳回，跳回時重置畫面，需要資訊才重置
		/// </summary>
		/// <param name="game">Game.</param>
		/// <param name="fishList">Fish list.</param>
        public void InitGame(Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId)
		{
            if (reconnectObj != null)
            {
                reconnectObj.SetActive(false);
            }

			// 每次初始化它都會檢查背景是否需要更換
            float remainTime = 300f - (float)game.curGameTime;
            if (remainTime < 0f)
            {
                remainTime = 0f;
            }
			FindObjectOfType<Fish_BackgroundBehavior> ().CheckBackground (game.mapId, remainTime);

			// Shooting stays off after init until a round-2 update turns it back on.
			pv.PlayerShootStatus (false);

            // 生成槍Info，如果要做各種槍枝的然後再用case
            List<GunInfo> gunList = new List<GunInfo>();
            // Four gun entries in this order form the gun table handed to the pool view.
            gunList.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
            gunList.Add(new GunInfo(2, "SpecialGun", 0.15f, 2));
            gunList.Add(new GunInfo(3, "VipGun", 0.35f, 3));
			gunList.Add(new GunInfo(4, "VipGun", 0.15f, 4));

            // 生成玩家池
            pv.Init(this, fishList, gunList, seatInfoList, game.curGameTime, playerId);

			this.playerId = playerId;
			fv.Init (game);

			Debug.Log ("Init Game Fish Number : " + fishList.Count);
            // A negative roundId leaves the game stopped, and curGame is not updated here in that
            // case.
            if (game.roundId > -1)
            {
                StartGame();
                curGame = game;
            }
		}

        void Update()
        {
            if (gameStart)
                {
                    fv.SetCurTime(Time.deltaTime);
                    // 只有還沒過時才開始
                    if ((int)fv.curTime < curGame.maxGameTime)
                    {
                        pv.UpdateAllGroup(fv.curTime);
                        
                    }
                    else {
                        // Cleared before EndGame, so the end runs only once per started game.
                        gameStart = false;
                        EndGame();
                    }
            }
        }

		/// <summary>
		/// 遊戲開始
		/// </summary>
		public void StartGame ()
		{
			gameStart = true;
            fv.StartGame ();
		}

		public void EndGame ()
		{
            fv.EndGame ();
            pv.EndGameGroup();
		}

		public void PlayerChangeWeapon() {
			// Passes null to the data manager's gun-type update.
			fishingDataManager.UpdateGunType (null);
		}

		#region ---- handle Control to data ---

		public void PlayerChangeBetAmount (int changeValue)
		{
			fishingDataManager.ChangeBetAmount (changeValue);
		}

		public void UpdateOwnGunMove(GunMove gunMove)
		{
			fishingDataManager.UpdateGunMove (gunMove);
		}

		public void UpdateOwnGunShoot(GunShoot gunShoot)
		{
			fishingDataManager.UpdateGunShoot (gunShoot);
		}

		public void UpdateOwnGunType(GunTypeChanged gunChanged)
		{
			fishingDataManager.UpdateGunType (gunChanged);
		}

		public void UpdateBetAmount(int playerId, int betAmount)
        {
            pv.UpdateBetAmount (playerId, betAmount);
        }

        #endregion

        #region ---- handle Data to control ----

        //------加分數 & hit魚
		public void UpdateHitedFishes (int[] fishes, int weaponType, long shootId)
		{
			fishingDataManager.UpdateFishGetHit(fishes, weaponType, shootId);
		}

		public void UpdateAllGunMove(GunMove gunMove)
		{
			pv.UpdateAllGunMove (gunMove);
		}

        public void UpdatePlayerCredit(int playerId, double credit)
        {
			pv.UpdatePlayerCredit (playerId, credit);
        }

        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // Shots from this player are skipped here, because they come through UpdateOwnShoot
            // instead.
            if (playerId == gunShoot.playerId) return;
            pv.UpdateAllGunShoot (gunShoot);
        }

        public void UpdateOwnShoot(GunShoot gunShoot)
        {
            FishSfxController fishSfxController = FindObjectOfType<FishSfxController> ();

			// 是自己發射子彈時，才會發射
			if (fishSfxController != null && playerId == gunShoot.playerId && gunShoot.gunType < 3)
            {
                fishSfxController.PlayShoot();
            }
            else if(fishSfxController != null && playerId == gunShoot.playerId && gunShoot.gunType == 3)
            {
                fishSfxController.PlayLaser();
            }
            pv.UpdateAllGunShoot (gunShoot);
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
		{
            // A gunType of -1 is ignored.
            if (gunChanged.gunType == -1)
            {
                return;
            }

			// 是別人，準備地圖槍枝升級
			if (gunChanged.playerId != playerId) {
				pv.UpdateAllGunType (gunChanged);
			} 
			else {
                pv.UpdateAllGunType (gunChanged);
			}
		}

        public void UpdateFishDeath(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] deathInfo)
        {
            pv.OnFishStatusUpdate(playerId, weaponId, credit, deathInfo);
		}

		public void ReceiveOwnGunShoot (GunShoot gunShoot)
        {
			pv.ReceiveOwnGunShoot (gunShoot);
		}

		/// <summary>
		/// 收到伺服器的回合變更資訊
		/// </summary>
		/// <param name="roundNum">Round number.</param>
		public void ReceiveRoundUpdate(int roundNum)
		{
			// Only round 2 switches the music and background, resets the game-area types and pool
			// dictionaries, and re-enables shooting.
			if (roundNum == 2)
			{
				FishMusicController sc = FindObjectOfType<FishMusicController>();
				if (sc != null)
					StartCoroutine(sc.PlaySwitchMusic());
				// 換背景並重算背景上魚的數量
				FindObjectOfType<Fish_BackgroundBehavior> ().ChangeBackground ();
				FindObjectOfType<Fish_GameAreaBehavior>().ResetType();

                pv.ResetDict();
				pv.PlayerShootStatus (true);

			}
		}

        public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)
        {
            
        }

        public void ReceiveSitInFail(int status) {
            // Status 1 and 2 show their own messages; any other status shows nothing.
            if (status == 1) {
                ev.Show("An error occurred while joining table. Please try again.");
            } else if (status == 2) {
                ev.Show("Sit In Fail - Table Full");
            }
        }
		#endregion

		#region 下面是玩家進場的內容 <public class Fish_ArcadeGameController : MonoBehaviour>
		public override void OnReceiveSystemConnected(long id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode)
        {
        }

        /// <summary>
        /// 斷線時的處理
        /// </summary>
        /// <param name="type">錯誤種類GSLibrary.Common.Connection.GSConnectionErrorType</param>
        /// <param name="gameState">Game state GSLibrary.Common.Connection.GSGameState</param>
        public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
        }

        public override void OnPlayerCreditUpdate(double credit)
        {
        }

        public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status)
        {
            pv.OnReceiveTablePlayerLeave (playerId, seatId, status);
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

		public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            // Replacing curGame here changes the maxGameTime that Update checks.
            this.curGame = curGame;

            pv.RoundUpdate (fishList, curGame);
			// Unlike InitGame, this check is called without a remaining time.
			FindObjectOfType<Fish_BackgroundBehavior> ().CheckBackground (curGame.mapId);
			pv.PlayerShootStatus (false);
            fv.Init(curGame);
            // Shooting is turned off as in InitGame, but the timer restarts at once.
            StartGame();
        }

        public override void OnReceivePlayerSitIn(SeatInfo playerInfo, int thisPlayerSeatNum)
        {
            pv.SitInSuccess(playerInfo, thisPlayerSeatNum);
        }

        /// <summary>
        /// 依回合編號與階段開始、結束遊戲或清空魚池
        /// </summary>
        /// <param name="roundUpdate">Round update.</param>
        public override void UpdateRoundInfo(RoundUpdate roundUpdate)
        {
			// Round 2 phase 1 starts the game, round 2 phase 2 ends it, and round 1 phase 1
			// empties the pool; all other combinations are ignored.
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
                pv.CleanPool();
            }

		}

		public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
		{
            pv.ReceiveNextBatchFish (fishList, curGame);
		}
        #endregion


        #region 特殊武器的封包
        public void ReceiveSwObj(TargetObject swObj)
        {
        }

        public void CheckNextGun() {
            // 如果槍升級表有東西表示剛剛有升級才放進資料庫，所以拉出來升級
            if (pendingGunList.Count > 0)
            {
                // Applies the oldest pending change first and then drops it, so each call handles
                // at most one change.
                pv.UpdateAllGunType(pendingGunList[0]);
                pendingGunList.RemoveAt(0);
            }
        }

        public void CleanUp() {
            fishingDataManager.CleanUp();
        }

        public void CheckPlayerCredit(double credit)
        {
            // A credit below 10 shows the minimum buy-in message and nothing else.
            if (credit < 10)
            {
                ev.Show("Credit is Less that Minimun Buy In.");
            }
        }
        #endregion
    }
}
