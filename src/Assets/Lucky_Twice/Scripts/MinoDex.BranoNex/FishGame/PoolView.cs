/*
 * Runs the table view of a fish-shooting game: seats with their guns and player panels, a
 * time-ordered queue of target groups to spawn, and the handling of kill results with payouts,
 * sounds and win animations. Init sets up the seats and spawns whatever is already due. After
 * that, UpdateAllGroup is called with the current game time; it spawns due queue entries and moves
 * every live group, while RoundUpdate and ReceiveNextBatchFish refill the queue. Targets
 * registered through the Add methods sit in id-keyed dictionaries, which OnFishStatusUpdate and
 * the On...Death methods use to kill them and credit the right gun. Seats resolve through
 * playerDict (player id to SeatInfo) and then gunDict or userDict (seat id to view), and seat ids
 * are 1-based indexes into gunList and userList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class PoolView : MonoBehaviour
    {
        /// <summary>
        /// Kept from Init and passed to every GunView.Init call that SitInSuccess makes.
        /// </summary>
        private List<GunInfo>         gunInfoList       = new List<GunInfo>();
        /// <summary>
        /// Queue of targets waiting for their spawnTime, kept sorted ascending so
        /// CheckAndSpawnGroup only has to look at index 0. Each spawned entry is removed from the
        /// front.
        /// </summary>
        private List<TargetObject>    unspawnTarget     = new List<TargetObject>();
        /// <summary>
        /// Live groups moved by UpdateAllGroup. A group whose SwimGroup returns true is taken out
        /// of this list and its GameObject is destroyed through RemoveGroup.
        /// </summary>
        private List<GroupBehavior>   groupList         = new List<GroupBehavior>();
        private List<DragonGroupBehavior>   dragonGroupList   = new List<DragonGroupBehavior>();
        private List<CrabGroupBehavior> crabGroupList     = new List<CrabGroupBehavior>();
        private List<TacoGroupBehavior> tacoGroupList     = new List<TacoGroupBehavior>();
        private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior>();
        private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior>();
        /// <summary>
        /// Fish marked by the lucky-weapon path of OnFishStatusUpdate. They stay here until the
        /// delayed call calls SpecialDie on each and clears the list, so fish from several batches
        /// that arrive within the delay die together.
        /// </summary>
        public List<FishBehavior> lightningFishList = new List<FishBehavior>();
        /// <summary>
        /// Keyed by 1-based seat id and holding occupied seats only. userDict below follows the
        /// same rule.
        /// </summary>
        private Dictionary<int, GunView>    gunDict    = new Dictionary<int, GunView>();
        public  Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
        private FishGameController gvc;
        
        public          RouteCollection rc;
        /// <summary>
        /// Maps player id to SeatInfo. Most seat lookups go from player id to seatId here, then
        /// from seatId to a view. Indexing it with an unknown player id throws
        /// KeyNotFoundException, so methods that skip the ContainsKey check need the player to be
        /// seated already.
        /// </summary>
        public        Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
        /// <summary>
        /// Live targets by target id, one dictionary per kind. The Add methods keep the first
        /// registration for an id, and applying a kill removes the entry, so a death is applied at
        /// most once per dictionary.
        /// </summary>
        private       Dictionary<int, FishBehavior>  fishDict = new Dictionary<int, FishBehavior>();
        private       Dictionary<int, TacoBehavior>  tacoDict = new Dictionary<int, TacoBehavior>();
        private       Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
        private       Dictionary<int, CrabBehavior> crabDict   = new Dictionary<int, CrabBehavior>();
        private       Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();
        private       Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior>();
        
        /// <summary>
        /// Prefabs from group1Pref, keyed by the FishType of their first FishBehavior child. Used
        /// for groupId 1 entries whose type is below 100.
        /// </summary>
        private       Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

        public GameObject seatHolder, fishHolder;

        public GameObject[] payoutTextPrefab;

        [SerializeField] public GunView[]      gunList;
        [SerializeField] public UserInfoView[] userList;
        /// <summary>
        /// The local player's id. It decides which gun takes local fire input and whether kill
        /// sounds play.
        /// </summary>
        private int           thisPlayerId;
        [Space(10)]
        public   GameObject[] spawnPoint;
        [SerializeField]
        private GameObject[] groupPref;
        [SerializeField]
        private GameObject[] group1Pref;
        [SerializeField]
        private GameObject[] swPref;
        private Fish_BackgroundBehavior _bgBehavior;
        public  GameObject[] specialGroup1;
        public  GameObject[] specialGroup2;
        /// <summary>
        /// Becomes true once the local player sits in a seat other than 1 or 2 and the view is
        /// turned 180 degrees. It is passed to every InitPlayerInfo, CheckIsRotate and SpawnGroup
        /// call.
        /// </summary>
        private bool rotateC;
        public  GameObject[] specialEffectMain;
        /// <summary>
        /// The one lightning effect shared by lucky-weapon batches. It is created on demand and
        /// destroyed by its delayed call. After that, Unity's null comparison reports it as null,
        /// so the next batch creates a fresh one.
        /// </summary>
        public GameObject _specialobj1, _specialobj2;
        public List<GameObject> _specialFishDie1 = new List<GameObject>();
        public List<GameObject> _specialFishDie2 = new List<GameObject>();
        /// <summary>
        /// Looked up with FindObjectOfType on first use and then cached. The lookup repeats on each
        /// access while no such object exists.
        /// </summary>
        Fish_BackgroundBehavior bgBehavior
        {
            get
            {
                if (_bgBehavior == null) {
                    _bgBehavior = FindObjectOfType<Fish_BackgroundBehavior>();
                    
                }
                return _bgBehavior;
            }
        }

        [Header("Effect")]
        public GameObject coinExplosive;
        public GameObject coin;

        public GameObject lightningPrefab;
        
        [Header("Dragon")]
        public GameObject[] dragon;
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

        public Fish_GameAreaBehavior gameArea;
        
        /// <summary>
        /// Rebuilds the seat state from scratch: it makes a fresh queue and fresh seat
        /// dictionaries, removes every gun and user view, then sets up each seated player's views
        /// at index seatId - 1 (seat 2 uses gunList[1]). seatId must be between 1 and
        /// gunList.Length. A repeated seat id or player id makes Dictionary.Add throw. Target
        /// dictionaries and group lists are left as they were.
        /// </summary>
        public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;
            unspawnTarget = new List<TargetObject>();
            gunDict = new Dictionary<int, GunView>();
            userDict = new Dictionary<int, UserInfoView>();
            playerDict = new Dictionary<int, SeatInfo>();

            this.gunInfoList = gunInfoList;
            thisPlayerId = playerId;

            // Removing every slot first means views of seats that are not in seatList stay empty.
            // userList must be at least as long as gunList.
            for (int i = 0; i < gunList.Length; i++) {
                gunList[i].Remove();
                userList[i].Remove();
            }

            Dictionary<int, SeatInfo> sList = new Dictionary<int, SeatInfo>();
            for (int i = 0; i < seatList.Count; i++) {
                sList.Add(seatList[i].seatId, seatList[i]);
            }

            singleGroupPrefs = new Dictionary<int, GameObject>();
            // A second prefab with the same FishType throws on Add. A prefab with no FishBehavior
            // child fails with a null reference.
            for (int i = 0; i < group1Pref.Length; i++) {
                singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
            }

            if (seatList != null && seatList.Count > 0) {
                for (int i = 0; i < seatList.Count; i++) {
                    // Every seat here, the local player's included, gets the -1 overload. Only
                    // SitInSuccess initialises a gun with this PoolView as an argument.
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
                    playerDict.Add(seatList[i].playerId, seatList[i]);
                }
            }

            // Targets whose spawnTime is still later than curGameTime stay queued until a later
            // UpdateAllGroup reaches them.
            if (tempFishList != null && tempFishList.Count > 0) {
                SpawnAllFish(tempFishList, curGameTime);
            }
        }

        /// <summary>
        /// Indexes payoutTextPrefab by seatId exactly as given, without the -1 shift the seat views
        /// use.
        /// </summary>
        public GameObject ReturnPayoutText(int seatId)
        {
            return payoutTextPrefab[seatId];
        }

        /// <summary>
        /// Appends the new targets, re-sorts the whole queue by spawnTime so the head is the
        /// earliest, then spawns everything already due. List.Sort is not stable, so entries with
        /// equal spawnTime can come out in any order.
        /// </summary>
        private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
        {
            unspawnTarget.AddRange(targetObjectList);
            unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            
            CheckAndSpawnGroup(curGameTime);
        }

        /// <summary>
        /// Pops queue entries until the queue is empty or its head is later than currentTime.
        /// groupId picks the prefab family, and for groupId 1 the type of the first targetInfo
        /// picks the prefab. sustainTime is copied into each new group's stunTime before SpawnGroup
        /// runs.
        /// </summary>
        private void CheckAndSpawnGroup(double currentTime, double sustainTime = 0)
        {
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime) {
                if (unspawnTarget[0].groupId == 1) { //普通魚隊形
                    // Type ranges for groupId 1: below 100 uses singleGroupPrefs; above 450 uses
                    // specialGroup2[type - 451]; 401 to 450 uses specialGroup1[type - 401]; 201 to
                    // 400 uses swPref[type - 203]. For example, 452 gives specialGroup2[1], 405
                    // gives specialGroup1[4] and 210 gives swPref[7]. A type from 100 to 200
                    // matches no branch and is dropped without spawning.
                    int fishType = unspawnTarget[0].targetInfo[0].targetType;
                    if (fishType < 100) {
                        GroupBehavior gb = Instantiate(singleGroupPrefs[fishType]).GetComponent<GroupBehavior>();
                        gb.stunTime = sustainTime;
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
                        groupList.Add(gb);
                    }
                    else if (fishType > 450){
                        GroupBehavior gb = Instantiate(specialGroup2[fishType - 451]).GetComponent<GroupBehavior>();
                        gb.stunTime = sustainTime;
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
                        groupList.Add(gb);
                    }
                    else if (fishType > 400)
                    {
                        GroupBehavior gb = Instantiate(specialGroup1[fishType - 401]).GetComponent<GroupBehavior>();
                        gb.stunTime = sustainTime;
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
                        groupList.Add(gb);
                    }
                    else if (fishType > 200)
                    {
                        GroupBehavior gb = Instantiate(swPref[fishType - 203]).GetComponent<GroupBehavior>();
                        gb.stunTime = sustainTime;
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
                        groupList.Add(gb);
                    }
                }
                else {
                    // Any groupId other than 1 indexes groupPref at groupId - 2, so groupId 2 uses
                    // groupPref[0] and groupId 5 uses groupPref[3].
                    GroupBehavior gb = Instantiate(groupPref[unspawnTarget[0].groupId - 2]).GetComponent<GroupBehavior>();
                    gb.stunTime = sustainTime;
                    gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC, gameArea);
                    groupList.Add(gb);
                }
                // Removing the head is what moves the loop forward. It happens even when no branch
                // spawned anything.
                unspawnTarget.RemoveAt(0);
            }
        }

        /// <summary>
        /// Registers a newly seated player and builds views for that player. When the local player
        /// takes a seat other than 1 or 2, the whole view is turned over and every seat is rebuilt.
        /// </summary>
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
        {
            // Dictionary.Add throws if this player id is already registered, so the same player
            // must not sit twice without a leave in between.
            playerDict.Add(seatInfo.playerId, seatInfo);

            if (seatInfo.playerId == thisPlayerId) {
                // Local player in seat 1 or 2: only this seat is built, and both user views at
                // indexes 0 and 1 are told the current rotation.
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2) {
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                    userList[0].CheckIsRotate(rotateC);
                    userList[1].CheckIsRotate(rotateC);
                }
                else {
                    // Turns the pool and the seat holder upside down around z and sets rotateC.
                    // Every seated player's gun and user view is then rebuilt from playerDict,
                    // which already holds the new player from the Add above.
                    this.gameObject.transform.eulerAngles = new Vector3(0, 0, -180);
                    this.seatHolder.transform.eulerAngles = new Vector3(0, 0, -180);
                    rotateC = true;
                    // Clearing both seat dictionaries first keeps the Add calls in the loop from
                    // throwing on seats that were registered before.
                    gunDict.Clear();
                    userDict.Clear();
                    foreach (UserInfoView obj in userList) {
                        obj.Reset();
                    }
                    foreach (KeyValuePair<int, SeatInfo> kvp in playerDict) {
                        if (kvp.Key != seatInfo.playerId) {
                            // Other players' guns receive the local player's seat id as the second
                            // argument, while the local gun receives this view.
                            gunList[kvp.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, kvp.Value);
                            userList[kvp.Value.seatId - 1].InitPlayerInfo(kvp.Value, false, rotateC);
                        }
                        else {
                            gunList[kvp.Value.seatId - 1].Init(gunInfoList, this, kvp.Value);
                            userList[kvp.Value.seatId - 1].InitPlayerInfo(kvp.Value, true, rotateC);
                        }
                        gunDict.Add(kvp.Value.seatId, gunList[kvp.Value.seatId - 1]);
                        userDict.Add(kvp.Value.seatId, userList[kvp.Value.seatId - 1]);
                    }
                }
            }
            else {
                // Another player sat down: only that seat's gun and user view are set up, using
                // the current rotateC.
                gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }
        
        /// <summary>
        /// Plays a timed win sequence. The seat's win base pops in; the taco symbol fades in over 2
        /// s, moves to the base's CoinPosition in 1 s and fades out in 1 s; then the base fades out
        /// over 1 s while ten coins fly to the player's panel. The amount counts up during the
        /// move. Unknown players are ignored.
        /// </summary>
        public void ShowTacoPayout(double winAmount, int playerId)
        {
            if (!playerDict.ContainsKey(playerId))
            {
                return;
            }
            
            // Zero-based index into the win-base and user arrays, so seat 3 becomes index 2.
            int seatId = playerDict[playerId].seatId - 1;
            
            GameObject payoutText = Instantiate(tacoPayoutTextPrefab);
            payoutText.transform.position = new Vector3(0,0,0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
            // The payout prefab needs a child named TacoSymbol with a SpriteRenderer; otherwise
            // the Find or the colour tweens fail with a null reference.
            GameObject tacoSymbol = payoutText.transform.Find("TacoSymbol").gameObject;

            tacoWinBase[seatId].SetActive(true);
            tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            // The win base shrinks from scale 2 to 1 over 0.5 s while the symbol fades in.
            LeanTween.value(tacoWinBase[seatId], 2, 1, 0.5f).setOnUpdate((value) =>
            {
                tacoWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });

            LeanTween.value(tacoSymbol, 0, 1, 2)
                .setOnUpdate((value) =>
                {
                    tacoSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    // Target is the world x and y of the base's CoinPosition child; the z value is
                    // dropped by the Vector2.
                    Vector2 coinPosition = new Vector2(tacoWinBase[seatId].transform.Find("CoinPosition").transform.position.x, tacoWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(tacoSymbol, coinPosition, 1).setOnComplete(() =>
                    {
                        LeanTween.value(tacoSymbol, 1, 0, 1).setOnUpdate((value) =>
                        {
                            tacoSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() =>
                        {
                            LeanTween.value(this.gameObject, 1, 0f, 1).setOnUpdate((float t) =>
                            {
                                tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                // Hiding the base and restoring full alpha leaves it ready to fade
                                // in at full strength on the next win.
                                tacoWinBase[seatId].SetActive(false);
                                tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });

                            // Ten coins start 0.1 s apart, the last at 0.9 s. Each rises in 0.3 s
                            // to 2 units above the player's panel, then flies to the panel in 0.3
                            // s and is destroyed.
                            for (var i = 0; i < 10; i++)
                            {
                                var tempCoin = Instantiate(coin);
                                // The position is set while the coin has no parent, so local
                                // equals world. Assigning transform.parent afterwards keeps the
                                // world position, so the coin starts exactly at the symbol.
                                tempCoin.transform.localPosition = tacoSymbol.transform.position;
                                tempCoin.transform.parent = this.gameObject.transform;
                                LeanTween.delayedCall(this.gameObject, i * 0.1f, () =>
                                {                      
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f).setOnComplete(()=>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(()=>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });                        
                    });

                    // Starts together with the symbol's move and counts the text up over 1 s. With
                    // winAmount 2000, t = 0.25 shows 500 and the end shows 2,000 using the current
                    // culture's group separator. The payout object is destroyed 2 s after the
                    // count ends.
                    LeanTween.value(this.gameObject, 0, 1, 1f).setOnUpdate((float t) =>
                    {
                        payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                        Destroy(payoutText, 2f);
                    });
                });

        }
        
        /// <summary>
        /// Plays the big-win and rotate sounds, shows the seat's existing crab win base, counts its
        /// text up over 1 s, then hides the base 2 s later. A FishSfxController must exist in the
        /// scene for the sound calls.
        /// </summary>
        public void ShowCrabPayout(double winAmount, int playerId)
        {
            if (!playerDict.ContainsKey(playerId))
            {
                return;
            }

            FishSfxController soundController = FindObjectOfType<FishSfxController>();
            soundController.PlayBigWin();
            soundController.PlayRotate();
            int seatId = playerDict[playerId].seatId - 1;
            crabWinBase[seatId].SetActive(true);
            Text payoutAmtText = crabWinBase[seatId].GetComponentInChildren<Text>();
            LeanTween.value(this.gameObject, 0, 1, 1f).setOnUpdate((float t) =>
            {
                payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                LeanTween.delayedCall(this.gameObject, 2f, () =>
                {
                    crabWinBase[seatId].SetActive(false);
                });
            });
        }
        
        /// <summary>
        /// Follows the same pattern as the crab payout but without sound, and hides the win base 1
        /// s after the count finishes.
        /// </summary>
        public void ShowBulbFishPayout(double winAmount, int playerId)
        {
            if (!playerDict.ContainsKey(playerId))
            {
                return;
            }

            int seatId = playerDict[playerId].seatId - 1;
            bulbFishWinBase[seatId].SetActive(true);

            Text payoutAmtText = bulbFishWinBase[seatId].GetComponentInChildren<Text>();
            LeanTween.value(this.gameObject, 0, 1, 1f).setOnUpdate((float t) =>
            {
                payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                LeanTween.delayedCall(this.gameObject, 1f, () =>
                {
                    bulbFishWinBase[seatId].SetActive(false);
                });
            });
        }

        /// <summary>
        /// Runs the same timeline as ShowTacoPayout, using the CrocodileSymbol child and the
        /// crocodile win-base array.
        /// </summary>
        public void ShowCrocodilePayout(double winAmount, int playerId)
        {
            if (!playerDict.ContainsKey(playerId))
            {
                return;
            }
            
            int seatId = playerDict[playerId].seatId - 1;
            
            GameObject payoutText = Instantiate(crocodilePayoutTextPrefab);
            payoutText.transform.position = new Vector3(0,0,0);
            payoutText.transform.localRotation = Quaternion.identity;
            payoutText.SetActive(true);
            Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
            GameObject crocodileSymbol = payoutText.transform.Find("CrocodileSymbol").gameObject;

            crocodileWinBase[seatId].SetActive(true);
            crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LeanTween.value(crocodileWinBase[seatId], 2, 1, 0.5f).setOnUpdate((value) =>
            {
                crocodileWinBase[seatId].transform.localScale = new Vector3(value, value, 1);
            });

            LeanTween.value(crocodileSymbol, 0, 1, 2)
                .setOnUpdate((value) =>
                {
                    crocodileSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    Vector2 coinPosition = new Vector2(crocodileWinBase[seatId].transform.Find("CoinPosition").transform.position.x, crocodileWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(crocodileSymbol, coinPosition, 1).setOnComplete(() =>
                    {
                        LeanTween.value(crocodileSymbol, 1, 0, 1).setOnUpdate((value) =>
                        {
                            crocodileSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() =>
                        {
                            LeanTween.value(this.gameObject, 1, 0f, 1).setOnUpdate((float t) =>
                            {
                                crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                crocodileWinBase[seatId].SetActive(false);
                                crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });

                            for (var i = 0; i < 10; i++)
                            {
                                var tempCoin = Instantiate(coin);
                                tempCoin.transform.localPosition = crocodileSymbol.transform.position;
                                tempCoin.transform.parent = this.gameObject.transform;
                                LeanTween.delayedCall(this.gameObject, i * 0.1f, () =>
                                {                      
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2f, 0.3f).setOnComplete(()=>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(()=>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });                        
                    });

                    LeanTween.value(this.gameObject, 0, 1, 1f).setOnUpdate((float t) =>
                    {
                        payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                        Destroy(payoutText, 2f);
                    });
                });
        }
        
        public void ShowDragonPayout(double winAmount, int playerId) {
        }

        /// <summary>
        /// Odd edges return the y of the spawn point's local position and even edges return x. Edge
        /// 1 gives spawnPoint[1].y and edge 2 gives spawnPoint[2].x. edge must be a valid index
        /// into spawnPoint.
        /// </summary>
        public float GetSpawnPosition(int edge)
        {
            if (edge % 2 != 0) return spawnPoint[edge].transform.localPosition.y;
            return spawnPoint[edge].transform.localPosition.x;
        }

        /// <summary>
        /// Gun views call this and the other pass-through methods below, and each one hands the
        /// call to the game controller unchanged.
        /// </summary>
        public void CheckNextGun()
        {
            gvc.CheckNextGun();
        }

        /// <summary>
        /// Only the gun registration is checked; the player id must already be in playerDict or the
        /// lookup throws.
        /// </summary>
        public void UpdateBetAmount(int playerId, int betAmount)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId)) {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
            }
        }

        /// <summary>
        /// Matches on the player id stored on each view rather than going through playerDict, so
        /// every user view showing that id is updated.
        /// </summary>
        public void UpdatePlayerCredit(int playerId, double credit)
        {
            foreach (UserInfoView obj in userList) {
                if (obj.playerId == playerId) {
                    obj.UpdatePlayerCredit(credit);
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
        /// Drops all tracked targets, disposes every registered gun's bullets, replaces the queue
        /// and spawns whatever is due at curGame.curGameTime. Groups already in groupList are not
        /// removed here.
        /// </summary>
        public void RoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            ResetDict();

            unspawnTarget = new List<TargetObject>();
            if (fishList != null) {
                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }

        /// <summary>
        /// Only queues and re-sorts the targets; they spawn on the next UpdateAllGroup through
        /// CheckAndSpawnGroup. A null or empty list leaves the queue unchanged.
        /// </summary>
        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            if (fishList != null && fishList.Count > 0) {
                unspawnTarget.AddRange(fishList);
                unspawnTarget.Sort((a, b) => a.spawnTime.CompareTo(b.spawnTime));
            }
        }

        /// <summary>
        /// Like the other Add methods below, this ignores an id that is already present and keeps
        /// the first object registered under it.
        /// </summary>
        public void AddFish(int id, FishBehavior fish)
        {
            if (fishDict != null && !fishDict.ContainsKey(id)) {
                fishDict.Add(id, fish);
            }
        }
        
        public void AddDragon(int id, DragonBehavior db)
        {
            if (dragonDict != null && !dragonDict.ContainsKey(id)) {
                dragonDict.Add(id, db);
            }
        }
        
        public void AddCrab(int id, CrabBehavior cb)
        {
            if (crabDict != null && !crabDict.ContainsKey(id)) {
                crabDict.Add(id, cb);
            }
        }
        
        public void AddTaco(int id, TacoBehavior tb)
        {
            if (tacoDict != null && !tacoDict.ContainsKey(id)) {
                tacoDict.Add(id, tb);
            }
        }

        public void AddBulbFish(int id, BulbFishBehavior tb)
        {
            if (bulbFishDict != null && !bulbFishDict.ContainsKey(id)) {
                bulbFishDict.Add(id, tb);
            }
        }
        
        public void AddCrocodile(int id, CrocodileBehavior tb)
        {
            if (crocodileDict != null && !crocodileDict.ContainsKey(id)) {
                crocodileDict.Add(id, tb);
            }
        }

        /// <summary>
        /// Replaces the target dictionaries with new empty ones rather than clearing them, then has
        /// each registered gun dispose its bullets.
        /// </summary>
        public void ResetDict()
        {
            fishDict = new Dictionary<int, FishBehavior>();
            dragonDict = new Dictionary<int, DragonBehavior>();
            crabDict = new Dictionary<int, CrabBehavior>();
            tacoDict = new Dictionary<int, TacoBehavior>();
            bulbFishDict = new Dictionary<int, BulbFishBehavior>();
            crocodileDict = new Dictionary<int, CrocodileBehavior>();
            if (gunDict != null) {
                foreach (GunView gv in gunDict.Values) {
                    gv.DisposeBullet();
                }
            }
        }

        /// <summary>
        /// Applies the death, then forgets the target. An unknown or already removed id is ignored,
        /// so a repeated message cannot kill twice. The other On...Death methods follow the same
        /// rule.
        /// </summary>
        public void OnDragonDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (dragonDict.ContainsKey(deathInfo.targetId)) {
                dragonDict[deathInfo.targetId].Death(playerId, deathInfo);
                dragonDict.Remove(deathInfo.targetId);
            }
        }

        public void OnCrabDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crabDict.ContainsKey(deathInfo.targetId)) {
                crabDict[deathInfo.targetId].Death(playerId, deathInfo);
                crabDict.Remove(deathInfo.targetId);
            }
        }

        public void OnTacoDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (tacoDict.ContainsKey(deathInfo.targetId)) {
                tacoDict[deathInfo.targetId].Death(playerId, deathInfo);
                tacoDict.Remove(deathInfo.targetId);
            }
        }

        public void OnBulbFishDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (bulbFishDict.ContainsKey(deathInfo.targetId)) {
                bulbFishDict[deathInfo.targetId].Death(playerId, deathInfo);
                bulbFishDict.Remove(deathInfo.targetId);
            }
        }

        public void OnCrocodileDeath(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (crocodileDict.ContainsKey(deathInfo.targetId)) {
                crocodileDict[deathInfo.targetId].Death(playerId, deathInfo);
                crocodileDict.Remove(deathInfo.targetId);
            }
        }

        /// <summary>
        /// Unlists the group and destroys its GameObject. RemoveSpecialGroup below only unlists and
        /// leaves the object alive.
        /// </summary>
        public void RemoveGroup(GroupBehavior gb)
        {
            if (groupList.Contains(gb)) {
                groupList.Remove(gb);
                GameObject.Destroy(gb.gameObject);
            }
        }
        
        public void RemoveSpecialGroup(GroupBehavior gb)
        {
            if (groupList.Contains(gb)) {
                groupList.Remove(gb);
            }
        }

        /// <summary>
        /// This and the other kind-specific Remove methods only take the group out of its list, and
        /// do nothing if it is not there.
        /// </summary>
        public void RemoveDragonGroup(DragonGroupBehavior dgb)
        {
            if (dragonGroupList.Contains(dgb)) {
                dragonGroupList.Remove(dgb);
            }
        }

        public void RemoveCrabGroup(CrabGroupBehavior cgb)
        {
            if (crabGroupList.Contains(cgb)) {
                crabGroupList.Remove(cgb);
            }
        }

        public void RemoveTacoGroup(TacoGroupBehavior tgb)
        {
            if (tacoGroupList.Contains(tgb)) {
                tacoGroupList.Remove(tgb);
            }
        }

        public void RemoveBulbFishGroup(BulbFishGroupBehavior bfgb)
        {
            if (bulbFishGroupList.Contains(bfgb)) {
                bulbFishGroupList.Remove(bfgb);
            }
        }
        
        public void RemoveCrocodileGroup(CrocodileGroupBehavior cgb)
        {
            if (crocodileGroupList.Contains(cgb)) {
                crocodileGroupList.Remove(cgb);
            }
        }

        /// <summary>
        /// Applies one shot result from the server. A lucky-weapon result collects dead fish under
        /// one shared lightning effect and kills them after a delay. Any other result credits
        /// payouts to the shooter's gun, plays sounds for the local shooter and kills each dead
        /// target in every dictionary that holds its id.
        /// </summary>
        public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
        {
            // Stops if the shooter's seat has no gun. An unknown player id throws in the
            // playerDict lookup.
            if (!gunDict.ContainsKey(playerDict[playerId].seatId)) {
                return;
            }
            // When another player fires the lightning weapon, the first status's target id is
            // handed to that player's gun.
            if (playerId != thisPlayerId && weaponId == (int)MiniGame.Weapon.LIGHTNING && fishStatusList.Length > 0) {
                gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
            }
            // Lucky path: needs at least one status and a non-empty specialParam array on the
            // first status, plus either the weapon id or that array's first value equal to
            // LUCKYROCK or LUCKYLOTOSFLOWER.
            if (fishStatusList.Length > 0 && fishStatusList[0].specialParam.AsArray.Count > 0 && (weaponId == (int)MiniGame.Weapon.LUCKYROCK || fishStatusList[0].specialParam.AsArray[0].AsInt == (int)MiniGame.Weapon.LUCKYROCK || weaponId == (int)MiniGame.Weapon.LUCKYLOTOSFLOWER || fishStatusList[0].specialParam.AsArray[0].AsInt == (int)MiniGame.Weapon.LUCKYLOTOSFLOWER)){

                List<TargetObject.TargetInfo> tList = new List<TargetObject.TargetInfo>();
                
                for (int j = 0; j < fishStatusList.Length; j++) {
                    // Only tracked fish that died with a payout above zero are collected. Taco,
                    // crab, dragon, bulb fish and crocodile targets are not handled on this path.
                    if (fishDict.ContainsKey(fishStatusList[j].targetId) && !fishStatusList[j].isAlive && fishStatusList[j].payout > 0)
                    {
                        // The first qualifying fish creates the effect at its position if none is
                        // live. Sound volume comes from GameImpl.sfxVolume, or 1 when no GameImpl
                        // exists.
                        if (_specialobj1 == null)
                        {
                            _specialobj1 = Instantiate(lightningPrefab, gameObject.transform.parent);
                            _specialobj1.transform.position = fishDict[fishStatusList[j].targetId].gameObject.transform.position;
                            GameImpl gameImpl = FindObjectOfType<GameImpl>();
                            float volume = 1;
                            if (gameImpl != null)
                            {
                                volume = (float)gameImpl.sfxVolume;
                            }
                            _specialobj1.GetComponent<LightningOneTime>().PlaySound(volume);
                        }
                        tList.Add(fishStatusList[j]);
                        // The death is stored instead of applied now. Removing the fish from
                        // fishDict stops later messages from handling it again before SpecialDie
                        // runs.
                        fishDict[fishStatusList[j].targetId].StoreDeathInfo(playerId, fishStatusList[j]);
                        lightningFishList.Add(fishDict[fishStatusList[j].targetId]);
                        _specialobj1.GetComponent<LightningOneTime>().AddLightning(fishDict[fishStatusList[j].targetId].gameObject.transform);
                        fishDict.Remove(fishStatusList[j].targetId);
                    }
                }

                if (tList.Count > 0)
                {
                    // Cancelling the effect's pending tweens restarts the 5 s timer, so a batch
                    // arriving before it fires delays the one kill of all fish collected so far.
                    LeanTween.cancel(_specialobj1);
                    LeanTween.delayedCall(_specialobj1, 5, () =>
                    {
                        FishSfxController soundController = FindObjectOfType<FishSfxController>();
                        if (soundController != null && playerId == thisPlayerId)
                        {
                            soundController.PlayFish();
                            soundController.PlayCoin();
                            soundController.PlayMove();
                        }

                        for (var i = 0; i < lightningFishList.Count; i++) {
                            // A fish can be destroyed during the wait, and Unity's null check then
                            // skips it.
                            if (lightningFishList[i] != null) {
                                lightningFishList[i].SpecialDie();
                            }
                        }
                        
                        lightningFishList.Clear();

                        _specialobj1.GetComponent<LightningOneTime>().StopSound();
                        
                        Destroy(_specialobj1);
                    });
                }

                // Returning here credits no gun win for this message and skips the per-status loop
                // below.
                return;
            }
            for (int i = 0; i < fishStatusList.Length; i++) {
                // BOMB adds every status's payout to the boom win, whether the target is alive,
                // dead or untracked.
                if (weaponId == (int)MiniGame.Weapon.BOMB) {
                    gunDict[playerDict[playerId].seatId].AddBoomWin(fishStatusList[i].payout);
                }
                if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive) {
                    FishSfxController soundController = FindObjectOfType<FishSfxController>();
                    // Sounds play for the local shooter only: a type below 200 plays fish, coin
                    // and move, a type above 200 plays big win, and exactly 200 plays nothing.
                    if (soundController != null && playerId == thisPlayerId && fishStatusList[i].targetType < 200) {
                        soundController.PlayFish();
                        soundController.PlayCoin();
                        soundController.PlayMove();
                    }
                    else if (soundController != null && playerId == thisPlayerId && fishStatusList[i].targetType > 200)
                    {
                        soundController.PlayBigWin();
                    }

                    // Besides the stun effects on the controller and every group in groupList,
                    // this payout is credited to both AddBoomWin here and AddFreeWeaponWin below.
                    if (fishStatusList[i].targetType == 205) //Stun Fish
                    {
                        Debug.Log("Stun Weapon!!!!");
                        Handheld.Vibrate();
                        if (soundController != null)
                        {
                            soundController.PlayStun();
                        }
                        gvc.EnableStunEffect();
                        EnableStunEffect();
                        gunDict[playerDict[playerId].seatId].AddBoomWin(fishStatusList[i].payout);
                    }

                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    // The stored object may already be destroyed, and Unity reports it as null, so
                    // Death is skipped but the entry is still removed.
                    if (fishDict[fishStatusList[i].targetId] != null) {
                        fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    fishDict.Remove(fishStatusList[i].targetId);
                }
                // The same target id is checked against each dictionary in turn. Every boss kind
                // uses the boss, coin and move sounds, credits the free-weapon win and removes its
                // entry.
                if (tacoDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController soundController = FindObjectOfType<FishSfxController>();
                    if (soundController != null && playerId == thisPlayerId)
                    {
                        soundController.PlayBoss();
                        soundController.PlayCoin();
                        soundController.PlayMove();
                    }
                    
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (tacoDict[fishStatusList[i].targetId] != null) {
                        tacoDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    tacoDict.Remove(fishStatusList[i].targetId);
                }
                if (crabDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController soundController = FindObjectOfType<FishSfxController>();
                    if (soundController != null && playerId == thisPlayerId)
                    {
                        soundController.PlayBoss();
                        soundController.PlayCoin();
                        soundController.PlayMove();
                    }
                    
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (crabDict[fishStatusList[i].targetId] != null) {
                        crabDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    crabDict.Remove(fishStatusList[i].targetId);
                }
                if (dragonDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController soundController = FindObjectOfType<FishSfxController>();
                    if (soundController != null && playerId == thisPlayerId)
                    {
                        soundController.PlayBoss();
                        soundController.PlayCoin();
                        soundController.PlayMove();
                    }
                    
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (dragonDict[fishStatusList[i].targetId] != null) {
                        dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    dragonDict.Remove(fishStatusList[i].targetId);
                }
                if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController soundController = FindObjectOfType<FishSfxController>();
                    if (soundController != null && playerId == thisPlayerId)
                    {
                        soundController.PlayBoss();
                        soundController.PlayCoin();
                        soundController.PlayMove();
                    }
                    
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (bulbFishDict[fishStatusList[i].targetId] != null) {
                        bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    bulbFishDict.Remove(fishStatusList[i].targetId);
                }
                if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                {
                    FishSfxController soundController = FindObjectOfType<FishSfxController>();
                    if (soundController != null && playerId == thisPlayerId)
                    {
                        soundController.PlayBoss();
                        soundController.PlayCoin();
                        soundController.PlayMove();
                    }
                    
                    gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                    if (crocodileDict[fishStatusList[i].targetId] != null) {
                        crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                    }
                    crocodileDict.Remove(fishStatusList[i].targetId);
                }
            }
        }
        
        /// <summary>
        /// Reaches only groups in groupList, not the kind-specific group lists.
        /// </summary>
        public void EnableStunEffect()
        {
            for (int i = 0; i < groupList.Count; i++) {
                groupList[i].EnableStunEffect();
            }
        }

        /// <summary>
        /// Per-tick update: spawns due entries first, so new groups move in the same tick, passing
        /// sustainTime as their stun time. It then moves every group in each list.
        /// </summary>
        public void UpdateAllGroup(double curGameTime, double sustainTime)
        {
            CheckAndSpawnGroup(curGameTime, sustainTime);
            if (groupList != null) {
                // Groups to remove are collected first because removing from groupList inside its
                // foreach would throw InvalidOperationException.
                List<GroupBehavior> tempRemoveList = new List<GroupBehavior>();
                foreach (GroupBehavior gb in groupList) {
                    if (gb.SwimGroup(curGameTime)) {
                        tempRemoveList.Add(gb);
                    }
                }
                while (tempRemoveList.Count > 0) {
                    RemoveGroup(tempRemoveList[0]);
                    tempRemoveList.RemoveAt(0);
                }
            }
            if (dragonGroupList != null) {
                // ToArray iterates a copy, so a Remove...Group call made during SwimGroup does not
                // break enumeration. The same holds for the loops below.
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray()) {
                    dgb.SwimGroup(curGameTime);
                }
            }
            if (crabGroupList != null) {
                foreach (CrabGroupBehavior cgp in crabGroupList.ToArray()) {
                    cgp.SwimGroup(curGameTime);
                }
            }
            if (tacoGroupList != null) {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray()) {
                    tgb.SwimGroup(curGameTime);
                }
            }
            if (bulbFishGroupList != null) {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray()) {
                    bfgb.SwimGroup(curGameTime);
                }
            }
            if (crocodileGroupList != null) {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray()) {
                    cgb.SwimGroup(curGameTime);
                }
            }
        }

        /// <summary>
        /// Speeds up every live group in all lists, then calls ResetAllSelected on every gun in
        /// gunList, occupied or not.
        /// </summary>
        public void EndGameGroup()
        {
            if (groupList != null) {
                // Unlike the loops below, this one walks groupList itself, so SpeedUpGroupPosition
                // must not remove the group from groupList or the foreach throws.
                foreach (GroupBehavior gb in groupList) {
                    if (gb != null) {
                        gb.SpeedUpGroupPosition();
                    }
                }
            }
            if (dragonGroupList != null) {
                foreach (DragonGroupBehavior dgb in dragonGroupList.ToArray()) {
                    if (dgb != null) {
                        dgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (crabGroupList != null) {
                foreach (CrabGroupBehavior cgb in crabGroupList.ToArray()) {
                    if (cgb != null) {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (tacoGroupList != null) {
                foreach (TacoGroupBehavior tgb in tacoGroupList.ToArray()) {
                    if (tgb != null) {
                        tgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (bulbFishGroupList != null) {
                foreach (BulbFishGroupBehavior bfgb in bulbFishGroupList.ToArray()) {
                    if (bfgb != null) {
                        bfgb.SpeedUpGroupPosition();
                    }
                }
            }
            if (crocodileGroupList != null) {
                foreach (CrocodileGroupBehavior cgb in crocodileGroupList.ToArray()) {
                    if (cgb != null) {
                        cgb.SpeedUpGroupPosition();
                    }
                }
            }

            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].ResetAllSelected();
            }
        }

        /// <summary>
        /// Resets the game area, switches the background and empties all group lists. No group
        /// GameObjects are destroyed, and the target dictionaries and the queue are not touched.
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

        public void UpdateAllGunMove(GunMove gunMove)
        {
            // Uses the seat number carried in the message; a move for a seat with no registered
            // gun is ignored.
            if (gunDict.ContainsKey(gunMove.gunSeatNum)) {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
            }
        }

        public void UpdateAllGunShoot(GunShoot gunShoot)
        {
            // The local player's shots go to ReceiveOwnGunShoot and PressFireButton. Other
            // players' shots fire a bullet on their seat's gun only if both the player and the gun
            // are registered.
            if (gunShoot.playerId != thisPlayerId) {
                if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId)) {
                    gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet(gunShoot);
                }
            }
            else {
                ReceiveOwnGunShoot(gunShoot);
            }
        }

        public void UpdateLightningLock(int value)
        {
            // Acts only on the local player's gun, and only while that player is seated with a
            // gun.
            if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId)) {
                gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
            }
        }

        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId)) {
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
            }
        }

        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId)) {
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
            }
        }

        public GunView GetGunView(int playerId)
        {
            // Returns null when the seat has no gun. An unknown player id throws in the playerDict
            // lookup.
            if (gunDict.ContainsKey(playerDict[playerId].seatId)) {
                return gunDict[playerDict[playerId].seatId];
            }
            return null;
        }

        public int ThisPlayerId {
            get { return thisPlayerId; }
        }

        public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
        {
            // A seat id of zero or below is ignored. Any other value must be at most
            // gunList.Length, or the array access throws.
            if (seatId <= 0) {
                return;
            }
            // The views at seatId - 1 are removed even if they were never registered, and then any
            // dictionary entries are dropped.
            gunList[seatId - 1].Remove();
            if (gunDict.ContainsKey(seatId)) {
                gunDict.Remove(seatId);
            }
            userList[seatId - 1].Remove();
            if (userDict.ContainsKey(seatId)) {
                userDict.Remove(seatId);
            }
            if (playerDict.ContainsKey(playerId)) {
                playerDict.Remove(playerId);
            }
        }
        public void PlayerShootStatus(bool condition)
        {
            // Sets the lock on each registered gun; guns of empty seats are not changed.
            if (gunDict != null)
            {
                foreach (GunView gv in gunDict.Values)
                {
                    gv.ShootLocked = condition;
                }
            }
        }
    }
}
