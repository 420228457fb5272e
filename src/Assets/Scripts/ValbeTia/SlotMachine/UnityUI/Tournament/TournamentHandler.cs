/*
 * Runs the client side of a slot tournament. Setup decodes the tournament config, then SetupCR
 * chains session-info, room-info and leaderboard POST requests. Its callback configures the
 * leaderboard controller and starts polling the leaderboard every 5 seconds. Each poll result
 * flows through UpdateTournamentData into the controller and through SetCurrentTime, which
 * restarts a countdown coroutine from the server timestamp. When that countdown ends,
 * OnTournamentTimeOut stops polling, sets timeOuted and requests the last game result, repeating
 * the request every 2 seconds while the server answers with the retry status. sessionId, roomId
 * and tournamentData are shared across the requests, so Setup must run first, and every coroutine
 * runs on the MonoBehaviour passed to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Integrate;
using Shell.Stucture;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Tournament.Grand;
using WelroRio;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    /// <summary>
    /// Serializable so Unity can fill syncUIElementAgent from the inspector; every other field is
    /// set at runtime by Setup and the network coroutines.
    /// </summary>
    [Serializable]
    public class TournamentHandler : SlotMachineController.FlowExecutor
    {
        /// <summary>
        /// Supplies the slot machine's current state on demand; OnTournamentTimeOut uses it to
        /// decide whether the ended message can be shown right away.
        /// </summary>
        public delegate SlotMachineController.SlotMachineState StateAcquireMethod();

        /// <summary>
        /// Numbered from 1, so Classic through Vip are 1 to 4, matching the room codes that
        /// GetBonusConfigRoom looks up.
        /// </summary>
        public enum TournamentType
        {
            Classic = 1,
            Heroic,
            Mytical,
            Vip
        }

        /// <summary>
        /// Mirrors the bonus JSON layout for JsonUtility: a position holds configs by participant
        /// range, each config holds rooms, and each room holds rewards.
        /// </summary>
        [Serializable]
        public class TournamentBonusData
        {
            [Serializable]
            public class BonusData
            {
                public int Position;
                public BonusConfig[] Configs;
            }

            [Serializable]
            public class BonusConfig
            {
                public int FromNumOfPartipant;
                public int ToNumOfPartipant;
                public BonusConfigRoom[] Rooms;
            }

            [Serializable]
            public class BonusConfigRoom
            {
                /// <summary>
                /// GetBonusConfigRoom compares Code with the string literals "1" to "4", so a room
                /// with any other code is never selected.
                /// </summary>
                public string Code = "0";
                public BonusConfigRoomsReward[] Rewards;
            }

            [Serializable]
            public class BonusConfigRoomsReward
            {
                public string Type = "0";
                public int Amount;
            }

            public BonusData[] Bonus;

            /// <summary>
            /// Parses with JsonUtility, so JSON keys must match the public field names exactly,
            /// including the spellings FromNumOfPartipant and ToNumOfPartipant; the raw text is
            /// logged first.
            /// </summary>
            public static TournamentBonusData Resolve(string _json)
            {
                Debug.Log(_json);
                return JsonUtility.FromJson<TournamentBonusData>(_json);
            }

            /// <summary>
            /// Walks position, then participant range, then room, and returns the reward amounts in
            /// JSON order. Example: position 2, 25 participants and Heroic pick the BonusData with
            /// Position 2, the config whose range covers 25, the room with Code "2", and return
            /// that room's Amounts.
            /// </summary>
            public int[] GetBonusRewards(TournamentHandler.TournamentType _type, int _position, int _participants)
            {
                var position = _position;
                // A participant count of zero or below is treated as 1 before the range lookup.
                var participants = _participants > 0 ? _participants : 1;
                var roomType = _type;
                
                // The lookups use First, which throws when nothing matches or the array is null;
                // any such failure ends in the catch and yields an empty array instead of an
                // exception.
                try
                {
                    var bonusData = GetBonusData(Bonus, position);
                    var bonusConfig = GetBonusConfig(bonusData, participants);
                    var bonusRoomConfig = GetBonusConfigRoom(bonusConfig, roomType);
                
                    return GetRewardAmount(bonusRoomConfig);
                }
                catch (Exception e)
                {
                    Debug.Log(e == null ? e.ToString() : e.StackTrace);
                    return new int[0];
                }
            }

            private BonusData GetBonusData(BonusData[] _data, int _position)
            {
                // Throws when no entry has this position; GetBonusRewards catches it.
                return _data.First(x => x.Position == _position);
            }
            
            private BonusConfig GetBonusConfig(BonusData _data, int _participants)
            {
                // Ranges are inclusive at both ends; when no range covers the count, the first
                // config is used. Example: with ranges 1-10 and 11-50, a count of 60 falls back to
                // 1-10. An empty Configs array makes the index throw, which the caller catches.
                if (_data.Configs.FirstOrDefault(x => _participants >= x.FromNumOfPartipant && _participants <= x.ToNumOfPartipant) == null)
                {
                    return _data.Configs[0];
                }
                
                return _data.Configs.First(x => _participants >= x.FromNumOfPartipant && _participants <= x.ToNumOfPartipant); 
            }

            /// <summary>
            /// Maps each tournament type to its room code; a value outside the enum falls through
            /// to the Classic room.
            /// </summary>
            private BonusConfigRoom GetBonusConfigRoom(BonusConfig _config, TournamentHandler.TournamentType _type)
            {
                switch (_type)
                {
                    case TournamentType.Classic:
                        return _config.Rooms.First(x => x.Code == "1");
                    case TournamentType.Heroic:
                        return _config.Rooms.First(x => x.Code == "2");
                    case TournamentType.Mytical:
                        return _config.Rooms.First(x => x.Code == "3");
                    case TournamentType.Vip:
                        return _config.Rooms.First(x => x.Code == "4");
                }
                
                return _config.Rooms.First(x => x.Code == "1");
            }

            /// <summary>
            /// Copies only each reward's Amount, in array order; Type is not read here.
            /// </summary>
            private int[] GetRewardAmount(BonusConfigRoom _config)
            {
                var rewards = new int[_config.Rewards.Length];
                for (var i = 0; i < _config.Rewards.Length; i++)
                {
                    rewards[i] = _config.Rewards[i].Amount;
                }
                
                return rewards;
            }
        }

        /// <summary>
        /// Read-only snapshot of one GetLeaderboard response, built by FetchLeaderboardData and
        /// consumed by GenerateDisplayDatas, Setup and UpdateTournamentData.
        /// </summary>
        public class TournamentLeaderboardNetworkData
        {
            /// <summary>
            /// One leaderboard row, parsed from a pipe-separated string of rank, name, turnover,
            /// movement and picture URL.
            /// </summary>
            public class NodeData
            {
                private int rankIndex;
                private string playerName;
                private long turnOver;
                private int movement;
                private string profilePicUrl;

                public int RankIndex
                {
                    get { return rankIndex; }
                }

                public string PlayerName
                {
                    get { return playerName; }
                }

                public long TurnOver
                {
                    get { return turnOver; }
                }

                public int Movement
                {
                    get { return movement; }
                }

                public string ProfilePicUrl
                {
                    get { return profilePicUrl; }
                }

                public NodeData(int rankIndex, string playerName, long turnOver, int movement, string profilePicUrl)
                {
                    this.rankIndex = rankIndex;
                    this.playerName = playerName;
                    this.turnOver = turnOver;
                    this.movement = movement;
                    this.profilePicUrl = profilePicUrl;
                }
            }

            private int participantCount; // display data
            private int viewerCount; // display data
            /// <summary>
            /// Null when the response carried no player ranking; callers then pass rank 0 to the
            /// controller.
            /// </summary>
            private NodeData playerRanking; // player rank data
            private long timeStamp; // server timestamp when sent response

            private NodeData[] nodeDatas; //player list

            public int ParticipantCount
            {
                get { return participantCount; }
            }

            public int ViewerCount
            {
                get { return viewerCount; }
            }

            public NodeData PlayerRanking
            {
                get { return playerRanking; }
            }

            public long TimeStamp
            {
                get { return timeStamp; }
            }

            public NodeData[] NodeDatas
            {
                get { return nodeDatas; }
            }

            public TournamentLeaderboardNetworkData(int participantCount, int viewerCount, NodeData playerRanking,
                long timeStamp, NodeData[] nodeDatas)
            {
                this.participantCount = participantCount;
                this.viewerCount = viewerCount;
                this.playerRanking = playerRanking;
                this.timeStamp = timeStamp;
                this.nodeDatas = nodeDatas;
            }
        }

        /// <summary>
        /// Read-only holder for a player's final rank, win flag and amount, fixed at construction.
        /// </summary>
        public class TournamentResultNetworkData
        {
            private string displayName;
            private int ranking;
            private bool gameWon;
            private long amount;

            public string DisplayName
            {
                get { return displayName; }
            }

            public int Ranking
            {
                get { return ranking; }
            }

            public bool GameWon
            {
                get { return gameWon; }
            }

            public long Amount
            {
                get { return amount; }
            }

            public TournamentResultNetworkData(string displayName, int ranking, bool gameWon, long amount)
            {
                this.displayName = displayName;
                this.ranking = ranking;
                this.gameWon = gameWon;
                this.amount = amount;
            }
        }

#pragma warning disable 0649
        /// <summary>
        /// Assigned by Unity serialization, which is why the never-assigned warning is disabled;
        /// passed through to the leaderboard controller in Setup.
        /// </summary>
        [SerializeField]
        private SyncUIElementAgent syncUIElementAgent;
#pragma warning restore 0649

        #region Variables

        /// <summary>
        /// Set by Setup. When false, UpdateTournamentData and TriggerResultPanel return early, and
        /// IsTimeOutedChecking returns false.
        /// </summary>
        private bool tournamentEnabled;
        private TournamentType tournamentType;

        private TournamentLeaderboardController tournamentLeaderboardController;
        /// <summary>
        /// Becomes true once the countdown fires. After that, SetCurrentTime no longer restarts the
        /// countdown and IsTimeOutedChecking reports the end.
        /// </summary>
        private bool timeOuted;

        private Action<ErrorMessageType> fireErrorAction;
        private StateAcquireMethod getStateAction;

        public bool TournamentEnabled
        {
            get { return tournamentEnabled; }
        }

        private MonoBehaviour monoAuthority;
        
        /// <summary>
        /// Tournament length, computed as ClosingTs minus StartTs from the session info; handed to
        /// the leaderboard controller.
        /// </summary>
        private long totalDuration;
        
        /// <summary>
        /// Server closing timestamp; SetCurrentTime subtracts each response's server time from it
        /// to get the time left.
        /// </summary>
        private long endTimeStamp;
        private long remainingSecs;
        private Coroutine timeOutCr;
        private Coroutine retrieveResultCr;

        #endregion

        #region TournamentBonus

        /// <summary>
        /// Counts LobbyTournamnetTimeoutNotification calls; only the first and second calls act,
        /// and nothing here resets it.
        /// </summary>
        private int lobbyTimeoutReceiveCount;
        private TournamentBonusData resolvedBonusData;
        private Coroutine resultPendingCoroutine;

        /// <summary>
        /// Seconds to wait after the first notification before the method calls itself a second
        /// time; a value of zero skips that wait.
        /// </summary>
        private float resultPendingMaxmimumDuration = 30;

        /// <summary>
        /// The first call starts a coroutine that calls this method again after
        /// resultPendingMaxmimumDuration seconds. The second call, whether from that coroutine or
        /// from outside, stops the coroutine and switches the result panel to its time-out state.
        /// Later calls only increase the counter.
        /// </summary>
        public void LobbyTournamnetTimeoutNotification()
        {
            lobbyTimeoutReceiveCount++;

            if (lobbyTimeoutReceiveCount == 1)
            {
                if (resultPendingMaxmimumDuration != 0)
                {
                    if (resultPendingCoroutine != null)
                    {
                        monoAuthority.StopCoroutine(resultPendingCoroutine);
                    }
                    
                    resultPendingCoroutine = monoAuthority.StartCoroutine(TriggerResultPendingTimeOutCr(resultPendingMaxmimumDuration));
                }
            }
            else if (lobbyTimeoutReceiveCount == 2)
            {
                if (resultPendingCoroutine != null)
                {
                    monoAuthority.StopCoroutine(resultPendingCoroutine);
                }

                tournamentLeaderboardController.SetResultPanelToTimeOut();
            }
        }

        #endregion

        /// <summary>
        /// Decodes the tournament config and stores the callbacks before starting SetupCR, because
        /// every request reads tournamentData and the leaderboard request sends
        /// playerDataRetrieveCount as TopN. The callback runs only if all three setup requests
        /// succeed. It configures the controller with the first leaderboard snapshot and then
        /// starts the 5-second polling.
        /// </summary>
        public void Setup(bool tournamentEnabled, TournamentLeaderboardController tournamentLeaderboardController,
            Action<ErrorMessageType> fireErrorAction, StateAcquireMethod getStateAction, Action resultPanelExitCallback, MonoBehaviour monoAuthority)
        {
            var decryptor = new Integrate.Tournament.TournamentDataDecryptor(Singleton<AdaptiveGameManager>.Instance.TournamentRawData);
            tournamentData = decryptor.GetTournamentData();
            
            this.tournamentEnabled = tournamentEnabled;
            timeOuted = false;
            this.tournamentLeaderboardController = tournamentLeaderboardController;
            this.fireErrorAction = fireErrorAction;
            this.getStateAction = getStateAction;
            this.monoAuthority = monoAuthority;

            // Number of top rows requested and shown; GenerateDisplayDatas adds one extra row for
            // the player when the player ranks below them.
            playerDataRetrieveCount = 10;

            // Taken from the same GameObject as monoAuthority; the controller receives it in the
            // setup callback.
            slotMachineCore = monoAuthority.GetComponent<SlotMachineController>();

            monoAuthority.StartCoroutine(SetupCR(() =>
            {
                tournamentLeaderboardController.Setup(leaderboardData.ParticipantCount, maxParticipantCount,
                    playerDataRetrieveCount, GenerateDisplayDatas(leaderboardData),
                    leaderboardData.PlayerRanking == null ? 0 : leaderboardData.PlayerRanking.RankIndex,
                    leaderboardData.ViewerCount, totalDuration, tournamentData.ImageUrl, slotMachineCore,
                    syncUIElementAgent);

                tournamentLeaderboardController.SetResultPanelExitCallback(resultPanelExitCallback);
                    
                RepeatingFetchLeaderboard();
            }));
        }

        /// <summary>
        /// Stops the countdown, shows the ended message only when the machine is Idle or
        /// ResultMatured, stops leaderboard polling and immediately requests the last game result.
        /// In other states the message is left to IsTimeOutedChecking, which raises it once it sees
        /// the flag set at the end.
        /// </summary>
        private void OnTournamentTimeOut()
        {
            Debug.Log("TournamentHandler -> OnTournamentTimeOut");

            if (timeOutCr != null)
            {
                monoAuthority.StopCoroutine(timeOutCr);
            }

            var currentState = getStateAction();

            if (currentState == SlotMachineController.SlotMachineState.Idle ||
                currentState == SlotMachineController.SlotMachineState.ResultMatured)
            {
                fireErrorAction(ErrorMessageType.Tournament_Ended);
            }

            // Each poll round starts the next fetch from inside its callback and stores it here,
            // so this handle is the fetch currently waiting or running.
            if (fetchLeaderboardDataCR != null)
            {
                monoAuthority.StopCoroutine(fetchLeaderboardDataCR);
            }

            RetrieveLastGameResult(0);

            timeOuted = true;
        }

        /// <summary>
        /// Returns true and raises the ended message only when tournament mode is on and the
        /// countdown has already fired; a true result means play should not continue.
        /// </summary>
        public bool IsTimeOutedChecking()
        {
            if (tournamentEnabled)
            {
                if (timeOuted)
                {
                    fireErrorAction(ErrorMessageType.Tournament_Ended);
                    
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ignored outside tournament mode.
        /// </summary>
        public void TriggerResultPanel()
        {
            Debug.Log("TournamentHandler -> TriggerResultPanel");

            if (!tournamentEnabled)
            {
                return;
            }

            tournamentLeaderboardController.ShowResultPanel();
        }

        #region Data Related

        /// <summary>
        /// Pushes one poll result to the controller: the rows, the player rank (0 when the response
        /// has none), the viewer count and the remaining time. Setting the remaining time also
        /// restarts the countdown.
        /// </summary>
        public void UpdateTournamentData(TournamentLeaderboardNetworkData data)
        {
            if (!tournamentEnabled)
            {
                Debug.LogError("Received display data request while tounrmanet mode disabled!");
                return;
            }

            if (tournamentLeaderboardController == null)
            {
                Debug.LogError("leaderboard controller is null!");
                return;
            }

            tournamentLeaderboardController.SetDisplayData(data.ParticipantCount, GenerateDisplayDatas(data));
            tournamentLeaderboardController.SetPlayerRank(data.PlayerRanking == null
                ? 0
                : data.PlayerRanking.RankIndex);
            tournamentLeaderboardController.SetViwerCount(data.ViewerCount);
            SetCurrentTime(data.TimeStamp);
        }

        public void CleanUp()
        {
            tournamentLeaderboardController.CleanUp();
        }

        /// <summary>
        /// Builds the rows from at most playerDataRetrieveCount leaderboard entries. With no player
        /// ranking, no row is highlighted. With a rank inside the top rows, the matching row is
        /// highlighted. Otherwise the player's own row is appended in an extra last slot. Example:
        /// with 10 top rows and the player ranked 15, the array has 11 entries and index 10 holds
        /// the player's row.
        /// </summary>
        private DisplayData[] GenerateDisplayDatas(TournamentLeaderboardNetworkData networkData)
        {
            var listOfNodeDatas = new List<TournamentLeaderboardNetworkData.NodeData>();

            // Both bounds apply, so a shorter server list gives fewer rows and a longer one is cut
            // to playerDataRetrieveCount.
            for (var i = 0; i < playerDataRetrieveCount && i < networkData.NodeDatas.Length; i++)
            {
                listOfNodeDatas.Add(networkData.NodeDatas[i]);
            }

            var displayDatas = new DisplayData[0];
            if (networkData.PlayerRanking == null)
            {
                displayDatas = new DisplayData[listOfNodeDatas.Count];

                for (var i = 0; i < displayDatas.Length; i++)
                {
                    var pNode = listOfNodeDatas[i];

                    displayDatas[i] = new DisplayData(0, pNode.RankIndex, pNode.PlayerName, pNode.TurnOver,
                        pNode.Movement, false, pNode.ProfilePicUrl);
                }
            }
            else if (networkData.PlayerRanking.RankIndex <= playerDataRetrieveCount)
            {
                // The player ranks inside the top rows, e.g. rank 3 of 10, so the player's row is
                // already in the list and is only flagged by matching RankIndex.
                displayDatas = new DisplayData[listOfNodeDatas.Count];

                for (var i = 0; i < displayDatas.Length; i++)
                {
                    var pNode = listOfNodeDatas[i];

                    displayDatas[i] = new DisplayData(0, pNode.RankIndex, pNode.PlayerName, pNode.TurnOver,
                        pNode.Movement, networkData.PlayerRanking.RankIndex == pNode.RankIndex ? true : false,
                        pNode.ProfilePicUrl);
                }
            }
            else
            {
                displayDatas = new DisplayData[playerDataRetrieveCount + 1]; //10 nodes + player's node

                for (var i = 0; i < listOfNodeDatas.Count; i++)
                {
                    var pNode = listOfNodeDatas[i];

                    displayDatas[i] = new DisplayData(0, pNode.RankIndex, pNode.PlayerName, pNode.TurnOver,
                        pNode.Movement, networkData.PlayerRanking.RankIndex == pNode.RankIndex ? true : false,
                        pNode.ProfilePicUrl);
                }

                var playerNode = networkData.PlayerRanking;

                displayDatas[displayDatas.Length - 1] = new DisplayData(0, playerNode.RankIndex, playerNode.PlayerName, playerNode.TurnOver,
                    playerNode.Movement, true, playerNode.ProfilePicUrl);
            }

            return displayDatas;
        }

        /// <summary>
        /// Time left is the closing timestamp minus the server time. Example: closing 1000 and
        /// server time 940 give 60, so the time-out coroutine is restarted for 60 seconds. At zero
        /// or below, the time is still shown but no coroutine is started.
        /// </summary>
        private void SetCurrentTime(long currentTimeStamp)
        {
            remainingSecs = endTimeStamp - currentTimeStamp;

            tournamentLeaderboardController.SetRemainingTime(remainingSecs);

            if (remainingSecs > 0)
            {
                if (!timeOuted)
                {
                    if (timeOutCr != null)
                    {
                        monoAuthority.StopCoroutine(timeOutCr);
                    }

                    timeOutCr = monoAuthority.StartCoroutine(TriggerTimeOutCr(remainingSecs));
                }
            }
        }

        /// <summary>
        /// Waits the given number of seconds of Unity scaled time, then runs the time-out handling.
        /// </summary>
        private IEnumerator TriggerTimeOutCr(float durationToTimeOut)
        {
            yield return new WaitForSeconds(durationToTimeOut);

            OnTournamentTimeOut();
        }

        /// <summary>
        /// Delivers the second LobbyTournamnetTimeoutNotification call after the given number of
        /// seconds.
        /// </summary>
        private IEnumerator TriggerResultPendingTimeOutCr(float duration)
        {
            yield return new WaitForSeconds(duration);

            LobbyTournamnetTimeoutNotification();
        }

        #endregion

        #region Game Flow Related

        /// <summary>
        /// Returns an empty array while no bonus data is resolved; otherwise the lookup uses the
        /// handler's tournamentType.
        /// </summary>
        public int[] GetBonusRewards(int position, int playerCount)
        {
            if (resolvedBonusData == null)
            {
                return new int[0];
            }

            return resolvedBonusData.GetBonusRewards(tournamentType, position, playerCount);
        }

        /// <summary>
        /// Sends the action without waiting for the response or checking it.
        /// </summary>
        public void SetPlayerAction(TournamentPlayerActionType targetAction)
        {
            monoAuthority.StartCoroutine(SendSetPlayerAction(targetAction));
        }

        #endregion

        #region Networking

        private SlotMachineController slotMachineCore;
        private Coroutine fetchLeaderboardDataCR;

        private int playerDataRetrieveCount;
        private int sessionId, roomId, maxParticipantCount;
        private TournamentLeaderboardNetworkData leaderboardData;
        
        private Integrate.Tournament.TournamentData tournamentData;

        /// <summary>
        /// Three chained requests. Session info sets endTimeStamp, totalDuration, the countdown and
        /// sessionId. Room info sets roomId. Then the first leaderboard fetch runs with the
        /// callback. Any failed step raises an error or returns null from VerifyRequest and ends
        /// the chain, so the callback never runs.
        /// </summary>
        private IEnumerator SetupCR(Action callback)
        {
            // First time network request, means entering tournament Main game (GameManager Setup), used to retrive Tournament duration, trigger time out information.

            var url = tournamentData.TourAPI + "Game/CurrentSessionInfo";
            var request = new UnityWebRequest(url, "POST");

            var json = new JSONObject();
            json.Add("Token", tournamentData.Token);
            json.Add("Type", "1");

            var bodyRaw = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
                fireErrorAction(ErrorMessageType.Tournament_SessionExpired);
                yield break;
            }

            JSONNode node = VerifyRequest(request);

            if (node == null)
            {
                yield break;
            }

            endTimeStamp = long.Parse(node["Session"]["ClosingTs"]);
            // Example: StartTs 1000 and ClosingTs 4600 give a totalDuration of 3600.
            totalDuration = endTimeStamp - long.Parse(node["Session"]["StartTs"]);
            // Starts the countdown from the server time here, so a time-out can fire even before
            // the first poll.
            SetCurrentTime(long.Parse(node["Ts"]));
            sessionId = int.Parse(node["Session"]["Id"]);

            //2. Retrive Room Id
            url = tournamentData.TourAPI + "Game/CurrentRoomInfo";

            request = new UnityWebRequest(url, "POST");

            json = new JSONObject();
            json.Add("SessionId", sessionId);
            json.Add("Token", tournamentData.Token);

            bodyRaw = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
                fireErrorAction(ErrorMessageType.Tournament_SessionExpired);
                yield break;
            }

            node = VerifyRequest(request);

            if (node == null)
            {
                yield break;
            }

            // Only the first room is read; its Info is pipe-separated and the room id is the first
            // field.
            string[] roomInfo = node["Rooms"].AsArray[0]["Info"].Value.Split('|');

            roomId = int.Parse(roomInfo[0]);

            // Started as its own coroutine; the callback runs inside it after the leaderboard is
            // parsed and stored.
            monoAuthority.StartCoroutine(FetchLeaderboardData(callback));
        }

        /// <summary>
        /// Each fetch waits 5 seconds, applies the result, then starts the next fetch, so one chain
        /// has a single fetch in flight. If a fetch fails, its callback is skipped and polling
        /// stops.
        /// </summary>
        private void RepeatingFetchLeaderboard()
        {
            fetchLeaderboardDataCR = monoAuthority.StartCoroutine(FetchLeaderboardData(() =>
            {
                UpdateTournamentData(leaderboardData);

                RepeatingFetchLeaderboard();
            }, 5f));
        }

        /// <summary>
        /// A zero preDelay sends at once, as the first fetch from SetupCR does; polling passes 5
        /// seconds.
        /// </summary>
        private IEnumerator FetchLeaderboardData(Action callback = null, float preDelay = 0)
        {
            if (preDelay != 0)
            {
                yield return new WaitForSeconds(preDelay);
            }

            var url = tournamentData.TourAPI + "Game/GetLeaderboard";
            var request = new UnityWebRequest(url, "POST");

            var json = new JSONObject();
            json.Add("IsRoomJoined", true);
            json.Add("RoomId", roomId);
            json.Add("SessionId", sessionId);
            json.Add("Token", tournamentData.Token);
            // Asks for as many top rows as GenerateDisplayDatas will show.
            json.Add("TopN", playerDataRetrieveCount);

            var bodyRaw = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
                fireErrorAction(ErrorMessageType.Tournament_SessionExpired);
                yield break;
            }

            JSONNode node = VerifyRequest(request);

            if (node == null)
            {
                yield break;
            }

            var listOfPlayers = new List<TournamentLeaderboardNetworkData.NodeData>();
            JSONArray leaderboardArray = node["Leaderboard"]["Leaderboard"].AsArray;
            for (var i = 0; i < leaderboardArray.Count; i++)
            {
                // Each entry is pipe-separated as rank, name, turnover, movement and picture URL.
                string[] strData = leaderboardArray[i].Value.Split('|');
                listOfPlayers.Add(new TournamentLeaderboardNetworkData.NodeData(int.Parse(strData[0]), strData[1],
                    long.Parse(strData[2]), int.Parse(strData[3]), strData[4]));
            }

            var playerRanking = node["Leaderboard"]["PlayerRanking"].Value.Split('|');

            // An empty or single-field ranking string splits into one element, which means the
            // player has no rank and gives null.
            var playerNodeData = playerRanking.Length <= 1 ? null :
                new TournamentLeaderboardNetworkData.NodeData(int.Parse(playerRanking[0]), playerRanking[1],
                    long.Parse(playerRanking[2]), int.Parse(playerRanking[3]), playerRanking[4]);

            var data = new TournamentLeaderboardNetworkData(node["Room"]["CurrentCapacity"].AsInt,
                node["Leaderboard"]["ViewerCount"].AsInt, playerNodeData, long.Parse(node["Ts"]),
                listOfPlayers.ToArray());

            // Read through JSONNode's implicit int conversion and kept for the controller setup.
            maxParticipantCount = node["Room"]["MaxCapacity"];

            // Stored in the field because both callbacks read leaderboardData rather than taking a
            // parameter.
            leaderboardData = data;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Reports the player's action for the current room and session; the response is neither
        /// read nor verified.
        /// </summary>
        private IEnumerator SendSetPlayerAction(TournamentPlayerActionType targetAction)
        {
            var url = tournamentData.TourAPI + "Game/InsertPlayerAction";

            var request = new UnityWebRequest(url, "POST");

            var json = new JSONObject();
            json.Add("RoomId", roomId);
            json.Add("SessionId", sessionId);
            json.Add("Token", tournamentData.Token);
            json.Add("ActionCode", (int) targetAction);
            // Has to be casted, otherwise it will be cast as string value

            var bodyRaw = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();
        }

        /// <summary>
        /// Each call starts a new request coroutine whose retry callback calls this method again
        /// with a 2-second delay. A retry status therefore repeats the request every 2 seconds, and
        /// retrieveResultCr always holds the newest attempt.
        /// </summary>
        private void RetrieveLastGameResult(float delay)
        {
            retrieveResultCr = monoAuthority.StartCoroutine(SendLastGameResultRequest(() => RetrieveLastGameResult(2f), delay));
        }

        private IEnumerator SendLastGameResultRequest(Action retryCallback, float delay)
        {
            if (delay != 0)
            {
                yield return new WaitForSeconds(delay);
            }

            var url = tournamentData.TourAPI + "Game/LastGameResult";
            var request = new UnityWebRequest(url, "POST");

            var json = new JSONObject();
            json.Add("RoomId", roomId);
            json.Add("SessionId", sessionId);
            json.Add("Token", tournamentData.Token);

            var bodyRaw = System.Text.Encoding.UTF8.GetBytes(json.ToString());
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            yield return request.SendWebRequest();

            if (request.isNetworkError || request.isHttpError)
            {
                fireErrorAction(ErrorMessageType.Tournament_SessionExpired);
                yield break;
            }

            JSONNode node = VerifyRequest(request, retryCallback);

            if (node == null)
            {
                yield break;
            }

            // Stops the newest retrieval coroutine before applying the result, so no further
            // attempt runs after a successful answer.
            if (retrieveResultCr != null)
            {
                monoAuthority.StopCoroutine(retrieveResultCr);
            }

            // The display name is sent empty; the ranking, win flag and reward amount come from
            // LastGameResult.
            tournamentLeaderboardController.ApplyResultPanelData(new TournamentResultPanelController.ResultData("",
                node["LastGameResult"]["Ranking"].AsInt, node["LastGameResult"]["GameWon"].AsBool,
                node["LastGameResult"]["RewardAmount"].AsInt));
        }

        #endregion

        /// <summary>
        /// Returns the parsed body only when Status is "200". Other statuses lead to the ended
        /// message, a retryCallback call or the session-expired message, then return null, so
        /// callers just stop on null.
        /// </summary>
        private SimpleJSON.JSONNode VerifyRequest(UnityWebRequest request, Action retryCallback = null)
        {
            if (request.isNetworkError || request.isHttpError)
            {
                fireErrorAction(ErrorMessageType.Tournament_SessionExpired);
                return null;
            }

            var node = SimpleJSON.JSON.Parse(request.downloadHandler.text);

            var statusString = node["Status"].Value;

            if (statusString.Equals("200") == false)
            {
                if (statusString.Equals("800701")) //Session Expired
                {
                    fireErrorAction(ErrorMessageType.Tournament_Ended);
                }
                else if (statusString.Equals("800804")) //Room info retrive failed, usually caused by concurrent issue, re-retriving is required.
                {
                    if (retryCallback != null)
                    {
                        retryCallback();
                    }
                }
                else
                {
                    fireErrorAction(ErrorMessageType.Tournament_SessionExpired);
                }

                // node is not verified
                return null;
            }

            return node;
        }
    }
}
