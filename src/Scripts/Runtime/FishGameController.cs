/*
 * Runs the client side of a fish-shooting round. It registers itself with a FishDataManager found
 * in the scene, and sends the player's own actions (bet, gun move, shoot, gun type) to that
 * manager. Server callbacks arriving through the overrides are passed on to pv, fv or ev. While
 * gameStart is set, Update advances fv's clock each frame, shows the map-change warning near the
 * end, and calls EndGame once curGame.maxGameTime is reached. A stun pauses those checks for ten
 * seconds. InitGame or OnGameRoundUpdate must supply curGame before Update reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GSLibrary.Common.Connection;
using System.Linq;
using System;
namespace MinoDex.Fish9
{
public class FishGameController : Fish_ArcadeGameController {

    [SerializeField]
    private PoolView pv;

    [SerializeField]
    private FrameView fv;

    [SerializeField]
    private Fish_ErrorView ev;

    /// <summary>
    /// Set in Start, and stays null when the scene has no FishDataManager.
    /// </summary>
    private FishDataManager fishingDataManager;

    /// <summary>
    /// Gates all per-frame work in Update. StartGame sets it, and Update clears it when the round
    /// time runs out.
    /// </summary>
    private bool gameStart;

    int playerId;

    Game curGame;

    /// <summary>
    /// CheckNextGun consumes this queue front-first, one entry per call.
    /// </summary>
    private List<GunTypeChanged> pendingGunList = new List<GunTypeChanged>();

    public GameObject reconnectObj;

    public GameObject changeMapMessage;

    private bool isStun;

    /// <summary>
    /// Seconds left in the current stun. Update counts it down only while isStun is true.
    /// </summary>
    private float stunTime = 10;

    private void Start()
    {

        FishGameInfo.Init();
        fishingDataManager = FindObjectOfType<FishDataManager>();

        if (fishingDataManager != null)
        {
            // Registers only when this object is at the root or is a child of an object named
            // "Game".
            if(transform.parent == null || transform.parent.gameObject.name == "Game")
            {
                fishingDataManager.Register(this);
            }
        }
    }

    public void DisconnectBackLobby(){
        if(ev != null){
            ev.ShowDisconnect();
        }
    }

    public void Disconnect(){
        if(reconnectObj != null){
            reconnectObj.SetActive(true);
        }
    }

    public void InitGame(MinoDex.Fish9.Game game, List<TargetObject> fishList, List<SeatInfo> seatInfoList, int playerId ){
        if(reconnectObj != null){
            reconnectObj.SetActive(false);
        }

        var bg = FindObjectOfType<Fish_BackgroundBehavior>();

        // Seconds left out of a 300-second span. For example, curGameTime 120 gives a delay of
        // 180; anything past 300 is clamped to 0, so no title is scheduled.
        float delay = (float)(300 - game.curGameTime);
        if(delay < 0){
            delay = 0;
        }
        bg.CheckBackground(game.mapId, delay);
        pv.PlayerShootStatus(false);
        List<GunInfo> gunInfoList = new List<GunInfo>();
        // Four fixed entries are rebuilt on every init, and ids 3 and 4 share the name "VipGun".
        gunInfoList.Add(new GunInfo(1, "NormalGun", 0.25f, 1));
        gunInfoList.Add(new GunInfo(2, "SpecialGun", 0.1f, 2));
        gunInfoList.Add(new GunInfo(3, "VipGun", 0.1f, 3));
        gunInfoList.Add(new GunInfo(4, "VipGun", 0.1f, 4));
        pv.Init(this, fishList, gunInfoList , seatInfoList, game.curGameTime, playerId);
        this.playerId = playerId;

        fv.Init(game);
        Debug.Log("Init Game Fish Number : " + fishList.Count);
        // The clock starts only when roundId is at least 0; otherwise curGame keeps its previous
        // value. Update reads curGame on the next frame, after it has been assigned.
        if(game.roundId > -1){
            StartGame();
            curGame = game;
        }
    }
    void Update()
    {
        if(gameStart)
        {

            fv.SetCurTime(Time.deltaTime);
            if(!isStun){
                // For example, with maxGameTime 300 and curTime 296, the gap is 4, so the warning
                // shows and shooting status is set to true on every remaining frame.
                if((curGame.maxGameTime - fv.curTime) <= 5){
                    changeMapMessage.SetActive(true);
                    pv.PlayerShootStatus(true);
                }else{
                    changeMapMessage.SetActive(false);
                }

                // The cast truncates, so 299.9 still counts as 299 and the round ends only at
                // 300.0. Clearing gameStart first makes EndGame run once.
                if((int)fv.curTime >= curGame.maxGameTime){
                    gameStart = false;
                    EndGame();

                }else{
                    pv.UpdateAllGroup(fv.curTime, curGame.statusSustainTime);
                }
            }else{
                // fv's clock keeps advancing during a stun, but the warning, end check and group
                // updates are skipped until the countdown expires.
                stunTime -= Time.deltaTime;
                if(stunTime <= 0){
                    isStun = false;
                }
            }

        }
    }

    /// <summary>
    /// A repeated call restarts the full 10-second countdown rather than adding to it.
    /// </summary>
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

    public long UpdateSlashGunShoot(GunShoot gunShoot)
    {
        return fishingDataManager.UpdateSlashGun(gunShoot);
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

    public void UpdateAllGunShoot(GunShoot gunShoot)
    {
        // Skips this player's own shots here; UpdateOwnShoot forwards them to pv without the
        // filter.
        if(playerId == gunShoot.playerId){
            return;
        }
        pv.UpdateAllGunShoot(gunShoot);
    }

    public void UpdateOwnShoot(GunShoot gunShoot){
        pv.UpdateAllGunShoot(gunShoot);
    }

    public void UpdateAllGunType(GunTypeChanged gunChanged)
    {
        // Gun changes carrying type -1 are dropped.
        if(gunChanged.gunType == -1) return;
        if(gunChanged.playerId != playerId)
        {
            pv.UpdateAllGunType(gunChanged);
        }else{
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
        // Only round 2 triggers the music switch, the background switch animation, the game-area
        // reset and the pv reset.
        if(roundNum == 2){
            var soundController = FindObjectOfType<FishMusicController>();
            if(soundController != null){
                StartCoroutine(soundController.PlaySwitchMusic());
            }

            FindObjectOfType<Fish_BackgroundBehavior>().ChangeBackground();
            FindObjectOfType<Fish_GameAreaBehavior>().ResetType();
            pv.ResetDict();
            pv.PlayerShootStatus(true);
        }
    }

    public void ReceiveSpecialWeapon(long shootId, int weaponType, bool isOwnSw)    //Please refer to SpecialWeaponType.cs
    {

    }

    public void ReceiveSitInFail(int status)    //1 - Backend error, 2 - Table full, 3 - Seat occupied
    {
        if (status == 1)
        {
            ev.Show("An error occurred while joining table. Please try again.");
        }
        else if(status == 2)
        {
            ev.Show("Sit In Fail - Table Full");
        }
    }

    /// <summary>
    /// The following empty overrides make these base-class callbacks no-ops for this controller.
    /// </summary>
    public override void OnReceiveSystemConnected(Int64 id, string username, double credit, string dateTime, int avatarId, int baseCurrType, double baseCurrRate, int playerCurrType, double playerCurrRate, string countryCode){}

    public override void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState) { }

    public override void OnPlayerCreditUpdate(double credit) { }

    public override void OnReceiveTablePlayerLeave(int seatId, int playerId, int status) {
        pv.OnReceiveTablePlayerLeave( playerId, seatId, status);
    }

    public override void OnUpdateServerRespondTime(double range) { }

    public override void OnReceiveSystemMaintenance(int type, string message, string fromDate, string toDate) { }

    public override void OnReceiveJoinTableReject(string errorMsg){

        ev.Show("An error occurred while joining the table. Please try again.");
    }

    public override void OnReceiveTableSitError(string message) {
        ev.Show("An error occurred while sitting the table. Please try again.");
    }

    public override void OnRecieveTableKick() {
        ev.Show("You have been kicked out from the table.");
    }

    /// <summary>
    /// Unlike InitGame, this stores curGame before anything else and starts the clock without
    /// checking roundId.
    /// </summary>
    public override void OnGameRoundUpdate(List<TargetObject> fishList, Game curGame)
    {
        this.curGame = curGame;
        pv.RoundUpdate(fishList, curGame);
        // The one-argument overload schedules any map title after 300 seconds.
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
    /// Round 2 phase 1 starts the clock, round 2 phase 2 ends the round, and round 1 phase 1 clears
    /// the pool; all other pairs do nothing.
    /// </summary>
    public override void UpdateRoundInfo(RoundUpdate roundUpdate)
    {

        //start game when round begin
        if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 1){
                StartGame();
        }else if(roundUpdate.roundNumber == 2 && roundUpdate.roundPhase == 2){
            EndGame();

        }else if(roundUpdate.roundNumber == 1 && roundUpdate.roundPhase == 1){
            pv.CleanPool();
        }
    }

    public void ReceiveNextBatchFish(List<TargetObject> fishList, Game curGame){

        pv.ReceiveNextBatchFish(fishList, curGame);
    }

    public void ReceiveSwObj(TargetObject swObj){

    }

    public void CheckNextGun(){
        if(pendingGunList.Count > 0){
            pv.UpdateAllGunType(pendingGunList[0]);
            pendingGunList.RemoveAt(0);
        }
    }

    public void CleanUp(){
        if(fishingDataManager != null){
            fishingDataManager.CleanUp();
        }
    }

    public void CheckPlayerCredit(double credit){
        // Any credit below 10 shows the exit message.
        if(credit < 10){
            ev.ShowExit("Credit is Less that Minimun Buy In.");
            return;
        }
    }
}
}
