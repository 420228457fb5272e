/*
 * Drives the table view of a fish-shooting game. It seats players at fixed gun and user-panel
 * slots, queues server-sent targets and spawns each one once game time reaches its spawnTime, and
 * tracks live targets by id in one dictionary per kind. It also applies kill results from the
 * server, plays the boss payout animations, and forwards the local player's gun input to the game
 * controller. Init must run first because it stores the controller and builds the seat tables.
 * After that, UpdateAllGroup is called with the current game time to spawn and move groups, and
 * RoundUpdate, ReceiveNextBatchFish, the death handlers and OnFishStatusUpdate feed it server
 * data. playerDict maps playerId to SeatInfo, gunDict and userDict map seatId to views, and most
 * player-based calls go through playerDict to reach a seat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EasyMobile;

namespace MinoDex
{
    namespace Fish
    {
        /// <summary>
        /// Shared state lives in the inspector arrays and dictionaries below, and callers outside
        /// reach seats and targets only through these methods.
        /// </summary>
        public class PoolView : MonoBehaviour
        {
            public RouteCollection rc;
            /// <summary>
            /// Indexed by seatId - 1, so seat 1 uses element 0, and userList is read with the same
            /// index for that seat's panel.
            /// </summary>
            [SerializeField]
            public GunView[] gunList;
            [SerializeField]
            public UserInfoView[] userList;
            /// <summary>
            /// Passed to every GunView.Init call when a seat is (re)initialised.
            /// </summary>
            private List<GunInfo> gunInfoList = new List<GunInfo>();
            /// <summary>
            /// Pending targets, kept in ascending spawnTime order so CheckAndSpawnGroup only has to
            /// look at element 0.
            /// </summary>
            private List<TargetObject> unspawnTarget = new List<TargetObject>();
            /// <summary>
            /// Groups cloned from prefabs, which RemoveGroup destroys when they are done.
            /// </summary>
            private List<GroupBehavior> groupList = new List<GroupBehavior>();
            /// <summary>
            /// Holds components taken from the scene objects in the dragon array; they are reused,
            /// never instantiated or destroyed here, and RemoveDragonGroup only unlists them. The
            /// crab, taco, bulb fish and crocodile lists below work the same way.
            /// </summary>
            private List<DragonGroupBehavior> dragonGroupList = new List<DragonGroupBehavior>();
            private List<CrabGroupBehavior> crabGroupList = new List<CrabGroupBehavior>();
            private List<TacoGroupBehavior> tacoGroupList = new List<TacoGroupBehavior>();
            private List<BulbFishGroupBehavior> bulbFishGroupList = new List<BulbFishGroupBehavior>();
            private List<CrocodileGroupBehavior> crocodileGroupList = new List<CrocodileGroupBehavior>();
            [Space(10)]
            public GameObject[] spawnPoint;
            /// <summary>
            /// Keyed by seatId; holds only seats that have a player and a set-up gun.
            /// </summary>
            private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();
            public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();
            /// <summary>
            /// Keyed by playerId; this is how a player id is turned into a seat for the gun and
            /// user lookups.
            /// </summary>
            public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();
            /// <summary>
            /// Selected by groupId - 2 for any target whose groupId is not 1, so groupId 2 uses
            /// element 0.
            /// </summary>
            [SerializeField]
            private GameObject[] groupPref;
            /// <summary>
            /// Rebuilt in Init into singleGroupPrefs, keyed by the FishType of each prefab's
            /// FishBehavior.
            /// </summary>
            [SerializeField]
            private GameObject[] group1Pref;
            private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();
            /// <summary>
            /// Selected by targetType - 201 for single targets with a type above 200, so type 201
            /// uses element 0.
            /// </summary>
            [SerializeField]
            private GameObject[] swPref;
            /// <summary>
            /// Live ordinary targets keyed by target id, filled through AddFish and emptied by
            /// deaths or ResetDict; the boss dictionaries below follow the same rules.
            /// </summary>
            private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();
            private Dictionary<int, TacoBehavior> tacoDict = new Dictionary<int, TacoBehavior>();
            private Dictionary<int, DragonBehavior> dragonDict = new Dictionary<int, DragonBehavior>();
            private Dictionary<int, CrabBehavior> crabDict = new Dictionary<int, CrabBehavior>();

            private Dictionary<int, BulbFishBehavior> bulbFishDict = new Dictionary<int, BulbFishBehavior>();

            private Dictionary<int, CrocodileBehavior> crocodileDict = new Dictionary<int, CrocodileBehavior>();
            [Header("Effect")]
            public GameObject coinExplosive;
            /// <summary>
            /// Prefab cloned for the flying coins in the payout animations, and handed to
            /// SpecialFishBehavior.
            /// </summary>
            public GameObject coin;
            [Header("Dragon")]
            public GameObject[] dragon;
            public GameObject dragonPayoutTextPrefab;
            /// <summary>
            /// Per-seat win banners indexed by seatId - 1; each needs an Image and a child named
            /// CoinPosition, and the other *WinBase arrays follow the same layout.
            /// </summary>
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
            /// <summary>
            /// Set in Init; every forwarding method below calls into it, so they need Init to have
            /// run first.
            /// </summary>
            private FishGameController gvc;
            private int thisPlayerId;
            /// <summary>
            /// Becomes true when the local player sits in a seat other than 1 or 2 and the whole
            /// pool is turned 180 degrees; it is passed to every group spawn and user panel init.
            /// </summary>
            private bool rotateC;

            private Fish_BackgroundBehavior _bgBehavior;
            /// <summary>
            /// Looks up the background behaviour in the scene on first use and caches it; if none
            /// is found the lookup repeats on the next access.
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
            /// Resets all seats, seats every occupant from seatList, and schedules any targets
            /// already in play, using curGameTime so late-spawned groups can start part way along
            /// their path.
            /// </summary>
            public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
            {
                gvc = gameController;
                // Pending targets from a previous session are dropped before the new list is
                // queued.
                this.unspawnTarget = new List<TargetObject>();

                gunDict = new Dictionary<int, GunView>();
                userDict = new Dictionary<int, UserInfoView>();
                playerDict = new Dictionary<int, SeatInfo>();
                // The caller's list is kept by reference, not copied.
                this.gunInfoList = gunInfoList;
                thisPlayerId = playerId;

                // Clears every slot, including empty ones, so no view from an earlier table state
                // remains; userList must have at least gunList.Length entries.
                for (int i = 0; i < gunList.Length; i++)
                {
                    gunList[i].Remove();
                    userList[i].Remove();
                }

                Dictionary<int, SeatInfo> seatInfos = new Dictionary<int, SeatInfo>();
                for (int index = 0; index < seatList.Count; index++)
                {
                    seatInfos.Add(seatList[index].seatId, seatList[index]);
                }

                // Adding two single-group prefabs with the same FishType makes Dictionary.Add
                // throw, so each FishType may appear only once in group1Pref.
                this.singleGroupPrefs = new Dictionary<int, GameObject>();
                for (int i = 0; i < this.group1Pref.Length; i++)
                {
                    this.singleGroupPrefs.Add(this.group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
                }

                if (seatList != null && seatList.Count > 0)
                {
                    // Every occupant is set up as a remote seat, with -1 passed to GunView.Init
                    // and false to InitPlayerInfo; the local player's own seat is set up later by
                    // SitInSuccess. A repeated seatId or playerId makes Add throw.
                    for (int index = 0; index < seatList.Count; index++)
                    {
                        gunList[seatList[index].seatId - 1].Init(this.gunInfoList, -1, seatList[index]);
                        gunDict.Add(seatList[index].seatId, gunList[seatList[index].seatId - 1]);
                        userList[seatList[index].seatId - 1].InitPlayerInfo(seatList[index], false, rotateC);
                        userDict.Add(seatList[index].seatId, userList[seatList[index].seatId - 1]);
                        playerDict.Add(seatList[index].playerId, seatList[index]);
                    }
                }
                // Queues the targets and right away spawns those whose spawnTime is not later than
                // curGameTime.
                if (tempFishList != null && tempFishList.Count > 0)
                {
                    SpawnAllFish(tempFishList, curGameTime);
                }
            }

            /// <summary>
            /// Indexes payoutTextPrefab with seatId exactly as passed, with no minus-one
            /// adjustment.
            /// </summary>
            public GameObject ReturnPayoutText(int seatId)
            {
                return payoutTextPrefab[seatId];
            }
            public GameObject[] payoutTextPrefab;
            /// <summary>
            /// Appends to the pending queue, re-sorts the whole queue by spawnTime, and then spawns
            /// whatever is already due.
            /// </summary>
            private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
            {
                unspawnTarget.AddRange(targetObjectList);
                // List.Sort is not stable, so targets with equal spawnTime may come out in any
                // order relative to each other.
                unspawnTarget.Sort(delegate (TargetObject a, TargetObject b)
                {
                    return a.spawnTime.CompareTo(b.spawnTime);
                });
                CheckAndSpawnGroup(curGameTime);
            }
            /// <summary>
            /// Pops due targets from the front of the sorted queue until the next one is still in
            /// the future. The target's groupId and first targetType choose the spawn path: a
            /// prefab group, a reused boss object or a special prefab.
            /// </summary>
            private void CheckAndSpawnGroup(double currentTime)
            {
                // The loop ends when the queue empties or the front target's spawnTime is later
                // than currentTime, so a target at exactly currentTime is spawned.
                while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
                {
                    if (unspawnTarget[0].groupId == 1)
                    {
                        // Only the first targetInfo entry decides the kind of a single-target
                        // group.
                        int targetType = unspawnTarget[0].targetInfo[0].targetType;
                        // Types below 100 need a matching entry in singleGroupPrefs; an unknown
                        // type throws KeyNotFoundException.
                        if (targetType < 100)
                        {
                            GroupBehavior gb = Instantiate(singleGroupPrefs[targetType]).GetComponent<GroupBehavior>();
                            gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                            groupList.Add(gb);
                        }
                        else if (targetType == 101)
                        {
                            // Drops the first character of pathId and parses the rest, so a pathId
                            // such as "x3" gives 3 and selects crab[2]. The text left after the
                            // first character must be a plain integer.
                            int tempPathId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));
                            CrabGroupBehavior cgb = crab[tempPathId - 1].GetComponentInChildren<CrabGroupBehavior>();
                            cgb.SpawnCrab(this, unspawnTarget[0], currentTime);
                            crabGroupList.Add(cgb);
                        }
                        else if (targetType == 102)
                        {
                            int tempPathId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));
                            DragonGroupBehavior dgb = dragon[tempPathId - 1].GetComponentInChildren<DragonGroupBehavior>();
                            dgb.SpawnDragon(this, unspawnTarget[0], currentTime);
                            dragonGroupList.Add(dgb);
                        }
                        else if (targetType == 103)
                        {
                            int tempPathId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));
                            TacoGroupBehavior tgb = taco[tempPathId - 1].GetComponentInChildren<TacoGroupBehavior>();
                            tgb.SpawnTaco(this, unspawnTarget[0], currentTime);
                            tacoGroupList.Add(tgb);
                        }
                        else if (targetType == 104)
                        {
                            int tempPathId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));
                            BulbFishGroupBehavior bfgb = bulbFish[tempPathId - 1].GetComponentInChildren<BulbFishGroupBehavior>();
                            bfgb.SpawnBulbFish(this, unspawnTarget[0], currentTime);
                            bulbFishGroupList.Add(bfgb);
                        }
                        else if (targetType == 105)
                        {
                            int tempPathId = int.Parse(unspawnTarget[0].pathId.Remove(0, 1));
                            // Unlike the other bosses, the crocodile group component is read from
                            // the root object with GetComponent rather than from its children.
                            CrocodileGroupBehavior cgb = crocodile[tempPathId - 1].GetComponent<CrocodileGroupBehavior>();
                            cgb.SpawnCrocodile(this, unspawnTarget[0], currentTime);
                            crocodileGroupList.Add(cgb);
                        }
                        else if (targetType > 200)
                        {
                            // Types 100 and 106 to 200 match no branch, so the target is still
                            // removed from the queue below without spawning anything.
                            GroupBehavior gb = Instantiate(swPref[targetType - 201]).GetComponent<GroupBehavior>();
                            gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                            groupList.Add(gb);
                        }

                        // After a taco, crab, bulb fish or crocodile spawn, every gun is asked to
                        // check its selection; a dragon spawn (102) does not do this.
                        if (targetType == 105 || targetType == 104 || targetType == 103 || targetType == 101)
                        {
                            for (int i = 0; i < this.gunList.Length; i++)
                            {
                                this.gunList[i].CheckAndResetDragonSelected();
                            }
                        }
                    }
                    else
                    {
                        // Multi-fish groups: groupId 2 uses groupPref[0], and a groupId of 0 or
                        // below gives a negative index and throws.
                        GroupBehavior gb = Instantiate(groupPref[unspawnTarget[0].groupId - 2]).GetComponent<GroupBehavior>();
                        gb.SpawnGroup(this, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(gb);
                    }

                    // Removal happens only after the spawn, so an exception above leaves the same
                    // target at the front of the queue.
                    unspawnTarget.RemoveAt(0);
                }
            }
            public GameObject seatHolder;
            public GameObject fishHolder;
            /// <summary>
            /// Handles a successful seat-taking; playerDict.Add throws if the player is already
            /// registered. When the local player takes seat 3 or above, the view is turned 180
            /// degrees and every seat is rebuilt so the layout matches the turned board.
            /// </summary>
            public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
            {
                playerDict.Add(seatInfo.playerId, seatInfo);
                if (seatInfo.playerId == thisPlayerId)
                {
                    // Seats 1 and 2 need no rotation, so only the local gun and panel are set up,
                    // with this pool passed to the gun as its owner.
                    if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
                    {
                        gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                        gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                        userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                        userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                    }
                    else
                    {
                        // Turns both the pool and the seat holder by 180 degrees around z before
                        // rebuilding the seats, so guns and panels end up mirrored with the board.
                        gameObject.transform.eulerAngles = new Vector3(0, 0, -180);
                        seatHolder.transform.eulerAngles = new Vector3(0, 0, -180);
                        rotateC = true;
                        // Both tables are cleared and rebuilt from playerDict, which at this point
                        // already includes the local player added above.
                        gunDict.Clear();
                        userDict.Clear();
                        foreach (var item in userList)
                        {
                            item.Reset();
                        }
                        foreach (var seat in playerDict)
                        {
                            if (seat.Key != seatInfo.playerId)
                            {
                                // Remote seats get the local player's seatId, the same remote-seat
                                // Init overload used when another player sits down.
                                gunList[seat.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, seat.Value);
                                userList[seat.Value.seatId - 1].InitPlayerInfo(seat.Value, false, rotateC);
                            }
                            else
                            {
                                gunList[seat.Value.seatId - 1].Init(gunInfoList, this, seat.Value);
                                userList[seat.Value.seatId - 1].InitPlayerInfo(seat.Value, true, rotateC);
                            }
                            gunDict.Add(seat.Value.seatId, gunList[seat.Value.seatId - 1]);
                            userDict.Add(seat.Value.seatId, userList[seat.Value.seatId - 1]);
                        }
                    }
                }
                else
                {
                    // Another player joined: only their seat is set up, and the current rotateC is
                    // passed so a turned board stays consistent.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
                }
            }
            /// <summary>
            /// Does nothing for an unknown player. In order: the seat's taco win banner shrinks
            /// from scale 2 to 1 in 0.5s and the symbol fades in over 2s. The symbol then flies to
            /// the banner's CoinPosition in 1s while the amount counts up over 1s. The symbol fades
            /// out in 1s, the banner fades in 1s and is hidden with its alpha restored, and ten
            /// coins fly to the player's panel.
            /// </summary>
            public void ShowTacoPayout(double winAmount, int playerId)
            {
                if (!playerDict.ContainsKey(playerId))
                {
                    return;
                }
                // Zero-based slot index for the win banner and user panel arrays.
                int seatId = playerDict[playerId].seatId - 1;

                GameObject payoutText = Instantiate(tacoPayoutTextPrefab);
                // The payout text is placed at the world origin, not near the seat.
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);
                Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
                GameObject tacoSymbol = payoutText.transform.Find("TacoSymbol").gameObject;
                tacoWinBase[seatId].SetActive(true);
                // Alpha is forced back to 1 in case an earlier payout on this seat is still fading
                // the banner.
                tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                LeanTween.value(tacoWinBase[seatId], 2f, 1f, 0.5f).setOnUpdate((value) =>
                {
                    tacoWinBase[seatId].transform.localScale = new Vector3(value, value, 1f);
                });
                LeanTween.value(tacoSymbol, 0f, 1f, 2f).setOnUpdate((value) =>
                {
                    tacoSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    // Only x and y are kept, so the symbol moves to the CoinPosition point at z =
                    // 0.
                    Vector2 coinPosition = new Vector2(tacoWinBase[seatId].transform.Find("CoinPosition").transform.position.x, tacoWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(tacoSymbol, coinPosition, 1f).setOnComplete(() => {
                        LeanTween.value(tacoSymbol, 1f, 0f, 1f).setOnUpdate((value) =>
                        {
                            tacoSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() => {
                            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
                            {
                                tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                tacoWinBase[seatId].SetActive(false);
                                tacoWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });
                            // Ten coins, each started 0.1s after the previous one, so the last
                            // starts 0.9s after the first; each rises to 2 units above the panel
                            // in 0.3s, then moves onto it in 0.3s and is destroyed.
                            for (int i = 0; i < 10; i++)
                            {
                                GameObject tempCoin = Instantiate(coin);
                                // A fresh clone has no parent, so setting localPosition places it
                                // at the symbol's world position; assigning transform.parent
                                // afterwards keeps that world position.
                                tempCoin.transform.localPosition = tacoSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                                {
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2, 0.3f).setOnComplete(() =>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(() =>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });
                    });
                    // Counts up from 0 to winAmount during the symbol's 1s move; with winAmount
                    // 2000 and t = 0.25 the text shows "500", and the format adds group separators
                    // and shows "0" for zero.
                    LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                   {
                       payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                   }).setOnComplete(() =>
                   {
                       // The exact final amount is written at the end, and the text object is
                       // destroyed 2s later.
                       payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                       Destroy(payoutText, 2f);
                   }); ;
                });


            }

            /// <summary>
            /// Runs the same sequence as ShowTacoPayout, using the crab text prefab, its CrabSymbol
            /// child and the seat's crabWinBase banner; it returns silently for a player not in
            /// playerDict.
            /// </summary>
            public void ShowCrabPayout(double winAmount, int playerId)
            {
                if (!playerDict.ContainsKey(playerId))
                {
                    return;
                }
                int seatId = playerDict[playerId].seatId - 1;

                GameObject payoutText = Instantiate(crabPayoutTextPrefab);
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);
                Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
                GameObject crabSymbol = payoutText.transform.Find("CrabSymbol").gameObject;
                crabWinBase[seatId].SetActive(true);
                crabWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                LeanTween.value(crabWinBase[seatId], 2f, 1f, 0.5f).setOnUpdate((value) =>
                {
                    crabWinBase[seatId].transform.localScale = new Vector3(value, value, 1f);
                });
                LeanTween.value(crabSymbol, 0f, 1f, 2f).setOnUpdate((value) =>
                {
                    crabSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    // Coin target taken from the crab banner's CoinPosition child, flattened to z
                    // = 0.
                    Vector2 coinPosition = new Vector2(crabWinBase[seatId].transform.Find("CoinPosition").transform.position.x, crabWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(crabSymbol, coinPosition, 1f).setOnComplete(() => {
                        LeanTween.value(crabSymbol, 1f, 0f, 1f).setOnUpdate((value) =>
                        {
                            crabSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() => {
                            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
                            {
                                crabWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                crabWinBase[seatId].SetActive(false);
                                crabWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });
                            // Same staggered ten-coin flight to the winning seat's user panel as
                            // the taco payout.
                            for (int i = 0; i < 10; i++)
                            {
                                GameObject tempCoin = Instantiate(coin);
                                tempCoin.transform.localPosition = crabSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                                {
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2, 0.3f).setOnComplete(() =>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(() =>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });
                    });
                    // Count-up runs alongside the crab symbol's move and ends on the exact
                    // formatted amount.
                    LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                    {
                        payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                        Destroy(payoutText, 2f);
                    }); ;
                });


            }

            /// <summary>
            /// Runs the same sequence as ShowTacoPayout for a bulb fish win, using the BulbSymbol
            /// child and bulbFishWinBase; it returns silently for an unknown player.
            /// </summary>
            public void ShowBulbFishPayout(double winAmount, int playerId)
            {
                if (!playerDict.ContainsKey(playerId))
                {
                    return;
                }
                int seatId = playerDict[playerId].seatId - 1;

                GameObject payoutText = Instantiate(bulbFishPayoutTextPrefab);
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);
                Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
                GameObject bulbFishSymbol = payoutText.transform.Find("BulbSymbol").gameObject;
                bulbFishWinBase[seatId].SetActive(true);
                bulbFishWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                LeanTween.value(bulbFishWinBase[seatId], 2f, 1f, 0.5f).setOnUpdate((value) =>
                {
                    bulbFishWinBase[seatId].transform.localScale = new Vector3(value, value, 1f);
                });
                LeanTween.value(bulbFishSymbol, 0f, 1f, 2f).setOnUpdate((value) =>
                {
                    bulbFishSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    // Coin target taken from the bulb fish banner's CoinPosition child, flattened
                    // to z = 0.
                    Vector2 coinPosition = new Vector2(bulbFishWinBase[seatId].transform.Find("CoinPosition").transform.position.x, bulbFishWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(bulbFishSymbol, coinPosition, 1f).setOnComplete(() => {
                        LeanTween.value(bulbFishSymbol, 1f, 0f, 1f).setOnUpdate((value) =>
                        {
                            bulbFishSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() => {
                            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
                            {
                                bulbFishWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                bulbFishWinBase[seatId].SetActive(false);
                                bulbFishWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });
                            // Same staggered ten-coin flight to the winning seat's panel.
                            for (int i = 0; i < 10; i++)
                            {
                                GameObject tempCoin = Instantiate(coin);
                                tempCoin.transform.localPosition = bulbFishSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                                {
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2, 0.3f).setOnComplete(() =>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(() =>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });
                    });
                    LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                    {
                        payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                        Destroy(payoutText, 2f);
                    }); ;
                });


            }

            /// <summary>
            /// Runs the same sequence as ShowTacoPayout for a crocodile win, using the
            /// CrocodileSymbol child and crocodileWinBase; it returns silently for an unknown
            /// player.
            /// </summary>
            public void ShowCrocodilePayout(double winAmount, int playerId)
            {
                if (!playerDict.ContainsKey(playerId))
                {
                    return;
                }
                int seatId = playerDict[playerId].seatId - 1;

                GameObject payoutText = Instantiate(crocodilePayoutTextPrefab);
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);
                Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
                GameObject crocodileSymbol = payoutText.transform.Find("CrocodileSymbol").gameObject;
                crocodileWinBase[seatId].SetActive(true);
                crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                LeanTween.value(crocodileWinBase[seatId], 2f, 1f, 0.5f).setOnUpdate((value) =>
                {
                    crocodileWinBase[seatId].transform.localScale = new Vector3(value, value, 1f);
                });
                LeanTween.value(crocodileSymbol, 0f, 1f, 2f).setOnUpdate((value) =>
                {
                    crocodileSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    // Coin target taken from the crocodile banner's CoinPosition child, flattened
                    // to z = 0.
                    Vector2 coinPosition = new Vector2(crocodileWinBase[seatId].transform.Find("CoinPosition").transform.position.x, crocodileWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(crocodileSymbol, coinPosition, 1f).setOnComplete(() => {
                        LeanTween.value(crocodileSymbol, 1f, 0f, 1f).setOnUpdate((value) =>
                        {
                            crocodileSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() => {
                            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
                            {
                                crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                crocodileWinBase[seatId].SetActive(false);
                                crocodileWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });
                            // Same staggered ten-coin flight to the winning seat's panel.
                            for (int i = 0; i < 10; i++)
                            {
                                GameObject tempCoin = Instantiate(coin);
                                tempCoin.transform.localPosition = crocodileSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                                {
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2, 0.3f).setOnComplete(() =>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(() =>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });
                    });
                    LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                    {
                        payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                        Destroy(payoutText, 2f);
                    }); ;
                });


            }

            /// <summary>
            /// Runs the same sequence as ShowTacoPayout for a dragon win, using the DragonSymbol
            /// child and dragonWinBase; it returns silently for an unknown player.
            /// </summary>
            public void ShowDragonPayout(double winAmount, int playerId)
            {
                if (!playerDict.ContainsKey(playerId))
                {
                    return;
                }
                int seatId = playerDict[playerId].seatId - 1;

                GameObject payoutText = Instantiate(dragonPayoutTextPrefab);
                payoutText.transform.position = new Vector3(0, 0, 0);
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.SetActive(true);
                Text payoutAmtText = payoutText.GetComponentInChildren<Text>();
                GameObject dragonSymbol = payoutText.transform.Find("DragonSymbol").gameObject;
                dragonWinBase[seatId].SetActive(true);
                dragonWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                LeanTween.value(dragonWinBase[seatId], 2f, 1f, 0.5f).setOnUpdate((value) =>
                {
                    dragonWinBase[seatId].transform.localScale = new Vector3(value, value, 1f);
                });
                LeanTween.value(dragonSymbol, 0f, 1f, 2f).setOnUpdate((value) =>
                {
                    dragonSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                }).setOnComplete(() =>
                {
                    // Coin target taken from the dragon banner's CoinPosition child, flattened to
                    // z = 0.
                    Vector2 coinPosition = new Vector2(dragonWinBase[seatId].transform.Find("CoinPosition").transform.position.x, dragonWinBase[seatId].transform.Find("CoinPosition").transform.position.y);
                    LeanTween.move(dragonSymbol, coinPosition, 1f).setOnComplete(() => {
                        LeanTween.value(dragonSymbol, 1f, 0f, 1f).setOnUpdate((value) =>
                        {
                            dragonSymbol.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, value);
                        }).setOnComplete(() => {
                            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
                            {
                                dragonWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, t);
                            }).setOnComplete(() =>
                            {
                                dragonWinBase[seatId].SetActive(false);
                                dragonWinBase[seatId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                            });
                            // Same staggered ten-coin flight to the winning seat's panel.
                            for (int i = 0; i < 10; i++)
                            {
                                GameObject tempCoin = Instantiate(coin);
                                tempCoin.transform.localPosition = dragonSymbol.transform.position;
                                tempCoin.transform.parent = gameObject.transform;
                                LeanTween.delayedCall(gameObject, i * 0.1f, () =>
                                {
                                    LeanTween.moveY(tempCoin, userList[seatId].transform.position.y + 2, 0.3f).setOnComplete(() =>
                                    {
                                        LeanTween.move(tempCoin, userList[seatId].transform.position, 0.3f).setOnComplete(() =>
                                        {
                                            Destroy(tempCoin);
                                        });
                                    });
                                });
                            }
                        });
                    });
                    LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((t) =>
                    {
                        payoutAmtText.text = (winAmount * t).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        payoutAmtText.text = winAmount.ToString("###,###,###,##0");
                        Destroy(payoutText, 2f);
                    }); ;
                });


            }



            // return Specific spawn position
            public float GetSpawnPosition(int edge)
            {
                // Odd edge numbers return the spawn point's local y and even ones its local x, so
                // edge 1 gives spawnPoint[1].y and edge 2 gives spawnPoint[2].x.
                if (edge % 2 != 0) // up/down edge
                    return spawnPoint[edge].transform.localPosition.y;

                return spawnPoint[edge].transform.localPosition.x;
            }

            /// <summary>
            /// Forwards to the game controller, which needs Init to have set gvc.
            /// </summary>
            public void CheckNextGun()
            {
                gvc.CheckNextGun();
            }

            /// <summary>
            /// Only the seat lookup is guarded; playerId must already be in playerDict or the
            /// indexer throws.
            /// </summary>
            public void UpdateBetAmount(int playerId, int betAmount)
            {
                if (gunDict.ContainsKey(playerDict[playerId].seatId))
                    gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
            }

            /// <summary>
            /// Matches on each panel's own playerId field rather than going through playerDict, and
            /// updates every panel that matches.
            /// </summary>
            public void UpdatePlayerCredit(int playerId, double credit)
            {
                foreach (var user in userList)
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
            //===================================================update
            public void RoundUpdate(List<TargetObject> fishList, Game curGame)
            {
                ResetDict();
                this.unspawnTarget = new List<TargetObject>();
                if (fishList != null)
                {
                    SpawnAllFish(fishList, curGame.curGameTime);
                }
            }

            /// <summary>
            /// Only queues and re-sorts the batch; nothing spawns until the next UpdateAllGroup
            /// call reaches those spawn times. A null or empty batch is ignored.
            /// </summary>
            public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
            {
                if (fishList != null && fishList.Count > 0)
                {
                    unspawnTarget.AddRange(fishList);
                    unspawnTarget.Sort(delegate (TargetObject a, TargetObject b)
                    {
                        return a.spawnTime.CompareTo(b.spawnTime);
                    });
                }
            }

            /// <summary>
            /// The first registration for an id wins, and later calls with the same id are ignored;
            /// the other Add* methods behave the same way.
            /// </summary>
            public void AddFish(int id, FishBehavior fish)
            {
                if (fishDict != null && !fishDict.ContainsKey(id))
                    fishDict.Add(id, fish);
            }

            public void AddDragon(int id, DragonBehavior db)
            {
                if (dragonDict != null && !dragonDict.ContainsKey(id))
                    dragonDict.Add(id, db);
            }

            public void AddCrab(int id, CrabBehavior cb)
            {
                if (crabDict != null && !crabDict.ContainsKey(id))
                    crabDict.Add(id, cb);
            }

            public void AddTaco(int id, TacoBehavior tb)
            {
                if (tacoDict != null && !tacoDict.ContainsKey(id))
                    tacoDict.Add(id, tb);
            }

            public void AddBulbFish(int id, BulbFishBehavior tb)
            {
                if (bulbFishDict != null && !bulbFishDict.ContainsKey(id))
                    bulbFishDict.Add(id, tb);
            }

            public void AddCrocodile(int id, CrocodileBehavior tb)
            {
                if (crocodileDict != null && !crocodileDict.ContainsKey(id))
                    crocodileDict.Add(id, tb);
            }

            /// <summary>
            /// Swaps in new empty dictionaries rather than clearing, dropping every live-target
            /// reference, and tells each seated gun to dispose of its bullets.
            /// </summary>
            public void ResetDict()
            {
                fishDict = new Dictionary<int, FishBehavior>();
                dragonDict = new Dictionary<int, DragonBehavior>();
                crabDict = new Dictionary<int, CrabBehavior>();
                tacoDict = new Dictionary<int, TacoBehavior>();
                bulbFishDict = new Dictionary<int, BulbFishBehavior>();
                crocodileDict = new Dictionary<int, CrocodileBehavior>();
                if (gunDict != null)
                {
                    foreach (GunView gun in gunDict.Values)
                    {
                        gun.DisposeBullet();
                    }
                }
            }

            /// <summary>
            /// An unknown target id is ignored. The entry is removed after Death, so a repeated
            /// death report for the same id does nothing; the other On*Death handlers follow this
            /// pattern.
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
            /// Only groups cloned from prefabs are destroyed here, and a group not in the list is
            /// left alone.
            /// </summary>
            public void RemoveGroup(GroupBehavior gb)
            {
                if (groupList.Contains(gb))
                {
                    groupList.Remove(gb);
                    Destroy(gb.gameObject);
                }
            }

            /// <summary>
            /// Boss groups are scene objects reused by later spawns, so this only unlists the group
            /// and destroys nothing; the other boss Remove*Group methods do the same.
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

            /// <summary>
            /// Applies one player's hit result. playerId must be in playerDict, and nothing happens
            /// if that seat has no gun. Weapon or special value 7 or 8 on the first entry sends
            /// dead, paying ordinary fish into one shared special effect and returns. Otherwise
            /// every dead target in any table is killed and its payout credited to the gun.
            /// </summary>
            public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
            {
                if (!gunDict.ContainsKey(playerDict[playerId].seatId))
                {
                    return;
                }
                // For a remote player using weapon 3, the lightning effect is aimed at the first
                // target in the list.
                if (playerId != thisPlayerId && weaponId == 3 && fishStatusList.Length > 0)
                {
                    gunDict[playerDict[playerId].seatId].OtherPlayerLightning(fishStatusList[0].targetId);
                }
                // The special path needs a non-empty list whose first entry has at least one
                // specialParam value; only that first entry's value is checked.
                if (fishStatusList.Length != 0 && fishStatusList[0].specialParam.AsArray.Count > 0)
                {
                    if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7 || weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                    {
                        List<TargetObject.TargetInfo> noDeath = new List<TargetObject.TargetInfo>();
                        for (int i = 0; i < fishStatusList.Length; i++)
                        {
                            // Only ordinary fish still in fishDict that are dead and paid more
                            // than 0 are collected; bosses and zero-payout kills are not handled
                            // on this path.
                            if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive && fishStatusList[i].payout > 0)
                            {
                                noDeath.Add(fishStatusList[i]);
                            }
                        }
                        // A new effect is made only when none is active and something was
                        // collected; if nothing was collected and no effect exists, the method
                        // returns without changes.
                        if (_specialobj == null && noDeath.Count > 0)
                        {
                            if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                            {
                                gunDict[playerDict[playerId].seatId].OnInSpecialFish();
                                // Value 7 uses specialEffectMain[0] and starts from the gun's
                                // lightingPos; value 8 below uses element 1 and the gun's
                                // votexPos. If both 7 and 8 match, 7 wins because it is checked
                                // first.
                                _specialobj = Instantiate(specialEffectMain[0], gameObject.transform.parent);
                                _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;                               
                            }
                            else if (weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                            {
                                gunDict[playerDict[playerId].seatId].OnInSpecialFish2();
                                _specialobj = Instantiate(specialEffectMain[1], gameObject.transform.parent);
                                _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].votexPos.transform.position;
                            }

                            for (int i = 0; i < noDeath.Count; i++)
                            {
                                fishDict[noDeath[i].targetId].StoreDeathInfo(playerId, noDeath[i]);
                                _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[noDeath[i].targetId].gameObject.transform.position);
                                _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[noDeath[i].targetId].FishType);
                                // The payout is cast to int, so any fractional part is dropped.
                                _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)noDeath[i].payout);
                                // Death runs only when the first entry's special value itself is 7
                                // or 8; if only weaponId matched, the fish gets StoreDeathInfo and
                                // is unregistered without Death here.
                                if (fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                                {
                                    FishSfxController _s = FindObjectOfType<FishSfxController>();
                                    // Sounds play only for the local player's own kills.
                                    if (_s != null && playerId == thisPlayerId)
                                    {
                                        _s.PlayFish();
                                        _s.PlayCoin();
                                        _s.PlayMove();
                                    }

                                    // A fish object destroyed by Unity compares equal to null, so
                                    // Death is skipped but the entry is still removed below.
                                    if (fishDict[noDeath[i].targetId] != null)
                                    {
                                        fishDict[noDeath[i].targetId].Death(playerId, noDeath[i]);
                                    }
                                }
                                else if (fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                                {
                                    FishSfxController _s = FindObjectOfType<FishSfxController>();
                                    if (_s != null && playerId == thisPlayerId)
                                    {
                                        _s.PlayFish();
                                        _s.PlayCoin();
                                        _s.PlayMove();
                                    }
                                    if (fishDict[noDeath[i].targetId] != null)
                                    {
                                        fishDict[noDeath[i].targetId].Death(playerId, noDeath[i]);
                                    }
                                }

                                // Unregistering here means a later status update cannot kill the
                                // same fish twice.
                                fishDict.Remove(noDeath[i].targetId);
                            }
                            // The effect is told which gun, pool and coin prefab to use, whether
                            // the kill is the local player's, and where the coins land, and
                            // AnimateFish is called once everything is set.
                            _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                            _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                            _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                            _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                            _specialobj.GetComponent<SpecialFishBehavior>().coin = coin;
                            _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                        }
                        else if (_specialobj != null)
                        {
                            // While an effect is already active, new kills are only stored and
                            // appended to it; Death is not called here, and the fish are
                            // unregistered.
                            for (int i = 0; i < noDeath.Count; i++)
                            {
                                fishDict[noDeath[i].targetId].StoreDeathInfo(playerId, noDeath[i]);
                                _specialobj.GetComponent<SpecialFishBehavior>().fishPosList.Add(fishDict[noDeath[i].targetId].gameObject.transform.position);
                                _specialobj.GetComponent<SpecialFishBehavior>().fishTypeList.Add(fishDict[noDeath[i].targetId].FishType);
                                _specialobj.GetComponent<SpecialFishBehavior>().fishPayout.Add((int)noDeath[i].payout);
                                fishDict.Remove(noDeath[i].targetId);
                            }

                            _specialobj.GetComponent<SpecialFishBehavior>().gv = gunDict[playerDict[playerId].seatId];
                            _specialobj.GetComponent<SpecialFishBehavior>().pv = this;
                            _specialobj.GetComponent<SpecialFishBehavior>().isPlayer = playerId == thisPlayerId;
                            // gunPos is set again from the current weapon, so a 7 then 8 sequence
                            // moves the effect's start to the vortex point.
                            if (weaponId == 7 || fishStatusList[0].specialParam.AsArray[0].AsInt == 7)
                            {
                                _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].lightingPos.transform.position;
                            }
                            else if (weaponId == 8 || fishStatusList[0].specialParam.AsArray[0].AsInt == 8)
                            {
                                _specialobj.GetComponent<SpecialFishBehavior>().gunPos = gunDict[playerDict[playerId].seatId].votexPos.transform.position;
                            }
                            _specialobj.GetComponent<SpecialFishBehavior>().coinPos = userList[playerDict[playerId].seatId - 1].transform.position;
                            _specialobj.GetComponent<SpecialFishBehavior>().coin = coin;
                            // AnimateFish is called again with the grown lists.
                            _specialobj.GetComponent<SpecialFishBehavior>().AnimateFish();
                        }
                        // The special path always returns here, so the ordinary death loop below
                        // never runs for these updates.
                        return;
                    }
                }
                // Each entry is checked against every target table, and each dead match plays
                // sounds for the local player, adds the payout to the seat's free-weapon winnings,
                // calls Death and is unregistered. Entries marked alive are ignored.
                for (int i = 0; i < fishStatusList.Length; i++)
                {
                    if (fishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        // The sound controller is searched for in the scene once per dead target;
                        // ordinary fish play PlayFish, and all boss tables below play PlayBoss.
                        FishSfxController _s = FindObjectOfType<FishSfxController>();
                        if (_s != null && playerId == thisPlayerId)
                        {
                            _s.PlayFish();
                            _s.PlayCoin();
                            _s.PlayMove();
                        }
                        // The payout is credited whether the shooter is local or remote.
                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (fishDict[fishStatusList[i].targetId] != null)
                        {
                            fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        fishDict.Remove(fishStatusList[i].targetId);
                    }
                    // Taco kills follow the same steps as ordinary fish, apart from the boss
                    // sound.
                    if (tacoDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        FishSfxController _s = FindObjectOfType<FishSfxController>();
                        if (_s != null && playerId == thisPlayerId)
                        {
                            _s.PlayBoss();
                            _s.PlayCoin();
                            _s.PlayMove();
                        }
                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (tacoDict[fishStatusList[i].targetId] != null)
                        {
                            tacoDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        tacoDict.Remove(fishStatusList[i].targetId);
                    }
                    if (crabDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        FishSfxController _s = FindObjectOfType<FishSfxController>();
                        if (_s != null && playerId == thisPlayerId)
                        {
                            _s.PlayBoss();
                            _s.PlayCoin();
                            _s.PlayMove();
                        }
                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (crabDict[fishStatusList[i].targetId] != null)
                        {
                            crabDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        crabDict.Remove(fishStatusList[i].targetId);
                    }
                    if (dragonDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        FishSfxController _s = FindObjectOfType<FishSfxController>();
                        if (_s != null && playerId == thisPlayerId)
                        {
                            _s.PlayBoss();
                            _s.PlayCoin();
                            _s.PlayMove();
                        }
                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (dragonDict[fishStatusList[i].targetId] != null)
                        {
                            dragonDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        dragonDict.Remove(fishStatusList[i].targetId);
                    }
                    if (bulbFishDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        FishSfxController _s = FindObjectOfType<FishSfxController>();
                        if (_s != null && playerId == thisPlayerId)
                        {
                            _s.PlayBoss();
                            _s.PlayCoin();
                            _s.PlayMove();
                        }
                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (bulbFishDict[fishStatusList[i].targetId] != null)
                        {
                            bulbFishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        bulbFishDict.Remove(fishStatusList[i].targetId);
                    }
                    if (crocodileDict.ContainsKey(fishStatusList[i].targetId) && !fishStatusList[i].isAlive)
                    {
                        FishSfxController _s = FindObjectOfType<FishSfxController>();
                        if (_s != null && playerId == thisPlayerId)
                        {
                            _s.PlayBoss();
                            _s.PlayCoin();
                            _s.PlayMove();
                        }
                        gunDict[playerDict[playerId].seatId].AddFreeWeaponWin(fishStatusList[i].payout);
                        if (crocodileDict[fishStatusList[i].targetId] != null)
                        {
                            crocodileDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);
                        }
                        crocodileDict.Remove(fishStatusList[i].targetId);
                    }
                }
            }

            /// <summary>
            /// Called with the current game time: it first spawns any due targets, then advances
            /// every group. The order means a group spawned this tick also swims this tick.
            /// </summary>
            public void UpdateAllGroup(double curGameTime)
            {
                CheckAndSpawnGroup(curGameTime);
                if (groupList != null)
                {
                    // Finished groups are collected first and removed after the loop, because
                    // RemoveGroup changes groupList, which cannot be modified while the foreach is
                    // running.
                    List<GroupBehavior> disposeList = new List<GroupBehavior>(); ;
                    foreach (GroupBehavior gb in groupList)
                    {
                        // SwimGroup returning true marks the group as finished.
                        if (gb.SwimGroup(curGameTime))
                        {
                            disposeList.Add(gb);
                        }
                    }

                    while (disposeList.Count > 0)
                    {
                        RemoveGroup(disposeList[0]);
                        disposeList.RemoveAt(0);
                    }
                }

                if (dragonGroupList != null)
                {
                    // Iterating a ToArray snapshot lets the boss list change during the loop, for
                    // example through RemoveDragonGroup, without breaking the enumeration; the
                    // other boss loops do the same.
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
            /// Speeds every group toward the end of its path and skips ones Unity has destroyed,
            /// then clears every gun's selection. groupList is iterated directly, so
            /// SpeedUpGroupPosition must not remove groups from it.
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
                    foreach (BulbFishGroupBehavior tgb in bulbFishGroupList.ToArray())
                    {
                        if (tgb != null)
                        {
                            tgb.SpeedUpGroupPosition();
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

                for (int i = 0; i < this.gunList.Length; i++)
                {
                    this.gunList[i].ResetAllSelected();
                }
            }

            /// <summary>
            /// Requires a Fish_GameAreaBehavior in the scene. The group lists are cleared without
            /// destroying their objects, and the target dictionaries are left to ResetDict.
            /// </summary>
            public void CleanPool()
            {
                FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
                bgBehavior.ChangeBackground();
                groupList.Clear();
                tacoGroupList.Clear();
                dragonGroupList.Clear();
                crabGroupList.Clear();
                bulbFishGroupList.Clear();
                crocodileGroupList.Clear();
            }

            /// <summary>
            /// The next four methods only pass the local player's gun data on to the game
            /// controller.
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
            /// Looks up the gun by gunSeatNum directly, without going through playerDict, and
            /// ignores empty seats.
            /// </summary>
            public void UpdateAllGunMove(GunMove gunMove)
            {
                //Check other player
                if (gunDict.ContainsKey(gunMove.gunSeatNum))
                    gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
            }

            /// <summary>
            /// Remote shots replay on their own seat's gun, while the local player's shot is routed
            /// through ReceiveOwnGunShoot; unknown players and gunless seats are ignored.
            /// </summary>
            public void UpdateAllGunShoot(GunShoot gunShoot)
            {
                if (gunShoot.playerId != thisPlayerId)
                {
                    if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                        gunDict[playerDict[gunShoot.playerId].seatId].ThisGunFireBullet(gunShoot);
                }
                else
                {
                    ReceiveOwnGunShoot(gunShoot);
                }
            }

            /// <summary>
            /// Applies the lightning lock selection only to the local player's gun, if that player
            /// is seated.
            /// </summary>
            public void UpdateLightningLock(int value)
            {
                if (playerDict.ContainsKey(thisPlayerId) && gunDict.ContainsKey(playerDict[thisPlayerId].seatId))
                    gunDict[playerDict[thisPlayerId].seatId].UpdateSelectedFishType(value);
            }

            /// <summary>
            /// Switches the weapon shown on the changing player's seat; unknown players and gunless
            /// seats are ignored.
            /// </summary>
            public void UpdateAllGunType(GunTypeChanged gunChanged)
            {
                if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
                    gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
            }

            /// <summary>
            /// Fires the local gun for a shot the server reported as this player's own.
            /// </summary>
            public void ReceiveOwnGunShoot(GunShoot gunShoot)
            {
                if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
                    gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
            }

            /// <summary>
            /// Returns null for a seat with no gun, but playerId must be in playerDict or the
            /// lookup throws.
            /// </summary>
            public GunView GetGunView(int playerId)
            {
                if (gunDict.ContainsKey(playerDict[playerId].seatId))
                    return gunDict[playerDict[playerId].seatId];

                return null;
            }

            public int ThisPlayerId
            {
                get { return thisPlayerId; }
            }

            public void OnReceiveTablePlayerLeave(int playerId, int seatId, int status)
            {
                // A seatId of 0 or below is treated as no seat and ignored.
                if (seatId <= 0)
                {
                    return;
                }
                // The gun and user views for the slot are always cleared, and the dictionary
                // entries are removed only if present, so repeated calls are harmless to the
                // tables.
                gunList[seatId - 1].Remove();

                if (gunDict.ContainsKey(seatId))
                    gunDict.Remove(seatId);

                userList[seatId - 1].Remove();
                if (userDict.ContainsKey(seatId))
                    userDict.Remove(seatId);

                if (playerDict.ContainsKey(playerId))
                    playerDict.Remove(playerId);
            }

            /// <summary>
            /// Locks or unlocks shooting on every seated gun at once; empty seats are not in
            /// gunDict and are left as they are.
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

            /// <summary>
            /// Element 0 is used for special value 7 and element 1 for value 8.
            /// </summary>
            public GameObject[] specialEffectMain;
            /// <summary>
            /// The one active special kill effect; while it is non-null, OnFishStatusUpdate adds
            /// new special kills to it instead of creating another.
            /// </summary>
            public GameObject _specialobj;

        }
    }
}
