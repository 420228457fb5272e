/*
 * Runs the visible fish pool for one game table: it turns server target lists into spawned fish
 * and boss groups in spawn-time order, moves them each tick, routes kill results to the matching
 * fish or boss behaviour, credits wins to the shooter's gun, and plays boss payout animations.
 * Players are looked up in two steps: playerDict maps a player id to its SeatInfo, and gunDict and
 * userDict map that 1-based seat id to the seat's views, while gunList and userList are indexed by
 * seatId - 1. Init must run first, because it sets the controller, the local player id and the
 * single-type prefab table that spawning depends on. After that, UpdateAllGroup is called with the
 * current game time to spawn due targets and advance groups. ReceiveNextBatchFish queues more
 * targets, RoundUpdate drops per-target state and the queue, and CleanPool empties the group
 * lists. Input and network events from guns are passed through to FishGameController.
 */
using System.Collections.Generic;
using UnityEngine;
using MinoDex.Fish4;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class PoolView : MonoBehaviour
    {
        /// <summary>
        /// Guns' configuration list, stored by Init and handed to every GunView.Init call made
        /// later in SitInSuccess.
        /// </summary>
        private List<GunInfo> gunInfoList = new List<GunInfo>();
        public RouteCollection rc;
        public GameObject seatHolder;
        public GameObject fishHolder;
        /// <summary>
        /// ReturnPayoutText picks index 0 when the id is the local player's and index 1 for any
        /// other player.
        /// </summary>
        public GameObject[] payoutTextPrefab;
        /// <summary>
        /// Indexed by seatId - 1, so seat 1 uses element 0. Init walks this array and uses the same
        /// index on userList, so userList must be at least as long as gunList.
        /// </summary>
        [SerializeField] public GunView[] gunList;
        [SerializeField] public UserInfoView[] userList;
        /// <summary>
        /// GetSpawnPosition reads one coordinate from these points by edge index: y for odd indices
        /// and x for even ones.
        /// </summary>
        [Space(10)] public GameObject[] spawnPoint;

        /// <summary>
        /// Prefabs for groups whose groupId is 2 or more, indexed by groupId - 2, so groupId 2 uses
        /// element 0.
        /// </summary>
        [SerializeField] private GameObject[] groupPref;
        /// <summary>
        /// Init copies these into singleGroupPrefs, keyed by the FishType of the FishBehavior found
        /// in each prefab's children.
        /// </summary>
        [SerializeField] private GameObject[] group1Pref;
        /// <summary>
        /// Used for groupId 1 targets whose fish type is above 200 and not a boss code, indexed by
        /// type - 201, so type 203 uses element 2.
        /// </summary>
        [SerializeField] private GameObject[] swPref;


        /// <summary>
        /// coin is the coin prefab shown for the local player and coin2 the one shown for others,
        /// chosen by CheckPlayerCoin.
        /// </summary>
        [Header("Effect")] public GameObject coinExplosive;
        public GameObject coin;
        public GameObject coin2;

        /// <summary>
        /// Boss objects are taken from these arrays rather than instantiated. CheckAndSpawnGroup
        /// picks an element by the number parsed from a target's pathId, minus 1, and then spawns
        /// through the group behaviour on that object.
        /// </summary>
        [Header("Dragon")] public GameObject[] dragon;
        public GameObject dragonPayoutTextPrefab;
        /// <summary>
        /// The WinBase arrays in this and the other boss sections are indexed by 0-based seat.
        /// ShowBossPayout shows, scales and fades one element per win, and each needs a
        /// "CoinPosition" child and an Image component.
        /// </summary>
        public GameObject[] dragonWinBase;
        public GameObject[] dragonPowerWinBase;

        [Header("Crab")] public GameObject[] crab;
        public GameObject crabPayoutTextPrefab;
        public GameObject[] crabWinBase;
        public GameObject[] crabPowerWinBase;
        
        [Header("Taco")] public GameObject[] taco;
        public GameObject tacoPayoutTextPrefab;
        public GameObject[] tacoWinBase;
        public GameObject[] tacoPowerWinBase;
        
        [Header("BulbFish")] public GameObject[] bulbFish;
        public GameObject bulbFishPayoutTextPrefab;
        public GameObject[] bulbFishWinBase;
        public GameObject[] bulbPowerWinBase;
        
        [Header("CrocodileFish")] public GameObject[] crocodile;
        public GameObject crocodilePayoutTextPrefab;
        public GameObject[] crocodileWinBase;
        public GameObject[] crocodilePowerWinBase;
        
        [Header("TurtleFish")] public GameObject[] turtle;
        public GameObject turtlePayoutTextPrefab;
        public GameObject[] turtleWinBase;
        public GameObject[] turtlePowerWinBase;
        
        [Header("Dragon2Fish")] public GameObject[] dragon2;
        public GameObject dragon2PayoutTextPrefab;
        public GameObject[] dragon2WinBase;
        public GameObject[] dragon2PowerWinBase;

        /// <summary>
        /// Targets not yet spawned, kept sorted by ascending spawnTime. CheckAndSpawnGroup only
        /// looks at and removes the first entry, so every insert has to be followed by a sort.
        /// </summary>
        private List<TargetObject> unspawnTarget = new List<TargetObject>();
        /// <summary>
        /// Groups instantiated from prefabs. RemoveGroup destroys their GameObject, while the boss
        /// group lists below hold scene objects that are only dropped from their list.
        /// </summary>
        private List<GroupBehavior> groupList = new List<GroupBehavior>();
        private List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior>();
        private List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior>();
        private List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior>();
        private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior>();
        private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior>();
        private List<TurtleGroupBehavior> turtleGroupList = new List<TurtleGroupBehavior>();
        private List<Dragon2GroupBehavior> dragon2GroupList = new List<Dragon2GroupBehavior>();
        /// <summary>
        /// Keyed by 1-based seat id, not player id. Callers find the key through
        /// playerDict[playerId].seatId.
        /// </summary>
        private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
        /// <summary>
        /// Keyed by player id. Filled by Init and SitInSuccess and trimmed by
        /// OnReceiveTablePlayerLeave. Methods that index it without a ContainsKey check throw
        /// KeyNotFoundException for a player who is not seated.
        /// </summary>
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
        /// <summary>
        /// These dictionaries map a server target id to the live behaviour. The Add* methods fill
        /// them, and a target leaves when it is reported dead or when ResetDict replaces them all
        /// with new empty dictionaries.
        /// </summary>
        private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
        private Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior>();
        private Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
        private Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior>();
        private Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();
        private Dictionary<int,CrocodileBehavior> crocodileDict =  new Dictionary<int, CrocodileBehavior>();
        private Dictionary<int,TurtleBehavior> turtleDict =  new Dictionary<int, TurtleBehavior>();
        private Dictionary<int,Dragon2Behavior> dragon2Dict =  new Dictionary<int, Dragon2Behavior>();
        /// <summary>
        /// Built in Init from group1Pref. CheckAndSpawnGroup indexes it directly for fish types
        /// below 100, so a type with no prefab throws KeyNotFoundException there.
        /// </summary>
        private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();
        [Header("Boss Boom Effect")]public GameObject[] bossBoomEffect;

        /// <summary>
        /// Looked up lazily with FindObjectOfType and cached. Unity's overloaded null check also
        /// treats a destroyed object as null, so the search runs again after the cached background
        /// is destroyed.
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
        private Fish_BackgroundBehavior _bgBehavior;

        /// <summary>
        /// Controller set in Init. The forwarding methods such as CheckNextGun and
        /// UpdateOwnGunShoot call it without a null check, so they need Init to have run.
        /// </summary>
        private FishGameController gvc;
        /// <summary>
        /// Id of the local player. It decides payout text, coin prefab, sound playback and whether
        /// a shot is treated as the player's own.
        /// </summary>
        private int thisPlayerId;

        /// <summary>
        /// Resets the queue and the seat dictionaries, clears every seat view, registers the seats
        /// already taken, and spawns any targets whose time has already passed. The per-target
        /// dictionaries and group lists are not reset here, so those belong to RoundUpdate,
        /// ResetDict and CleanPool.
        /// </summary>
        public void Init(FishGameController gameController, List<TargetObject> tempFishList,
            List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;

            unspawnTarget = new List<TargetObject>();
            gunDict = new Dictionary<int, GunView>();
            userDict = new Dictionary<int, UserInfoView>();
            playerDict = new Dictionary<int, SeatInfo>();
            this.gunInfoList = gunInfoList;
            thisPlayerId = playerId;

            // Clears every seat view first, so seats not listed in seatList end up empty instead
            // of keeping an earlier player.
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].Remove();
                userList[i].Remove();
            }

            // Dictionary.Add throws ArgumentException if seatList contains the same seatId twice.
            Dictionary<int, SeatInfo> tempPlayerSeatDict = new Dictionary<int, SeatInfo>();
            for (int i = 0; i < seatList.Count; i++)
            {
                tempPlayerSeatDict.Add(seatList[i].seatId, seatList[i]);
            }

            singleGroupPrefs = new Dictionary<int, GameObject>();
            for (int i = 0; i < group1Pref.Length; i++)
            {
                // Two prefabs whose child FishBehavior reports the same FishType would make Add
                // throw. A prefab with no FishBehavior in its children would throw
                // NullReferenceException.
                singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
            }

            if (seatList != null && seatList.Count > 0)
            {
                for (int i = 0; i < seatList.Count; i++)
                {
                    // Seats are set up here as other players' seats: the gun gets -1 in place of a
                    // seat or pool reference, and the user view gets false. The local player's own
                    // seat is set up later in SitInSuccess. For seatId 3, gunList[2] and
                    // userList[2] are used and stored under key 3.
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
                    playerDict.Add(seatList[i].playerId, seatList[i]);
                }
            }

            // SpawnAllFish spawns every target whose spawnTime is at or before curGameTime right
            // away and leaves the rest queued for UpdateAllGroup.
            if (tempFishList != null && tempFishList.Count > 0)
            {
                SpawnAllFish(tempFishList, curGameTime);
            }
        }

        public GameObject ReturnPayoutText(int playerId)
        {
            if (thisPlayerId == playerId)
            {
                return payoutTextPrefab[0];
            }
            else
            {
                return payoutTextPrefab[1];
            }
        }

        public bool CheckIsPlayer(int playerId)
        {
            if (thisPlayerId == playerId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Merges the list into the queue, restores spawn-time order and spawns whatever is already
        /// due. List.Sort is not a stable sort, so targets with equal spawnTime may spawn in any
        /// relative order.
        /// </summary>
        private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
        {
            unspawnTarget.AddRange(targetObjectList);
            unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            CheckAndSpawnGroup(curGameTime);
        }

        /// <summary>
        /// Drains the front of the time-sorted queue while its spawnTime is at or before
        /// currentTime, so one call can spawn several targets. For example, with queued times 5, 8
        /// and 12 and currentTime 9, the first two are spawned and 12 stays queued.
        /// </summary>
        private void CheckAndSpawnGroup(double currentTime)
        {
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
            {
                // groupId 1 marks a group built around one target type, read from the first
                // targetInfo entry. Other groupIds select a prefab from groupPref.
                if (unspawnTarget[0].groupId==1)
                {
                    int fishType=unspawnTarget[0].targetInfo[0].targetType;

                    // Types below 100 are regular fish. 101 to 107 and 301 to 307 pick a boss from
                    // the scene, and other types above 200 pick from swPref. Any other type (100,
                    // or 108 through 200) matches no branch, so nothing is spawned and the entry
                    // is still removed below.
                    if (fishType<100)
                    {
                        var groupObject=Instantiate(singleGroupPrefs[fishType]);
                        var group=groupObject.GetComponent<GroupBehavior>();
                        group.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(group);
                    }else if (fishType==101||fishType==301)
                    {
                        // pathId minus its first character must parse as a 1-based boss index. If
                        // those characters are "2", crab[1] is used. A remainder that is not an
                        // integer makes int.Parse throw FormatException, which leaves this entry
                        // at the head of the queue.
                        int crabId=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        var group=crab[crabId-1].GetComponentInChildren<CrabGroupBehavior>();
                        group.SpawnCrab(this, unspawnTarget[0], currentTime);
                        crabGroupList.Add(group);
                    }else if (fishType==102||fishType==302)
                    {
                        int dragonId=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        var group= dragon[dragonId-1].GetComponentInChildren<DragonGroupBehavior>();
                        group.SpawnDragon(this, unspawnTarget[0], currentTime);
                        dragonGroupList.Add(group);
                    }else if (fishType==103||fishType==303)
                    {
                        int tacoId=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        var group= taco[tacoId-1].GetComponentInChildren<TacoGroupBehavior>();
                        group.SpawnTaco(this, unspawnTarget[0], currentTime);
                        tacoGroupList.Add(group);
                    }else if (fishType==104||fishType==304)
                    {
                        int bulbFishId=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        var group= bulbFish[bulbFishId-1].GetComponentInChildren<BulbFishGroupBehavior>();
                        group.SpawnBulbFish(this, unspawnTarget[0], currentTime);
                        bulbFishGroupList.Add(group);
                    }else if (fishType==105||fishType==305)
                    {
                        int crocodileId=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        // For the crocodile, turtle and second dragon, the group component must be
                        // on the array element itself, because GetComponent is used. The crab,
                        // dragon, taco and bulb fish branches also search the element's children.
                        var group= crocodile[crocodileId-1].GetComponent<CrocodileGroupBehavior>();
                        group.SpawnCrocodile(this, unspawnTarget[0], currentTime);
                        crocodileGroupList.Add(group);
                    }else if (fishType==106||fishType==306)
                    {
                        int turtleId=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        var group= turtle[turtleId-1].GetComponent<TurtleGroupBehavior>();
                        group.SpawnCrocodile(this, unspawnTarget[0], currentTime);
                        turtleGroupList.Add(group);
                    }else if (fishType==107||fishType==307)
                    {
                        int dragon2Id=int.Parse(unspawnTarget[0].pathId.Remove(0,1));
                        var group= dragon2[dragon2Id-1].GetComponent<Dragon2GroupBehavior>();
                        group.SpawnDragon(this, unspawnTarget[0], currentTime);
                        dragon2GroupList.Add(group);
                    }
                    else if (fishType>200)
                    {
                        // Reached only for types above 200 that are not one of 301 to 307. For
                        // example, type 205 instantiates swPref[4].
                        var groupObject=Instantiate(swPref[fishType-201]);
                        var group=groupObject.GetComponent<GroupBehavior>();
                        group.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(group);
                    }

                    // Only the 10x boss codes (101 to 107) tell every gun to check and reset its
                    // dragon selection. The 30x codes spawn the same bosses without this reset.
                    if (fishType==105||fishType==104||fishType==103||fishType==101||fishType==102||fishType==107||fishType==106)
                    {
                        for (int i=0;i<gunList.Length;i++)
                        {
                            gunList[i].CheckAndResetDragonSelected();
                        }
                    }
                }
                else
                {
                    // groupId 2 maps to groupPref[0]. A groupId of 0 or less gives a negative
                    // index and throws.
                    var groupObject = Instantiate(groupPref[unspawnTarget[0].groupId - 2]);
                    var group = groupObject.GetComponent<GroupBehavior>();
                    group.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                    groupList.Add(group);
                }

                // Removal happens after the spawn, so if spawning throws, the target stays at the
                // head of the queue and is tried again on the next call.
                unspawnTarget.RemoveAt(0);
            }

        }

        /// <summary>
        /// Registers a newly seated player. When the local player sits in seat 3 or higher, the
        /// whole pool and seat holder are rotated 180 degrees and every seated player's gun and
        /// user view are rebuilt under the rotated layout. playerDict.Add throws if the player id
        /// is already registered.
        /// </summary>
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
        {
            playerDict.Add(seatInfo.playerId, seatInfo);
            if (seatInfo.playerId == thisPlayerId)
            {
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
                {
                    // The local player's own gun receives this PoolView, and the user view
                    // receives true. Other seats receive a seat id in that position and false.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                }
                else
                {
                    // Rotating by -180 degrees around z turns the pool upside down, so the local
                    // seat appears at the bottom of the screen. rotateC records this for groups
                    // and user views created afterwards, and nothing in this class sets it back to
                    // false.
                    transform.gameObject.transform.eulerAngles = new Vector3(0f, 0f, -180f);
                    seatHolder.transform.eulerAngles = new Vector3(0f, 0f, -180f);
                    rotateC = true;
                    // Both seat dictionaries and all user views are cleared and then rebuilt from
                    // playerDict, which at this point also holds the player who just sat down.
                    gunDict.Clear();
                    userDict.Clear();
                    foreach (UserInfoView user in userList)
                    {
                        user.Reset();
                    }

                    foreach (KeyValuePair<int, SeatInfo> item in playerDict)
                    {
                        if (item.Key != seatInfo.playerId)
                        {
                            // Other players' guns receive the local player's seat id here, while
                            // in the non-rotating branch below they receive their own seat id.
                            gunList[item.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, item.Value);
                            userList[item.Value.seatId - 1].InitPlayerInfo(item.Value, false, rotateC);
                        }
                        else
                        {
                            gunList[item.Value.seatId - 1].Init(gunInfoList, this, item.Value);
                            userList[item.Value.seatId - 1].InitPlayerInfo(item.Value, true, rotateC);
                        }

                        gunDict.Add(item.Value.seatId, gunList[item.Value.seatId - 1]);
                        userDict.Add(item.Value.seatId, userList[item.Value.seatId - 1]);
                    }
                }
            }
            else
            {
                // Another player joined. Only that seat is set up, and the current value of
                // rotateC is used so its view matches the pool's orientation.
                gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        /// <summary>
        /// The per-boss Show*Payout methods only choose which win-base array and payout text prefab
        /// ShowBossPayout animates.
        /// </summary>
        public void ShowTacoPayout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId,tacoWinBase,tacoPayoutTextPrefab);
        }
        
        public void ShowCrabPayout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId,crabWinBase,crabPayoutTextPrefab);
        }
        
        public void ShowBulbFishPayout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId,bulbFishWinBase,bulbFishPayoutTextPrefab);
        }
        
        public void ShowCrocodilePayout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId,crocodileWinBase,crocodilePayoutTextPrefab);
        }

        public void ShowDragonPayout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId,dragonWinBase,dragonPayoutTextPrefab);
        }
        
        public void ShowDragon2Payout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId, dragon2WinBase,dragon2PayoutTextPrefab);
        }
        
        public void ShowTurtlePayout(double winAmount, int playerId)
        {
            ShowBossPayout(winAmount, playerId,turtleWinBase,turtlePayoutTextPrefab);
        }
        
        /// <summary>
        /// Plays a timed boss win sequence for the player's seat and returns silently if the player
        /// is not seated. Timeline: the win base pops from scale 2 to 1 over 0.5 s, and the symbol
        /// fades in over 2 s. The symbol then flies to the win base's CoinPosition over 1 s while
        /// the amount counts up. After a 1 s wait the symbol fades out over 1 s, then the win base
        /// fades and hides while five coins fly to the seat. The text object is destroyed 3 s after
        /// the count ends.
        /// </summary>
        public void ShowBossPayout(double winAmount, int playerId,GameObject[] winbase,GameObject payoutTextPrefab)
        {
            if (!playerDict.ContainsKey(playerId))
            {
                return;
            }

            // Converted to a 0-based index, and shared with winbase and userList inside every
            // callback below.
            int seatId = playerDict[playerId].seatId - 1;

            GameObject payoutText = Instantiate(payoutTextPrefab);
            // The payout text is placed at the world origin. Its "Symbol" child is the object
            // animated and later destroyed along with it, and the first Text found in its children
            // shows the amount.
            payoutText.transform.position = new Vector3(0, 0, 0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            
            var payoutAmtText = payoutText.GetComponentInChildren<Text>();

            var dragonSymbol=payoutText.transform.Find("Symbol").gameObject;
            
            
            winbase[seatId].SetActive(true);
            // Alpha is forced to 1 because the previous payout's fade may have left it at 0. The
            // fade-out callback also restores it after hiding.
            winbase[seatId].GetComponent<Image>().color=new Color(1,1,1,1);
            
            LeanTween.value(winbase[seatId], 2, 1, 0.5f).setOnUpdate((float value) =>
            {
                winbase[seatId].transform.localScale=new Vector3(value,value,1);
            });

            LeanTween.value(dragonSymbol, 0, 1, 2).setOnUpdate((float value) =>
            {
                dragonSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
            }).setOnComplete(() =>
            {
                // Only x and y are taken, and converting the Vector2 to a Vector3 for the move
                // gives z = 0.
                Vector2 target =new Vector2(winbase[seatId].transform.Find("CoinPosition").transform.position.x,
                    winbase[seatId].transform.Find("CoinPosition").transform.position.y);
                LeanTween.move(dragonSymbol, target, 1).setOnComplete(() =>
                {
                    LeanTween.delayedCall(dragonSymbol, 1.0f, () =>
                    {
                        LeanTween.value(dragonSymbol, 1, 0, 1).setOnUpdate((float value) =>
                        {
                            dragonSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() =>
                        {
                            // This tween runs on the pool's own object, not the win base, so it is
                            // tied to the pool's lifetime.
                            LeanTween.value(gameObject, 1, 0 , 1).setOnUpdate((float t) =>
                            {
                                winbase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(()=>
                            {
                                winbase[seatId].SetActive(false);
                                winbase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1); 
                            });
                            
                            // Five coins start at the symbol's position, one 0.1 s after another
                            // (delays 0, 0.1, 0.2, 0.3, 0.4). Each rises to 2 units above the
                            // seat's user view in 0.3 s, moves onto it in 0.3 s, and is destroyed.
                            for(int i = 0;i<5;i++)
                            {
                                GameObject coinResult = CheckPlayerCoin(playerId);
                                GameObject tempCoin = Instantiate(coinResult);
                                // localPosition is set while the coin has no parent, so it equals
                                // the world position. Assigning the parent afterwards keeps that
                                // world position.
                                tempCoin.transform.localPosition = dragonSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                   
                                LeanTween.delayedCall(gameObject, i*0.1f, () =>
                                {
                                    LeanTween.moveY(tempCoin,
                                        userList[seatId].transform.position.y + 2f,
                                        0.3f).setOnComplete(() =>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position,
                                            0.3f).setOnComplete(() =>
                                        {
                                            Destroy(tempCoin);
                                        });
                            
                                    });
                                });
                            }
                            
                        });
                    });
                });

                // Starts when the symbol begins its flight and lasts 1 s. The shown value is
                // winAmount scaled by tween progress. The format rounds to a whole number with
                // thousands separators, so 1234567.6 prints "1,234,568" and 0 prints "0". The last
                // step writes the exact total.
                LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float t) =>
                {
                    payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    payoutAmtText.text = (winAmount).ToString("###,###,###,##0");
                    Destroy(payoutText, 3f);
                });
            });
        }

        public GameObject CheckPlayerCoin(int playerId)
        {
            if (playerId == thisPlayerId)
            {
                return coin;
            }
            else
            {
                return coin2;
            }
        }

        /// <summary>
        /// Returns a single coordinate of a spawn point: for edge 1 the y of spawnPoint[1], for
        /// edge 2 the x of spawnPoint[2]. Edge is used directly as the array index.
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

        public void CheckNextGun()
        {
            gvc.CheckNextGun();
        }

        /// <summary>
        /// playerId must already be in playerDict, because that lookup is not checked. The gunDict
        /// check only covers a seat that has no gun.
        /// </summary>
        public void UpdateBetAmount(int playerId, int betAmount)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
            }
        }

        /// <summary>
        /// Finds the view by scanning every user view's playerId, so it does not depend on
        /// userDict. Every view holding that id is updated.
        /// </summary>
        public void UpdatePlayerCredit(int playerId, double credit)
        {
            foreach (UserInfoView user in userList)
            {
                if (user.playerId == playerId)
                {
                    user.UpdatePlayerCredit(credit);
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

        /// <summary>
        /// A new round drops all per-target registrations and bullets plus the spawn queue, then
        /// spawns the new list against the round's current time. Group lists are left to CleanPool.
        /// </summary>
        public void RoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            ResetDict();
            unspawnTarget = new List<TargetObject>();
            if (fishList != null)
            {
                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }
        
        /// <summary>
        /// Only queues and re-sorts the batch. Nothing spawns until the next UpdateAllGroup call
        /// reaches its spawn times.
        /// </summary>
        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            if (fishList != null && fishList.Count > 0)
            {
                unspawnTarget.AddRange(fishList);
                unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            }
        }

        /// <summary>
        /// Duplicate ids are ignored, so the first behaviour registered under an id is the one that
        /// later receives Death. The other Add* methods follow the same rule for their own
        /// dictionaries.
        /// </summary>
        public void AddFish (int id, FishBehavior fish)
        {
            if (fishDict != null)
            {
                if (!fishDict.ContainsKey(id))
                {
                    fishDict.Add(id, fish);
                }
            }
            
        }

        public void AddDragon(int id, DragonBehavior db)
        {
            if (dragonDict != null)
            {
                if (!dragonDict.ContainsKey(id))
                {
                    dragonDict.Add(id, db);
                }
            }
        }

        public void AddCrab(int id, CrabBehavior cb)
        {
            if (crabDict!=null)
            {
                if (!crabDict.ContainsKey(id))
                {
                    crabDict.Add(id,cb);
                }
            }
        }
        
        public void AddTaco(int id, TacoBehavior tb)
        {
            if (tacoDict!=null)
            {
                if (!tacoDict.ContainsKey(id))
                {
                    tacoDict.Add(id,tb);
                }
            }
        }

        public void AddBulbFish(int id, BulbFishBehavior tb)
        {
            if (bulbFishDict!=null)
            {
                if (!bulbFishDict.ContainsKey(id))
                {
                    bulbFishDict.Add(id,tb);
                }
            }
        }

        public void AddCrocodile(int id, CrocodileBehavior tb)
        {
            if (crocodileDict != null)
            {
                if (!crocodileDict.ContainsKey(id))
                {
                    crocodileDict.Add(id,tb);
                }
            }
        }

        public void AddDragon2(int id, Dragon2Behavior boss)
        {
            if (dragon2Dict !=null)
            {
                if (!dragon2Dict.ContainsKey(id))
                {
                    dragon2Dict.Add(id,boss);
                }
            }
        }
        
        public void AddTurtle(int id, TurtleBehavior boss)
        {
            if (turtleDict !=null)
            {
                if (!turtleDict.ContainsKey(id))
                {
                    turtleDict.Add(id,boss);
                }
            }
        }
        

        /// <summary>
        /// Replaces the dictionaries instead of clearing them. Behaviours still in the old ones get
        /// no Death call and stay in the scene until they finish on their own. Bullets are disposed
        /// only for guns of occupied seats.
        /// </summary>
        public void ResetDict()
        {
            fishDict = new Dictionary<int, FishBehavior>();
            dragonDict = new Dictionary<int, DragonBehavior>();
            crabDict = new Dictionary<int, CrabBehavior>();
            tacoDict = new Dictionary<int, TacoBehavior>();
            bulbFishDict = new Dictionary<int, BulbFishBehavior>();
            crocodileDict = new Dictionary<int, CrocodileBehavior>();
            turtleDict = new Dictionary<int, TurtleBehavior>();
            dragon2Dict = new Dictionary<int, Dragon2Behavior>();
            
            if (gunDict != null)
            {
                foreach (GunView gun in gunDict.Values)
                {
                    gun.DisposeBullet();
                }
            }
        }

        /// <summary>
        /// Kills the boss registered under the target id and unregisters it. An unknown id, for
        /// example one already handled by OnFishStatusUpdate, is ignored. The other On*Death
        /// methods work the same way for their dictionaries.
        /// </summary>
        public void OnDragonDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (dragonDict.ContainsKey(deathInfo.targetId))
            {
                dragonDict[deathInfo.targetId].Death(playerId, deathInfo);
                dragonDict.Remove(deathInfo.targetId);
            }
        }

        public void OnCrabDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crabDict.ContainsKey(deathInfo.targetId))
            {
                crabDict[deathInfo.targetId].Death(playerId, deathInfo);
                crabDict.Remove(deathInfo.targetId);
            }
        }

        public void OnTacoDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (tacoDict.ContainsKey(deathInfo.targetId))
            {
                tacoDict[deathInfo.targetId].Death(playerId, deathInfo);
                tacoDict.Remove(deathInfo.targetId);
            }
        }

        public void OnBulbFishDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (bulbFishDict.ContainsKey(deathInfo.targetId))
            {
                bulbFishDict[deathInfo.targetId].Death(playerId, deathInfo);
                bulbFishDict.Remove(deathInfo.targetId);
            }
        }

        public void OnCrocodileDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crocodileDict.ContainsKey(deathInfo.targetId))
            {
                crocodileDict[deathInfo.targetId].Death(playerId, deathInfo);
                crocodileDict.Remove(deathInfo.targetId);
            }
        }
        
        
        /// <summary>
        /// Only groups still in groupList are destroyed, so a second call with the same group does
        /// nothing. The boss overloads below only drop the group from its list, because those
        /// objects belong to the scene.
        /// </summary>
        public void RemoveGroup(GroupBehavior gb)
        {
            if (groupList.Contains(gb))
            {
                groupList.Remove(gb);
                Destroy(gb.gameObject);
            }
        }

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

        public void RemoveGroup(Dragon2GroupBehavior group)
        {
            if (dragon2GroupList.Contains(group))
            {
                dragon2GroupList.Remove(group);
            }
        }
        
        public void RemoveGroup(TurtleGroupBehavior group)
        {
            if (turtleGroupList.Contains(group))
            {
                turtleGroupList.Remove(group);
            }
        }

        /// <summary>
        /// Applies one shot result: each dead target found in a dictionary gets sounds, win credit
        /// and Death, and is then unregistered. The first status's special parameter 7 or 8 (or
        /// weapon 7 or 8) sends regular fish to a shared special effect instead. playerId must be
        /// in playerDict, and the method returns early when that seat has no gun.
        /// </summary>
        public void OnFishStatusUpdate(int playerId, int weaponId, double credit,
            TargetObject.TargetInfo[] fishStatusList)
        {
            if (!gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                return;
            }
            
            // For another player's weapon 3 with at least one target, a lightning visual is drawn
            // from that player's gun to the first listed target.
            if(playerId!=thisPlayerId)
            {
                if (weaponId==3 && fishStatusList.Length > 0)
                {
                    gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
                }
            }
            
            // The special branch needs a non-empty first parameter array on the first status. An
            // empty status list, or one without parameters, goes to the plain per-target loop at
            // the end.
            if (fishStatusList.Length != 0 && fishStatusList[0].specialParam.AsArray.Count > 0)
            {
                if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7 || weaponId == 8 ||
                    fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                {
                    // Only regular fish that are registered, dead and paying more than 0 join the
                    // special effect. Boss dictionaries are not checked in this branch.
                    List<TargetObject.TargetInfo> fishId = new List<TargetObject.TargetInfo>();
                    for (int i = 0; i < fishStatusList.Length; i++)
                    {
                        if (fishDict.ContainsKey(fishStatusList[i].targetId)&&!fishStatusList[i].isAlive&&fishStatusList[i].payout>0)
                        {
                            fishId.Add(fishStatusList[i]);
                        }
                    }

                    // _specialobj is not set back to null in this class, so only its object being
                    // destroyed (Unity's == null is then true) or outside code lets a new effect
                    // start. Until then, results are added to the existing effect in the branch
                    // further down.
                    if (_specialobj == null && fishId.Count > 0)
                    {
                        // The weapon id is checked before the parameter. Weapon 7 with parameter 8
                        // therefore uses specialEffectMain[0] and OnInSpecialFish.
                        if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                        {
                            gunDict[playerDict[playerId].seatId].OnInSpecialFish();
                            _specialobj = Instantiate(specialEffectMain[0], this.gameObject.transform.parent);
                        }
                        else if (weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                        {
                            gunDict[playerDict[playerId].seatId].OnInSpecialFish2();
                            _specialobj = Instantiate(specialEffectMain[1], this.gameObject.transform.parent);
                        }
                        
                        for (int i = 0; i < fishId.Count; i++)
                        {
                            // Each fish keeps its death info and gives its current position, type
                            // and payout to the effect. The payout is cast to int, so 12.9 becomes
                            // 12. No win is added to the gun in this branch.
                            fishDict[fishId[i].targetId].StoreDeathInfo(playerId, fishId[i]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[fishId[i].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[fishId[i].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)fishId[i].payout);
                            // Death is called right away only when the parameter itself is 7 or 8.
                            // If only the weapon id matched, the fish is just stored and
                            // unregistered. The sound controller is found with FindObjectOfType
                            // here, not taken from sfxController, and plays only for the local
                            // player's shots.
                            if (fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                            {
                                FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
                                if (fishSfxController != null)
                                {
                                    if (playerId == thisPlayerId)
                                    {
                                        fishSfxController.PlayFish();
                                        fishSfxController.PlayCoin();
                                        fishSfxController.PlayMove();
                                    }
                                }

                                if (fishDict[fishId[i].targetId] != null)
                                {
                                    fishDict[fishId[i].targetId].Death(playerId, fishId[i]);
                                }
                            }
                            else if (fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                            {
                                FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
                                if (fishSfxController != null)
                                {
                                    if (playerId == thisPlayerId)
                                    {
                                        fishSfxController.PlayFish();
                                        fishSfxController.PlayCoin();
                                        fishSfxController.PlayMove();
                                    }
                                }

                                if (fishDict[fishId[i].targetId] != null)
                                {
                                    fishDict[fishId[i].targetId].Death(playerId, fishId[i]);
                                }
                            }
                            
                            fishDict.Remove(fishId[i].targetId);
                        }
                        
                        // The effect is given the shooter's gun, this pool, whether the shooter is
                        // local, the gun's lighting position, the user view position for coins and
                        // the coin prefab, and only then is AnimateFish started.
                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                        _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin=CheckPlayerCoin(playerId);
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                    }
                    else if (_specialobj!=null)
                    {
                        // Adds this shot's fish to the running effect without calling Death. The
                        // shooter fields are overwritten with this shot's values, and AnimateFish
                        // is called again even when no fish qualified.
                        for (int i = 0; i < fishId.Count; i++)
                        {
                            fishDict[fishId[i].targetId].StoreDeathInfo(playerId, fishId[i]);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[fishId[i].targetId].gameObject.transform.position);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[fishId[i].targetId].FishType);
                            _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)fishId[i].payout);
                            fishDict.Remove(fishId[i].targetId);
                        }
                        _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                        _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                        _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                        _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                        _specialobj.GetComponent<SpecialFishBehavior>().coin=CheckPlayerCoin(playerId);
                        _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                    }
                }
                else
                {
                    // Each status is checked against every dictionary in turn, and only dead
                    // targets are handled. Regular fish play PlayFish and bosses play PlayBoss,
                    // both only for the local player. The same target id can match more than one
                    // dictionary.
                    for (int i = 0; i < fishStatusList.Length; i++)
                    {
                        if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayFish();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            // Every kill adds to the free-weapon win. Weapons 100 and up also add
                            // to the power-up win, and weapons 4 to 99 to the super win. For
                            // example, weapon 5 killing a fish paying 300 calls
                            // AddFreeWeaponWin(300) and AddSuperWin(300), while weapons below 4
                            // add only the first.
                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }
                            
                            // A destroyed behaviour compares equal to null in Unity, so Death is
                            // skipped for it, but the id is still removed.
                            if (fishDict[fishStatusList[i].targetId] != null)
                            {
                                fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }
                            fishDict.Remove(fishStatusList[i].targetId);
                        }

                        if (tacoDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (tacoDict[fishStatusList[i].targetId] != null)
                            {
                                tacoDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            tacoDict.Remove(fishStatusList[i].targetId);
                        }

                        if (crabDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (crabDict[fishStatusList[i].targetId] != null)
                            {
                                crabDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            crabDict.Remove(fishStatusList[i].targetId);
                        }

                        if (dragonDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (dragonDict[fishStatusList[i].targetId] != null)
                            {
                                dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            dragonDict.Remove(fishStatusList[i].targetId);
                        }

                        if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (bulbFishDict[fishStatusList[i].targetId] != null)
                            {
                                bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            bulbFishDict.Remove(fishStatusList[i].targetId);
                        }

                        if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (crocodileDict[fishStatusList[i].targetId] != null)
                            {
                                crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            crocodileDict.Remove(fishStatusList[i].targetId);
                        }
                        
                        if (dragon2Dict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (dragon2Dict[fishStatusList[i].targetId] != null)
                            {
                                dragon2Dict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            dragon2Dict.Remove(fishStatusList[i].targetId);
                        }
                        
                        if (turtleDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                        {
                            if (sfxController != null)
                            {
                                if (playerId == thisPlayerId)
                                {
                                    sfxController.PlayBoss();
                                    sfxController.PlayCoin();
                                    sfxController.PlayMove();
                                }
                            }

                            gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                            if (weaponId >= 100)
                            {
                                gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                            }
                            else if (weaponId >= 4)
                            {
                                gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                            }

                            if (turtleDict[fishStatusList[i].targetId] != null)
                            {
                                turtleDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                            }

                            turtleDict.Remove(fishStatusList[i].targetId);
                        }
                    }
                }
            }
            else
            {
                // Same per-dictionary handling as the non-special loop above. It is reached when
                // there are no statuses or the first status carries no special parameters.
                for (int i = 0; i < fishStatusList.Length; i++)
                {
                    if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayFish();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }
                        
                        if (fishDict[fishStatusList[i].targetId] != null)
                        {
                            fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        fishDict.Remove(fishStatusList[i].targetId);
                    }

                    if (tacoDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (tacoDict[fishStatusList[i].targetId] != null)
                        {
                            tacoDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        tacoDict.Remove(fishStatusList[i].targetId);
                    }

                    if (crabDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (crabDict[fishStatusList[i].targetId] != null)
                        {
                            crabDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        crabDict.Remove(fishStatusList[i].targetId);
                    }

                    if (dragonDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (dragonDict[fishStatusList[i].targetId] != null)
                        {
                            dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        dragonDict.Remove(fishStatusList[i].targetId);
                    }

                    if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (bulbFishDict[fishStatusList[i].targetId] != null)
                        {
                            bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        bulbFishDict.Remove(fishStatusList[i].targetId);
                    }

                    if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (crocodileDict[fishStatusList[i].targetId] != null)
                        {
                            crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        crocodileDict.Remove(fishStatusList[i].targetId);
                    }
                    
                    if (dragon2Dict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (dragon2Dict[fishStatusList[i].targetId] != null)
                        {
                            dragon2Dict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        dragon2Dict.Remove(fishStatusList[i].targetId);
                    }
                    
                    if (turtleDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        if (sfxController != null)
                        {
                            if (playerId == thisPlayerId)
                            {
                                sfxController.PlayBoss();
                                sfxController.PlayCoin();
                                sfxController.PlayMove();
                            }
                        }

                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (weaponId >= 100)
                        {
                            gunDict[playerDict[playerId].seatId].AddPowerUpWin(fishStatusList[i].payout);
                        }
                        else if (weaponId >= 4)
                        {
                            gunDict[playerDict[playerId].seatId].AddSuperWin(fishStatusList[i].payout);
                        }

                        if (turtleDict[fishStatusList[i].targetId] != null)
                        {
                            turtleDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }

                        turtleDict.Remove(fishStatusList[i].targetId);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns everything now due first, so new groups move in the same tick. Regular groups
        /// whose SwimGroup returns true are collected and destroyed after the loop, because
        /// removing from groupList while iterating it would throw.
        /// </summary>
        public void UpdateAllGroup(double curGameTime)
        {
            CheckAndSpawnGroup(curGameTime);
            if (groupList != null)
            {
                List<GroupBehavior> newList = new List<GroupBehavior>();
                foreach (GroupBehavior group in groupList)
                {
                    if (group.SwimGroup(curGameTime))
                    {
                        newList.Add(group);
                    }
                }

                while (newList.Count > 0)
                {
                    RemoveGroup(newList[0]);
                    newList.RemoveAt(0);
                }
            }

            if (dragonGroupList != null)
            {
                // Boss lists are iterated over ToArray copies, so a boss group can remove itself
                // from its list during SwimGroup without breaking the loop. The return values of
                // these SwimGroup calls are not used.
                foreach (DragonGroupBehavior group in dragonGroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }

            if (crabGroupList != null)
            {
                foreach (CrabGroupBehavior group in crabGroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }

            if (tacoGroupList != null)
            {
                foreach (TacoGroupBehavior group in tacoGroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }

            if (bulbFishGroupList != null)
            {
                foreach (BulbFishGroupBehavior group in bulbFishGroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }

            if (crocodileGroupList != null)
            {
                foreach (CrocodileGroupBehavior group in crocodileGroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }
            if (turtleGroupList != null)
            {
                foreach (TurtleGroupBehavior group in turtleGroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }
            if (dragon2GroupList != null)
            {
                foreach (Dragon2GroupBehavior group in dragon2GroupList.ToArray())
                {
                    group.SwimGroup(curGameTime);
                }
            }
        }

        /// <summary>
        /// Makes every group hurry out, then clears selections on every gun, occupied or not.
        /// groupList is iterated directly, so SpeedUpGroupPosition must not remove a group from it
        /// synchronously. The boss lists use copies.
        /// </summary>
        public void EndGameGroup()
        {
            if (groupList != null)
            {
                foreach (GroupBehavior group in groupList)
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }

            if (dragonGroupList != null)
            {
                foreach (DragonGroupBehavior group in dragonGroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }

            if (crabGroupList != null)
            {
                foreach (CrabGroupBehavior group in crabGroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }

            if (tacoGroupList != null)
            {
                foreach (TacoGroupBehavior group in tacoGroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }

            if (bulbFishGroupList != null)
            {
                foreach (BulbFishGroupBehavior group in bulbFishGroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }

            if (crocodileGroupList != null)
            {
                foreach (CrocodileGroupBehavior group in crocodileGroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }
            if (dragon2GroupList != null)
            {
                foreach (Dragon2GroupBehavior group in dragon2GroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }
            if (turtleGroupList != null)
            {
                foreach (TurtleGroupBehavior group in turtleGroupList.ToArray())
                {
                    if (group != null)
                    {
                        group.SpeedUpGroupPosition();
                    }
                }
            }
            
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].ResetAllSelected();
            }
        }

        /// <summary>
        /// Resets the play area and changes the background, then empties every group list. The
        /// group objects themselves are not destroyed here, but UpdateAllGroup and EndGameGroup no
        /// longer reach them.
        /// </summary>
        public void CleanPool()
        {
            
            gameArea.ResetType();
            bgBehavior.ChangeBackground();
            groupList.Clear();
            tacoGroupList.Clear();
            dragonGroupList.Clear();
            crabGroupList.Clear();
            bulbFishGroupList.Clear();
            crocodileGroupList.Clear();
            turtleGroupList.Clear();
            dragon2GroupList.Clear();
        }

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
        /// gunSeatNum is used directly as the seat key. An empty seat is ignored.
        /// </summary>
        public void UpdateAllGunMove(GunMove gunMove)
        {
            if (gunDict.ContainsKey(gunMove.gunSeatNum))
            {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
            }
        }

        /// <summary>
        /// Shots by other players fire a bullet on their gun. The local player's own shot goes to
        /// PressFireButton through ReceiveOwnGunShoot. Unknown players or seats without guns are
        /// ignored.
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
        /// Applies the chosen fish type only to the local player's gun, and only once that player
        /// is seated with a gun.
        /// </summary>
        public void UpdateLightningLock(int value)
        {
            if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId))
            {
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
            }
        }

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
        /// Returns null for a seat without a gun, but throws KeyNotFoundException when playerId is
        /// not in playerDict.
        /// </summary>
        public GunView GetGunView(int playerId)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                return gunDict[playerDict[playerId].seatId];
            }
            else
            {
                return null;
            }
        }

        public int ThisPlayerId
        {
            get { return thisPlayerId; }
        }

        /// <summary>
        /// A seatId of 0 or less is ignored. Otherwise the seat's views are cleared by index first,
        /// so a seatId above the view count throws before any dictionary is touched. The pool's
        /// rotation is kept.
        /// </summary>
        public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
        {
            if (seatId <= 0)
            {
                return;
            }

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


        /// <summary>
        /// Sets ShootLocked on every gun of an occupied seat. Empty seats' guns keep their current
        /// value.
        /// </summary>
        public void PlayerShootStatus(bool condition)
        {
            if (gunDict != null)
            {
                foreach (GunView gunview in gunDict.Values)
                {
                    gunview.ShootLocked = condition;
                }
            }
        }
        
        /// <summary>
        /// Sound controller used by the non-special kill paths, where a null value just skips
        /// sounds.
        /// </summary>
        public FishSfxController sfxController;
        /// <summary>
        /// Passed to groups and user views so they lay themselves out for the rotated pool.
        /// SitInSuccess sets it when the local player takes a seat other than 1 or 2.
        /// </summary>
        private bool rotateC = false;
        /// <summary>
        /// Element 0 is the effect prefab for special type 7 and element 1 for type 8.
        /// </summary>
        public GameObject[] specialEffectMain;
        /// <summary>
        /// The one special effect currently collecting fish. While it is non-null, new special
        /// kills are added to it instead of creating another.
        /// </summary>
        public GameObject _specialobj;
        public Fish_GameAreaBehavior gameArea;
    }
}
