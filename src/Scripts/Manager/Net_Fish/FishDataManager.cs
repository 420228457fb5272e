/*
 * Turns JSON text from the game socket into calls on a FishGameController, and turns the player's
 * in-game actions into socket requests. OnReceiveIncomingMessage routes each message by its "id"
 * channel ("0" system, "1" lobby, "2" in-game) and then by "actionId" to a handler. Each handler
 * reads fixed positions of the "eventData" array into objects such as Game, TargetObject, SeatInfo
 * and GunShoot, then forwards them to gameHandler. The player fields (_id, _credit, seat, bet and
 * weapon indexes) are shared by incoming handlers and outgoing actions. gameHandler is assigned
 * only in Register, and most in-game handlers use it without a null check, so a
 * Fish_ArcadeGameController must register before in-game messages arrive. The SimulateModule
 * region runs a local round cycle with random fish and no server.
 */
using UnityEngine;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;
using DrataVik.StarterPack;
using UnityEngine.UI;
using DrataVik;

namespace MinoDex.Fish5
{
public class FishDataManager : DataManager
{
    private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
    /// <summary>
    /// Holds the first element of the last lobby message (lobby action "5"); no shown code reads
    /// it.
    /// </summary>
    private string lobbyMessage = "";
    /// <summary>
    /// Connectors to notify when the connection closes; Register keeps it free of duplicates.
    /// </summary>
    private List<IConnector> connectorList = new List<IConnector>();


    #region Data Field
    /// <summary>
    /// Stays -1 until the system "connected" message arrives. It is compared with seat and shooter
    /// ids to tell this player's own seat and special weapon apart from other players'.
    /// </summary>
    private int _id = -1;

    private string _username;

    private double _credit = 0.0d;

    private string _dateTime;

    /// <summary>
    /// Holds "-1" until OnReceiveSystemConnected copies the server's ctryCode.
    /// </summary>
    private string _countryCode = "-1";

    private int _baseCurrType;

    private double _baseCurrRate;

    private int _playerCurrType;

    private double _playerCurrRate;

    private int _avatarId = -1;

    private int _playerSeatNum = -1;

    /// <summary>
    /// Bet steps selected by _betAmountIndex. SimulateInit replaces the array with a nine-entry
    /// version.
    /// </summary>
    private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };

    /// <summary>
    /// Kept within 0.._betAmountArray.Length-1 by ChangeBetAmount.
    /// </summary>
    private int _betAmountIndex = 0;

    /// <summary>
    /// Starts at 0, but ChangeWeaponType only ever sets it to 1, 2 or 3.
    /// </summary>
    private int _weaponIndex = 0;

    /// <summary>
    /// Zero until start-game data sets it from the server. OnReceiveTableList treats zero as "no
    /// table yet" and nonzero as "rejoin this table".
    /// </summary>
    private int tableId;

    #endregion

    /// <summary>
    /// Lock shared by UpdateGunShoot and UpdateSlashGun, so generating a bulletId and sending it
    /// happen as one step.
    /// </summary>
    private Object locker = new Object();
    [SerializeField]
    protected bool integrateWithOneS = false;

    /// <summary>
    /// Last weapon chosen through ChangeWeaponType; SimulateSwFire switches back to it after a
    /// special-weapon shot.
    /// </summary>
    private int lastUseWeapon = 1;

    /// <summary>
    /// Looked up lazily with FindObjectOfType. Once found it is never looked up or initialized
    /// again, so only the first successful lookup calls an init method.
    /// </summary>
    protected GameImpl gameImpl;

    #region Init
    /// <summary>
    /// Only a Fish_ArcadeGameController registration sets gameHandler and may start GameImpl. Every
    /// connector, including that one, then joins connectorList once for close notifications.
    /// </summary>
    public override void Register(IConnector connector)
    {
        if (connector is Fish_ArcadeGameController)
        {
            // The instance passes the Fish_ArcadeGameController type test but is stored through a
            // cast to FishGameController.
            gameHandler = (FishGameController)connector;
            if (integrateWithOneS)
            {
                if (this.gameImpl == null)
                {
                    this.gameImpl = GameObject.FindObjectOfType<GameImpl>();
                    if (this.gameImpl != null)
                    {
                        this.gameImpl.InitGame(this);

                    }
                }
            }
            else
            {
                if (this.gameImpl == null)
                {
                    this.gameImpl = GameObject.FindObjectOfType<GameImpl>();
                    if (this.gameImpl != null)
                    {
                        this.gameImpl.StandaloneInitGame(this);

                    }
                }
            }

        }
        // Contains guards against duplicate entries, so registering the same connector twice does
        // not cause it to be notified twice on close.
        if (!this.connectorList.Contains(connector))
        {
            this.connectorList.Add(connector);
        }
    }

    private FishGameController gameHandler;
    /// <summary>
    /// Status line written by connection callbacks and some game handlers without a null check, so
    /// it must be assigned in the scene.
    /// </summary>
    public Text debugText;

    public SampleGameHelper helper;

    public GameObject loginPanel;
    /// <summary>
    /// Picks one of four fixed player id strings for the helper: 0, 1 and 2 each select their own
    /// id, and any other value selects the fourth. It then hides the login panel. It always uses
    /// InitGame, not the standalone path, but only if GameImpl has not already been found; if
    /// Register already found it, no init happens here.
    /// </summary>
    public void SelectPlayer(int i)
    {
        if (i == 0)
        {
            helper.playerId = "33737298";
        }
        else if (i == 1)
        {
            helper.playerId = "75107581";
        }
        else if (i == 2)
        {
            helper.playerId = "77453746";
        }
        else
        {
            helper.playerId = "55201755";

        }
        loginPanel.SetActive(false);

        if (this.gameImpl == null)
        {
            this.gameImpl = GameObject.FindObjectOfType<GameImpl>();
            if (this.gameImpl != null)
            {
                this.gameImpl.InitGame(this);

            }
        }
    }
    /// <summary>
    /// Only removes the connector from the close list; gameHandler keeps its reference.
    /// </summary>
    public override void Unregister(IConnector connector)
    {
        if (this.connectorList.Contains(connector))
        {
            this.connectorList.Remove(connector);
        }
    }

