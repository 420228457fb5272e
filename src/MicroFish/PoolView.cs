/*
 * Keeps the client-side view of a multi-seat fish table in a Unity scene: each seat's gun and
 * player panel, the fish groups that swim along routes, fish deaths, and the coin and banner
 * animations for payouts. Target lists arrive through Init, RoundUpdate or ReceiveNextBatchFish
 * and go into a queue sorted by spawn time. UpdateAllGroup, called with the current game time,
 * spawns every due entry and then advances each live group. Spawned groups register their fish
 * back through AddFish and its siblings, so OnFishStatusUpdate and the On...Death methods can find
 * a target id and play its death. Seats are keyed by 1-based seatId in gunDict and userDict and by
 * playerId in playerDict, while the inspector arrays are indexed by seatId minus one. Init has to
 * run first, because it stores the game controller that the forwarding methods call.
 */
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    /// <summary>
    /// Throughout this class a seat number is 1-based, so seat 1 maps to gunList[0], userList[0]
    /// and the per-seat win banner arrays at index 0.
    /// </summary>
    public class PoolView : MonoBehaviour {

        #region Variable
        /// <summary>
        /// Looked up only for the dragon branch of spawning, where a path's start and end points
        /// decide which of the two dragon objects is used.
        /// </summary>
        public RouteCollection rc;
        public FishSfxController sfxController;
        public Fish_BottomFeaturesController sideMenuBar;

        /// <summary>
        /// Stored by Init and handed again to every GunView.Init call in SitInSuccess, so a gun set
        /// up later gets the same gun data as the seats set up at Init.
        /// </summary>
        private List<GunInfo> gunInfoList = new List<GunInfo>();
        /// <summary>
        /// Pending targets, kept sorted by ascending spawnTime so CheckAndSpawnGroup only has to
        /// look at the front entry; entries leave the list once they are spawned.
        /// </summary>
        private List<TargetObject> unspawnTarget = new List<TargetObject>();
        /// <summary>
        /// Groups in this list are created with Instantiate and are destroyed by RemoveGroup, while
        /// the dragon, crab, taco, bulb fish and crocodile lists below hold components taken from
        /// objects already in the scene, which their Remove methods only drop from the list.
        /// </summary>
        private List<GroupBehavior> groupList = new List<GroupBehavior>();
        private List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior>();
        private List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior>();
        private List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior>();
        private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior>();
        private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior>();
        /// <summary>
        /// Keyed by 1-based seatId; a seat without an entry is skipped by the gun update and shoot
        /// methods.
        /// </summary>
        private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
        /// <summary>
        /// Keyed by playerId and mapping to that player's SeatInfo; most lookups from a player to a
        /// gun or panel go through here first, so a playerId missing from it makes the plain
        /// indexer lookups throw KeyNotFoundException.
        /// </summary>
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
        /// <summary>
        /// Filled by AddFish from the spawned groups and read by OnFishStatusUpdate; an entry is
        /// removed when its fish dies, so a repeated death report for the same id finds nothing to
        /// do.
        /// </summary>
        private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
        private Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
        private Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();
        private Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior>();
        /// <summary>
        /// Keyed by the FishType of the first FishBehavior under each group1Pref entry;
        /// CheckAndSpawnGroup uses it for single targets whose type is below 100.
        /// </summary>
        private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

        public GameObject seatHolder;

        public GameObject fishHolder;

        //Payout Text Prefab
        public GameObject[] payoutTextPrefab;
        /// <summary>
        /// SitInSuccess copies payoutTextPrefab1 into the payoutTextPrefab slot of the local
        /// player's seat and payoutTextPrefab2 into the slot of any other seat.
        /// </summary>
        public GameObject payoutTextPrefab1;
        public GameObject payoutTextPrefab2;

        /// <summary>
        /// gunList and userList run in parallel by seat index; Init walks both with gunList.Length,
        /// so userList must be at least as long as gunList.
        /// </summary>
        [SerializeField]
        public GunView[] gunList;

        [SerializeField]
        public UserInfoView[] userList;

        /// <summary>
        /// Indexed directly by the edge number given to GetSpawnPosition.
        /// </summary>
        [Space(10)]
        public GameObject[] spawnPoint;

        /// <summary>
        /// The local player's id, set in Init; it decides which seat gets the own-player prefabs,
        /// whose shots go through PressFireButton, and who hears sounds and sees the big win
        /// overlay.
        /// </summary>
        private int thisPlayerId;

        #region FISH_PREFAB
        /// <summary>
        /// Indexed by groupId - 2 for groupId 2 to 20 and by (groupId - 21) + 5 above 20, so
        /// groupId 2 reads slot 0 and groupId 21 reads slot 5.
        /// </summary>
        [SerializeField]
        private GameObject[] groupPref;

        /// <summary>
        /// Each prefab is keyed in Init by its FishBehavior's FishType, so two prefabs with the
        /// same FishType make Dictionary.Add throw.
        /// </summary>
        [SerializeField]
        private GameObject[] group1Pref;

        /// <summary>
        /// Indexed by targetType - 201, so type 201 reads slot 0 and type 205 reads slot 4.
        /// </summary>
        [SerializeField]
        private GameObject[] swPref;
        #endregion

        /// <summary>
        /// coin, coinExplosive and payoutTextPrefab2 are the prefabs for other players and mycoin,
        /// myCoinExplosive and payoutTextPrefab1 those for the local player; SitInSuccess copies
        /// the matching set into the per-seat arrays.
        /// </summary>
        [Header("Effect")]
        public GameObject coinExplosive;
        public GameObject myCoinExplosive;
        public GameObject[] coinsExplosive;
        public GameObject coin;
        public GameObject mycoin;
        public GameObject[] coinsPrefab;

        private Fish_BackgroundBehavior _bgBehavior;
        /// <summary>
        /// Found by a scene search on first use and cached after that; if no such object exists,
        /// every read searches again and returns null.
        /// </summary>
        private Fish_BackgroundBehavior bgBehavior
        {
            get
            {
                if (_bgBehavior == null)
                {
                    _bgBehavior = FindObjectOfType<Fish_BackgroundBehavior>();
                }

                return _bgBehavior;
            }
        }

        /// <summary>
        /// Each boss kind has a set of scene objects picked by path number at spawn time, a payout
        /// text prefab, and one win banner per seat index that the matching Show...Payout method
        /// turns on for 3 seconds.
        /// </summary>
        [Header("Dragon")]

        public GameObject[] dragon;
        public GameObject dragonPayoutTextPrefab;
        public GameObject[] dragonWinBase;

        [Header("Normal")]
        public GameObject[] crab;
        public GameObject crabPayoutTextPrefab;
        public GameObject[] crabWinBase;

        [Header("Special")]
        public GameObject[] taco;
        public GameObject tacoPayoutTextPrefab;
        public GameObject[] tacoWinBase;

        [Header("LikuFish")]
        public GameObject[] bulbFish;
        public GameObject bulbFishPayoutTextPrefab;
        public GameObject[] bulbFishWinBase;

        [Header("KoiFish")]
        public GameObject[] crocodile;
        public GameObject crocodilePayoutTextPrefab;
        public GameObject[] crocodileWinBase;

        /// <summary>
        /// Set in Init; every method that only forwards to the game controller needs Init to have
        /// run first.
        /// </summary>
        private FishGameController gvc;

        /// <summary>
        /// bigWinEffect and bigWinText share the type index given to ShowBigWinPayout; the callers
        /// here use 0 for the crocodile, 1 for the bulb fish and 2 for the summed weapon payout.
        /// </summary>
        public GameObject[] bigWinEffect;
        public Text[] bigWinText;

        /// <summary>
        /// Becomes true when the local player sits in a seat other than 1 or 2 and the table is
        /// turned by 180 degrees; it is passed to every group spawn and every panel init so they
        /// can match that orientation.
        /// </summary>
        private bool rotateC = false;

        /// <summary>
        /// Found lazily by RemoveGroup, CleanPool and CleanTest2 on first use.
        /// </summary>
        private Fish_GameAreaBehavior gameArea;

        public GameObject specialEffectMain01;
        /// <summary>
        /// The special kill effect now running; while it is non-null, further special kills are
        /// added to it instead of starting a new one.
        /// </summary>
        public GameObject _specialobj;

        #endregion

        /// <summary>
        /// Rebuilds the seat state from scratch: clears every gun and panel, makes new seat
        /// dictionaries, sets up each seat in seatList, and then queues the starting fish and
        /// spawns those already due at curGameTime.
        /// </summary>
        public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;
            // New collections replace the old ones, so anything queued or seated before a repeated
            // Init is dropped from these maps.
            unspawnTarget = new List<TargetObject>();
            gunDict = new Dictionary<int, GunView>();
            userDict = new Dictionary<int, UserInfoView>();
            playerDict = new Dictionary<int, SeatInfo>();
            this.gunInfoList = gunInfoList;
            thisPlayerId = playerId;

            // Every seat view is cleared first, so a seat that is not in seatList stays empty
            // after Init.
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].Remove();
                userList[i].Remove();
            }

            Dictionary<int, SeatInfo> tempSeatInfo = new Dictionary<int, SeatInfo>();

            for (int i = 0; i < seatList.Count; i++)
            {
                tempSeatInfo.Add(seatList[i].seatId, seatList[i]);
            }

            //Store single group fish prefabs
            singleGroupPrefs = new Dictionary<int, GameObject>();

            // Rebuilt on each Init so the lookup is ready before SpawnAllFish uses it below.
            for (int i = 0; i < group1Pref.Length; i++)
            {
                // GetComponentInChildren takes the first FishBehavior found under the prefab, so
                // only that fish's type is used as the key.
                singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
            }

            if (seatList != null && seatList.Count > 0)
            {
                for (int i = 0; i < seatList.Count; i++)
                {
                    // A seatId of 3 reads gunList[2]; the -1 argument selects a different
                    // GunView.Init form than SitInSuccess uses, and a seatId of 0 or above the
                    // array length throws IndexOutOfRangeException.
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);

                    // A playerId that appears twice in seatList makes Add throw, as does a
                    // repeated seatId in the Add calls just above.
                    playerDict.Add(seatList[i].playerId, seatList[i]);
                }
            }

            // Target lists that are null or empty skip spawning; a non-empty list is queued and
            // its entries with spawnTime at or before curGameTime are spawned at once.
            if (tempFishList != null && tempFishList.Count > 0)
            {
                SpawnAllFish(tempFishList, curGameTime);
            }


        }

        /// <summary>
        /// The array slot is read exactly as given, while SitInSuccess writes at seatId - 1, so a
        /// caller with a 1-based seatId must subtract one to read the prefab set for that seat;
        /// ReturnCoin and BurstCoin follow the same rule.
        /// </summary>
        public GameObject ReturnPayoutText(int seatId)
        {
            return payoutTextPrefab[seatId];
        }

        public GameObject ReturnCoin(int seatId)
        {
            return coinsPrefab[seatId];
        }

        public GameObject BurstCoin(int seatId)
        {
            return coinsExplosive[seatId];
        }

        /// <summary>
        /// Adds the new targets to whatever is already pending, sorts the whole queue, and spawns
        /// the due ones, so targets may come in any order.
        /// </summary>
        private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
        {
            unspawnTarget.AddRange(targetObjectList);
            // List.Sort is not stable, so targets with equal spawnTime can come out in any order
            // relative to each other.
            unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            CheckAndSpawnGroup(curGameTime);
        }

        /// <summary>
        /// purpose: if fish needed to be spawn
        /// </summary>
        private void CheckAndSpawnGroup(double currentTime)
        {
            // Because the queue is sorted, the loop can stop at the first target not yet due; for
            // example, with spawn times 10, 12 and 15 and currentTime 12, the first two spawn and
            // 15 waits for a later call.
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
            {
                //Spawn single fish
                if (unspawnTarget[0].groupId == 1)
                {
                    // A groupId of 1 marks a single target, and only the type of its first
                    // targetInfo entry picks the branch below.
                    int targetType = unspawnTarget[0].targetInfo[0].targetType;

                    //General Fish
                    if (targetType < 100 && targetType != 18)
                    {
                        // Types below 100 other than 18 are instantiated from singleGroupPrefs; a
                        // type with no prefab there throws KeyNotFoundException.
                        GroupBehavior data = Instantiate(singleGroupPrefs[targetType]).GetComponent<GroupBehavior>();
                        data.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(data);
                    }
                    //Crab Fish
                    else if (targetType == 105)
                    {
                        // The first character of pathId is dropped and the rest is parsed as a
                        // 1-based index, so a pathId of "x3" gives 3 and picks crab[2]; a rest
                        // that is not a number makes int.Parse throw FormatException.
                        int tempId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));

                        // The crab component is taken from an object already in the scene rather
                        // than a new instance, so spawning the same path index again reuses that
                        // object.
                        CrabGroupBehavior data = crab[tempId - 1].GetComponentInChildren<CrabGroupBehavior>();
                        data.SpawnCrab(this, unspawnTarget[0], currentTime);
                        crabGroupList.Add(data);
                    }
                    //Dragon fish
                    else if (targetType == 18)
                    {
                        // The dragon object is chosen by horizontal direction: start.x -5 and
                        // end.x 5 give a difference of 10, which is positive, so id is 2 and
                        // dragon[1] is used; a path going left or straight up or down gives id 1.
                        RouteCollection.Path path = rc.GetPath(unspawnTarget[0].pathId);
                        Vector3 pos = path.start;
                        int id = path.end.x - pos.x > 0 ? 2 : 1;
                        
                        DragonGroupBehavior data = dragon[id - 1].GetComponent<DragonGroupBehavior>();
                        data.SpawnDragon(this, unspawnTarget[0], currentTime);
                        dragonGroupList.Add(data);
                    }
                    //Taco fish
                    else if (targetType == 103)
                    {
                        int tempId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));

                        TacoGroupBehavior data = taco[tempId - 1].GetComponentInChildren<TacoGroupBehavior>();
                        data.SpawnTaco(this, unspawnTarget[0], currentTime);
                        tacoGroupList.Add(data);
                    }
                    //Bulb Fish boss fish
                    else if (targetType == 102)
                    {
                        int tempId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));

                        BulbFishGroupBehavior data = bulbFish[tempId - 1].GetComponentInChildren<BulbFishGroupBehavior>();
                        data.SpawnBulbFish(this, unspawnTarget[0], currentTime);
                        bulbFishGroupList.Add(data);
                    }
                    //Crocodile boss fish
                    else if (targetType == 101)
                    {
                        int tempId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));

                        CrocodileGroupBehavior data = crocodile[tempId - 1].GetComponent<CrocodileGroupBehavior>();
                        data.SpawnCrocodile(this, unspawnTarget[0], currentTime);
                        crocodileGroupList.Add(data);
                    }
                    //Spawn group >200 type of fish with bound path
                    else if (targetType > 200)
                    {
                        // Types above 200 are instantiated from swPref and swim like the ordinary
                        // groups, so they are removed by RemoveGroup too.
                        GroupBehavior data = Instantiate(swPref[targetType - 201]).GetComponent<GroupBehavior>();
                        data.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(data);
                    }
                    

                    // Runs for types 101, 103, 104 and 105, whatever the branch above did, and not
                    // for 18 or 102; a type that matched no branch, such as 100 or 150, spawns
                    // nothing but is still removed from the queue below.
                    if (targetType == 105 || targetType == 104 || targetType == 103 || targetType == 101)
                    {
                        for (int i = 0; i < gunList.Length; i++)
                        {
                            gunList[i].CheckAndResetDragonSelected();
                        }
                    }
                }
                //Spawn group special group fish with bound path
                else
                {
                    // groupId 2 gives index 0 and groupId 20 gives 18; above 20 the index becomes
                    // (groupId - 21) + 5, so 21 gives 5 and 23 gives 7, and the background title
                    // is shown; a groupId below 2 gives a negative index and throws.
                    int id = unspawnTarget[0].groupId - 2;

                    if (unspawnTarget[0].groupId > 20)
                    {
                        id = (unspawnTarget[0].groupId - 21) + 5;
                        bgBehavior.showTitle(1);
                    }

                    GroupBehavior data = Instantiate(groupPref[id]).GetComponent<GroupBehavior>();
                    data.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                    groupList.Add(data);
                }  
                                 
                // The front entry is removed only after its spawn finishes, so if a spawn throws,
                // the entry stays at the front and is tried again on the next call.
                unspawnTarget.RemoveAt(0);                
            }
        }

        /// <summary>
        /// Seats a player who joined after Init; the local player's seat may turn the whole table
        /// around and re-initialise every seat, while another player's seat only sets up that one
        /// seat.
        /// </summary>
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
        {
            // Added before the branches so the rebuild loop below already includes the new player;
            // a playerId that is already seated makes Add throw.
            playerDict.Add(seatInfo.playerId, seatInfo);

            // The local player's seat gets the own-player payout text, coin and coin burst
            // prefabs, so its wins look different from those of other seats.
            if (seatInfo.playerId == thisPlayerId)
            {
                payoutTextPrefab[seatInfo.seatId - 1] = payoutTextPrefab1;
                coinsPrefab[seatInfo.seatId - 1] = mycoin;
                coinsExplosive[seatInfo.seatId - 1] = myCoinExplosive;

                // Seats 1 and 2 keep the table unturned; both branches keep the same small x tilt
                // and differ only in the z angle.
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
                {
                    gameObject.transform.eulerAngles = new Vector3(0.005f, 0, 0);
                    seatHolder.transform.eulerAngles = new Vector3(0.005f, 0, 0);

                    // This GunView.Init form takes this view, unlike the forms that take a seat
                    // number for other players.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    rotateC = false;

                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);


                    // Only the panels at index 0 and 1 are told the rotation here; the other seats
                    // keep what they had.
                    userList[0].CheckIsRotate(rotateC);
                    userList[1].CheckIsRotate(rotateC);
                }
                else
                {
                    // Turns both the view and the seat holder by -180 degrees on z, so the local
                    // player's seat ends up in the place of seats 1 and 2.
                    gameObject.transform.eulerAngles = new Vector3(0.005f , 0, -180);
                    seatHolder.transform.eulerAngles = new Vector3(0.005f , 0, -180);

                    rotateC = true;
                    // Each seated gun and panel has to be set up again with the new rotation, and
                    // clearing first keeps the Add calls below from throwing on seatIds that were
                    // already present.
                    gunDict.Clear();
                    userDict.Clear();

                    foreach (UserInfoView g in userList)
                    {
                        g.Reset();
                    }

                    // playerDict already holds the new seat, so the local player is handled by the
                    // else branch of this same loop.
                    foreach (KeyValuePair<int, SeatInfo> a in playerDict)
                    {
                        if (a.Key != seatInfo.playerId)
                        {
                            // Other players' guns get the local player's seatId as the second
                            // argument, so each gun is told which seat is now the local one.
                            gunList[a.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, a.Value);
                            userList[a.Value.seatId - 1].InitPlayerInfo(a.Value, false, rotateC);
                        }
                        else
                        {
                            gunList[a.Value.seatId - 1].Init(gunInfoList, this, a.Value);
                            userList[a.Value.seatId - 1].InitPlayerInfo(a.Value, true, rotateC);
                        }

                        // Both dictionaries are refilled with one entry per seated player, so
                        // after this loop they match playerDict again.
                        gunDict.Add(a.Value.seatId, gunList[a.Value.seatId - 1]);
                        userDict.Add(a.Value.seatId, userList[a.Value.seatId - 1]);
                    }
                }
            }
            else
            {
                // Another player's seat gets the other-player prefab set and uses the current
                // rotateC, so its panel matches how the table is already turned; an already seated
                // seatId makes the gunDict and userDict Add calls throw.
                payoutTextPrefab[seatInfo.seatId - 1] = payoutTextPrefab2;
                coinsPrefab[seatInfo.seatId - 1] = coin;
                coinsExplosive[seatInfo.seatId - 1] = coinExplosive;

                gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        /// <summary>
        /// Unknown players are ignored; for a seated player this plays the win sound, shows the
        /// seat's taco banner with the amount, flies ten coins from the banner to the seat's panel,
        /// and clears the banner and text object after 3 seconds.
        /// </summary>
        public void ShowTacoPayout(double winAmount, int playerId)
        {
            if (playerDict.ContainsKey(playerId) == false)
            {
                return;
            }

            if (sfxController != null)
            {
                sfxController.PlayBigWin(0);
            }

            //Assigned the correct position for the Text
            int tempSeatId = playerDict[playerId].seatId - 1;

            //Payout animation
            GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
            // The text object is placed at the scene origin with no rotation; only its
            // DragonSymbol child moves afterwards.
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);

            GameObject dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
            // The banner is re-activated and set fully opaque on every payout, so a banner that a
            // previous animation faded or hid shows again.
            tacoWinBase[tempSeatId].SetActive(true);
            tacoWinBase[tempSeatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            // The format rounds to a whole number with group separators and at least one digit, so
            // 1234567.8 shows as "1,234,568" and 0 shows as "0".
            tacoWinBase[tempSeatId].GetComponentInChildren<Text>().text = winAmount.ToString("###,###,###,##0");

            // Only x and y of the banner's CoinPosition child are used, so the symbol moves in the
            // plane it is drawn in.
            Vector2 toSeatInfo = new Vector2(tacoWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.x, tacoWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.y);

            LeanTween.move(dragonSymbol, toSeatInfo, 0.05f).setOnComplete(() =>
            {
                // Coins start 0.1 seconds apart and each takes 0.6 seconds, so the tenth coin
                // starts 0.9 seconds after the 0.05-second symbol move and finishes at about 1.55
                // seconds, before the 3-second cleanup.
                for (int k = 0; k < 10; k++)
                {
                    // Only a payout to the local player uses the own-player coin prefab.
                    GameObject tempGo = coin;

                    if (playerId == thisPlayerId)
                    {
                        tempGo = mycoin;
                    }
                    GameObject tempCoin = Instantiate(tempGo);
                    // The position is set while the coin is still at the scene root, where local
                    // and world position are the same, and setting the parent afterwards keeps
                    // that world position.
                    tempCoin.transform.localPosition = dragonSymbol.transform.position;
                    tempCoin.transform.parent = gameObject.transform;

                    // The delay is bound to this view's GameObject, so each coin's start is tied
                    // to this view rather than to the coin.
                    LeanTween.delayedCall(gameObject, k * 0.1f, () =>
                    {
                        // The coin first rises to 2 units above the seat panel's height, then
                        // flies to the panel; the panel position is read when each tween starts,
                        // so a panel moved by a rotation in the meantime is still reached.
                        LeanTween.moveY(tempCoin, userList[tempSeatId].transform.position.y + 2f, 0.3f).setOnComplete(() =>
                        {
                            LeanTween.move(tempCoin, userList[tempSeatId].transform.position, 0.3f).setOnComplete(() =>
                            {
                                Destroy(tempCoin);
                            });
                        });
                    });
                }
            });
            // Delayed destruction removes the text object 3 seconds later even though no tween
            // reports back to this method.
            Destroy(payoutText, 3f);

            LeanTween.delayedCall(gameObject, 3f, () =>
            {
                tacoWinBase[tempSeatId].SetActive(false);
            });
        }

        /// <summary>
        /// Follows the same banner and coin sequence as ShowTacoPayout, using the crab banner for
        /// the seat.
        /// </summary>
        public void ShowCrabPayout(double winAmount, int playerId)
        {
            if (playerDict.ContainsKey(playerId) == false)
            {
                return;
            }

            if (sfxController != null)
            {
                sfxController.PlayBigWin(0);
            }

            //Assigned the correct position for the Text
            int tempSeatId = playerDict[playerId].seatId - 1;

            //Payout animation
            GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);

            GameObject dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
            crabWinBase[tempSeatId].SetActive(true);
            crabWinBase[tempSeatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            crabWinBase[tempSeatId].GetComponentInChildren<Text>().text = winAmount.ToString("###,###,###,##0");

            Vector2 toSeatInfo = new Vector2(dragonWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.x, dragonWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.y);

            LeanTween.move(dragonSymbol, toSeatInfo, 0.05f).setOnComplete(() =>
            {
                for (int k = 0; k < 10; k++)
                {
                    GameObject tempGo = coin;

                    if (playerId == thisPlayerId)
                    {
                        tempGo = mycoin;
                    }
                    GameObject tempCoin = Instantiate(tempGo);
                    tempCoin.transform.localPosition = dragonSymbol.transform.position;
                    tempCoin.transform.parent = gameObject.transform;

                    LeanTween.delayedCall(gameObject, k * 0.1f, () =>
                    {
                        LeanTween.moveY(tempCoin, userList[tempSeatId].transform.position.y + 2f, 0.3f).setOnComplete(() =>
                        {
                            LeanTween.move(tempCoin, userList[tempSeatId].transform.position, 0.3f).setOnComplete(() =>
                            {
                                Destroy(tempCoin);
                            });
                        });
                    });
                }
            });
            Destroy(payoutText, 3f);

            LeanTween.delayedCall(gameObject, 3f, () =>
            {
                crabWinBase[tempSeatId].SetActive(false);
            });
        }

        /// <summary>
        /// Waits delayTimer seconds, then shows the big win overlay for the given type, counts its
        /// text up from 0 to the amount over 2 seconds, and hides the overlay 5 seconds after it
        /// appeared.
        /// </summary>
        public void ShowBigWinPayout(double winAmt, int type, float delayTimer = 0f)
        {
            // The delay is bound to the overlay object itself, so delayTimer 3 shows it 3 seconds
            // after the call and hides it 8 seconds after the call.
            LeanTween.delayedCall(bigWinEffect[type], delayTimer, () =>
            {
                if (sfxController != null)
                {
                    sfxController.PlayBigWin(2);
                }

                bigWinEffect[type].SetActive(true);

                // The count-up is linear in t, so a win of 5000 shows "2,500" halfway through the
                // 2 seconds.
                LeanTween.value(gameObject, 0, 1, 2).setOnUpdate((float t) => {
                    bigWinText[type].text = (winAmt * t).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    // The end value is written from winAmt itself, so the final text is the exact
                    // amount and not the last interpolated frame.
                    bigWinText[type].text = winAmt.ToString("###,###,###,##0");
                });                

                LeanTween.delayedCall(gameObject, 5f, () =>
                {
                    bigWinEffect[type].SetActive(false);
                });
            });
        }

        /// <summary>
        /// A bulb fish win for the local player goes to big win overlay type 1 after 3 seconds,
        /// while a win for another seated player uses the per-seat banner and coin sequence.
        /// </summary>
        public void ShowBulbFishPayout(double winAmount, int playerId)
        {
            if (playerDict.ContainsKey(playerId) == false)
            {
                return;
            }

            // The 3-second delay leaves time for the death animation before the overlay covers the
            // screen.
            if (playerId == thisPlayerId)
            {
                ShowBigWinPayout(winAmount, 1, 3f);
            }
            else
            {
                if (sfxController != null)
                {
                    sfxController.PlayBigWin(1);
                }

                //Assigned the correct position for the Text
                int tempSeatId = playerDict[playerId].seatId - 1;

                //Payout animation
                GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);

                GameObject dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
                bulbFishWinBase[tempSeatId].SetActive(true);
                bulbFishWinBase[tempSeatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                bulbFishWinBase[tempSeatId].GetComponentInChildren<Text>().text = winAmount.ToString("###,###,###,##0");

                Vector2 toSeatInfo = new Vector2(bulbFishWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.x, bulbFishWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.y);

                LeanTween.move(dragonSymbol, toSeatInfo, 0.05f).setOnComplete(() =>
                {
                    for (int k = 0; k < 10; k++)
                    {
                        GameObject tempGo = coin;

                        if (playerId == thisPlayerId)
                        {
                            tempGo = mycoin;
                        }
                        GameObject tempCoin = Instantiate(tempGo);
                        tempCoin.transform.localPosition = dragonSymbol.transform.position;
                        tempCoin.transform.parent = gameObject.transform;

                        LeanTween.delayedCall(gameObject, k * 0.1f, () =>
                        {
                            LeanTween.moveY(tempCoin, userList[tempSeatId].transform.position.y + 2f, 0.3f).setOnComplete(() =>
                            {
                                LeanTween.move(tempCoin, userList[tempSeatId].transform.position, 0.3f).setOnComplete(() =>
                                {
                                    Destroy(tempCoin);
                                });
                            });
                        });
                    }
                });
                Destroy(payoutText, 3f);

                LeanTween.delayedCall(gameObject, 3f, () =>
                {
                    bulbFishWinBase[tempSeatId].SetActive(false);
                });
            }
        }

        /// <summary>
        /// Works like ShowBulbFishPayout, but the local player's win uses big win overlay type 0
        /// and other players get the crocodile banner.
        /// </summary>
        public void ShowCrocodilePayout(double winAmount, int playerId)
        {
            if (playerDict.ContainsKey(playerId) == false)
            {
                return;
            }

            if (playerId == thisPlayerId)
            {
                ShowBigWinPayout(winAmount, 0, 3f);
            }
            else
            {
                if (sfxController != null)
                {
                    sfxController.PlayBigWin(1);
                }

                //Assigned the correct position for the Text
                int tempSeatId = playerDict[playerId].seatId - 1;

                //Payout animation
                GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);

                GameObject dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
                crocodileWinBase[tempSeatId].SetActive(true);
                crocodileWinBase[tempSeatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                crocodileWinBase[tempSeatId].GetComponentInChildren<Text>().text = winAmount.ToString("###,###,###,##0");

                Vector2 toSeatInfo = new Vector2(crocodileWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.x, crocodileWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.y);

                LeanTween.move(dragonSymbol, toSeatInfo, 0.05f).setOnComplete(() =>
                {
                    for (int k = 0; k < 10; k++)
                    {
                        GameObject tempGo = coin;

                        if (playerId == thisPlayerId)
                        {
                            tempGo = mycoin;
                        }
                        GameObject tempCoin = Instantiate(tempGo);
                        tempCoin.transform.localPosition = dragonSymbol.transform.position;
                        tempCoin.transform.parent = gameObject.transform;

                        LeanTween.delayedCall(gameObject, k * 0.1f, () =>
                        {
                            LeanTween.moveY(tempCoin, userList[tempSeatId].transform.position.y + 2f, 0.3f).setOnComplete(() =>
                            {
                                LeanTween.move(tempCoin, userList[tempSeatId].transform.position, 0.3f).setOnComplete(() =>
                                {
                                    Destroy(tempCoin);
                                });
                            });
                        });
                    }
                });
                Destroy(payoutText, 3f);

                LeanTween.delayedCall(gameObject, 3f, () =>
                {
                    crocodileWinBase[tempSeatId].SetActive(false);
                });
            }
        }

        /// <summary>
        /// Has no big win branch, so every seated player, local or not, gets the banner and coin
        /// sequence with the dragon banner.
        /// </summary>
        public void ShowDragonPayout(double winAmount, int playerId)
        {
            if (playerDict.ContainsKey(playerId) == false)
            {
                return;
            }

            if (sfxController != null)
            {
                sfxController.PlayBigWin(1);
            }

            //Assigned the correct position for the Text
            int tempSeatId = playerDict[playerId].seatId - 1;

            //Payout animation
            GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);

            GameObject dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
            dragonWinBase[tempSeatId].SetActive(true);
            dragonWinBase[tempSeatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            dragonWinBase[tempSeatId].GetComponentInChildren<Text>().text = winAmount.ToString("###,###,###,##0");

            Vector2 toSeatInfo = new Vector2(dragonWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.x, dragonWinBase[tempSeatId].transform.Find("CoinPosition").transform.position.y);

            LeanTween.move(dragonSymbol, toSeatInfo, 0.05f).setOnComplete(() =>
            {
                for (int k = 0; k < 10; k++)
                {
                    GameObject tempGo = coin;

                    if (playerId == thisPlayerId)
                    {
                        tempGo = mycoin;                        
                    }
                    GameObject tempCoin = Instantiate(tempGo);
                    tempCoin.transform.localPosition = dragonSymbol.transform.position;
                    tempCoin.transform.parent = gameObject.transform;

                    LeanTween.delayedCall(gameObject, k * 0.1f, () =>
                    {
                        LeanTween.moveY(tempCoin, userList[tempSeatId].transform.position.y + 2f, 0.3f).setOnComplete(() =>
                        {
                            LeanTween.move(tempCoin, userList[tempSeatId].transform.position, 0.3f).setOnComplete(() =>
                            {
                                Destroy(tempCoin);
                            });
                        });
                    });
                }
            });
            Destroy(payoutText, 3f);

            LeanTween.delayedCall(gameObject, 3f, () =>
            {
                dragonWinBase[tempSeatId].SetActive(false);
            });
        }

        /// <summary>
        /// Odd edge numbers return the spawn point's local y and even ones its local x, so edge 1
        /// gives spawnPoint[1]'s y and edge 2 gives spawnPoint[2]'s x.
        /// </summary>
        public float GetSpawnPosition(int edge)
        {
            if (edge % 2 != 0)
            {
                return spawnPoint[edge].transform.localPosition.y;
            }
            else
            {
                return spawnPoint[edge].transform.localPosition.x;
            }
        }

        /// <summary>
        /// Passes the request on to the game controller set in Init.
        /// </summary>
        public void CheckNextGun()
        {
            gvc.CheckNextGun();
        }

        /// <summary>
        /// Only the gun lookup is checked; a playerId missing from playerDict throws
        /// KeyNotFoundException here.
        /// </summary>
        public void UpdateBetAmount(int playerId, int betAmount)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
            }
        }

        /// <summary>
        /// Scans the panels by their playerId instead of going through the seat maps, so every
        /// panel showing that player is updated, and an unknown player changes nothing.
        /// </summary>
        public void UpdatePlayerCredit(int playerId, double credit)
        {
            foreach (UserInfoView ui in userList)
            {
                if (ui.playerId == playerId)
                {
                    ui.UpdatePlayerCredit(credit);
                }
            }
        }

        public void PlayerChangeBetAmount(int changeValue)
        {
            gvc.PlayerChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            gvc.PlayerChangeWeapon();
        }

        #region Game Controller

        /// <summary>
        /// Starts a new round: every id registry is emptied, every seated gun's bullets are
        /// disposed, pending targets are dropped, and the new list is queued and its due entries
        /// spawned at the round's game time.
        /// </summary>
        public void RoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            //Clean all dict
            ResetDict();

            // A fresh queue is made after ResetDict, so targets left from the previous round never
            // spawn; the group lists are left alone here, and CleanPool is what clears them.
            unspawnTarget = new List<TargetObject>();


            // A null list leaves the queue empty until ReceiveNextBatchFish adds to it.
            if (fishList != null)
            {
                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }

        /// <summary>
        /// Only queues the batch and keeps it sorted; the entries spawn on the next UpdateAllGroup
        /// call whose time has reached them.
        /// </summary>
        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            if (fishList != null && fishList.Count > 0)
            {
                //Spawn fish
                unspawnTarget.AddRange(fishList);
                unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            }
        }

        #endregion

        #region FishDead

        /// <summary>
        /// A repeated id is ignored, so the first fish registered under an id is the one that later
        /// receives Death.
        /// </summary>
        public void AddFish(int id, FishBehavior fish)
        {
            // The null check guards the dictionary, which ResetDict replaces rather than clears.
            if (fishDict != null && !fishDict.ContainsKey(id))
            {
                fishDict.Add(id, fish);
            }
        }

        public void AddDragon(int id, DragonBehavior db)
        {
            if (dragonDict != null && !dragonDict.ContainsKey(id))
            {
                dragonDict.Add(id, db);
            }
        }

        public void AddCrab(int id, CrabBehavior cb)
        {
        }

        public void AddTaco(int id, TacoBehavior tb)
        {
        }

        /// <summary>
        /// Uses the same first-registration-wins rule as AddFish, and so does AddCrocodile below.
        /// </summary>
        public void AddBulbFish(int id, BulbFishBehavior tb)
        {
            if (bulbFishDict != null && !bulbFishDict.ContainsKey(id))
            {
                bulbFishDict.Add(id, tb);
            }
        }

        public void AddCrocodile(int id, CrocodileBehavior tb)
        {
            if (crocodileDict != null && !crocodileDict.ContainsKey(id))
            {
                crocodileDict.Add(id, tb);
            }
        }

        /// <summary>
        /// New dictionaries replace the old ones, so fish from the previous round can no longer be
        /// found by id, and each seated gun disposes its bullets.
        /// </summary>
        public void ResetDict()
        {
            fishDict = new Dictionary<int, FishBehavior>();
            dragonDict = new Dictionary<int, DragonBehavior>();            
            bulbFishDict = new Dictionary<int, BulbFishBehavior>();
            crocodileDict = new Dictionary<int, CrocodileBehavior>();

            if (gunDict != null)
            {
                foreach(GunView g in gunDict.Values)
                {
                    g.DisposeBullet();
                }
            }            
        }

        /// <summary>
        /// Plays the dragon's death and forgets its id; an id that is not registered, including one
        /// reported a second time, is ignored.
        /// </summary>
        public void OnDragonDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (dragonDict.ContainsKey(deathInfo.targetId))
            {
                //Playout
                dragonDict[deathInfo.targetId].Death(playerId, deathInfo);

                dragonDict.Remove(deathInfo.targetId);
            }
        }

        public void OnCrabDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
        }

        public void OnTacoDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
        }

        /// <summary>
        /// Same rule as OnDragonDeath for bulb fish ids.
        /// </summary>
        public void OnBulbFishDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (bulbFishDict.ContainsKey(deathInfo.targetId))
            {
                //Playout
                bulbFishDict[deathInfo.targetId].Death(playerId, deathInfo);

                bulbFishDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Same rule as OnDragonDeath for crocodile ids.
        /// </summary>
        public void OnCrocodileDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crocodileDict.ContainsKey(deathInfo.targetId))
            {
                //Playout
                crocodileDict[deathInfo.targetId].Death(playerId, deathInfo);

                crocodileDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Notifies the game area on every call, even when the group is not in the list, and
        /// destroys the group's GameObject only if it was still listed, so a second call for the
        /// same group does not destroy it again.
        /// </summary>
        public void RemoveGroup(GroupBehavior gb)
        {
            // The game area is found by a scene search on first use and reused after that.
            if (gameArea == null)
            {
                gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            }

            gameArea.OnFishBehaviorCleanup();

            if (groupList.Contains(gb))
            {
                groupList.Remove(gb);
                Destroy(gb.gameObject);
            }
        }

        /// <summary>
        /// Only drops the group from the list; the dragon object stays in the scene because it is
        /// reused on the next spawn for its direction, and the same holds for the crab, taco, bulb
        /// fish and crocodile versions below.
        /// </summary>
        public void RemoveDragonGroup(DragonGroupBehavior dgb)
        {
            if (dragonGroupList.Contains(dgb))
            {
                dragonGroupList.Remove(dgb);
            }
        }

        public void RemoveCrabGroup(CrabGroupBehavior cgb)
        {
            if (crabGroupList.Contains(cgb))
            {
                crabGroupList.Remove(cgb);
            }
        }        

        public void RemoveTacoGroup(TacoGroupBehavior tgb)
        {
            if (tacoGroupList.Contains(tgb))
            {
                tacoGroupList.Remove(tgb);
            }
        }

        public void RemoveBulbFishGroup(BulbFishGroupBehavior bfgb)
        {
            if (bulbFishGroupList.Contains(bfgb))
            {
                bulbFishGroupList.Remove(bfgb);
            }
        }

        public void RemoveCrocodileGroup(CrocodileGroupBehavior cgb)
        {
            if (crocodileGroupList.Contains(cgb))
            {
                crocodileGroupList.Remove(cgb);
            }
        }


        #endregion

        #region GunShoot

        /// <summary>
        /// Applies a shot result from the server: every reported target that is dead and registered
        /// here plays its death, a special kill is gathered into one shared effect, and the local
        /// player's weapon 5 and 6 wins are added up for the big win overlay.
        /// </summary>
        public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
        {
            // The player has to be in playerDict, since the indexer throws otherwise, and a player
            // whose seat has no gun is skipped.
            if (!gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                return;
            }

            // Weapon 3 fired by another player shows that gun's lightning at the first reported
            // target only.
            if (playerId != thisPlayerId && weaponId == 3 && fishStatusList.Length > 0)
            {
                gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
            }

            // The special path needs at least one reported target whose first specialParam array
            // is non-empty; it is then taken for weapon 7 or when that array's first value is 7.
            if (fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0)
            {
                if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                {
                    // Collects only fish registered in fishDict that died with a payout above
                    // zero; dragons, bulb fish and crocodiles are not checked on this path.
                    List<TargetObject.TargetInfo> tempList = new List<TargetObject.TargetInfo>();
                    for (int i = 0; i < fishStatusList.Length; i++)
                    {
                        if (fishDict.ContainsKey(fishStatusList[i].targetId) && fishStatusList[i].isAlive == false && fishStatusList[i].payout > 0)
                        {
                            tempList.Add(fishStatusList[i]);
                        }
                    }

                    // Starts a new effect only when none is running and at least one fish
                    // qualifies; with no effect running and nothing qualifying, the update ends at
                    // the return below without further changes.
                    if (_specialobj == null && tempList.Count > 0)
                    {
                        gunDict[playerDict[playerId].seatId].OnInSpecialFish();
                        // The effect is created as a child of this view and kept in _specialobj,
                        // so kills reported while it runs are added to it by the branch below.
                        _specialobj = Instantiate(specialEffectMain01, gameObject.transform);
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            // Each fish keeps its death info and adds its position, type and
                            // payout to the effect; the payout is cast to int, so 12.9 becomes 12.
                            fishDict[tempList[j].targetId].StoreDeathInfo(playerId, tempList[j]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[tempList[j].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[tempList[j].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add( (int)tempList[j].payout);

                            // Only when the special value itself is 7 does each fish also play its
                            // death at once with the local player's sounds; for weapon 7 with
                            // another value the fish only stores its death info for the effect.
                            if (fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                            {
                                if (sfxController != null && playerId == thisPlayerId)
                                {
                                    sfxController.PlayFish();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }

                                // Unity reports a destroyed object as equal to null, so a fish
                                // already destroyed is skipped here but still removed from
                                // fishDict below.
                                if (fishDict[tempList[j].targetId] != null)
                                {
                                    fishDict[tempList[j].targetId].Death(playerId, tempList[j]);
                                }
                            }            

                            // Removing the id means a later status update for the same fish finds
                            // nothing to do.
                            fishDict.Remove(tempList[j].targetId);
                        }

                        // The effect is given the shooter's gun, this view, whether the shooter is
                        // the local player, the gun's lightning position, the seat panel position
                        // for coins and the other-player coin prefab before AnimateFish starts it.
                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                        _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin = coin;
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                        // The special path returns without running the ordinary death loop below,
                        // so nothing in this update is counted for the big win overlay.
                        return;
                    }
                    else if(_specialobj != null)
                    {
                        // An effect already running takes the new kills and is started again with
                        // the same fields; these fish only store their death info and are not
                        // killed here.
                        for (int j = 0; j < tempList.Count; j++)
                        {
                            fishDict[tempList[j].targetId].StoreDeathInfo(playerId, tempList[j]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[tempList[j].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[tempList[j].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)tempList[j].payout);

                            fishDict.Remove(tempList[j].targetId);
                        }

                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                        _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin = coin;
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                        return;
                    }

                    return;
                }
            }

            // Holds the local player's summed payout for weapons 5 and 6 only.
            double totalWinAmount = 0;
            for (int i = 0; i < fishStatusList.Length; i++)
            {
                // Each reported target is checked against all four id registries, and only one
                // reported as not alive is handled.
                if (fishDict.ContainsKey(fishStatusList[i].targetId) && fishStatusList[i].isAlive == false)
                {
                    // Sounds play only for the local player's own kills and only when a sound
                    // controller is set.
                    if (sfxController != null && playerId == thisPlayerId)
                    {
                        sfxController.PlayFish();
                        sfxController.PlayCoin();
                        sfxController.PlayMove();

                        if (weaponId == 5 || weaponId == 6)
                        {
                            // The sum is taken inside the sound check, so it also needs
                            // sfxController to be set; for example, two fish paying 300 and 200 to
                            // weapon 5 give 500.
                            totalWinAmount += fishStatusList[i].payout;
                        }

                    }

                    // A fish destroyed before its death report compares equal to null and is
                    // dropped from the registry without playing a death.
                    if (fishDict[fishStatusList[i].targetId] != null)
                    {
                        fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }

                    fishDict.Remove(fishStatusList[i].targetId);
                }

                // Dragons, bulb fish and crocodiles follow the same pattern with the boss sound in
                // place of the fish sound, and their payouts are not added to the total.
                if (dragonDict.ContainsKey(fishStatusList[i].targetId) && fishStatusList[i].isAlive == false)
                {
                    if (sfxController != null && playerId == thisPlayerId)
                    {
                        sfxController.PlayBoss();
                        sfxController.PlayCoin();
                        sfxController.PlayMove();
                    }

                    if (dragonDict[fishStatusList[i].targetId] != null)
                    {
                        dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }

                    dragonDict.Remove(fishStatusList[i].targetId);
                }

                //Special fish death
                if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && fishStatusList[i].isAlive == false)
                {
                    if (sfxController != null && playerId == thisPlayerId)
                    {
                        sfxController.PlayBoss();
                        sfxController.PlayCoin();
                        sfxController.PlayMove();
                    }

                    if (bulbFishDict[fishStatusList[i].targetId] != null)
                    {
                        bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }

                    bulbFishDict.Remove(fishStatusList[i].targetId);
                }

                //Special fish death 2
                if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && fishStatusList[i].isAlive == false)
                {
                    if (sfxController != null && playerId == thisPlayerId)
                    {
                        sfxController.PlayBoss();
                        sfxController.PlayCoin();
                        sfxController.PlayMove();
                    }

                    if (crocodileDict[fishStatusList[i].targetId] != null)
                    {
                        crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }

                    crocodileDict.Remove(fishStatusList[i].targetId);
                }
            }

            // Only the local player sees the summed overlay, and only when weapon 5 or 6 killed
            // something with a payout above zero.
            if (playerId == thisPlayerId)
            {
                if (totalWinAmount > 0)
                {
                    // Type 2 with no delay, so the summed overlay appears at once, unlike the boss
                    // overlays that wait 3 seconds.
                    ShowBigWinPayout(totalWinAmount, 2, 0);
                }
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Called with the current game time on each update: spawns due targets first so that new
        /// groups swim in the same update, then advances every group.
        /// </summary>
        public void UpdateAllGroup(double curGameTime)
        {
            CheckAndSpawnGroup(curGameTime);

            if (groupList != null)
            {
                // Finished groups are collected first and removed after the loop, because
                // RemoveGroup changes groupList and changing a list while a foreach walks it
                // throws.
                List<GroupBehavior> removeGroupList = new List<GroupBehavior>();
                foreach (GroupBehavior gb in groupList)
                {
                    // SwimGroup returning true marks the group as finished, which removes and
                    // destroys it through RemoveGroup.
                    if (gb.SwimGroup(curGameTime))
                    {
                        removeGroupList.Add(gb);
                    }
                }

                while (removeGroupList.Count > 0)
                {
                    RemoveGroup(removeGroupList[0]);
                    removeGroupList.RemoveAt(0);
                }
            }

            if (dragonGroupList != null)
            {
                // The boss lists are walked over a copy, so a group can leave its list during its
                // own SwimGroup call without breaking the loop.
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray())
                {
                    dgb.SwimGroup(curGameTime);
                }
            }

            if (crabGroupList != null)
            {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray())
                {
                    cgb.SwimGroup(curGameTime);
                }
            }

            
            if (tacoGroupList != null)
            {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray())
                {
                    tgb.SwimGroup(curGameTime);
                }
            }

            if (bulbFishGroupList != null)
            {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray())
                {
                    bfgb.SwimGroup(curGameTime);
                }
            }
            
            if (crocodileGroupList != null)
            {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray())
                {
                    cgb.SwimGroup(curGameTime);
                }
            }
        }

        /// <summary>
        /// At game end every listed group is sped up, null entries are skipped, and every gun's
        /// selection is reset, including guns on empty seats.
        /// </summary>
        public void EndGameGroup()
        {
            if (groupList != null)
            {
                foreach (GroupBehavior gb in groupList)
                {
                    if (gb != null)
                    {
                        gb.SpeedUpGroupPosition();
                    }                    
                }
            }

            if (dragonGroupList != null)
            {
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray())
                {
                    if (dgb != null)
                    {
                        dgb.SpeedUpGroupPosition();
                    }
                }
            }

            if (crabGroupList != null)
            {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray())
                {
                    if (cgb != null)
                    {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }
            
            if (tacoGroupList != null)
            {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray())
                {
                    if (tgb != null)
                    {
                        tgb.SpeedUpGroupPosition();
                    }
                }
            }
            
            if (bulbFishGroupList != null)
            {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray())
                {
                    if (bfgb != null)
                    {
                        bfgb.SpeedUpGroupPosition();
                    }
                }
            }
            
            if (crocodileGroupList != null)
            {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray())
                {
                    if (cgb != null)
                    {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }

            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].ResetAllSelected();
            }
        }

        #endregion

        #region clean

        /// <summary>
        /// Resets the game area's type state and empties all six group lists; the group GameObjects
        /// are not destroyed here, but this class stops swimming, speeding up and removing them.
        /// </summary>
        public void CleanPool()
        {
            if (gameArea == null)
            {
                gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            }
            gameArea.ResetType();

            groupList.Clear();
            tacoGroupList.Clear();
            dragonGroupList.Clear();
            crabGroupList.Clear();
            bulbFishGroupList.Clear();
            crocodileGroupList.Clear();
        }

        /// <summary>
        /// CleanTest1 to CleanTest4 each carry out a part of CleanPool's steps on their own.
        /// </summary>
        public void CleanTest1()
        {
            groupList.Clear();
        }

        public void CleanTest2()
        {
            if (gameArea == null)
            {
                gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            }

            gameArea.ResetType();
        }

        public void CleanTest3()
        {
            dragonGroupList.Clear();
        }

        public void CleanTest4()
        {
            bulbFishGroupList.Clear();
            crocodileGroupList.Clear();
        }

        #endregion

        #region ToGameController

        /// <summary>
        /// This method and the three after it pass the local player's actions to the game
        /// controller set in Init.
        /// </summary>
        public void UpdateHitedFishes(int[] fishes, int weaponType, long shootId)
        {
            gvc.UpdateHitedFishes(fishes, weaponType, shootId);
        }

        public void UpdateOwnGunMove(GunMove gunMove)
        {
            gvc.UpdateOwnGunMove(gunMove);
        }

        public void UpdateOwnGunShoot(GunShoot gunShoot)
        {
            gvc.UpdateOwnGunShoot(gunShoot);
        }

        public void UpdateOwnGunType(GunTypeChanged gunChanged)
        {
            gvc.UpdateOwnGunType(gunChanged);
        }

        /// <summary>
        /// The move carries its seat number directly, so no playerDict lookup is needed and an
        /// unseated seat number is ignored.
        /// </summary>
        public void UpdateAllGunMove(GunMove gunMove)
        {
            if (gunDict.ContainsKey(gunMove.gunSeatNum))
            {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
            }
        }

        /// <summary>
        /// Another player's shot fires through that player's gun, while the local player's own shot
        /// goes to ReceiveOwnGunShoot and then to PressFireButton; players not seated are ignored
        /// on both paths.
        /// </summary>
        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            if (gunShoot.playerId != thisPlayerId)
            {
                if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                {
                    gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet(gunShoot);
                }
            }
            else
            {
                ReceiveOwnGunShoot(gunShoot);
            }
        }

        /// <summary>
        /// Applies only to the local player's gun, and does nothing before that player has a seat
        /// with a gun.
        /// </summary>
        public void UpdateLightningLock(int value)
        {
            if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId))
            {
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
            }
        }

        /// <summary>
        /// Ignores gun type changes for players without a seat or a gun.
        /// </summary>
        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
            {
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
            }
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
            {
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
            }
        }

        /// <summary>
        /// Returns null when the player's seat has no gun, but a playerId missing from playerDict
        /// throws KeyNotFoundException.
        /// </summary>
        public GunView GetGunView(int playerId)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                return gunDict[playerDict[playerId].seatId];
            }

            return null;            
        }

        #endregion

        /// <summary>
        /// Read-only access to the local player's id set in Init.
        /// </summary>
        public int ThisPlayerId
        {
            get
            {
                return thisPlayerId;
            }
        }

        /// <summary>
        /// A seatId of 0 or below is ignored entirely, including the playerDict entry; otherwise
        /// the seat's gun and panel are cleared and each dictionary entry is removed only if
        /// present, so a repeated leave message leaves the maps unchanged.
        /// </summary>
        public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
        {
            if (seatId > 0)
            {
                gunList[seatId - 1].Remove();

                if (gunDict.ContainsKey(seatId))
                {
                    gunDict.Remove(seatId);
                }

                userList[seatId - 1].Remove();

                if (userDict.ContainsKey(seatId))
                {
                    userDict.Remove(seatId);
                }

                if (playerDict.ContainsKey(playerId))
                {
                    playerDict.Remove(playerId);
                }
            }
        }

        /// <summary>
        /// Applies only to guns in gunDict, so empty seats are not touched, and a gun seated later
        /// starts with whatever its own default is.
        /// </summary>
        public void PlayerShootStatus(bool condition)
        {
            if (gunDict != null)
            {
                foreach (GunView g in gunDict.Values)
                {
                    g.ShootLocked = condition;
                }
            }
        }
    }
}
