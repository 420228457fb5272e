/*
 * Mirrors a slot machine session to a sync endpoint. It relays server responses (login, spin, free
 * spin, pre-free-spin, bonus) and local player inputs (spin, stop and free-spin buttons, auto-spin
 * changes, synced UI buttons) as JSON messages tagged with an ActionType. Setup must run first: it
 * wires the play bar buttons, the auto-spin callbacks, the network response callback and the
 * SyncUIElementAgent buttons to the private Send methods. Every Send path ends in ExecuteSendData,
 * which wraps the payload in a RawData envelope and posts it through one shared SyncDataConnector
 * in a coroutine. When a spin or login result shows a bonus or pre-free-spin trigger, a fresh
 * random seed is applied locally to the pop-outs and is also sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PlayBar;

namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand
{
    public class DataSender : MonoBehaviour
    {
        private SlotMachineController smc;
        private SyncUIElementAgent syncUIElementAgent;
        private SyncDataConnector connector;
        /// <summary>
        /// Only OnReceiveLoginEvent checks this flag; the other handlers can only be reached
        /// through the subscriptions that Setup makes.
        /// </summary>
        private bool setuped;
        /// <summary>
        /// One-way switch: once StopSend sets it, no shown code clears it, and every later
        /// ExecuteSendData returns without sending.
        /// </summary>
        private bool stopSend;

        [SerializeField] private string tokenn;

        /// <summary>
        /// Int copy of every available bet amount, built on first use and reused afterwards, so bet
        /// tables changed later are not reflected in it.
        /// </summary>
        private int[] availableLinebetParamater;

        /// <summary>
        /// Unix epoch in UTC, the base for the millisecond timestamp in each envelope.
        /// </summary>
        private DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public void Setup(SlotMachineController smc, SyncUIElementAgent syncUIElementAgent)
        {
            this.smc = smc;
            this.syncUIElementAgent = syncUIElementAgent;

            // One connector is shared by all sends; each send replaces its stored request with
            // SetParam before starting a new Connect coroutine.
            connector = new SyncDataConnector();
            connector.IsLogEnabled = true;
            smc.GetNetworkRequestHandler.requestRespondedCallback += OnReceiveResult;

            SlotMachineController.MainLayoutHandler.LayoutProperties lp =
                smc.GetMainLayoutHandler.GetLayoutProperties(
                    SlotMachineController.MainLayoutHandler.Layout.Normal);
            NormalPlayBarInterface npbif = null;
            if (lp != null)
            {
                // The explicit cast throws InvalidCastException if the Normal layout's play bar is
                // another interface type; a null playBarInterface stays null and skips the button
                // wiring below.
                npbif = (NormalPlayBarInterface) lp.playBarInterface;
            }
            
            if (npbif != null)
            {
                npbif.StartSpinButton.onClick.AddListener(SendBaseGameSpin);
                npbif.StopSpinButton.onClick.AddListener(SendBaseGameStop);
            }
            
            lp = smc.GetMainLayoutHandler.GetLayoutProperties(SlotMachineController.MainLayoutHandler.Layout.FreeSpin);
            FreeSpinPlayBarInterface fspbif = null;
            if (lp != null)
            {
                fspbif = (FreeSpinPlayBarInterface) lp.playBarInterface;
            }

            if (fspbif != null)
            {
                fspbif.StartFreeSpinButton.onClick.AddListener(SendFreeGameStart);
                fspbif.StartSpinButton.onClick.AddListener(SendFreeGameSpin);
                fspbif.StopSpinButton.onClick.AddListener(SendFreeGameStop);
            }

            if (syncUIElementAgent != null)
            {
                syncUIElementAgent.ActivateButtonsListener(SendSyncButton);
            }

            // Each Setup call adds these handlers again, so calling it twice would make every
            // event send twice.
            smc.GetAutoSpinHandler.autoSpinStartedCallback += OnAutoSpinStarted;
            smc.GetAutoSpinHandler.autoSpinFinishedCallback += OnAutoSpinEnded;
            smc.GetAutoSpinHandler.stopAutoSpinRequestedCallback += OnStopAutoSpinRequested;
            smc.GetAutoSpinHandler.requestSpinAction += OnAutoSpinSpinRequested;

            setuped = true;
        }

        public void StopSend()
        {
            stopSend = true;
        }

        public void OnReceiveLoginEvent(object[] parameters)
        {
            if (!setuped)
            {
                return;
            }

            // Requires at least four parameters, with the login message text as a string at index
            // 3; a shorter array or another type at that index throws.
            string loginMsgContent = (string) parameters[3];


            // The seed check runs first, so its send coroutine is started before the one for the
            // login result.
            SyncPopOutRandomSeedChecking();

            SendLoginResult(loginMsgContent);
        }

        private void OnReceiveResult(NetworkRequestHandler.RequestType requestType, string respondString)
        {
            // Response types not listed here are ignored; only a base spin runs the random seed
            // check.
            switch (requestType)
            {
                case NetworkRequestHandler.RequestType.Spin:
                    SyncPopOutRandomSeedChecking();
                    SendBaseSpinResult(respondString);
                    break;
                case NetworkRequestHandler.RequestType.FreeSpin:
                    SendFreeSpinResult(respondString);
                    break;
                case 
                    NetworkRequestHandler.RequestType.PreFreeSpin:
                    SendPreFreeSpinResult(respondString);
                    break;
                case NetworkRequestHandler.RequestType.BonusGame:
                    SendBonusGameResult(respondString);
                    break;
            }
        }

        private void OnAutoSpinStarted()
        {
            // Auto-spin starts and stop requests are only reported from the base-game layout.
            bool inFreeSpin =
                smc.GetMainLayoutHandler.CurrentLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin;

            if (!inFreeSpin)
            {
                SendAutoSpinStarted(smc.GetAutoSpinHandler.RemainingSpinCount);
            }
        }

        private void OnAutoSpinEnded()
        {
            // Unlike starts and stop requests, the end of an auto-spin run is reported whatever
            // the current layout.
            SendStopAutoSpinData();
        }

        private void OnStopAutoSpinRequested()
        {
            bool inFreeSpin =
                smc.GetMainLayoutHandler.CurrentLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin;

            if (!inFreeSpin)
            {
                SendRequestStopAutoSpin();
            }
        }

        private void OnAutoSpinSpinRequested(int requestType, object parameter)
        {
            // Both arguments are ignored; the message carries the remaining count and the current
            // bet.
            SendAutoSpinSpin(smc.GetAutoSpinHandler.RemainingSpinCount);
        }

        #region check triggered out of BaseGame result that needs random seed syncing

        /// <summary>
        /// Reads the events the checker reports as triggered. If a BonusGame or PreFreespin is
        /// among them, it seeds every pop-out randomer and UnityEngine.Random with one value taken
        /// from the local clock and sends that value in a SyncRandomPopOutSeed message.
        /// </summary>
        private void SyncPopOutRandomSeedChecking()
        {
            List<CrucialEventConditionChecker.CrucialEventType> events =
                smc.GetCrucialEventConditionChecker.PeekTriggeredEvent();
            bool mayRequestRandomSeed = false;
            int randomedSeed;

            for (int i = 0; i < events.Count; i++)
            {
                if (events[i] == CrucialEventConditionChecker.CrucialEventType.BonusGame ||
                    events[i] == CrucialEventConditionChecker.CrucialEventType.PreFreespin)
                {
                    mayRequestRandomSeed = true;
                    break;
                }
            }

            if (!mayRequestRandomSeed)
            {
                return;
            }

            // Casting the tick count to int keeps only its low 32 bits in an unchecked context, so
            // the seed may be negative; System.Random accepts any int seed.
            randomedSeed = (int) DateTime.Now.Ticks;
            smc.GetPopOutHandler.SetAllPopOutRandomer(new System.Random(randomedSeed));
            SendSyncRandomPopOutSeed(randomedSeed);
        }

        #endregion

        #region sender

        private void SendLoginResult(string parameter)
        {
            ExecuteSendData(ActionType.GameServerData_SlotLogin, parameter);
        }

        private void SendBaseSpinResult(string parameter)
        {
            ExecuteSendData(ActionType.GameServerData_SlotSpin, parameter);
        }

        private void SendFreeSpinResult(string parameter)
        {
            ExecuteSendData(ActionType.GameServerData_SlotFreeSpin, parameter);
        }

        private void SendPreFreeSpinResult(string parameter)
        {
            ExecuteSendData(ActionType.GameServerData_SlotPreFreeSpin, parameter);
        }

        private void SendBonusGameResult(string parameter)
        {
            ExecuteSendData(ActionType.GameServerData_SlotBonus, parameter);
        }

        private void SendAutoSpinStarted(int remainingCount)
        {
            GameClientSyncStartAutoSpinData syncAutoSpinData = new GameClientSyncStartAutoSpinData(remainingCount);
            ExecuteSendData(ActionType.GameClientSync_StartAutoSpin, JsonUtility.ToJson(syncAutoSpinData));
        }

        private void SendStopAutoSpinData()
        {
            // Sends with the default empty parameter.
            ExecuteSendData(ActionType.GameClientSync_StopAutoSpin);
        }

        private void SendRequestStopAutoSpin()
        {
            ExecuteSendData(ActionType.PlayerAction_PressStopAutospinButton, "");
        }

        private void SendAutoSpinSpin(int remainingCount)
        {
            if (availableLinebetParamater == null)
            {
                CaptureAvailableLineBetParameter();
            }
            
            // The line bet is the AvailableBetAmounts entry at the Normal play bar's current bet
            // index, cast to int. For example, amounts {10, 20, 50} with index 1 give lb 20 and
            // albs [10, 20, 50].
            long linebet = smc.SlotDataHandler.AvailableBetAmounts[
                smc.GetMainLayoutHandler.NormalPlayBar.BetAmountHandleComponent.CurrentBetIndex];
            GameClientSyncAutoSpinSpinData syncAutoSpinData =
                new GameClientSyncAutoSpinSpinData(remainingCount, (int) linebet, availableLinebetParamater);
            ExecuteSendData(ActionType.GameClientSync_AutoSpinSpin, JsonUtility.ToJson(syncAutoSpinData));
        }

        private void SendSyncLineBet()
        {
            if (availableLinebetParamater == null)
            {
                CaptureAvailableLineBetParameter();
            }
            
            GameClientSyncLineBetData syncAutoSpinData = new GameClientSyncLineBetData(
                (int) smc.SlotDataHandler.AvailableBetAmounts[
                    smc.GetMainLayoutHandler.NormalPlayBar.BetAmountHandleComponent.CurrentBetIndex],
                availableLinebetParamater);
            ExecuteSendData(ActionType.GameClientSync_SetLineBet, JsonUtility.ToJson(syncAutoSpinData));
        }

        private void SendSyncRandomPopOutSeed(int randomedSeed)
        {
            // UnityEngine.Random is reseeded here as well, so later draws from it in this client
            // follow the same seed.
            UnityEngine.Random.InitState(randomedSeed);
            ExecuteSendData(ActionType.GameClientSync_SyncRandomPopOutSeed, randomedSeed.ToString());
        }

        private void SendBaseGameSpin()
        {
            if (availableLinebetParamater == null)
            {
                CaptureAvailableLineBetParameter();
            }
            
            // Carries the line bet, the FastSpin setting and the full bet list, built the same way
            // as in SendAutoSpinSpin.
            PlayerActionClickBaseGameSpinButtonData parameters = new PlayerActionClickBaseGameSpinButtonData(
                (int) smc.SlotDataHandler.AvailableBetAmounts[
                    smc.GetMainLayoutHandler.NormalPlayBar.BetAmountHandleComponent.CurrentBetIndex],
                smc.GetSettingHandler.FastSpin,
                availableLinebetParamater);
            ExecuteSendData(ActionType.PlayerAction_PressBaseGameSpin, JsonUtility.ToJson(parameters));
        }

        private void SendBaseGameStop()
        {
            ExecuteSendData(ActionType.PlayerAction_PressBaseGameStop);
        }

        private void SendFreeGameStart()
        {
            ExecuteSendData(ActionType.PlayerAction_PressFreeGameStart);
        }

        private void SendFreeGameSpin()
        {
            ExecuteSendData(ActionType.PlayerAction_PressFreeGameSpin);
        }

        private void SendFreeGameStop()
        {
            ExecuteSendData(ActionType.PlayerAction_PressFreeGameStop);
        }

        private void SendSyncButton(int buttonIndex)
        {
            ExecuteSendData(ActionType.PlayerAction_PressSyncedButton, buttonIndex.ToString());
        }

        /// <summary>
        /// Common exit for every send. It drops the call once stopped; otherwise it builds a
        /// RawData envelope with Act 3, a null token and session 0, wraps actionType and parameter
        /// in BodyData, and posts it asynchronously through the shared connector.
        /// </summary>
        private void ExecuteSendData(ActionType actionType, string parameter = "")
        {
            if (stopSend)
            {
                return;
            }
            RawData rawData = new RawData();
            rawData.Act = 3;
            rawData.Tkn = null;
            // Milliseconds since the Unix epoch in UTC, truncated to long; for example, 1.5
            // seconds past the epoch gives 1500.
            rawData.Ts = (long) DateTime.UtcNow.Subtract(epochStart).TotalMilliseconds;
            rawData.SessionId = 0;

            Debug.Log("sending " + actionType + " param : " + parameter);
            BodyData bodyData = new BodyData(actionType, parameter);
            
            rawData.Bdy = bodyData;
            connector.SetParam(rawData);
            // The coroutine runs on this MonoBehaviour, so it stops if the component's GameObject
            // is deactivated or destroyed.
            StartCoroutine(connector.Connect());
        }

        /// <summary>
        /// Casts each long bet amount into the int cache; a value outside int range wraps.
        /// </summary>
        private void CaptureAvailableLineBetParameter()
        {
            availableLinebetParamater = new int[smc.SlotDataHandler.AvailableBetAmounts.Length];
            for (int i = 0; i < smc.SlotDataHandler.AvailableBetAmounts.Length; i++)
            {
                availableLinebetParamater[i] = (int) smc.SlotDataHandler.AvailableBetAmounts[i];
            }
        }

        #endregion
    }

    /// <summary>
    /// Outer envelope serialized by JsonUtility: token, session id, millisecond timestamp, body and
    /// action code.
    /// </summary>
    [Serializable]
    public class RawData
    {
        public string Tkn;
        public int SessionId;
        public long Ts;
        public BodyData Bdy;
        public int Act;
    }

    /// <summary>
    /// Envelope shape pairing a player id and timestamp with a BodyData.
    /// </summary>
    [Serializable]
    public class PackedData
    {
        public string playerId;
        public long timeStamp;
        public BodyData parameter;

        public PackedData()
        {
        }

        public PackedData(string playerId, long timeStamp, BodyData parameter)
        {
            this.playerId = playerId;
            this.timeStamp = timeStamp;
            this.parameter = parameter;
        }
    }

    /// <summary>
    /// Message body. JsonUtility writes actionType as its underlying integer and parameter as a
    /// string; for the auto-spin, line bet and base spin actions, that string is itself JSON text.
    /// </summary>
    [Serializable]
    public class BodyData
    {
        public ActionType actionType;
        public string parameter;

        public BodyData(ActionType actionType, string parameter)
        {
            this.actionType = actionType;
            this.parameter = parameter;
        }

        public BodyData()
        {
        }
    }

    [Serializable]
    public class GameClientSyncStartAutoSpinData
    {
        public int remCount;

        public GameClientSyncStartAutoSpinData(int remainingCount)
        {
            this.remCount = remainingCount;
        }
    }

    /// <summary>
    /// The short field names (remCount, lb, albs) become the JSON keys, so renaming them changes
    /// the message format.
    /// </summary>
    [Serializable]
    public class GameClientSyncAutoSpinSpinData
    {
        public int remCount;
        public int lb;
        public int[] albs;

        public GameClientSyncAutoSpinSpinData(int remainingCount, int lb, int[] albs)
        {
            remCount = remainingCount;
            this.lb = lb;
            this.albs = albs;
        }
    }

    [Serializable]
    public class GameClientSyncLineBetData
    {
        public int lb;
        public int[] albs;

        public GameClientSyncLineBetData(int lb, int[] albs)
        {
            this.lb = lb;
            this.albs = albs;
        }
    }

    [Serializable]
    public class PlayerActionClickBaseGameSpinButtonData
    {
        public int lb;
        public bool fast;
        public int[] albs;

        public PlayerActionClickBaseGameSpinButtonData(int lb, bool fast, int[] albs)
        {
            this.lb = lb;
            this.fast = fast;
            this.albs = albs;
        }
    }
}
