/*
 * Runs the fish-table scene: it keeps one gun view and one player-info view per seat, spawns fish
 * groups from a time-stamped target list, and routes gun, credit, kill and payout events to the
 * right seat. Init must run first. It hides every seat, registers the players already seated,
 * caches the single-fish prefabs, sets up the handlers and spawns any targets already due. Pending
 * targets wait in unspawnTarget, sorted by spawn time, and UpdateAllGroup(currentTime) spawns the
 * ones now due, swims each live group and destroys groups that have timed out. Seats are found
 * through playerDict (player id to seat) and then gunDict and userDict (seat id to view); when the
 * local player sits outside seats 1–2, the whole table is turned 180° and rebuilt. Nested
 * serializable handlers use the fish type to choose pooled payout text, coins, win indicators,
 * special-win presenters, entrance objects and sounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace MinoDex.Fish10
{
    public class PoolView : MonoBehaviour
    {
        public RouteCollection rc;//fish 路徑配置
        public GameObject seatHolder;
        
        public GameObject fishHolder;
     
        [SerializeField]
        public GunView[] gunList = null;

        [SerializeField]
        public UserInfoView[] userList = null;

        /// <summary>
        /// Indexed directly by the edge number passed to GetSpawnPosition, so it needs an entry for
        /// every edge value callers use.
        /// </summary>
        [Space(10)]
        public GameObject[] spawnPoint = null;//生成點
        /// <summary>
        /// Multi-fish group prefabs, indexed by groupId − 2 (groupId 2 uses element 0).
        /// </summary>
        [SerializeField]
        private GameObject[] groupPref;
        /// <summary>
        /// Single-fish prefabs for groupId 1. Init keys each one by the FishType of its child
        /// FishBehavior into singleGroupPrefs, so their order here does not matter.
        /// </summary>
        [SerializeField]
        private GameObject[] group1Pref;
        /// <summary>
        /// Indexed by targetType − 22 for single targets of type 22 to 99.
        /// </summary>
        [SerializeField]
        private GameObject[] specialFishPref;
        /// <summary>
        /// Only two slots are used: type 201 maps to element 0 and type 206 to element 1.
        /// </summary>
        [SerializeField]
        private GameObject[] swPref;

        [Header("Effect")]
        public GameObject coinExplosive;
        public GameObject coin;

        //fish
        private FishGameController gvc;
        private int thisPlayerId;

        [SerializeField]
        private Fish_BackgroundBehavior _bgBehavior = null;
        /// <summary>
        /// Lazily finds the scene's Fish_BackgroundBehavior on first use and caches it. If the
        /// scene has none, the field stays null and every later access searches again.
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

        [SerializeField]
        private Fish_GameAreaBehavior gameArea;
        /// <summary>
        /// True while the table and seat holder are turned −180° because the local player sits
        /// outside seats 1–2. It is passed to every group spawn and to every user view so they can
        /// lay themselves out for that orientation.
        /// </summary>
        private bool rotateC;
        public GameObject[] specialEffectMain;
        public GameObject _specialobj;

        [Header("Payout")]
        [SerializeField]
        private PayoutObjectHandler payoutObjectHandler;
        [SerializeField]
        private ObjectPool balanceBarCoinObjectPool;
        [SerializeField]
        private PayoutCoinHandler payoutCoinHandler;

        [SerializeField]
        private WinIndicatorHandler winIndicatorHandler;

        [SerializeField]
        private SpecialWinFeatureHandler specialWinFeatureHandler;

        [SerializeField]
        private FishEnteranceHandler fishEnteranceHandler;

        [SerializeField]
        private AudioHandler audioHandler;

        /// <summary>
        /// Builds the table state from scratch. It replaces the pending list and all seat
        /// dictionaries, so anything queued before is discarded. Every seated player starts out
        /// initialised as a non-local seat; the local player is only marked as its own later,
        /// through SitInSuccess.
        /// </summary>
        public void Init(FishGameController gameController, List<TargetObject> tempFishList, List<GunInfo> gunInfoList, List<SeatInfo> seatList, double curGameTime, int playerId)
        {
            gvc = gameController;
            unspawnTarget = new List<TargetObject>();//目前未生成的魚
            gunDict = new Dictionary<int, GunView>();
            userDict = new Dictionary<int, UserInfoView>();
            playerDict = new Dictionary<int, SeatInfo>();

            this.gunInfoList = gunInfoList;

            thisPlayerId = playerId;

            // Done before any spawn, because a spawn can trigger the entrance music through
            // PlayAudio, which returns silently if no sfx controller has been found yet.
            SetupAudioHandler();

            //移除未登入玩家
            for (int i = 0; i < gunList.Length; i++)
            {
                gunList[i].Remove();
                userList[i].Remove();
            }

            //其他人進來
            Dictionary<int, SeatInfo> seatInfoDict = new Dictionary<int, SeatInfo>();
            // A duplicate seatId in seatList throws here, at Add, before any seat has been
            // initialised.
            for (int i = 0; i < seatList.Count; i++)
            {
                seatInfoDict.Add(seatList[i].seatId, seatList[i]);
            }

            // Built before SpawnAllFish runs, because CheckAndSpawnGroup looks up groupId-1
            // targets in this dictionary. Two prefabs with the same FishType make the Add throw.
            singleGroupPrefs = new Dictionary<int, GameObject>();
            for (int i = 0; i < group1Pref.Length; i++)
            {
                singleGroupPrefs.Add(group1Pref[i].GetComponentInChildren<FishBehavior>().FishType, group1Pref[i]);
            }

            //登入基本資料
            if (seatList != null && seatList.Count > 0)
            {
                // seatId is 1-based, so seat 1 uses element 0 of gunList and userList. The value
                // −1 is passed in place of a local seat. Repeated seat ids or player ids throw on
                // the dictionary Adds.
                for (int i = 0; i < seatList.Count; i++)
                {
                    gunList[seatList[i].seatId - 1].Init(gunInfoList, -1, seatList[i]);
                    gunDict.Add(seatList[i].seatId, gunList[seatList[i].seatId - 1]);
                    userList[seatList[i].seatId - 1].InitPlayerInfo(seatList[i], false, rotateC);
                    userDict.Add(seatList[i].seatId, userList[seatList[i].seatId - 1]);
                    playerDict.Add(seatList[i].playerId, seatList[i]);
                }
            }

            // Both handlers must be set up before spawning. HandleFishEnterance invokes the stored
            // callback without a null check, so an entrance fired before SetupFishEnteranceHandler
            // would throw.
            specialWinFeatureHandler.Setup();
            SetupFishEnteranceHandler();

            if (tempFishList != null && tempFishList.Count > 0)
            {
                //魚群
                SpawnAllFish(tempFishList, curGameTime);
            }
        }

        /// <summary>
        /// Appends the new targets, re-sorts the whole pending list by spawnTime and then spawns
        /// whatever is already due. List.Sort is not stable, so targets that share a spawnTime may
        /// end up in any order.
        /// </summary>
        private void SpawnAllFish(List<TargetObject> targetObjectList, double curGameTime)
        {
            unspawnTarget.AddRange(targetObjectList);
            unspawnTarget.Sort((a, b) =>
            {
                return a.spawnTime.CompareTo(b.spawnTime);
            });
            CheckAndSpawnGroup(curGameTime);
        }

        /// <summary>
        /// Works only on the head of the sorted list. The loop stops at the first target that is
        /// not yet due. For example, with targets at 3.0, 5.0 and 9.0 and currentTime 6.0, the
        /// first two spawn and the target at 9.0 waits for a later call.
        /// </summary>
        private void CheckAndSpawnGroup(double currentTime)
        {
            while (unspawnTarget.Count > 0 && unspawnTarget[0].spawnTime <= currentTime)
            {
                if (unspawnTarget[0].groupId == 1)
                {
                    int targetType = unspawnTarget[0].targetInfo[0].targetType;
                    // Every type below 21 must have a prefab in singleGroupPrefs, or the
                    // dictionary lookup throws KeyNotFoundException.
                    if (targetType < 21) //一般魚 & 5倍~5000倍(類同一般魚)
                    {
                        var group = Instantiate(singleGroupPrefs[targetType]).GetComponent<GroupBehavior>();
                        group.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(group);
                    }
                    else if (targetType > 21 && targetType < 100)//特殊魚
                    {
                        // For example, type 25 takes specialFishPref[3]. After spawning, the
                        // entrance handler gets a chance to activate an object for this type and
                        // start the entrance music.
                        int arrayIndex = targetType - 22;
                        var group = Instantiate(specialFishPref[arrayIndex]).GetComponent<GroupBehavior>();
                        group.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(group);

                        if (fishEnteranceHandler != null)
                        {
                            fishEnteranceHandler.HandleFishEnterance(targetType);
                        }
                    }
                    else if (targetType > 200 && targetType < 300)//武器魚
                    {
                        // Types 201 to 299 are weapon fish. Only 201 and 206 have a prefab slot;
                        // any other type in that range is logged and dropped.
                        int arrayIndex = 0;
                        if (targetType == 201)
                        {
                            arrayIndex = 0;
                        }
                        else if (targetType == 206)
                        {
                            arrayIndex = 1;
                        }
                        else
                        {
                            Debug.LogError("Received unhandled weapon fish with id: " + targetType);
                            // The entry is removed before the continue, because continue skips the
                            // RemoveAt at the bottom of the loop. Without it, the loop would retry
                            // the same head entry forever.
                            unspawnTarget.RemoveAt(0);
                            continue;
                        }

                        var group = Instantiate(swPref[arrayIndex]).GetComponent<GroupBehavior>();
                        group.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                        groupList.Add(group);
                    }
                }
                else
                {
                    // For example, groupId 7 uses groupPref[5]. The guard below only catches
                    // indexes past the end of the array, so groupIds below 1 would still index out
                    // of range.
                    int index = unspawnTarget[0].groupId - 2;
                    if (groupPref.Length <= index)
                    {
                        Debug.LogError("Skipping generate because group prefab not exist! group index : " + (unspawnTarget[0].groupId - 2));
                        unspawnTarget.RemoveAt(0);
                        continue;
                    }

                    var group = Instantiate(groupPref[unspawnTarget[0].groupId - 2]).GetComponent<GroupBehavior>();
                    group.SpawnGroup(this, gameArea, unspawnTarget[0], currentTime, rotateC);
                    groupList.Add(group);

                    //Handle chai shen entrance
                    if (index == 34 && fishEnteranceHandler != null)
                    {
                        // Index 34 is groupId 36. That is the same group id RemoveGroup checks to
                        // stop the music, which is started here by the type-22 entrance.
                        fishEnteranceHandler.HandleFishEnterance(22);
                    }
                }

                // Also reached for groupId-1 types that match no branch (exactly 21, 100 to 200,
                // or 300 and up). Those entries are dropped without spawning anything.
                unspawnTarget.RemoveAt(0);
            }
        }

        /// <summary>
        /// The local player's own sit-in chooses the table orientation: seats 1 and 2 keep it
        /// upright and any other seat turns it −180°. A change of orientation clears and rebuilds
        /// every seat from playerDict. Another player sitting down only fills that one seat.
        /// </summary>
        public void SitInSuccess(SeatInfo seatInfo, int playerSeat)
        {
            // The player is added first so that the rebuild loops below also cover the local
            // player. A player id that is already present makes this Add throw.
            playerDict.Add(seatInfo.playerId, seatInfo);

            if (seatInfo.playerId == thisPlayerId)
            {
                if (seatInfo.seatId == 1 || seatInfo.seatId == 2)
                {
                    // Passing this pool view, rather than a seat number, marks this gun as the
                    // local player's own.
                    gunList[seatInfo.seatId - 1].Init(gunInfoList, this, seatInfo);
                    gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                    userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, true, rotateC);
                    userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);

                    // Gives the background the world position of the local gun.
                    bgBehavior.SetPlayerLocator(gunList[seatInfo.seatId - 1].transform.position);

                    //如果登入成功後，自己的位置是2，則轉正
                    if (rotateC == true)
                    {
                        // Reached when the table was turned earlier and the local seat is now 1 or
                        // 2. The flip is undone and every seat is laid out again upright.
                        this.gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
                        seatHolder.transform.eulerAngles = new Vector3(0, 0, 0);
                        rotateC = false;
                        // The dictionaries are cleared because the rebuild below Adds every seat
                        // again, and re-adding an existing key would throw.
                        gunDict.Clear();
                        userDict.Clear();
                        foreach (var v in userList)
                        {
                            // Every user view is reset for the new orientation, including views
                            // for seats that are empty now.
                            v.Reset(rotateC);
                        }
                        /*重新generator */
                        foreach (var s in playerDict)
                        {
                            // Other players' guns are given the local player's seat id. The local
                            // player's own gun is given this pool view instead.
                            if (s.Key != seatInfo.playerId)
                            {
                                gunList[s.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, s.Value);
                                userList[s.Value.seatId - 1].InitPlayerInfo(s.Value, false, rotateC);
                            }
                            else
                            {
                                gunList[s.Value.seatId-1].Init(gunInfoList, this, s.Value);
                                userList[s.Value.seatId-1].InitPlayerInfo(s.Value, true, rotateC);

                                // Reads the backing field directly. The property access a few
                                // lines above has already filled it.
                                _bgBehavior.SetPlayerLocator(gunList[s.Value.seatId - 1].transform.position);
                            }

                            gunDict.Add(s.Value.seatId, gunList[s.Value.seatId - 1]);
                            userDict.Add(s.Value.seatId, userList[s.Value.seatId - 1]);
                        }
                    }
                }
                else
                {
                    // The local player sits outside seats 1–2, so the table and seat holder are
                    // turned −180°. Every occupied seat is then rebuilt in the same way as the
                    // branch above.
                    this.gameObject.transform.eulerAngles = new Vector3(0, 0, -180);
                    seatHolder.transform.eulerAngles = new Vector3(0, 0, -180);
                    rotateC = true;
                    gunDict.Clear();
                    userDict.Clear();
                    foreach (var v in userList)
                    {
                        v.Reset(rotateC);
                    }
                    /*重新generator */
                    foreach (var s in playerDict)
                    {
                        if (s.Key != seatInfo.playerId)
                        {
                            gunList[s.Value.seatId - 1].Init(gunInfoList, seatInfo.seatId, s.Value);
                            userList[s.Value.seatId - 1].InitPlayerInfo(s.Value, false, rotateC);
                        }
                        else
                        {
                            gunList[s.Value.seatId-1].Init(gunInfoList, this, s.Value);
                            userList[s.Value.seatId-1].InitPlayerInfo(s.Value, true, rotateC);

                            bgBehavior.SetPlayerLocator(gunList[s.Value.seatId - 1].transform.position);
                        }

                        gunDict.Add(s.Value.seatId, gunList[s.Value.seatId - 1]);
                        userDict.Add(s.Value.seatId, userList[s.Value.seatId - 1]);
                    }
                }
            }
            else
            {
                // Another player sat down. Only that seat is filled, using the current rotateC. A
                // seat that is already in gunDict or userDict makes the Adds throw.
                gunList[seatInfo.seatId - 1].Init(gunInfoList, seatInfo.seatId, seatInfo);
                gunDict.Add(seatInfo.seatId, gunList[seatInfo.seatId - 1]);
                userList[seatInfo.seatId - 1].InitPlayerInfo(seatInfo, false, rotateC);
                userDict.Add(seatInfo.seatId, userList[seatInfo.seatId - 1]);
            }
        }

        /// <summary>
        /// Odd edges return the spawn point's local y and even edges return its local x. For
        /// example, edge 1 gives spawnPoint[1].y and edge 2 gives spawnPoint[2].x.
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
        /// This method and the next few only forward to the game controller. gvc is set in Init, so
        /// they need Init to have run first.
        /// </summary>
        public void CheckNextGun()
        {
            gvc.CheckNextGun();
        }

        /// <summary>
        /// playerId must already be in playerDict, or the indexer throws. A known player whose seat
        /// has no gun is ignored.
        /// </summary>
        public void UpdateBetAmount(int playerId, int betAmount)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                gunDict[playerDict[playerId].seatId].UpdateBetAmount(betAmount);
            }
        }

        /// <summary>
        /// Scans every user view rather than a dictionary, and updates each view whose playerId
        /// matches.
        /// </summary>
        public void UpdatePlayerCredit(int playerId, double credit)
        {
            foreach (var v in userList)
            {
                if (v.playerId == playerId)
                {
                    v.UpdatePlayerCredit(credit, true);
                }
            }
        }

        public int PlayerChangeBetAmount(int changeValue)
        {
            return gvc.PlayerChangeBetAmount(changeValue);
        }

        public void PlayerChangeWeapon()
        {
            gvc.PlayerChangeWeapon();
        }

        /// <summary>
        /// Starts a new round. Fish registrations are dropped and bullets disposed, the pending
        /// list is emptied, and the new targets are queued and spawned up to curGameTime. groupList
        /// is not cleared here.
        /// </summary>
        public void RoundUpdate(List<TargetObject> fishList, Game curGame)
        {
            ResetDict();//清空目前場景
            unspawnTarget = new List<TargetObject>();

            //魚群
            if (fishList != null)
            {
                SpawnAllFish(fishList, curGame.curGameTime);
            }
        }

        /// <summary>
        /// Only queues and re-sorts the new targets. They spawn on the next CheckAndSpawnGroup,
        /// which runs through UpdateAllGroup.
        /// </summary>
        public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame)
        {
            if (fishList != null && fishList.Count > 0)
            {
                unspawnTarget.AddRange(fishList);
                unspawnTarget.Sort((a, b) =>
                {
                    return a.spawnTime.CompareTo(b.spawnTime);
                });
            }
        }

        /// <summary>
        /// Type 22 is the fish whose entrance starts the music through
        /// HandleOnFishEneranceTriggered, so its exit stops that music again.
        /// </summary>
        public void NotifyFishExitGameArea(FishBehavior fish)
        {
            //Trigger stop music with chai shen
            if (fish.FishType == 22)
            {
                audioHandler.StopChaiShenBGM();
            }
        }

        /// <summary>
        /// The first registration for an id wins, and later duplicates are ignored. Nothing is
        /// registered if fishDict is null.
        /// </summary>
        public void AddFish(int id, FishBehavior fish)
        {
            if (fishDict != null && !fishDict.ContainsKey(id))
            {
                fishDict.Add(id, fish);
            }
        }

        /// <summary>
        /// Replaces fishDict with a new, empty dictionary and tells every seated gun to dispose of
        /// its bullets.
        /// </summary>
        public void ResetDict()
        {
            fishDict = new Dictionary<int, FishBehavior>();

            if (gunDict != null)
            {
                foreach (var v in gunDict.Values)
                {
                    v.DisposeBullet();
                }
            }
        }

        /// <summary>
        /// Ignores groups that are not tracked. That includes groups dropped by CleanPool, which
        /// are therefore not destroyed here.
        /// </summary>
        public void RemoveGroup(GroupBehavior gb)
        {
            if (groupList.Contains(gb))
            {
                if(gb.group.groupId == 36)
                {
                    //Trigger for chai shen turning off audio
                    audioHandler.StopChaiShenBGM();
                }

                groupList.Remove(gb);
                Destroy(gb.gameObject);

            }
        }

        /// <summary>
        /// Applies kill results coming from one player's weapon. For each target reported as dead
        /// that is still registered, it plays the death sound (local player only), runs the fish's
        /// Death, shows a win indicator at the shooter's gun and then unregisters the fish. Targets
        /// that are unknown or still alive are skipped, so a repeated death report has effect only
        /// once.
        /// </summary>
        public void OnFishStatusUpdate(int playerId, int weaponId, double credit, TargetObject.TargetInfo[] fishStatusList)
        {
            // playerId must be in playerDict, or this throws. Updates for a player whose seat has
            // no gun are ignored completely.
            if (!gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                return;
            }

            if (fishStatusList.Length > 0)
            {
                int count = fishStatusList[0].specialParam.AsArray.Count;
            }

            for (int i = 0; i < fishStatusList.Length; i++)
            {
                if (fishDict.ContainsKey(fishStatusList[i].targetId) && fishStatusList[i].isAlive == false)
                {
                    // Sounds are played only for the local player's kills. Other players' kills
                    // are still shown on screen.
                    if (playerId == thisPlayerId)
                    {
                        audioHandler.PlayFishDeath(fishStatusList[i].targetType);
                    }

                    // The id stays registered with a null entry if the fish object was destroyed.
                    // Death and the indicator are then skipped, but the id is still removed below.
                    if (fishDict[fishStatusList[i].targetId] != null)
                    {
                        fishDict[fishStatusList[i].targetId].Death(playerId, fishStatusList[i]);

                        var gv = GetGunView(playerId);
                        if (gv != null)
                        {
                            // SpawnWinIndicator returns false when no pool lists this fish type.
                            // In that case no indicator appears and no sound plays.
                            if (winIndicatorHandler.SpawnWinIndicator(fishStatusList[i].payout, fishStatusList[i].targetType, gv.GetWinIndicatorPos()))
                            {
                                //If a win indicator was shown then play sfx
                                if (playerId == thisPlayerId)
                                {
                                    audioHandler.PlayAudio(AudioHandler.AudioType.WinIndicator);
                                }
                            }
                        }
                    }

                    // The fish is removed even when its entry was null, so a later report for the
                    // same target is ignored.
                    fishDict.Remove(fishStatusList[i].targetId);
                }
            }
        }

        /// <summary>
        /// Per-tick driver: it spawns every target due by curGameTime, then advances each live
        /// group. SwimGroup returning true means the group has timed out.
        /// </summary>
        public void UpdateAllGroup(double curGameTime)
        {
            CheckAndSpawnGroup(curGameTime);
            if (groupList != null)
            {
                // Timed-out groups are collected first and removed after the loop. RemoveGroup
                // takes them out of groupList, and doing that inside the foreach would throw
                // InvalidOperationException.
                List<GroupBehavior> sg = new List<GroupBehavior>();
                foreach (var v in groupList)
                {
                    if (v.SwimGroup(curGameTime))
                    {
                        sg.Add(v);
                    }
                }

                while (sg.Count > 0)
                {
                    sg[0].NotifyGroupTimeOut();
                    RemoveGroup(sg[0]);
                    sg.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Asks every live group to speed up its movement; null entries are skipped.
        /// </summary>
        public void EndGameGroup()
        {
            if (groupList != null)
            {
                foreach (var v in groupList)
                {
                    if (v != null)
                    {
                        v.SpeedUpGroupPosition();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the game area and switches the background, then forgets every group.
        /// UpdateAllGroup no longer moves or times out those groups, and RemoveGroup ignores them.
        /// </summary>
        public void CleanPool()
        {
            gameArea.ResetType();
            bgBehavior.ChangeBackground();

            groupList.Clear();
        }

        /// <summary>
        /// These methods only forward the local player's own hits and gun events to the controller.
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
        /// gunSeatNum is used directly as the gunDict key, so it must use the same 1-based seat
        /// numbering as SeatInfo.seatId.
        /// </summary>
        public void UpdateAllGunMove(GunMove gunMove)
        {
            if (gunDict.ContainsKey(gunMove.gunSeatNum))
            {
                gunDict[gunMove.gunSeatNum].UpdateThisGunPosition(gunMove);
            }
        }

        /// <summary>
        /// Other players' shots fire a bullet from their gun. The local player's own shot takes the
        /// PressFireButton path instead.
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
        /// Unknown players and players whose seat has no gun are ignored.
        /// </summary>
        public void UpdateAllGunType(GunTypeChanged gunChanged)
        {
            if (playerDict.ContainsKey(gunChanged.playerId) && gunDict.ContainsKey(playerDict[gunChanged.playerId].seatId))
            {
                gunDict[playerDict[gunChanged.playerId].seatId].UpdateThisGunType(gunChanged);
            }
        }

        /// <summary>
        /// 重連時接收自己的shoot狀態
        /// </summary>
        public void ReceiveOwnGunShoot(GunShoot gunShoot)
        {
            // The documented reconnect case: it replays the shot through the gun's fire-button
            // path rather than through ThisGunFireBullet.
            if (playerDict.ContainsKey(gunShoot.playerId) && gunDict.ContainsKey(playerDict[gunShoot.playerId].seatId))
            {
                gunDict[playerDict[gunShoot.playerId].seatId].PressFireButton(gunShoot);
            }
        }

        /// <summary>
        /// Throws if playerId is not in playerDict. Returns null if the player's seat has no gun in
        /// gunDict.
        /// </summary>
        public GunView GetGunView(int playerId)
        {
            if (gunDict.ContainsKey(playerDict[playerId].seatId))
            {
                return gunDict[playerDict[playerId].seatId];
            }
            return null;
        }

        /// <summary>
        /// Returns the serialized array itself, which includes hidden seats that are not in
        /// gunDict.
        /// </summary>
        public GunView[] GetGunViews()
        {
            return gunList;
        }

        public int ThisPlayerId
        {
            get { return thisPlayerId; }
        }

        /// <summary>
        /// seatId values of 0 or below are ignored. Otherwise the seat's gun and user views are
        /// hidden and the seat and player entries are removed; entries that are missing are
        /// skipped.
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
        /// 設定所有玩家shoot狀態鎖
        /// </summary>
        /// <param name="condition">開啟或關閉，True = Shoot Lock</param>
        public void PlayerShootStatus(bool condition)
        {
            // Sets the same lock on every seated gun, the local one included. Hidden seats that
            // are not in gunDict are left unchanged.
            if (gunDict != null)
            {
                foreach (var v in gunDict.Values)
                {
                    v.ShootLocked = condition;
                }
            }
        }

        /// <summary>
        /// Gets a pooled payout text object from the "own" or "others" variant for this fish type.
        /// It returns null if none is found or the object lacks PayoutObject. On success it
        /// schedules the delayed balance-bar coin and returns the text together with the coin
        /// pool's acquire and dispose delegates.
        /// </summary>
        public PayoutGenerateInfo ReturnPayoutText(int playerId, int fishId)
        {
            bool isOwn = playerId == thisPlayerId;
            GameObject generatedText = payoutObjectHandler.GetPayoutObject(isOwn, fishId);
            if (generatedText == null || generatedText.GetComponent<PayoutObject>() == null)
            {
                return null;
            }

            var gunView = GetGunView(playerId);
            if (gunView != null)
            {
                // The coin effect is scheduled only when the player has a seated gun, because the
                // coin's target position comes from that gun's balance bar.
                StartCoroutine(CoroutinePostPayoutCoinEffect(gunView.GetBalanceBarCoinPos()));
            }

            return new PayoutGenerateInfo(
                generatedText.GetComponent<PayoutObject>(),
                payoutCoinHandler.AcquireCoinObject,
                payoutCoinHandler.DisposeCoinObject
                );
        }

        /// <summary>
        /// After 1.3 seconds it takes a coin from the balance-bar pool, places it at the given
        /// position with unit scale and plays the coin-jump sound. The coroutine runs on this
        /// component, so Unity stops it if the component's GameObject is deactivated or destroyed
        /// first.
        /// </summary>
        private IEnumerator CoroutinePostPayoutCoinEffect(Vector3 targetPos)
        {
            yield return new WaitForSeconds(1.3f);
            GameObject coin = balanceBarCoinObjectPool.Acquire();
            coin.transform.position = targetPos;
            coin.transform.localScale = Vector3.one;
            audioHandler.PlayAudio(AudioHandler.AudioType.CoinJump);
        }

        /// <summary>
        /// The local player's special wins run the full presentation. Other players' wins only show
        /// a pooled amount label at their win-indicator position.
        /// </summary>
        public void HandleSpecialWin(int playerId, TargetObject.TargetInfo deathFishInfo)
        {
            if(thisPlayerId == playerId)
            {
                ExecuteSpecialWinPresentation(deathFishInfo);
            }
            else
            {
                // GetGunView(playerId) must not return null here, because its result is used
                // without a check.
                specialWinFeatureHandler.ExecuteNonSelfPresentation(deathFishInfo.targetType, deathFishInfo.payout, GetGunView(playerId).GetWinIndicatorPos());
            }
        }

        private void ExecuteSpecialWinPresentation(TargetObject.TargetInfo deathFishInfo)
        {
            // The local gun's controls stay locked until the presenter invokes the completion
            // callback. If no presenter matches the fish type, that callback is never called.
            GetGunView(thisPlayerId).isControlLocked = true;
            specialWinFeatureHandler.ExecutePresentation(deathFishInfo.targetType, GetGunView(thisPlayerId).BetValue, deathFishInfo.payout, ()=> {
                GetGunView(thisPlayerId).isControlLocked = false;
            });
        }

        private void Update()
        {
        }

        /// <summary>
        /// Pending targets, kept sorted ascending by spawnTime so CheckAndSpawnGroup only needs to
        /// look at the head.
        /// </summary>
        private List<GunInfo> gunInfoList = new List<GunInfo>();
        private List<TargetObject> unspawnTarget = new List<TargetObject>();//等待生成
        /// <summary>
        /// Groups that are currently alive. They are added when spawned and removed by RemoveGroup
        /// or dropped all at once by CleanPool.
        /// </summary>
        private List<GroupBehavior> groupList = new List<GroupBehavior>();//關卡內所有生成的魚群

        //關卡內玩家的砲台
        private Dictionary<int, GunView> gunDict = new Dictionary<int, GunView>();//關卡內砲台
        public Dictionary<int, UserInfoView> userDict = new Dictionary<int, UserInfoView>();//關卡內玩家資訊
        public Dictionary<int, SeatInfo> playerDict = new Dictionary<int, SeatInfo>();//關卡內所有玩家
        private Dictionary<int, FishBehavior> fishDict = new Dictionary<int, FishBehavior>();

        //Cached by init
        private Dictionary<int, GameObject> singleGroupPrefs = new Dictionary<int, GameObject>();

        void SetupFishEnteranceHandler()
        {
            fishEnteranceHandler.Setup(HandleOnFishEneranceTriggered);
        }

        /// <summary>
        /// The fishType argument is ignored. Every entrance that matches a configured entry plays
        /// the same BGM_ChaiShen track.
        /// </summary>
        void HandleOnFishEneranceTriggered(int fishType)
        {
            audioHandler.PlayAudio(AudioHandler.AudioType.BGM_ChaiShen);
        }

        void SetupAudioHandler()
        {
            audioHandler.Setup();
        }

        void PlayAudio(AudioHandler.AudioType sfxType)
        {
            audioHandler.PlayAudio(sfxType);
        }

        /// <summary>
        /// Chooses the payout-text pool by variant (own or others) and then by fish type.
        /// </summary>
        [Serializable]
        public class PayoutObjectHandler
        {
            [SerializeField]
            private VariantProperties[] variantProperties;

            public GameObject GetPayoutObject(bool isOwn, int targetFishType)
            {
                Variant targetVariant = isOwn ? Variant.Own : Variant.Others;

                // Variants are tried in array order, and the first non-null object wins. A
                // matching variant with a fallback pool always returns an object, so any later
                // entries for the same variant are never consulted.
                for (int i = 0; i < variantProperties.Length; i++)
                {
                    if (variantProperties[i].TargetVariant == targetVariant)
                    {
                        var outValue = variantProperties[i].GetObject(targetFishType);
                        if (outValue != null)
                        {
                            return outValue;
                        }
                    }
                }

                // Reached only when no matching variant produced an object; the caller then
                // receives null.
                Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "PayoutTextPrefabHandler", "GetPayoutPrefab", "varaintProperties", "cant find prop match with fish type - " + targetFishType));
                return null;
            }

            public enum Variant
            {
                Own,
                Others
            }

            [Serializable]
            public class VariantProperties
            {
                public Variant TargetVariant
                {
                    get { return targetVariant; }
                }

                [SerializeField]
                private Variant targetVariant;

                [SerializeField]
                private PoolProperties[] poolProperties;

                [SerializeField]
                private ObjectPool fallbackPool;

                /// <summary>
                /// Returns an object from the first pool whose fishTypes list the type. Only if
                /// none does is the fallback pool used, and null is returned only when there is no
                /// fallback.
                /// </summary>
                public GameObject GetObject(int targetFishType)
                {
                    for (int i = 0; i < poolProperties.Length; i++)
                    {
                        var outValue = poolProperties[i].GetObject(targetFishType);
                        if (outValue != null)
                        {
                            return outValue;
                        }
                    }

                    if(fallbackPool != null)
                    {
                        return fallbackPool.Acquire();
                    }

                    return null;
                }

                [Serializable]
                public class PoolProperties
                {
                    [SerializeField]
                    private int[] fishTypes;

                    [SerializeField]
                    private ObjectPool objectPool;

                    /// <summary>
                    /// The first listed match acquires from this entry's pool. Null means the type
                    /// is not listed here.
                    /// </summary>
                    public GameObject GetObject(int targetFishId)
                    {
                        for (int i = 0; i < fishTypes.Length; i++)
                        {
                            if (fishTypes[i] == targetFishId)
                            {
                                return objectPool.Acquire();
                            }
                        }

                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the payout coin pool. Its two methods are handed out as delegates in
        /// PayoutGenerateInfo.
        /// </summary>
        [Serializable]
        public class PayoutCoinHandler
        {
            [SerializeField]
            private ObjectPool coinPool;

            public GameObject AcquireCoinObject()
            {
                return coinPool.Acquire();
            }

            public void DisposeCoinObject(PayoutCoin coinObject)
            {
                coinPool.Dispose(coinObject.gameObject);
            }
        }

        [Serializable]
        public class WinIndicatorHandler
        {
            [SerializeField]
            private PoolProperties[] poolProperties;

            /// <summary>
            /// Places a pooled indicator for this fish type at the given position and writes the
            /// amount into its first child Text, if it has one. For example, 150 shows as "150" and
            /// 12.5 as "12.5". It returns false when no pool lists the type.
            /// </summary>
            public bool SpawnWinIndicator(double winAmount, int targetFishType, Vector3 position)
            {
                var wiObject = GetObjectFromPoolProperties(targetFishType);
                if (wiObject != null)
                {
                    wiObject.transform.position = position;
                    if (wiObject.GetComponentInChildren<Text>() != null)
                    {
                        wiObject.GetComponentInChildren<Text>().text = winAmount.ToString();
                    }
                }

                return wiObject != null;
            }

            /// <summary>
            /// Pools are tried in array order, and the first one that lists the type supplies the
            /// object.
            /// </summary>
            private GameObject GetObjectFromPoolProperties(int targetFishType)
            {
                for (int i = 0; i < poolProperties.Length; i++)
                {
                    var outValue = poolProperties[i].GetObject(targetFishType);
                    if (outValue != null)
                    {
                        return outValue;
                    }
                }

                return null;
            }

            [Serializable]
            public class PoolProperties
            {
                [SerializeField]
                private int[] fishTypes;

                [SerializeField]
                private ObjectPool objectPool;

                /// <summary>
                /// Acquires from this pool on the first match in fishTypes, and returns null when
                /// the type is not listed.
                /// </summary>
                public GameObject GetObject(int targetFishType)
                {
                    for (int i = 0; i < fishTypes.Length; i++)
                    {
                        if (fishTypes[i] == targetFishType)
                        {
                            return objectPool.Acquire();
                        }
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Pairs fish types with special-win presenters and with pools of labels that show other
        /// players' wins.
        /// </summary>
        [Serializable]
        public class SpecialWinFeatureHandler
        {
            [SerializeField]
            private FeatureProperties[] featureProperties;

            public void Setup()
            {
                for (int i = 0; i < featureProperties.Length; i++)
                {
                    featureProperties[i].presenter.Setup();
                }
            }

            /// <summary>
            /// Every entry bound to the fish type runs, not just the first. Each one receives the
            /// same completion callback.
            /// </summary>
            public void ExecutePresentation(int fishType, int betAmount, double winAmount, Action onCompletedCallback)
            {
                for (int i = 0; i < featureProperties.Length; i++)
                {
                    if (featureProperties[i].bindedFishType == fishType)
                    {
                        featureProperties[i].presenter.ExecutePresentation(betAmount, winAmount, onCompletedCallback);
                    }
                }
            }

            public void ExecuteNonSelfPresentation(int fishType, double winAmount, Vector3 targetPosition)
            {
                for (int i = 0; i < featureProperties.Length; i++)
                {
                    if (featureProperties[i].bindedFishType == fishType)
                    {
                        // The acquired label must have a child Text, or the line that sets the
                        // amount throws. The amount is cast to int, so 1234.9 shows as "1234".
                        var go = featureProperties[i].nonSelfPresentObjectPool.Acquire();
                        go.transform.localScale = Vector3.one;
                        go.GetComponentInChildren<Text>().text = ((int)winAmount).ToString();
                        go.transform.position = targetPosition;
                    }
                }
            }

            [Serializable]
            public class FeatureProperties
            {
                public int bindedFishType;
                public SpecialWinPresenter presenter;
                public ObjectPool nonSelfPresentObjectPool;
            }
        }

        /// <summary>
        /// Activates a configured scene object when a target of a matching fish type spawns, then
        /// reports the type through the stored callback.
        /// </summary>
        [Serializable]
        public class FishEnteranceHandler
        {
            [SerializeField]
            private EnteranceProperties[] properties;

            private Action<int> onFishEteranceTriggered;

            /// <summary>
            /// Must be called before HandleFishEnterance runs, because the stored callback is
            /// invoked without a null check.
            /// </summary>
            public void Setup(Action<int> onFishEteranceTriggered)
            {
                this.onFishEteranceTriggered = onFishEteranceTriggered;
            }

            public void HandleFishEnterance(int fishType)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    if (properties[i].fishType == fishType)
                    {
                        properties[i].objectToActive.SetActive(true);
                        // Only the first entry for the type is used. Types with no entry neither
                        // activate anything nor fire the callback.
                        onFishEteranceTriggered.Invoke(fishType);
                        return;
                    }
                }
            }

            [Serializable]
            public class EnteranceProperties
            {
                public int fishType;
                public GameObject objectToActive;
            }
        }

        [Serializable]
        public class AudioHandler
        {
            [SerializeField]
            private FishMusicController musicController;

            [SerializeField]
            private FishSfxController sfxController;

            [SerializeField]
            private FishDeathProperties[] fishDeathProperties;

            /// <summary>
            /// Values up to CoinJump are sound effects and run through sfxController. BGM_ChaiShen
            /// runs through musicController.
            /// </summary>
            public enum AudioType
            {
                FishDeath_Low,
                FishDeath_Mid,
                FishDeath_High,
                FishDeath_Ultra,
                WinIndicator,
                CoinJump,
                BGM_ChaiShen = 101
            }

            /// <summary>
            /// Only the sfx controller is searched for in the scene; the music controller must be
            /// assigned in the inspector.
            /// </summary>
            public void Setup()
            {
                if(sfxController == null) { sfxController = FindObjectOfType<FishSfxController>(); }
            }

            /// <summary>
            /// Plays the effect of the first entry whose fishIds contain the type. Types that are
            /// not listed play nothing.
            /// </summary>
            public void PlayFishDeath(int targetFishType)
            {
                for (int i = 0; i < fishDeathProperties.Length; i++)
                {
                    for (int j = 0; j < fishDeathProperties[i].fishIds.Length; j++)
                    {
                        if(fishDeathProperties[i].fishIds[j] == targetFishType)
                        {
                            PlayAudio(fishDeathProperties[i].sfxType);
                            return;
                        }
                    }
                }
            }

            public void PlayAudio(AudioType audioType)
            {
                // If either controller is missing, nothing plays, sound effects included.
                if(sfxController == null || musicController == null) { return; }

                switch (audioType)
                {
                    case AudioType.FishDeath_Low:
                        sfxController.PlayLowFish();
                        break;
                    case AudioType.FishDeath_Mid:
                        sfxController.PlayMidFish();
                        break;
                    case AudioType.FishDeath_High:
                        sfxController.PlayHighFish();
                        break;
                    case AudioType.FishDeath_Ultra:
                        sfxController.PlayUltraFish();
                        break;
                    case AudioType.WinIndicator:
                        sfxController.PlayWinIndicator();
                        break;
                    case AudioType.CoinJump:
                        sfxController.PlayCoinJump();
                        break;
                    case AudioType.BGM_ChaiShen:
                        musicController.PlayChaiShenBgm();
                        break;
                }
            }

            public void StopChaiShenBGM()
            {
                musicController.StopChaiShenBGM();
            }

            [Serializable]
            public class FishDeathProperties
            {
                public int[] fishIds;
                public AudioType sfxType;
            }
        }

        /// <summary>
        /// Bundles the payout text component with the coin pool's acquire and dispose methods,
        /// bound to the pool view's PayoutCoinHandler instance.
        /// </summary>
        public class PayoutGenerateInfo
        {
            public PayoutObject payoutObject;
            public GameObjectAcquireFunction coinSpawnAction;
            public Action<PayoutCoin> coinDisposeAction;

            public PayoutGenerateInfo(PayoutObject payoutObject, GameObjectAcquireFunction coinSpawnAction, Action<PayoutCoin> coinDisposeAction)
            {
                this.payoutObject = payoutObject;
                this.coinSpawnAction = coinSpawnAction;
                this.coinDisposeAction = coinDisposeAction;
            }
        }
    }
}
