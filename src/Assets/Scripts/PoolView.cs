/*
 * Keeps the fish-shooting table's view in step with the game controller: it seats players' gun and
 * user views, spawns fish groups on schedule, and plays deaths and special-weapon effects. Init or
 * RoundUpdate loads a spawn-time-sorted queue of targets. UpdateAllGroup drains the queue as game
 * time passes and moves every live group. Spawned fish register themselves by target id through
 * the Add methods. OnFishStatusUpdate and the OnXDeath methods look those ids up to kill, pay out
 * and unregister them. Gun input is forwarded up to the FishGameController, and shots and moves
 * from the server are routed down to the GunView of the matching seat.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish5 {
	public class PoolView : MonoBehaviour {
		/// <summary>
		/// The gun configuration passed to Init is kept here and handed to every GunView that gets
		/// initialised later in SitInSuccess.
		/// </summary>
		private List<GunInfo> gunInfoList = new List<GunInfo>();
		/// <summary>
		/// Pending targets, sorted by ascending spawnTime. CheckAndSpawnGroup only looks at the
		/// head of the list, so the sort must be redone after every append.
		/// </summary>
		private List<TargetObject> unspawnTarget = new List<TargetObject> ();

		/// <summary>
		/// Live groups of each kind, used to move, stun or speed up the groups. Only groupList
		/// entries are destroyed when they are removed; the other kinds are only dropped from their
		/// lists.
		/// </summary>
		private List<GroupBehavior> groupList = new List<GroupBehavior> ();
		private List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior> ();
		private List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior> ();
		private List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior> ();
		private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior> ();
		private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior> ();

		/// <summary>
		/// gunDict and userDict are keyed by seatId (1-based), while playerDict is keyed by
		/// playerId. Most lookups go from playerId to playerDict[playerId].seatId and then to
		/// gunDict.
		/// </summary>
		private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
		public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
		public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();

		/// <summary>
		/// Live targets keyed by server target id, filled by the Add methods and emptied by deaths
		/// or by ResetDict.
		/// </summary>
		private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
		private Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior>();
		private Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
		private Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior>();
		private Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();
		private Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior>();

		/// <summary>
		/// Fish type mapped to the prefab that spawns a single fish of that type; built from
		/// group1Pref in Init.
		/// </summary>
		private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

		/// <summary>
		/// Fish caught by the current lightning or hole effect; they are kept until its 5 second
		/// timer calls SpecialDie on each of them and clears the list.
		/// </summary>
		public List<FishBehavior> lightningFishList = new List<FishBehavior>();

		public RouteCollection rc;

		public GameObject seatHolder;
		public GameObject fishHolder;
		public GameObject[] payoutTextPrefab;
		[SerializeField]
		public GunView[] gunList;

		[SerializeField]
		public UserInfoView[] userList;

		[Space(10)]
		public GameObject[] spawnPoint;

		[SerializeField]
		private GameObject[] groupPref;
		[SerializeField]
		private GameObject[] group1Pref;
		[SerializeField]
		private GameObject[] swPref;

		[Header("Effect")]
		public GameObject coinExplosive;
		public GameObject[] coin;

		[Header("Dragon")]
		public GameObject[] dragon;
		public GameObject dragonPayoutTextPrefab;
		public GameObject[] dragonWinBase;

		[Header("Crab")]
		public GameObject[] crab;
		public GameObject crabPayoutTextPrefab;
		public GameObject[] crabWinBase;

		[Header("Taco")]
		public GameObject[] taco;
		public GameObject tacoPayoutTextPrefab;
		public GameObject[] tacoWinBase;

		[Header("BulbFish")]
		public GameObject[] bulbFish;
		public GameObject bulbFishPayoutTextPrefab;
		public GameObject[] bulbFishWinBase;

		[Header("CrocodileFish")]
		public GameObject[] crocodile;
		public GameObject crocodilePayoutTextPrefab;
		public GameObject[] crocodileWinBase;

		[Header("Boss Boom Effect")]
		public GameObject[] bossBoomEffect;


		private FishGameController gvc;
		private int thisPlayerId;

		Fish_BackgroundBehavior _bgBehavior;

		/// <summary>
		/// Found lazily and cached. Unity's null check also treats a destroyed background as null,
		/// so it is searched for again after that.
		/// </summary>
		Fish_BackgroundBehavior bgBehavior
		{
			get
			{
				if (_bgBehavior == null)
				{
					_bgBehavior = GameObject.FindObjectOfType<Fish_BackgroundBehavior>();
				}

				return _bgBehavior;
			}
		}
		public Fish_GameAreaBehavior gameArea;
		public FishSfxController sfxController;
		public GameObject[] specialMessage;

		/// <summary>
		/// Shows the message at index i and hides it again after 1.4 s. The delayed call is bound
		/// to the message object itself, and a null slot is skipped. i must be inside the array.
		/// </summary>
		public void EnableSpecialMessage(int i)
		{
			
				if(specialMessage[i] != null)
				{
                specialMessage[i].SetActive(true);
                LeanTween.delayedCall(specialMessage[i], 1.4f, delegate
                {
                    specialMessage[i].SetActive(false);
                });
            }
			
		}
		/// <summary>
		/// Rebuilds the seat state from a snapshot. Every seat's gun and user view is cleared
		/// first, then the occupied seats are set up, then the fish already in play are queued and
		/// spawned up to curGameTime. Seats found here are set up as other players' seats, with
		/// rotateC at its current value.
		/// </summary>
		public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList,
			List<SeatInfo> seatList, double curGameTime, int playerId){ 
			gvc = gameController;
			unspawnTarget = new List<TargetObject> ();
			gunDict = new Dictionary<int, GunView> ();
			userDict = new Dictionary<int, UserInfoView> ();
			playerDict = new Dictionary<int, SeatInfo> ();

			this.gunInfoList = gunInfoList;
			this.thisPlayerId = playerId;

			for (int i = 0; i < gunList.Length; i++) {
				gunList [i].Remove ();
				userList [i].Remove ();
			}

			// Seat info keyed by seatId; Add throws if two seats in the snapshot share an id.
			Dictionary<int, SeatInfo> _seatList = new Dictionary<int, SeatInfo> ();
			for(int i = 0; i < seatList.Count; i++){
				_seatList.Add (seatList [i].seatId, seatList [i]);
			}

			// Key is the FishType of the FishBehavior under each group1Pref prefab. Two prefabs
			// with the same FishType make Add throw.
			singleGroupPrefs = new Dictionary<int, GameObject> ();
			for(int i = 0; i < group1Pref.Length; i++){
				singleGroupPrefs.Add (group1Pref [i].GetComponentInChildren<FishBehavior>().FishType, group1Pref [i]);
			}

			if (seatList != null && seatList.Count > 0) {
				for (int i = 0; i < seatList.Count; i++) {
					// seatId is 1-based, so seat 3 uses gunList[2] and userList[2]. Seat and
					// player dictionaries are filled together so every gunDict seat has a matching
					// playerDict entry.
					gunList [seatList [i].seatId - 1].Init (gunInfoList, -1, seatList [i]);
					gunDict.Add (seatList [i].seatId, gunList [seatList [i].seatId - 1]);
					userList [seatList [i].seatId - 1].InitPlayerInfo (seatList [i], false, rotateC);
					userDict.Add (seatList [i].seatId, userList [seatList [i].seatId - 1]);
					playerDict.Add (seatList [i].playerId, seatList [i]);
				}
			}

			if (tempFishList != null && tempFishList.Count > 0) {
				SpawnAllFish (tempFishList, curGameTime);
			}
		}

		/// <summary>
		/// Slot 0 of payoutTextPrefab is the local player's payout text and slot 1 is used for
		/// every other player.
		/// </summary>
		public GameObject ReturnPayoutText(int playerId){
			if (playerId == thisPlayerId) {
				return payoutTextPrefab [0];
			} else {
				return payoutTextPrefab [1];
			}
		}

		/// <summary>
		/// Appends to whatever is already pending and re-sorts before spawning, because
		/// CheckAndSpawnGroup relies on ascending spawnTime order.
		/// </summary>
		void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime){
			unspawnTarget.AddRange (targetObjectList);
			unspawnTarget.Sort ((a,b) => a.spawnTime.CompareTo (b.spawnTime));

			CheckAndSpawnGroup (curGameTime);
		}

		/// <summary>
		/// Set once the local player sits in seat 3 or 4 and the table is turned 180 degrees. It is
		/// passed to every later group spawn and player info view.
		/// </summary>
		private bool rotateC = false;

		/// <summary>
		/// Spawns every pending target whose spawnTime has been reached, oldest first, and stops at
		/// the first one still in the future. For example, with pending times 3, 5 and 9 and
		/// currentTime 6, the targets at 3 and 5 spawn and the one at 9 stays queued. sustainTime
		/// is written as the stunTime of the boss groups and of the targetType-over-200 groups.
		/// </summary>
		void CheckAndSpawnGroup(double currentTime, double sustainTime = 0){
			while (unspawnTarget.Count > 0 && unspawnTarget [0].spawnTime <= currentTime) {
				// groupId 1 means one target whose kind is chosen by its first targetInfo's
				// targetType. Any other groupId instantiates a formation prefab.
				if (unspawnTarget [0].groupId == 1) {
					int targetType = unspawnTarget [0].targetInfo [0].targetType;

					// Types below 100 get a new instance of the single-fish prefab registered for
					// that type. specialType values 10, 11 and 12 show special messages 0, 1 and
					// 2.
					if (targetType < 100) {
						GroupBehavior newGroup = GameObject.Instantiate (singleGroupPrefs[targetType]).GetComponent<GroupBehavior>();
						newGroup.stunTime = unspawnTarget [0].targetInfo [0].stunTime;
                        if (unspawnTarget[0].targetInfo[0].specialType == 10)
                        {
                            EnableSpecialMessage(0);
			        	}
                        else if (unspawnTarget[0].targetInfo[0].specialType == 11)
                        {
                           
                    	    EnableSpecialMessage(1);
                        }
		    	        else if (unspawnTarget[0].targetInfo[0].specialType == 12)
                        {
        	              
	    	                EnableSpecialMessage(2);
                        }

                        newGroup.SpawnGroup (this, unspawnTarget [0], currentTime, rotateC,gameArea);
						groupList.Add(newGroup);
					}else if(targetType == 101 || targetType == 301){
						// Boss branches reuse a scene object instead of instantiating one. The
						// first character of pathId is dropped and the rest is parsed as a 1-based
						// index, so a pathId of "x3" selects crab[2]. int.Parse throws if the
						// remainder is not a number.
						int pathNum = int.Parse(unspawnTarget [0].pathId.Remove (0, 1));
						CrabGroupBehavior newCGB = crab [pathNum-1].GetComponentInChildren<CrabGroupBehavior>();
						newCGB.SpawnCrab (this, unspawnTarget [0], currentTime);
						newCGB.stunTime = sustainTime;
						crabGroupList.Add (newCGB);

					}else if(targetType == 102 || targetType == 302){
						int pathNum = int.Parse(unspawnTarget [0].pathId.Remove (0, 1));
						DragonGroupBehavior newDGB = dragon [pathNum-1].GetComponentInChildren<DragonGroupBehavior>();
						newDGB.SpawnDragon (this, unspawnTarget [0], currentTime);
						newDGB.stunTime = sustainTime;
						dragonGroupList.Add (newDGB);

					}else if(targetType == 103 || targetType == 303){
						int pathNum = int.Parse(unspawnTarget [0].pathId.Remove (0, 1));
						BulbFishGroupBehavior newBFGB = bulbFish[pathNum-1].GetComponentInChildren<BulbFishGroupBehavior>();
						newBFGB.SpawnBulbFish (this, unspawnTarget [0], currentTime);
						newBFGB.stunTime = sustainTime;
						bulbFishGroupList.Add (newBFGB);

					}else if(targetType == 104 || targetType == 304){
						int pathNum = int.Parse(unspawnTarget [0].pathId.Remove (0, 1));
						CrocodileGroupBehavior newCGB = crocodile [pathNum-1].GetComponent<CrocodileGroupBehavior>();
						newCGB.SpawnCrocodile (this, unspawnTarget [0], currentTime);
						newCGB.stunTime = sustainTime;
						crocodileGroupList.Add (newCGB);

					}else if(targetType >200){
                        EnableSpecialMessage(3);
                        GroupBehavior newGroup = GameObject.Instantiate(swPref[targetType-203]).GetComponent<GroupBehavior>();
						newGroup.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
						newGroup.stunTime = sustainTime;
						groupList.Add(newGroup);

					}

					// After one of these types spawns, every gun's dragon selection is checked and
					// reset.
					if (targetType == 105 || targetType == 104 || targetType == 103 || targetType == 101) {
						for (int i = 0; i < gunList.Length; i++) {
							gunList [i].CheckAndResetDragonSelected ();
						}
					}
				} else if(unspawnTarget[0].groupId >= 10){
					GroupBehavior newGroup = GameObject.Instantiate (groupPref[unspawnTarget [0].groupId-3]).GetComponent<GroupBehavior>();
					newGroup.SpawnGroup (this, unspawnTarget [0], currentTime, rotateC,gameArea);
					groupList.Add (newGroup);
				} else {
					GroupBehavior newGroup = GameObject.Instantiate (groupPref[unspawnTarget [0].groupId-2]).GetComponent<GroupBehavior>();
					newGroup.SpawnGroup (this, unspawnTarget [0], currentTime, rotateC, gameArea);
					groupList.Add (newGroup);
				}
				// The head is removed only after it has been handled, so the loop condition moves
				// on to the next-earliest target.
				unspawnTarget.RemoveAt (0);
			}
		}

		/// <summary>
		/// Called when a player sits down. The player is added to playerDict first, so the rebuild
		/// loop below also covers the newcomer.
		/// </summary>
		public void SitInSuccess(SeatInfo seatInfo, int playerSeat){

			playerDict.Add (seatInfo.playerId, seatInfo);
			if (seatInfo.playerId == thisPlayerId) {
				// Seats 1 and 2 need no rotation. The local gun's Init gets this pool, while other
				// players' guns get a seat id instead.
				if (seatInfo.seatId == 1 || seatInfo.seatId == 2) {
					gunList [seatInfo.seatId - 1].Init (gunInfoList, this, seatInfo);
					gunDict.Add (seatInfo.seatId, gunList [seatInfo.seatId - 1]);
					userList [seatInfo.seatId - 1].InitPlayerInfo (seatInfo, true, rotateC);
					userDict.Add (seatInfo.seatId, userList [seatInfo.seatId - 1]);
				} else {
					// Seats 3 and 4 turn both the pool and the seat holder 180 degrees. All
					// existing views are then rebuilt with rotateC true, so every seat is drawn
					// from the new viewpoint.
					this.gameObject.transform.eulerAngles = new Vector3 (0, 0, -180);
					seatHolder.transform.eulerAngles = new Vector3 (0, 0, -180);
					rotateC = true;

					// Both dictionaries are cleared before the rebuild, so the Adds below cannot
					// hit a duplicate seat key.
					gunDict.Clear ();
					userDict.Clear ();
					foreach (UserInfoView view in userList) {
						view.Reset ();
					}

					foreach (KeyValuePair<int, SeatInfo> kvp in playerDict) {
						if (kvp.Key != seatInfo.playerId) {
							gunList [kvp.Value.seatId - 1].Init (gunInfoList, seatInfo.seatId, kvp.Value);
							userList [kvp.Value.seatId - 1].InitPlayerInfo (kvp.Value, false, rotateC);
						} else {
							gunList [kvp.Value.seatId - 1].Init (gunInfoList, this, kvp.Value);
							userList [kvp.Value.seatId - 1].InitPlayerInfo (kvp.Value, true, rotateC);
						}
						gunDict.Add (kvp.Value.seatId, gunList [kvp.Value.seatId - 1]);
						userDict.Add (kvp.Value.seatId, userList [kvp.Value.seatId - 1]);
					}
				}
			} else {
				// Another player's seat. It is added without changing the rotation, using the
				// rotateC already in force.
				gunList [seatInfo.seatId - 1].Init (gunInfoList, seatInfo.seatId, seatInfo);
				gunDict.Add (seatInfo.seatId, gunList [seatInfo.seatId - 1]);
				userList [seatInfo.seatId-1].InitPlayerInfo (seatInfo, false, rotateC);
				userDict.Add (seatInfo.seatId, userList [seatInfo.seatId - 1]);
			}
		}

		public void ShowTacoPayout(double winAmount, int playerId){
		}

		public void ShowCrabPayout(double winAmount, int playerId){
			if(playerDict.ContainsKey(playerId)){


			}
		}
		public void ShowBulbFishPayout(double winAmount, int playerId){
			if(playerDict.ContainsKey(playerId)){


			}
		}
		public void ShowCrocodilePayout(double winAmount, int playerId){
			if(playerDict.ContainsKey(playerId)){


			}
		}

		public void ShowDragonPayout(double winAmount, int playerId){
			if(playerDict.ContainsKey(playerId)){
			

			}
		}

		/// <summary>
		/// Odd edges return the spawn point's local y, and even edges return its local x. Edge 1
		/// gives spawnPoint[1].localPosition.y; edge 2 gives spawnPoint[2].localPosition.x.
		/// </summary>
		public float GetSpawnPosition(int edge){
			if (edge % 2 != 0) {
				return spawnPoint [edge].transform.localPosition.y;
			} else {
				return spawnPoint [edge].transform.localPosition.x;
			}
		}

		public void CheckNextGun(){
			gvc.CheckNextGun ();
		}

		/// <summary>
		/// playerId must already be in playerDict, because the indexer throws KeyNotFoundException
		/// otherwise. Only the seat lookup in gunDict is guarded.
		/// </summary>
		public void UpdateBetAmount(int playerId, int betAmount){
			if (gunDict.ContainsKey(playerDict[playerId].seatId)) {
				gunDict [playerDict [playerId].seatId].UpdateBetAmount (betAmount);
			}
		}

		/// <summary>
		/// Matches by the view's playerId rather than by seat, and updates every view that matches.
		/// </summary>
		public void UpdatePlayerCredit(int playerId, double credit){
			foreach (UserInfoView userInfo in userList) {
				if (userInfo.playerId == playerId) {
					userInfo.UpdatePlayerCredit (credit);
				}
			}
		}

		public void PlayerChangeBetAmount(int changeValue){
			gvc.PlayerChangeBetAmount (changeValue);
		}

		public void PlayerChangeWeapon(){
			gvc.PlayerChangeWeapon ();
		}

		/// <summary>
		/// Starts a new round. Target registries are replaced and bullets disposed, the pending
		/// queue is dropped, and the new round's targets are spawned up to its current time.
		/// </summary>
		public void RoundUpdate(List<TargetObject> fishList, Game curGame){
			ResetDict ();
			unspawnTarget = new List<TargetObject> ();
			if (fishList != null) {
				SpawnAllFish (fishList, curGame.curGameTime);
			}
		}

		/// <summary>
		/// Only queues the batch and re-sorts it. Nothing spawns until the next CheckAndSpawnGroup,
		/// which runs from UpdateAllGroup.
		/// </summary>
		public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame){

			if (fishList != null && fishList.Count > 0) {
				unspawnTarget.AddRange (fishList);
				unspawnTarget.Sort ((a, b) => a.spawnTime.CompareTo (b.spawnTime));
			}
		}

		/// <summary>
		/// Spawned targets register themselves here. A second registration under an id already
		/// present is ignored, so the first object keeps the id.
		/// </summary>
		public void AddFish(int id, FishBehavior fish){
			if (fishDict != null) {
				if (!fishDict.ContainsKey(id)) {
					fishDict.Add (id, fish);
				}
			}
		}

		public void AddDragon(int id, DragonBehavior db){
			if (dragonDict != null) {
				if (!dragonDict.ContainsKey (id)) {
					dragonDict.Add (id, db);
				}
			}
		}

		public void AddCrab(int id, CrabBehavior cb){
			if (crabDict != null) {
				if (!crabDict.ContainsKey (id)) {
					crabDict.Add (id, cb);
				}
			}
		}

		public void AddTaco(int id, TacoBehavior tb){
			if (tacoDict != null) {
				if (!tacoDict.ContainsKey (id)) {
					tacoDict.Add (id, tb);
				}
			}
		}

		public void AddBulbFish(int id, BulbFishBehavior tb){
			if (bulbFishDict != null) {
				if (!bulbFishDict.ContainsKey(id)) {
					bulbFishDict.Add (id, tb);
				}
			}
		}

		public void AddCrocodile(int id, CrocodileBehavior tb){
			if (crocodileDict != null) {
				if (!crocodileDict.ContainsKey(id)) {
					crocodileDict.Add (id, tb);
				}
			}
		}

        /// <summary>
        /// New dictionaries replace the old ones, so targets registered before the call can no
        /// longer be reached by id. Bullets of every registered gun are disposed as well.
        /// </summary>
        public void ResetDict(){
			fishDict = new Dictionary<int, FishBehavior>();
			dragonDict = new Dictionary<int, DragonBehavior>();
			crabDict = new Dictionary<int, CrabBehavior> ();
			tacoDict = new Dictionary<int, TacoBehavior>();
			bulbFishDict = new Dictionary<int, BulbFishBehavior>();
			crocodileDict = new Dictionary<int, CrocodileBehavior>();

			if (gunDict != null) {
				foreach (GunView gun in gunDict.Values) {
					gun.DisposeBullet ();
				}
			}
		}

		/// <summary>
		/// Death runs once per id: the entry is removed right after, so a repeated death message
		/// for the same id does nothing. The last argument tells whether the local player made the
		/// kill.
		/// </summary>
		public void OnDragonDeath(int playerId, TargetObject.TargetInfo deathInfo){
			if (dragonDict.ContainsKey (deathInfo.targetId)) {
				dragonDict [deathInfo.targetId].Death (playerId, deathInfo, (playerId == thisPlayerId));
				dragonDict.Remove (deathInfo.targetId);
			}
		}

		public void OnCrabDeath(int playerId, TargetObject.TargetInfo deathInfo){
			if (crabDict.ContainsKey (deathInfo.targetId)) {
				crabDict [deathInfo.targetId].Death (playerId, deathInfo, (playerId == thisPlayerId));
				crabDict.Remove (deathInfo.targetId);
			}
		}

		/// <summary>
		/// Taco Death is called without the local-player flag the other boss kinds receive.
		/// </summary>
		public void OnTacoDeath(int playerId, TargetObject.TargetInfo deathInfo){
			if (tacoDict.ContainsKey (deathInfo.targetId)) {
				tacoDict [deathInfo.targetId].Death (playerId, deathInfo);
				tacoDict.Remove (deathInfo.targetId);
			}
		}

		public void OnBulbFishDeath(int playerId, TargetObject.TargetInfo deathInfo){
			if (bulbFishDict.ContainsKey (deathInfo.targetId)) {
				bulbFishDict [deathInfo.targetId].Death (playerId, deathInfo, playerId == thisPlayerId);
				bulbFishDict.Remove (deathInfo.targetId);
			}
		}

		public void OnCrocodileDeath(int playerId, TargetObject.TargetInfo deathInfo){
			if (crocodileDict.ContainsKey (deathInfo.targetId)) {
				crocodileDict [deathInfo.targetId].Death (playerId, deathInfo, playerId == thisPlayerId);
				crocodileDict.Remove (deathInfo.targetId);
			}
		}
			
		/// <summary>
		/// Plain groups are destroyed here. The boss Remove methods below only drop the group from
		/// its list and leave its scene object alone.
		/// </summary>
		public void RemoveGroup(GroupBehavior gb){
			if (groupList.Contains (gb)) {
				groupList.Remove (gb);
				Destroy (gb.gameObject);
			}
		}

		public void RemoveDragonGroup(DragonGroupBehavior dgb){
			if (dragonGroupList.Contains (dgb)) {
				dragonGroupList.Remove (dgb);
			}
		}

		public void RemoveCrabGroup(CrabGroupBehavior cgb){
			if (crabGroupList.Contains (cgb)) {
				crabGroupList.Remove (cgb);
			}
		}

		public void RemoveTacoGroup(TacoGroupBehavior tgb){
			if (tacoGroupList.Contains (tgb)) {
				tacoGroupList.Remove (tgb);
			}
		}

		public void RemoveBulbFishGroup(BulbFishGroupBehavior bfgb){
			if (bulbFishGroupList.Contains (bfgb)) {
				bulbFishGroupList.Remove (bfgb);
			}
		}

		public void RemoveCrocodileGroup(CrocodileGroupBehavior cgb){
			if (crocodileGroupList.Contains (cgb)) {
				crocodileGroupList.Remove (cgb);
			}
		}

		/// <summary>
		/// Applies one player's hit results. playerId must already be in playerDict, or the first
		/// line throws. Nothing happens if that player's seat has no gun or the list is empty. For
		/// another player's weaponId 3, the first target id is handed to their gun's
		/// OtherPlayerLightning. Lightning and hole results, chosen by weaponId or the first
		/// specialParam value, go to a shared effect and return early. All other results kill each
		/// dead target in whichever registry holds its id.
		/// </summary>
		public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList){
			if (!gunDict.ContainsKey (playerDict [playerId].seatId)) {
				return;
			}
			if (fishStatusList.Length == 0) {
				return;
			}
			if (playerId != thisPlayerId && weaponId == 3) {
				gunDict [playerDict [playerId].seatId].OtherPlayerLightning (fishStatusList [0].targetId);
			}

			if (fishStatusList.Length != 0 && fishStatusList [0].specialParam.AsArray.Count > 0) {
				// Lightning (10): dead, paying fish are moved from fishDict into
				// lightningFishList, and each gets its death info stored and a bolt attached to
				// the single shared _specialobj. The object is created on the first such fish, at
				// that fish's position.
				if (weaponId == 10 || fishStatusList [0].specialParam.AsArray[0].AsInt == 10) {
					List<TargetObject.TargetInfo> lightningFish = new List<TargetObject.TargetInfo> ();

					for (int i = 0; i < fishStatusList.Length; i++) {
						if (fishDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList [i].isAlive && fishStatusList [i].payout > 0) {
							if (_specialobj == null) {
								// _specialobj outlives this call, so several status updates can
								// add to one effect until its timer fires. After Destroy, Unity's
								// null check treats it as null, and the next batch creates a fresh
								// one.
								_specialobj = Instantiate (lightningPrefab, this.gameObject.transform.parent);
								_specialobj.transform.position = fishDict [fishStatusList [i].targetId].gameObject.transform.position;
								GameImpl gi = GameObject.FindObjectOfType<GameImpl>();
								float volume = 1;
								if(gi != null){
									volume = (float)gi.sfxVolume;
								}
								_specialobj.GetComponent<LightningOneTime>().PlaySound(volume);
							}

							lightningFish.Add (fishStatusList [i]);
							fishDict [fishStatusList [i].targetId].StoreDeathInfo (playerId, fishStatusList [i], playerId == thisPlayerId, 10);
							lightningFishList.Add (fishDict [fishStatusList [i].targetId]);

							_specialobj.GetComponent<LightningOneTime>().AddLightning(fishDict [fishStatusList [i].targetId].gameObject.transform);
							fishDict.Remove (fishStatusList [i].targetId);
						}
					}

					// Cancelling the object's pending tweens restarts the 5 second countdown each
					// time more fish are added. When it expires, sounds play for the local player,
					// every collected fish that still exists dies, and the effect is destroyed.
					if (lightningFish.Count > 0) {
						LeanTween.cancel(_specialobj);
						LeanTween.delayedCall(_specialobj, 5f, delegate {
							if(sfxController != null && playerId == thisPlayerId){
								sfxController.PlayHitFish();
								sfxController.PlayCoin();
								sfxController.PlayMove();
							}
							for (int i = 0; i < lightningFishList.Count; i++) {
								if (lightningFishList [i] != null) {
									lightningFishList [i].SpecialDie ();
								}
							}
							lightningFishList.Clear ();
							_specialobj.GetComponent<LightningOneTime> ().StopSound();
							Destroy (_specialobj);
						});
					}
					return;
	
				} else if (weaponId == 11 || fishStatusList [0].specialParam.AsArray[0].AsInt == 11) {
					List<TargetObject.TargetInfo> lightningFish = new List<TargetObject.TargetInfo> ();
					Debug.Log (fishStatusList.Length);
					for (int i = 0; i < fishStatusList.Length; i++) {
						if (fishDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList [i].isAlive && fishStatusList [i].payout > 0) {
							if (_specialobj == null) {
								_specialobj = Instantiate (lightningPrefab2, this.gameObject.transform.parent);
								_specialobj.transform.position = fishDict [fishStatusList [i].targetId].gameObject.transform.position;
								GameImpl gi = GameObject.FindObjectOfType<GameImpl>();
								float volume = 1;
								if(gi != null){
									volume = (float)gi.sfxVolume; 
								}
								_specialobj.GetComponent<LightningOneTime>().PlaySound(volume);
								_specialobj.GetComponent<LightningOneTime>().EnableHole();
							}
							lightningFish.Add (fishStatusList [i]);
							fishDict [fishStatusList [i].targetId].StoreDeathInfo (playerId, fishStatusList [i], playerId == thisPlayerId, 11);
							if (lightningFishList.Count > 0) {
								LeanTween.move (fishDict [fishStatusList [i].targetId].gameObject, _specialobj.transform.position,3f);
								LeanTween.rotateAroundLocal (fishDict [fishStatusList [i].targetId].gameObject, Vector3.forward, 360,1f).setLoopCount(10);
							}
							lightningFishList.Add (fishDict [fishStatusList [i].targetId]);
							fishDict.Remove (fishStatusList [i].targetId);
						}
					}

					if (lightningFish.Count > 0) {
						LeanTween.cancel(_specialobj);
						LeanTween.delayedCall(_specialobj, 5f, delegate {
							if(sfxController != null && playerId == thisPlayerId){
								sfxController.PlayHitFish();
								sfxController.PlayCoin();
								sfxController.PlayMove();
							}
							for (int i = 0; i < lightningFishList.Count; i++) {
								if (lightningFishList [i] != null) {
									lightningFishList [i].SpecialDie ();
								}
							}
							lightningFishList.Clear ();
							_specialobj.GetComponent<LightningOneTime> ().StopSound();
							Destroy (_specialobj);
						});
					}
					return;
	
				}
			}

			// Normal deaths. Each id is checked against every registry and removed on death, so it
			// is handled once. The dead target's payout goes to the shooter's AddFreeWeaponWin.
			for (int i = 0; i < fishStatusList.Length; i++) {
				if (fishDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList[i].isAlive) {
					if(sfxController != null && playerId == thisPlayerId){
						// Sounds play only for the local player. Types 16 to 20 get their own
						// PlayFish sound and others get PlayHitFish; types 14 to 20 also play a
						// voice line.
						if (fishStatusList[i].targetType >= 16 && fishStatusList[i].targetType <= 20)
						{
							 
							sfxController.PlayFish(fishStatusList[i].targetType);
						}
						else sfxController.PlayHitFish();
						if (fishStatusList[i].targetType >= 14 && fishStatusList[i].targetType <= 20)
						{
							
							sfxController.PlayFishVO();
						}
						
						sfxController.PlayCoin ();
						sfxController.PlayMove ();
					}
					// Reads the first specialParam element directly, so every dead fish entry
					// needs at least one. A value of 12 vibrates the device and stuns both the
					// controller and this pool.
					if (fishStatusList [i].specialParam.AsArray [0].AsInt == 12) {
						Debug.Log ("Stun Weapon!!!!");
					
						Handheld.Vibrate();
						if(sfxController != null){
							sfxController.PlayStun();
						}
						gvc.EnableStunEffect ();
						EnableStunEffect ();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					// A registered entry can still be a destroyed object; Unity's null check skips
					// Death then, but the id is removed anyway.
					if(fishDict[fishStatusList[i].targetId] != null){
						fishDict[fishStatusList[i].targetId].Death (playerId, fishStatusList [i], playerId == thisPlayerId);
					}
					fishDict.Remove (fishStatusList [i].targetId);
				}


				if (tacoDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList[i].isAlive) {
					if(sfxController != null && playerId == thisPlayerId){
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(tacoDict[fishStatusList[i].targetId] != null){
						tacoDict [fishStatusList [i].targetId].Death (playerId, fishStatusList [i]);
					}
					tacoDict.Remove (fishStatusList [i].targetId);
				}

				// Each boss kind plays its own PlayBoss index: crab 0, dragon 1, bulb fish 2,
				// crocodile 3.
				if (crabDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList[i].isAlive) {
					if(sfxController != null && playerId == thisPlayerId){
						sfxController.PlayBoss(0);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(crabDict[fishStatusList[i].targetId] != null){
						crabDict [fishStatusList [i].targetId].Death (playerId, fishStatusList [i], (playerId == thisPlayerId));
					}
					crabDict.Remove (fishStatusList [i].targetId);
				}

				if (dragonDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList[i].isAlive) {
					if(sfxController != null && playerId == thisPlayerId){
						sfxController.PlayBoss(1);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(dragonDict[fishStatusList[i].targetId] != null){
						dragonDict [fishStatusList [i].targetId].Death (playerId, fishStatusList [i], (playerId == thisPlayerId));
					}
					dragonDict.Remove (fishStatusList [i].targetId);
				}

				if (bulbFishDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList[i].isAlive) {
					if(sfxController != null && playerId == thisPlayerId){
						sfxController.PlayBoss(2);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(bulbFishDict[fishStatusList[i].targetId] != null){
						bulbFishDict [fishStatusList [i].targetId].Death (playerId, fishStatusList [i], (playerId == thisPlayerId));
					}
					bulbFishDict.Remove (fishStatusList [i].targetId);
				}

				if (crocodileDict.ContainsKey (fishStatusList [i].targetId) && !fishStatusList[i].isAlive) {
					if(sfxController != null && playerId == thisPlayerId){
						sfxController.PlayBoss(3);
						sfxController.PlayCoin();
						sfxController.PlayMove();
					}
					gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
					if(crocodileDict[fishStatusList[i].targetId] != null){
						crocodileDict [fishStatusList [i].targetId].Death (playerId, fishStatusList [i], (playerId == thisPlayerId));
					}
					crocodileDict.Remove (fishStatusList [i].targetId);
				}
			}
		}

		/// <summary>
		/// Stuns the table. It shows the stun background, starts the ice sound and stuns every live
		/// group except tacos. Each pending target's first targetInfo gets stunTime 10, so groups
		/// that spawn later start stunned. stunBg and sfxController are used without a null check.
		/// </summary>
		public void EnableStunEffect(){
			stunBg.SetActive (true);

			sfxController.PlayIce ();

			for (int i = 0; i < unspawnTarget.Count; i++) {
				unspawnTarget [i].targetInfo [0].stunTime = 10;
			}

			for (int i = 0; i < groupList.Count; i++) {
				groupList [i].EnableStunEffect ();
			}

			for (int i = 0; i < crabGroupList.Count; i++) {
				crabGroupList [i].EnableStunEffect ();
			}
			for (int i = 0; i < crocodileGroupList.Count; i++) {
				crocodileGroupList [i].EnableStunEffect ();
			}
			for (int i = 0; i < bulbFishGroupList.Count; i++) {
				bulbFishGroupList [i].EnableStunEffect ();
			}
			for (int i = 0; i < dragonGroupList.Count; i++) {
				dragonGroupList [i].EnableStunEffect ();
			}
		}


		public GameObject[] specialEffectMain;


		public GameObject _specialobj;
		public GameObject lightningPrefab;
		public GameObject lightningPrefab2;
		public GameObject stunBg;

		/// <summary>
		/// Per-tick update. It ends any stun visuals, spawns targets now due, and moves every group
		/// to curGameTime. stunBg and sfxController must be set.
		/// </summary>
		public void UpdateAllGroup(double curGameTime, double sustainTime){
			stunBg.SetActive (false);
			sfxController.StopIce ();
			CheckAndSpawnGroup (curGameTime, sustainTime);
			if (groupList != null) {
				// Finished plain groups, whose SwimGroup returns true, are collected first and
				// destroyed after the loop. Removing them during the foreach would break its
				// enumerator.
				List<GroupBehavior> removeList = new List<GroupBehavior> ();
				foreach (GroupBehavior gb in groupList) {
					if (gb.SwimGroup (curGameTime)) {
						removeList.Add (gb);
					}
				}

				while (removeList.Count > 0) {
					RemoveGroup (removeList [0]);
					removeList.RemoveAt (0);
				}
			}

			if (dragonGroupList != null) {
				// Iterating a ToArray copy keeps the loop valid even if the live list changes
				// while it runs.
				foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray()) {
					dgb.SwimGroup (curGameTime);
				}
			}

			if(crabGroupList != null){
				foreach (CrabGroupBehavior cgb in crabGroupList.ToArray()) {
					cgb.SwimGroup (curGameTime);
				}
			}

			if (tacoGroupList != null) {
				foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray()) {
					tgb.SwimGroup (curGameTime);
				}
			}

			if (bulbFishGroupList != null) {
				foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray()) {
					bfgb.SwimGroup (curGameTime);
				}
			}

			if (crocodileGroupList != null) {
				foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray()) {
					cgb.SwimGroup (curGameTime);
				}
			}
		}

		/// <summary>
		/// Speeds every live group along its path at the end of a game, skipping destroyed entries,
		/// then clears every gun's selections.
		/// </summary>
		public void EndGameGroup(){
			if (groupList != null) {
				foreach (GroupBehavior gb in groupList) {
					if (gb != null) {
						gb.SpeedUpGroupPosition ();
					}
				}
			}

			if (dragonGroupList != null) {
				foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray()) {
					if (dgb != null) {
						dgb.SpeedUpGroupPosition ();
					}
				}
			}

			if(crabGroupList != null){
				foreach (CrabGroupBehavior cgb in crabGroupList.ToArray()) {
					if (cgb != null) {
						cgb.SpeedUpGroupPosition ();
					}
				}
			}

			if (tacoGroupList != null) {
				foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray()) {
					if (tgb != null) {
						tgb.SpeedUpGroupPosition ();
					}
				}
			}

			if (bulbFishGroupList != null) {
				foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray()) {
					if (bfgb != null) {
						bfgb.SpeedUpGroupPosition ();
					}
				}
			}

			if (crocodileGroupList != null) {
				foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray()) {
					if (cgb != null) {
						cgb.SpeedUpGroupPosition ();
					}
				}
			}

			for (int i = 0; i < gunList.Length; i++) {
				gunList [i].ResetAllSelected ();
			}
		}

		/// <summary>
		/// Resets the game area's type, changes the background and empties the group lists. The
		/// groups' scene objects are not destroyed here, and the target registries and pending
		/// queue are left as they are.
		/// </summary>
		public void CleanPool(){
			GameObject.FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
			bgBehavior.ChangeBackground();
			groupList.Clear ();
			tacoGroupList.Clear ();
			dragonGroupList.Clear ();
			crabGroupList.Clear ();
			bulbFishGroupList.Clear ();
			crocodileGroupList.Clear ();
		}

		/// <summary>
		/// These methods pass the local player's gun actions up to the controller. The slash shot
		/// returns the controller's long result.
		/// </summary>
		public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId){
			gvc.UpdateHitedFishes (fishes, weaponType, shootId);
		}

		public void UpdateOwnGunMove(GunMove gunMove){
			gvc.UpdateOwnGunMove (gunMove);
		}

		public void UpdateOwnGunShoot(GunShoot gunShoot){
			gvc.UpdateOwnGunShoot (gunShoot);
		}

		public long UpdateOwnSlashGunShoot(GunShoot gunShoot){
			return gvc.UpdateSlashGunShoot (gunShoot);
		}

		public void UpdateOwnGunType(GunTypeChanged gunChanged){
			gvc.UpdateOwnGunType (gunChanged);
		}

		/// <summary>
		/// Routes a server move to the gun at gunSeatNum; seats with no gun are ignored.
		/// </summary>
		public void UpdateAllGunMove(GunMove gunMove){
			if (gunDict.ContainsKey (gunMove.gunSeatNum)) {
				gunDict [gunMove.gunSeatNum].UpdateThisGunPosition (gunMove);
			}
		}

		/// <summary>
		/// Other players' shots are fired on their seat's gun. The local player's own shots go
		/// through ReceiveOwnGunShoot, which presses the fire button of the local gun instead.
		/// </summary>
		public void UpdateAllGunShoot(GunShoot gunShoot){
			if (gunShoot.playerId != thisPlayerId) {
				if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict [gunShoot.playerId].seatId)) {
					gunDict [playerDict [gunShoot.playerId].seatId].ThisGunFireBullet (gunShoot);
				}
			} else {
				ReceiveOwnGunShoot (gunShoot);
            }
		}

        /// <summary>
        /// Applies a fish-type lock to the local player's gun only, and only once that player is
        /// seated.
        /// </summary>
        public void UpdateLightningLock(int value)
        {
            if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId))
            {
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
            }
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged){
			if (playerDict.ContainsKey (gunChanged.playerId) && gunDict.ContainsKey (playerDict [gunChanged.playerId].seatId)) {
				gunDict [playerDict [gunChanged.playerId].seatId].UpdateThisGunType (gunChanged);
			}
		}

		public void ReceiveOwnGunShoot(GunShoot gunShoot){
			if (playerDict.ContainsKey (gunShoot.playerId) && gunDict.ContainsKey (playerDict [gunShoot.playerId].seatId)) {
				gunDict [playerDict [gunShoot.playerId].seatId].PressFireButton (gunShoot);
			}
		}

		/// <summary>
		/// Returns null when the player's seat has no gun. playerId itself must already be in
		/// playerDict.
		/// </summary>
		public GunView GetGunView(int playerId){
			if (gunDict.ContainsKey (playerDict [playerId].seatId)) {
				return gunDict [playerDict [playerId].seatId];
			} else {
				return null;
			}
		}

		public int ThisPlayerId {
			get { return thisPlayerId; }
		}

		/// <summary>
		/// A seatId of 0 or below is ignored. Otherwise that seat's gun and user views are cleared
		/// even when the dictionaries hold no entry for it, and the player's playerDict entry is
		/// removed.
		/// </summary>
		public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status){
			if (seatId <= 0) {
				return;
			}
			gunList [seatId - 1].Remove ();
			if (gunDict.ContainsKey (seatId)) {
				gunDict.Remove (seatId);
			}

			userList [seatId - 1].Remove ();
			if (userDict.ContainsKey (seatId)) {
				userDict.Remove (seatId);
			}

			if (playerDict.ContainsKey (playerId)) {
				playerDict.Remove (playerId);
			}
		}

		/// <summary>
		/// Sets ShootLocked on every gun that currently has a seat in gunDict. Guns without a seat
		/// are left as they are.
		/// </summary>
		public void PlayerShootStatus(bool condition)
		{
			if (gunDict != null)
			{
				foreach (GunView gun in gunDict.Values)
				{
					gun.ShootLocked = condition;
				}
			}
		}

		public ShakeCamera sc;
		public void ShakeEffect(){
			sc.Shake ();
		}
		public GameObject[] coinsExplosive;

		/// <summary>
		/// Indexes coinsExplosive by seatId directly, without the minus-one offset applied to
		/// gunList and userList.
		/// </summary>
		public GameObject BurstCoin(int seatId)
		{
            return coinsExplosive[seatId];
        }

    }
}