    /// <summary>
    /// Stores the connection details in the base-class fields before connecting: the token goes to
    /// dgo and the ip is copied to both ip and url.
    /// </summary>
    public void InitGame(string ip, int port, string token)
    {
        debugText.text = "Connect Socket...";
        this.ip = ip;
        this.port = port;
        this.dgo = token;
        this.url = ip;

        socketManager.ConnectSocket(ip, port, token);
    }

    /// <summary>
    /// Reconnects with the given values without updating the stored ip, port, dgo or url fields.
    /// </summary>
    public void ReconnectToGame(string ip, int port, string token)
    {
        socketManager.ReconnectSocket(ip, port, token);
    }

    /// <summary>
    /// Channel ids are compared as strings; any id other than "0", "1" or "2" is dropped without
    /// handling. The restore flag is not read here.
    /// </summary>
    public override void OnReceiveIncomingMessage(string data, bool restore = false)
    {
        JSONNode jsonResult = JSON.Parse(data);

        string channelId = (string)jsonResult["id"];
        if (channelId == "0")
        {
            ProcessSystemIncomingMessage(jsonResult);
        }
        else if (channelId == "1")
        {
            ProcessLobbyIncomingMessage(jsonResult);
        }
        else if (channelId == "2")
        {
            ProcessIngameIncomingMsg(jsonResult);
        }
    }
    #endregion

    #region System Incoming Message
    /// <summary>
    /// System actions "1".."4" map to connected, pong, player update and maintenance; other action
    /// ids are ignored.
    /// </summary>
    private void ProcessSystemIncomingMessage(JSONNode jsonResult)
    {
        string actionId = (string)jsonResult["actionId"];

        if (actionId == "1")
        {
            OnReceiveSystemConnected(jsonResult);
        }
        else if (actionId == "2")
        {
            OnReceiveSystemPong(jsonResult);
        }
        else if (actionId == "3")
        {
            OnReceivePlayerUpdate(jsonResult);
        }
        else if (actionId == "4")
        {
            OnReceiveSystemMaintenance(jsonResult);
        }
    }

    /// <summary>
    /// Fills the player fields from one object in eventData. The avatar id is the first element of
    /// the "setting" array. The credit is then passed to the controller for checking, if one is
    /// registered.
    /// </summary>
    private void OnReceiveSystemConnected(JSONNode jsonResult)
    {
        _credit = jsonResult["eventData"]["credit"].AsDouble;
        _dateTime = (string)jsonResult["eventData"]["serverDateTime"];
        _username = (string)jsonResult["eventData"]["username"];
        _id = jsonResult["eventData"]["id"].AsInt;
        _avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;
        _baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
        _baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;
        _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
        _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
        _countryCode = (string)jsonResult["eventData"]["ctryCode"];

        if (gameHandler != null)
        {
            gameHandler.CheckPlayerCredit(_credit);
        }
    }

    private void OnReceiveSystemPong(JSONNode jsonResult)
    {
        // The measured ping time goes to UpdateConnectionRespondTime, which has an empty body in
        // this class.
        UpdateConnectionRespondTime(GetPingPongTime());
    }

    /// <summary>
    /// Replaces the cached credit with the server value before notifying the controller, so later
    /// reads of _credit see the new amount.
    /// </summary>
    private void OnReceivePlayerUpdate(JSONNode jsonResult)
    {
        _credit = jsonResult["eventData"]["credit"].AsDouble;
        if (gameHandler != null)
        {
            gameHandler.OnPlayerCreditUpdate(_credit);
        }
    }

    private void OnReceiveSystemMaintenance(JSONNode jsonResult)
    {
        // eventData is positional: [0] status code, [1] h5 message, [2] English message, [3]
        // Chinese message.
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;

        int maintenanceStat = eventDataArray[0].AsInt;
        string h5Message = eventDataArray[1];
        string enMessage = eventDataArray[2];
        string cnMessage = eventDataArray[3];

        if (gameHandler != null)
        {
            gameHandler.OnReceiveSystemMaintenance(maintenanceStat, h5Message, enMessage, cnMessage);
        }
    }
    #endregion

    #region Lobby Incoming Message

    /// <summary>
    /// Lobby actions "1", "3", "4", "5" and "6" are handled; any other action id is ignored.
    /// </summary>
    private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
    {
        string actionId = (string)jsonResult["actionId"];

        if (actionId == "1")
        {
            OnReceiveTableList(jsonResult);
        }
        else if (actionId == "3")
        {
            OnReceiveTableRejectJoin(jsonResult);
        }
        else if (actionId == "4")
        {
            OnReceiveTableUpdate(jsonResult);
        }
        else if (actionId == "5")
        {
            OnReceiveLobbyMessage(jsonResult);
        }
        else if (actionId == "6")
        {
            OnReceiveLobbyState(jsonResult);
        }
    }

    /// <summary>
    /// The table list contents are not read; the message only triggers joining. With tableId 0 it
    /// joins table 1. Otherwise it rejoins the table recorded from earlier start-game data, for
    /// example after a reconnect.
    /// </summary>
    private void OnReceiveTableList(JSONNode jsonResult)
    {
        if (tableId == 0)
        {
            OnRequestJoinTable(1);
        }
        else
        {
            OnRequestReconnectJoinTable(tableId);
        }
    }

    private void OnReceiveTableRejectJoin(JSONNode jsonResult)
    {
        // For this action, eventData is read as a single string rather than an array.
        string message = (string)jsonResult["eventData"];
        Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());


        if (this.gameHandler != null)
        {
            this.gameHandler.OnReceiveJoinTableReject(message);
        }
    }

    private void OnReceiveTableUpdate(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray[0].AsArray;
    }


    private void OnReceiveLobbyMessage(JSONNode jsonResult)
    {
        lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
    }

    /// <summary>
    /// A lobby state of 0 is passed to the controller as a table kick; other states are ignored.
    /// </summary>
    private void OnReceiveLobbyState(JSONNode jsonResult)
    {
        int lobbyState = jsonResult["eventData"].AsInt;
        if (lobbyState == 0 && this.gameHandler != null)
        {
            this.gameHandler.OnRecieveTableKick();
        }
    }
    #endregion

    #region InGame Incoming Message
    /// <summary>
    /// In-game actions "1".."7" and "9" are handled; "8" and unknown ids are ignored.
    /// </summary>
    private void ProcessIngameIncomingMsg(JSONNode jsonResult)
    {
        string actionId = (string)jsonResult["actionId"];

        if (actionId == "1")
        {
            OnReceiveStartGameData(jsonResult);
        }
        else if (actionId == "2")
        {
            OnReceiveSitInData(jsonResult);
        }
        else if (actionId == "3")
        {
            OnReceiveRoundUpdateData(jsonResult);
        }
        else if (actionId == "4")
        {
            OnReceiveFireinfo(jsonResult);
        }
        else if (actionId == "5")
        {
            OnReceiveFishStatus(jsonResult);
        }
        else if (actionId == "6")
        {
            OnReceivePlayerLeave(jsonResult);

        }
        else if (actionId == "7")
        {
            OnReceiveFishList(jsonResult);

        }
        else if (actionId == "9")
        {
            OnReceiveGunType(jsonResult);

        }

    }
    /// <summary>
    /// Set when the app is suspended; OnRequestReconnect measures the time since then. It stays at
    /// the default DateTime value if no suspend has happened.
    /// </summary>
    public System.DateTime dateTimeDc;
    public bool isEnableDisconnectT = false;

    /// <summary>
    /// eventData layout: [0][1] is the table id, [2] is the seat array or -1, [3] is the round
    /// state or -1. When [3] is -1, a placeholder Game(-1, -1, 60, 60) is used and seats are not
    /// parsed, because the seat loop sits inside the else branch. The controller is initialized in
    /// both cases.
    /// </summary>
    private void OnReceiveStartGameData(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;

        Game game;
        List<TargetObject> targetList = new List<TargetObject>();
        List<SeatInfo> seatList = new List<SeatInfo>();

        tableId = eventDataArray[0].AsArray[1].AsInt;
        if (eventDataArray[3].AsInt == -1)
        {
            game = new Game(-1, -1, 60d, 60d);
        }
        else
        {

            debugText.text = "";
            // The round end is at [3][0][1], and refGameTime is the end minus [3][0][0]. For
            // example, an end of 120 and a [0] of 30 gives 90.
            double roundEndTime = eventDataArray[3].AsArray[0].AsArray[1].AsDouble;
            double refGameTime = roundEndTime - eventDataArray[3].AsArray[0].AsArray[0].AsDouble;

            game = new Game(1, eventDataArray[3].AsArray[0].AsArray[2].AsInt, roundEndTime, refGameTime);

            JSONArray fishArray = eventDataArray[3].AsArray[1].AsArray;
            for (int fishId = 0; fishId < fishArray.Count; fishId++)
            {
                JSONArray fishData = fishArray[fishId].AsArray;
                // Fish whose field [3] is not greater than game.curGameTime are skipped, so they
                // never reach the controller.
                if (fishData[3].AsDouble > game.curGameTime)
                {
                    TargetObject target = new TargetObject(fishData[0].AsInt,
                        fishData[1],
                        new Vector2(fishData[2].AsArray[0].AsFloat, fishData[2].AsArray[1].AsFloat),
                        fishData[3].AsDouble,
                        fishData[4].AsDouble);

                    List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
                    JSONArray targetData = fishData[5].AsArray;
                    // The number of entries read from fishData[5] comes from
                    // FishGameInfo.groupInfo for the target's groupId, not from the array's own
                    // length.
                    int gpNumber = FishGameInfo.groupInfo[target.groupId];
                    for (int k = 0; k < gpNumber; k++)
                    {
                        // Each entry supplies its fields [0], [1] and [2]. The fourth constructor
                        // argument is always 0.0, and the last is the first element of entry field
                        // [4].
                        TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(targetData[k].AsArray[0].AsInt,
                            targetData[k].AsArray[1].AsInt,
                            targetData[k].AsArray[2].AsDouble,
                            0.0d,
                            targetData[k].AsArray[4].AsArray[0].AsInt);
                        targetInfoList.Add(targetInfo);
                    }
                    target.SetTargetInfo(targetInfoList.ToArray());
                    targetList.Add(target);
                }
            }

            if (eventDataArray[2].AsInt != -1)
            {
                JSONArray seatArray = eventDataArray[2].AsArray;
                for (int seatID = 0; seatID < seatArray.Count; seatID++)
                {
                    Debug.LogWarning("Start game Data Player Data For Loop : " + seatID.ToString());
                    JSONArray seatData = seatArray[seatID].AsArray;

                    // Seat arrays are not in constructor order: field [3] is passed first,
                    // followed by [0], [1], [2], [4], [5] and [6].
                    SeatInfo seat = new SeatInfo(seatData[3].AsInt,
                        seatData[0].AsInt,
                        seatData[1],
                        seatData[2].AsInt,
                        seatData[4].AsDouble,
                        seatData[5].AsFloat,
                        seatData[6].AsDouble);

                    seatList.Add(seat);
                }
            }
        }
        Debug.LogWarning("Start game Data : " + seatList.Count);

        // The controller must be set up before the sit request is sent, so that the sit-in reply
        // it triggers finds an initialized game.
        gameHandler.InitGame(game, targetList, seatList, _id);
        OnRequestSitTable();
    }

    /// <summary>
    /// An error code of 0 at [0] means the sit succeeded, and [1] then holds a seat array laid out
    /// as in start-game data. Any nonzero code is passed to ReceiveSitInFail.
    /// </summary>
    public void OnReceiveSitInData(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;

        int errorCode = eventDataArray[0].AsInt;
        if (errorCode == 0)
        {
            JSONArray seatData = eventDataArray[1].AsArray;
            SeatInfo _seatInfo = new SeatInfo(seatData[3].AsInt,
                seatData[0].AsInt,
                seatData[1],
                seatData[2].AsInt,
                seatData[4].AsDouble,
                seatData[5].AsFloat,
                seatData[6].AsInt);

            //update player seat
            if (_seatInfo.playerId == _id)
            {
                // _playerSeatNum changes only when the seated player is this player. Other
                // players' sit-ins pass the current value, which is -1 until this player is
                // seated.
                _playerSeatNum = _seatInfo.seatId;
            }

            //Sit in new Player
            gameHandler.OnReceivePlayerSitIn(_seatInfo, _playerSeatNum);
        }
        else
        {
            gameHandler.ReceiveSitInFail(errorCode);
        }
    }

    public void OnReceiveRoundUpdateData(JSONNode jsonResult)
    {
        // Clears the status text so that connection messages no longer show once rounds are
        // running.
        debugText.text = "";
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;
        int roundPhase = eventDataArray[0].AsInt;
        gameHandler.ReceiveRoundUpdate(roundPhase);
    }

    /// <summary>
    /// eventData is positional: [0] player id, [1] angle, [2] gun type, [3] bet, [4] shoot id, [5]
    /// credit. The GunShoot constructor takes gun type before angle, so [2] is passed before [1].
    /// </summary>
    public void OnReceiveFireinfo(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;

        GunShoot gunShoot = new GunShoot(eventDataArray[0].AsInt,
            eventDataArray[2].AsInt,
            eventDataArray[1].AsFloat,
            eventDataArray[3].AsDouble,
            eventDataArray[4].AsLong,
            eventDataArray[5].AsDouble
            );
        //UpdateFish
        gameHandler.UpdateAllGunShoot(gunShoot);

        //Update Credit
        gameHandler.UpdatePlayerCredit(eventDataArray[0].AsInt, eventDataArray[5].AsDouble);

    }

    /// <summary>
    /// eventData is positional: [0] player id, [1] shoot id, [2] payout, [3] target array, [4] gun
    /// type of the hit. Every target is forwarded to the controller, and a special weapon is
    /// granted only when a dead target maps to a positive tag.
    /// </summary>
    public void OnReceiveFishStatus(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;
        int playerId = eventDataArray[0].AsInt;
        int hitGunType = eventDataArray[4].AsInt;
        long shootId = eventDataArray[1].AsLong;
        double payout = eventDataArray[2].AsDouble;
        int specialWeaponTag = -1;
        JSONArray targetData = eventDataArray[3].AsArray;
        List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
        for (int k = 0; k < targetData.Count; k++)
        {
            JSONNode target = targetData[k];
            TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(target[0].AsInt /*fishID*/,
                target[1].AsInt,//bodymapid ?
                target[2].AsInt,//fishtype
                (target[3].AsInt == 1 ? true : false),//isalive
                target[4].AsDouble,//fish payout
                target[5].AsArray);//dmgReceived
            targetInfoList.Add(targetInfo);

            // Once a tag is found, later targets are not checked. For example, dead targets of
            // types 5 and then 203 give -1 first and then 6, so ReceiveSpecialWeapon gets tag 6.
            if (!targetInfo.isAlive && specialWeaponTag < 0)
            {
                specialWeaponTag = VarifyIsSpecialWeapon(targetInfo.targetType);
            }

        }
        //UpdateFishDeath
        gameHandler.UpdateFishDeath(playerId, hitGunType, payout, targetInfoList.ToArray());

        //Update Credit
        gameHandler.UpdatePlayerCredit(playerId, payout);

        //Update Special Weapon
        if (specialWeaponTag > 0)
        {
            // The last argument tells the controller whether the special weapon belongs to this
            // player.
            gameHandler.ReceiveSpecialWeapon(shootId, specialWeaponTag, (playerId == _id));
        }
    }

    public void OnReceivePlayerLeave(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;

        // [0] is passed as a count of gun fires and [1] as the leaving player's id; the third
        // argument is always 0.
        int noOfGunFire = eventDataArray[0].AsInt;
        int playerId = eventDataArray[1].AsInt;
        gameHandler.OnReceiveTablePlayerLeave(noOfGunFire, playerId, 0);
    }

    /// <summary>
    /// eventData is positional. [0] is the round header: phase, a start value, end time, the second
    /// Game argument, multiple factor, payout ratio and amend ratio. [1] is the fish array. Unlike
    /// start-game data, no fish are filtered by game time here. The local variable named game
    /// shadows the field of the same name, which only SimulateInit sets.
    /// </summary>
    public void OnReceiveFishList(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;

        Game game;
        List<TargetObject> targetList = new List<TargetObject>();

        JSONArray fishArray = eventDataArray[1].AsArray;
        for (int fishId = 0; fishId < fishArray.Count; fishId++)
        {
            JSONArray fishData = fishArray[fishId].AsArray;

            TargetObject target = new TargetObject(fishData[0].AsInt,
                fishData[1],
                new Vector2(fishData[2].AsArray[0].AsFloat, fishData[2].AsArray[1].AsFloat),
                fishData[3].AsDouble,
                fishData[4].AsDouble);

            List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
            JSONArray targetData = fishData[5].AsArray;
            int gpNumber = FishGameInfo.groupInfo[target.groupId];
            for (int k = 0; k < gpNumber; k++)
            {
                TargetObject.TargetInfo targetInfo = new TargetObject.TargetInfo(targetData[k].AsArray[0].AsInt,
                    targetData[k].AsArray[1].AsInt,
                    targetData[k].AsArray[2].AsDouble,
                    0.0d,
                    targetData[k].AsArray[4].AsArray[0].AsInt);
                targetInfoList.Add(targetInfo);
            }
            target.SetTargetInfo(targetInfoList.ToArray());
            targetList.Add(target);
        }

        double roundEndTime = eventDataArray[0].AsArray[2].AsDouble;
        double refGameTime = roundEndTime - eventDataArray[0].AsArray[1].AsDouble;
        int multipleFactor = eventDataArray[0].AsArray[4].AsInt;
        double payoutRatio = eventDataArray[0].AsArray[5].AsDouble;
        double amendRatio = eventDataArray[0].AsArray[6].AsDouble;

        game = new Game(1, eventDataArray[0].AsArray[3].AsInt, roundEndTime, refGameTime,
            multipleFactor, payoutRatio, amendRatio);

        /*
             * 0 : Start Game
             * 1 : before game end
             */
        int roundPhase = eventDataArray[0].AsArray[0].AsInt;
        // Phase 0 starts a new round and resets bulletId to 0. Phase 1 delivers an extra batch of
        // fish for the running round. Any other phase builds the Game but sends nothing.
        if (roundPhase == 0)
        {
            bulletId = 0;
            gameHandler.OnGameRoundUpdate(targetList, game);
        }
        else if (roundPhase == 1)
        {
            gameHandler.ReceiveNextBatchFish(targetList, game);
        }
    }

    /// <summary>
    /// [0] and [1] are passed in order to GunTypeChanged and forwarded to all guns.
    /// </summary>
    private void OnReceiveGunType(JSONNode jsonResult)
    {
        JSONArray eventDataArray = jsonResult["eventData"].AsArray;
        GunTypeChanged gunDt = new GunTypeChanged(eventDataArray[0].AsInt, eventDataArray[1].AsInt);
        gameHandler.UpdateAllGunType(gunDt);
    }
    #endregion

    #region InGame Out Going Message
    /// <summary>
    /// Join requests send two values: the table id and "-1" for a fresh join. A rejoin sends "1"
    /// and then the known table id.
    /// </summary>
    public void OnRequestJoinTable(int tableId)
    {
        Debug.LogWarning("Request Join Table");
        SendSocketRequestData("1", "1", tableId.ToString(), "-1");
    }
    public void OnRequestReconnectJoinTable(int tableId)
    {

        SendSocketRequestData("1", "1", "1", tableId.ToString());
    }
    public void OnRequestTableList(int categoryId)
    {
        Debug.LogWarning("Request Table List");
        SendSocketRequestData("1", "2", categoryId.ToString());
    }
    public void OnRequestSitTable()
    {
        Debug.LogWarning("Request Sit Table");
        SendSocketRequestData("2", "1");
    }
    /// <summary>
    /// Builds a bracketed list from the ids, so {3, 7} becomes "[3,7]". The closing bracket is
    /// added after the last element. An empty array sends nothing. The request carries the shoot id
    /// and this list.
    /// </summary>
    public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
    {
        if (hittedFish.Length > 0)
        {
            string hittedFishString = "[";
            for (int i = 0; i < hittedFish.Length; i++)
            {
                hittedFishString += hittedFish[i].ToString();
                if (i < hittedFish.Length - 1)
                {
                    hittedFishString += ",";
                }
                else
                {
                    hittedFishString += "]";
                }
            }
            SendSocketRequestData("2", "5",
                shootId.ToString(), hittedFishString);
        }

    }

    /// <summary>
    /// Holds the id of the last shot sent. It is set from the clock for each shot and reset to 0
    /// when a fish-list message starts a new round.
    /// </summary>
    private long bulletId = 0;
    public void UpdateGunShoot(GunShoot gunShoot)
    {
        lock (locker)
        {
            // The custom format yields 19 digits: a four-digit year through to five
            // fractional-second digits. This stays below long.MaxValue for any year under 9223, so
            // long.Parse does not overflow.
            bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));

            // The copy keeps the player, gun, angle, bet and fish id, but carries the new bulletId
            // and 0 in the sixth argument. It is sent to the server first and then shown locally
            // through UpdateOwnShoot.
            GunShoot gunShootBullet = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);

            SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());

            gameHandler.UpdateOwnShoot(gunShootBullet);
        }
    }
    /// <summary>
    /// Body ids used for simulated single fish. SimulateInit picks indexes 1 to Length-1, so the
    /// first value is never chosen.
    /// </summary>
    private int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

    /// <summary>
    /// Simulated super-weapon targets get ids 9999 + i for i from 0 to 9; fishDict uses these as
    /// keys.
    /// </summary>
    private int swStartingId = 9999;
    private float swSpawnMinTime;
    /// <summary>
    /// Spawn delays are drawn between swSpawnMinTime (0 unless set) and this value. swSpawnInterval
    /// fixes the total length of each spawn cycle.
    /// </summary>
    private float swSpawnManTime = 5f;
    private float swSpawnInterval = 30f;

    private int roomMul = 2;

    /// <summary>
    /// Sends a shot exactly like UpdateGunShoot but does not show it locally. Instead it returns
    /// the generated bulletId to the caller.
    /// </summary>
    public long UpdateSlashGun(GunShoot gunShoot)
    {
        lock (locker)
        {
            bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));

            GunShoot gunShootBullet = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);

            SendSocketRequestData("2", "4",
                gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(),
                bulletId.ToString());

            return bulletId;
        }
    }

    public void OnRequestLeaveTable()
    {
        Debug.Log("Leave Table");
        SendSocketRequestData("2", "3");
    }

    /// <summary>
    /// Sends in-game action "6" with no payload; the GunTypeChanged argument is not included in the
    /// request.
    /// </summary>
    public void UpdateGunType(GunTypeChanged gunChanged)
    {
        SendSocketRequestData("2", "6");
    }

    public void UpdateGunMove(GunMove gunMove)
    {

    }
    #endregion

    /// <summary>
    /// Only fish type 203 maps to special weapon tag 6. Every other type returns -1, which
    /// OnReceiveFishStatus treats as "no special weapon".
    /// </summary>
    private int VarifyIsSpecialWeapon(int fishType)
    {
        if (fishType == 203)
            return 6;
        return -1;
    }

    #region Player Action
    /// <summary>
    /// Moves through the bet steps and clamps at both ends. For example, index 10 plus 5 is clamped
    /// to 11 (bet 10000), and index 0 minus 1 stays at 0. Only the controller is told; no socket
    /// request is sent here.
    /// </summary>
    public void ChangeBetAmount(int changeValue)
    {
        _betAmountIndex += changeValue;

        if (_betAmountIndex < 0) _betAmountIndex = 0;
        else if (_betAmountIndex >= _betAmountArray.Length) _betAmountIndex = _betAmountArray.Length - 1;

        gameHandler.UpdateBetAmount(_id, _betAmountArray[_betAmountIndex]);
    }

    public void ChangeWeaponType()
    {
        Debug.Log("Change Gun Type Func Called");
        // Cycles 0→1→2→3→1, so after the first call weapon 0 is never selected again. The change
        // is sent to the controller using the seat number, not the player id.
        if (_weaponIndex < 3)
        {
            _weaponIndex++;
        }
        else
        {
            _weaponIndex = 1;
        };

        lastUseWeapon = _weaponIndex;
        gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
    }
    #endregion

    #region on suspend resume
    public override void OnSuspend()
    {
        dateTimeDc = System.DateTime.Now;
        Debug.Log(dateTimeDc);
        Debug.Log("Suspend");
    }
    #endregion

    #region Implement
    protected override bool isLoginScene()
    {
        return false;
    }
    /// <summary>
    /// Empty body, so pong timings received by OnReceiveSystemPong are not stored or shown.
    /// </summary>
    protected void UpdateConnectionRespondTime(double range)
    {
    }

    /// <summary>
    /// Every registered connector is told about the close before the controller is disconnected.
    /// Connectors whose Equals(null) returns true are skipped.
    /// </summary>
    protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
    {
        foreach (IConnector connector in connectorList)
        {
            if (!connector.Equals(null))
            {
                Debug.Log("<color=orange>We're going to disconnect</color>");
                connector.OnConnectionClosed(type, gameState);
            }
        }

        if (gameHandler != null) gameHandler.Disconnect();
    }

    public override void OnCheckVersionFailed()
    {
    }

    public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
    {
    }

    /// <summary>
    /// This and the following connection callbacks mostly log and update debugText so the
    /// connection stage is visible on screen.
    /// </summary>
    public override void LoginSuccess()
    {
        Debug.Log("<color=cyan>On Login Success</color>");
        debugText.text = "Login Success...";
    }

    public override void OnLoginFailed(GSConnectionErrorType typeId)
    {
        Debug.Log("<color=cyan>On Login Fail</color>");
        debugText.text = "Login Fail...";
    }

    public override void OnConnectingSocket()
    {
        Debug.Log("<color=cyan>On Connecting Socket</color>");
    }

    /// <summary>
    /// The controller is disconnected as soon as reconnecting begins, not after the reconnect
    /// attempt fails.
    /// </summary>
    public override void OnReconnecting()
    {
        Debug.Log("<color=cyan>On Reconnecting</color>");
        if (gameHandler != null) gameHandler.Disconnect();
    }

    /// <summary>
    /// Logs the seconds since the last suspend, then always sends the controller back to the lobby.
    /// If no suspend happened, the difference is taken from the default DateTime value.
    /// </summary>
    public override void OnRequestReconnect()
    {
        System.TimeSpan diffFromBg = System.DateTime.Now.Subtract(dateTimeDc);

        Debug.Log(diffFromBg.TotalSeconds);

        if (gameHandler != null) gameHandler.DisconnectBackLobby();
    }

    public override void OnVerifying()
    {
        Debug.Log("<color=cyan>On Verifying</color>");
        debugText.text = "Verifying...";
    }

    public override void OnConnectSocketFailed()
    {
        Debug.Log("<color=cyan>On Connect Socket Fail</color>");
        debugText.text = "Connect Socket Fail...";
    }

    public override void OnVerifyFailed()
    {
        Debug.Log("<color=cyan>On Verify Fail</color>");
        debugText.text = "Verify Failed...";
    }

    public override void OnConnectSocketSuccess()
    {
        Debug.Log("<color=cyan>On Connect Socket Success</color>");
        debugText.text = "Connect Socket Success...";
    }

    public override void OnVerifySuccess()
    {
        // Ping-pong is started only after verification or a successful reconnect, and stopped on
        // disconnect or cleanup.
        EnabledPingPong();
        Debug.Log("<color=cyan>On Verify Success</color>");
        debugText.text = "Verify Success...";
    }

    public override void OnReconnectFail()
    {
        Debug.Log("<color=cyan>On Reconnect Fail</color>");
    }

    public override void OnDisconnect(GSConnectionErrorType typeId)
    {
        // Ping-pong is stopped with false here, while CleanUp passes true. Connectors are then
        // notified with the Disconnected state.
        DisablePingPong(false);
        OnConnectionClosed(typeId, GSGameState.Disconnected);
        Debug.Log("<color=cyan>On Disconnect</color>");
        debugText.text = "Disconnected...";
    }

    public override void OnReconnectSuccess()
    {
        EnabledPingPong();
        Debug.Log("<color=cyan>On Reconnect Success</color>");
    }

    /// <summary>
    /// The order matters: ping-pong is stopped, the leave-table request is sent while the socket is
    /// still open, then the socket is closed as a user-initiated disconnect, and finally this
    /// GameObject is destroyed.
    /// </summary>
    public void CleanUp()
    {
        DisablePingPong(true);
        OnRequestLeaveTable();

        if (socketManager != null) socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);

        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    #endregion

    #region SimulateModule

    void SimulateGunShoot(GunShoot gunShoot)
    {
        gameHandler.UpdateAllGunShoot(gunShoot);
    }

    /// <summary>
    /// Shows the special-weapon shot, then switches this player's gun back to lastUseWeapon.
    /// </summary>
    public void SimulateSwFire(GunShoot gunShoot)
    {
        gameHandler.UpdateAllGunShoot(gunShoot);
        gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
    }

    /// <summary>
    /// Requires a non-empty hit list whose ids are keys in fishDict. Weapons above 3 kill every hit
    /// fish except ids 201 and 202. Separately, Random.Range(0, 5) gives 0–4, so a 1-in-5 chance
    /// kills the first hit fish with a payout of the bet times 1–9.
    /// </summary>
    void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
    {
        int simulateChance = UnityEngine.Random.Range(0, 5);

        if ((weaponId > 3))
        {
            List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < hittedFish.Length; i++)
            {
                if (hittedFish[i] != 201 && hittedFish[i] != 202)
                {
                    fishDict[hittedFish[i]].thisFishDeath();
                    fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                    targetInfoList.Add(fishDict[hittedFish[i]]);
                }
                gameHandler.UpdateFishDeath(_id, 1, _credit, targetInfoList.ToArray());
            }
        }

        if (simulateChance == 1)
        {
            FishDeathInfo _fishDtInfo = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));
            FishSfxController _fishSfxController = GameObject.FindObjectOfType<FishSfxController>();
            TargetObject.TargetInfo tObj = fishDict[hittedFish[0]];
            tObj.thisFishDeath();
            tObj.setPayout(betValue * UnityEngine.Random.Range(1, 10));
            gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { tObj });

            if (hittedFish[0] == 201 || hittedFish[0] == 202)
            {
                // Hitting id 201 gives gun 4 and id 202 gives gun 5; the outer check means the
                // fallback 0 is never used.
                int weaponNum = (hittedFish[0] == 201) ? 4 : ((hittedFish[0] == 202) ? 5 : 0);   //special weapon num is up to bodyType
                gameHandler.UpdateAllGunType(new GunTypeChanged(_id, weaponNum));
            }

        }
    }

    /// <summary>
    /// Target infos keyed by fish id, filled by SimulateInit and SimulateSuperWeapon.
    /// SimulateFishDeath looks hit fish up here.
    /// </summary>
    Dictionary<int, TargetObject.TargetInfo> fishDict;
    Game game;
    /// <summary>
    /// Drives the simulated round cycle. SimulateInit starts (2,1) after 2 s; that starts (2,2)
    /// after 60 s, then (1,1) after 0 s, then (2,0) after 5 s. (2,0) calls SimulateInit again, so
    /// the cycle repeats about every 67 s.
    /// </summary>
    IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
    {
        yield return new WaitForSeconds(timeDelta);

        RoundUpdate roundUpdate = new RoundUpdate(roundIndex, roundPhase);
        gameHandler.UpdateRoundInfo(roundUpdate);

        if (roundIndex == 2 && roundPhase == 0)
        {
            SimulateInit();
        }
        else if (roundIndex == 2 && roundPhase == 1)
        {
            StartCoroutine(CountDown(2, 2, 60));
        }
        else if (roundIndex == 2 && roundPhase == 2)
        {
            StartCoroutine(CountDown(1, 1, 0));
        }
        else if (roundIndex == 1 && roundPhase == 1)
        {
            StartCoroutine(CountDown(2, 0, 5));
        }
    }

    /// <summary>
    /// Builds 100 random targets plus four map-specific groups, initializes the controller with
    /// this player in seat 1, and starts the round countdown. FishGameInfo.Init must run before
    /// groupInfo is read.
    /// </summary>
    void SimulateInit()
    {
        fishDict = new Dictionary<int, TargetObject.TargetInfo>();
        game = new Game(1, UnityEngine.Random.Range(1, 4), 60d, 0);
        FishGameInfo.Init();
        List<TargetObject> targetList = new List<TargetObject>();
        int fishId = 0;
        for (int i = 0; i < 100; i++)
        {
            // Random.Range(0, 10) gives 0–9. Values 2, 3 and 4 are kept and the other seven become
            // 1, so type 1 appears about 70% of the time.
            int fishType = UnityEngine.Random.Range(0, 10);
            if (fishType != 2 && fishType != 3 && fishType != 4)
                fishType = 1;
            targetList.Add(new TargetObject(fishType, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));

            int targetNumber = FishGameInfo.groupInfo[fishType];
            TargetObject.TargetInfo[] targetInfoList = new TargetObject.TargetInfo[targetNumber];

            if (fishType == 1)
            {
                targetInfoList[0] = new TargetObject.TargetInfo(fishId, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10d);
                fishDict.Add(fishId, targetInfoList[0]);
                fishId++;
            }
            else if (fishType == 2)
            {
                targetInfoList[0] = new TargetObject.TargetInfo(fishId, 1, 10d);
                fishDict.Add(fishId, targetInfoList[0]);
                fishId++;
                targetInfoList[1] = new TargetObject.TargetInfo(fishId, 1, 10d);
                fishDict.Add(fishId, targetInfoList[1]);
                fishId++;
                targetInfoList[2] = new TargetObject.TargetInfo(fishId, 1, 10d);
                fishDict.Add(fishId, targetInfoList[2]);
                fishId++;
                targetInfoList[3] = new TargetObject.TargetInfo(fishId, 1, 10d);
                fishDict.Add(fishId, targetInfoList[3]);
                fishId++;
            }
            else if (fishType == 3)
            {
                targetInfoList[0] = new TargetObject.TargetInfo(fishId, 2, 10d);
                fishDict.Add(fishId, targetInfoList[0]);
                fishId++;
                targetInfoList[1] = new TargetObject.TargetInfo(fishId, 2, 10d);
                fishDict.Add(fishId, targetInfoList[1]);
                fishId++;
                targetInfoList[2] = new TargetObject.TargetInfo(fishId, 1, 10d);
                fishDict.Add(fishId, targetInfoList[2]);
                fishId++;
            }
            else if (fishType == 4)
            {
                for (int j = 0; j < targetNumber; j++)
                {
                    targetInfoList[j] = new TargetObject.TargetInfo(fishId, 8, 10d);
                    fishDict.Add(fishId, targetInfoList[j]);
                    fishId++;
                }
            }
            targetList[i].SetTargetInfo(targetInfoList);
        }

        string mapPrefix = "C";
        int mapSingleGroupFishId = 20;
        // The map id picks the name prefix and body id of the four extra groups: 1 → "C"/20, 2 →
        // "D"/21, 3 → "T"/22. The extra groups land at indexes 100–103, and their ids are not
        // added to fishDict.
        if (game.mapId == 2)
        {
            mapPrefix = "D";
            mapSingleGroupFishId = 21;
        }
        else if (game.mapId == 3)
        {
            mapPrefix = "T";
            mapSingleGroupFishId = 22;
        }

        targetList.Add(new TargetObject(1, mapPrefix + 1, Vector2.zero, UnityEngine.Random.Range(0, 60), 25d));
        int combinedNumber = FishGameInfo.groupInfo[1];
        TargetObject.TargetInfo[] targetInfoList2 = new TargetObject.TargetInfo[combinedNumber];
        for (int n = 0; n < combinedNumber; n++)
        {
            targetInfoList2[n] = new TargetObject.TargetInfo(fishId, mapSingleGroupFishId, 10d);
            fishId++;
        }
        targetList[100].SetTargetInfo(targetInfoList2);

        targetList.Add(new TargetObject(1, mapPrefix + 2, Vector2.zero, UnityEngine.Random.Range(0, 60), 25d));
        targetInfoList2 = new TargetObject.TargetInfo[combinedNumber];
        for (int n = 0; n < combinedNumber; n++)
        {
            targetInfoList2[n] = new TargetObject.TargetInfo(fishId, mapSingleGroupFishId, 10d);
            fishId++;
        }
        targetList[101].SetTargetInfo(targetInfoList2);

        targetList.Add(new TargetObject(1, mapPrefix + 3, Vector2.zero, UnityEngine.Random.Range(0, 60), 25d));
        targetInfoList2 = new TargetObject.TargetInfo[combinedNumber];
        for (int n = 0; n < combinedNumber; n++)
        {
            targetInfoList2[n] = new TargetObject.TargetInfo(fishId, mapSingleGroupFishId, 10d);
            fishId++;
        }
        targetList[102].SetTargetInfo(targetInfoList2);

        targetList.Add(new TargetObject(1, mapPrefix + 4, Vector2.zero, UnityEngine.Random.Range(0, 60), 25d));
        targetInfoList2 = new TargetObject.TargetInfo[combinedNumber];
        for (int n = 0; n < combinedNumber; n++)
        {
            targetInfoList2[n] = new TargetObject.TargetInfo(fishId, mapSingleGroupFishId, 10d);
            fishId++;
        }
        targetList[103].SetTargetInfo(targetInfoList2);

        List<GunInfo> gunList = new List<GunInfo>();
        gunList.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
        gunList.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
        gunList.Add(new GunInfo(2, "VipGun", 0.15f, 2));

        List<SeatInfo> seatList = new List<SeatInfo>();
        _playerSeatNum = 1;
        // The bet array is replaced after the seat is created. 250 is not among its values, so the
        // search below leaves _betAmountIndex at 0.
        int initBetAmount = 250;

        gameHandler.InitGame(game, targetList, seatList, 1);
        gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567d, 0, initBetAmount), _playerSeatNum);

        StartCoroutine(CountDown(2, 1, 2));
        _id = 1;
		_betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
        _betAmountIndex = 0;

        for(int i=0; i< _betAmountArray.Length; i++)
        {
            if (_betAmountArray[i] == initBetAmount)
            {
                _betAmountIndex = i;
                break;
            }
        }

        gameHandler.PlayerChangeBetAmount(0);

    }

    TargetObject obj;
    List<int> swIdList;
    /// <summary>
    /// Runs ten cycles of swSpawnInterval seconds each. Each cycle waits a random spawnTime, then
    /// chooses 0–2: 0 makes a type-201 target and 1 a type-202 target, while 2 creates no new
    /// object. The spawn value passed is spawnTime + 5 + i·30; for example, i = 2 with spawnTime 3
    /// gives 68.
    /// </summary>
    IEnumerator SimulateSuperWeapon()
    {
        swIdList = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
            yield return new WaitForSeconds(spawnTime);

            int rand = UnityEngine.Random.Range(0, 3);
            if (rand == 0)
            {
                obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2),
                    new Vector2(0, -UnityEngine.Random.Range(3f, 5f)),
                    spawnTime + 5.0f + (i * swSpawnInterval),
                    20.0f);
                obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                fishDict.Add(swStartingId + i, obj.targetInfo[0]);
            }
            else if (rand == 1)
            {
                obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2),
                    new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)),
                    spawnTime + 5.0f + (i * swSpawnInterval),
                    10.0f);
                obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                fishDict.Add(swStartingId + i, obj.targetInfo[0]);
            }
            swIdList.Add(swStartingId + i);
            gameHandler.ReceiveSwObj(obj);
            // Waiting for the rest of the interval keeps every cycle at 30 s, whatever the random
            // delay was.
            yield return new WaitForSeconds(swSpawnInterval - spawnTime);
        }
    }
    #endregion
}
}
