/*
 * Keeps a slot's four jackpot amounts and their winner histories current by polling the game
 * server on a timer. StartJackpotUpdate or UpdateJackpotComplete arms a countdown. Update counts
 * it down and starts the GetJackpotStatusInfo coroutine, which sends a status request through a
 * SlotJackpotStatusConnector that reports back to this object. A successful reply flows through
 * OnRequestSuccess and OnReceivedJackpotResult into ProcessJackpotData, which stores the amounts
 * and winner lists and pushes them to the top bar and the top jackpot UI. A failed request re-arms
 * the countdown for another try.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using ValbeTia.Net;
using Shell.Data;
using UtilityBox;

public abstract class JackpotUIManager : MonoBehaviour, IRequester
{
    public enum JackpotType
    {
        grand = 0,
        major = 1,
        minor = 2,
        mini = 3
    }

    /// <summary>
    /// Found once in Awake and read for each request and reply, so a SlotMachineCore must be in the
    /// scene before polling starts.
    /// </summary>
    protected ValbeTia.SlotMachine.SlotMachineCore currentSlotMachine;

    [Header("Configuration")]
    public bool isDebug;

    [Header("Categorized Data")]
    public long grand, major, minor, mini;
    public float jackpotUpdateIntervalSeconds = 15f;
    public bool inJackpotList = false;
    protected List<DrataVik.Slot.JackpotWinnerData> grandWinnerList = new List<DrataVik.Slot.JackpotWinnerData>();
    protected List<DrataVik.Slot.JackpotWinnerData> majorWinnerList = new List<DrataVik.Slot.JackpotWinnerData>();
    protected List<DrataVik.Slot.JackpotWinnerData> minorWinnerList = new List<DrataVik.Slot.JackpotWinnerData>();
    protected List<DrataVik.Slot.JackpotWinnerData> miniWinnerList = new List<DrataVik.Slot.JackpotWinnerData>();
    protected List<string> miniAmount;
    protected List<string> miniPlayer;
    protected List<string> miniDate;
    protected List<string> miniTime;
    protected List<string> miniSlotID;
    public bool getJackpotDetails = false;
    public bool nextPage = false;

    private SlotJackpotStatusConnector slotJackpotStatusConnector;

    protected SM_TopJackpotUIManager topJackpotUIManager;

    /// <summary>
    /// Seconds left before the next poll; Update only counts it down while doJackpotUpdate is true.
    /// </summary>
    protected float jackpotUpdateTimer = 0f;
    protected bool doJackpotUpdate = false;

    protected Coroutine getJackpotStatusInfoCo = null;

    [SerializeField] private int slotId;

    /// <summary>
    /// Reads the slot id from the current game id. If the id is not an integer, int.TryParse sets
    /// slotId to 0 and overwrites any serialized value, and the warning reports that 0.
    /// </summary>
    protected virtual void Awake()
    {
        currentSlotMachine = FindObjectOfType<ValbeTia.SlotMachine.SlotMachineCore>();
        string gameId = Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.CurrentGameId;
        if (!int.TryParse(gameId, out slotId))
        {
            Debug.LogWarningFormat("Attempted conversion of '{0}' failed, thus fall back to using slotId {1}", (gameId == null ? "<null>" : gameId), slotId);
        }
    }

    protected void Update()
    {
        if (doJackpotUpdate)
        {
            // Clearing the flag before starting the coroutine means one countdown starts exactly
            // one request. For example, UpdateJackpotComplete(15) gives one new poll about 15
            // seconds later.
            jackpotUpdateTimer -= Time.deltaTime;
            if (jackpotUpdateTimer <= 0f)
            {
                doJackpotUpdate = false;
                // Stopping any earlier run first keeps only one status request in flight.
                if (getJackpotStatusInfoCo != null)
                {
                    StopCoroutine(getJackpotStatusInfoCo);
                }
                getJackpotStatusInfoCo = StartCoroutine(GetJackpotStatusInfo());
            }
        }
    }

    /// <summary>
    /// Stops both the countdown and any running request, so a disabled object does not poll.
    /// Polling resumes only after one of the arming methods is called again.
    /// </summary>
    protected virtual void OnDisable()
    {
        doJackpotUpdate = false;
        if (getJackpotStatusInfoCo != null)
        {
            StopCoroutine(getJackpotStatusInfoCo);
        }
    }

    protected void UpdateJackpotComplete(float nextUpdateDelay)
    {
        jackpotUpdateTimer = nextUpdateDelay;
        doJackpotUpdate = true;
    }

    /// <summary>
    /// Arms the first poll to run about one second after this call.
    /// </summary>
    protected virtual void StartJackpotUpdate()
    {
        jackpotUpdateTimer = 1f;
        doJackpotUpdate = true;
    }

    public IEnumerator GetJackpotStatusInfo(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        // The connector is stored in a field because ProcessJackpotData later uses it to build the
        // winner lists. A reply can therefore only be processed after this coroutine has run.
        slotJackpotStatusConnector = new SlotJackpotStatusConnector();
        slotJackpotStatusConnector.SetRequester(this);
        slotJackpotStatusConnector.IsLogEnabled = isDebug;

        SlotJackpotStatusConnector.JackpotStatusRequest JackpotStatusRequest = new SlotJackpotStatusConnector.JackpotStatusRequest();

        // Sets a static URL on BaseConnector, so it applies to every connector that reads it, not
        // only this one.
        BaseConnector.GameServiceUrl = Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.GetGameServiceUrl();
        
        JackpotStatusRequest.ProtocolVersion = currentSlotMachine.protocolVersion;
        JackpotStatusRequest.SessionId = currentSlotMachine.spinManager.sessionId;
        JackpotStatusRequest.Client = (int)Configuration.Instance.ClientPlatform;
        JackpotStatusRequest.SlotId = slotId;
        
        slotJackpotStatusConnector.SetParam(JackpotStatusRequest);
        yield return StartCoroutine(slotJackpotStatusConnector.Connect());
    }

    public long TotalJackpot
    {
        get
        {
            // Sum of the four pots, for example 1000 + 500 + 100 + 10 = 1610.
            return grand + major + minor + mini;
        }
    }

    public void ProcessJackpotData(JSONNode jsonData)
    {
        JSONNode Json = JSON.Parse(jsonData);

        int status = Json["Status"].AsInt;
        string sessionId = (string)Json["SessionId"];
        // A session id of "-1" leaves the spin manager's current session in place. Any other value
        // replaces it.
        if (sessionId != "-1") 
        {
            currentSlotMachine.spinManager.sessionId = sessionId;
        }
        if (status != 200)
        {
            // 507 is only logged. 401 is also sent to the error manager. Any other non-200 code is
            // logged. In all three cases the stored amounts and lists keep their previous values.
            if (status == 507)
            {
                Debug.LogWarning("jackpot status - found 507");
                return;
            }
            else if (status == 401)
            {
                Debug.LogWarning("jackpot status - found 401");
                UtilityBox.Singleton<ErrorMessageManager>.Instance.ErrorCode(status);
            }
            else
            {
                Debug.LogWarning("jackpot status - " + status);
            }
            return;
        }

        // long.Parse throws if a field is missing or not numeric, and nothing here catches it.
        grand = long.Parse((string)Json["Grand"]);
        major = long.Parse((string)Json["Major"]);
        minor = long.Parse((string)Json["Minor"]);
        mini = long.Parse((string)Json["Mini"]);

        JSONArray grandHistory = Json["GrandHistory"].AsArray;
        JSONArray majorHistory = Json["MajorHistory"].AsArray;
        JSONArray minorHistory = Json["MinorHistory"].AsArray;
        JSONArray miniHistory = Json["MiniHistory"].AsArray;

        grandWinnerList = slotJackpotStatusConnector.BuildWinnerDataList(grandHistory);
        majorWinnerList = slotJackpotStatusConnector.BuildWinnerDataList(majorHistory);
        minorWinnerList = slotJackpotStatusConnector.BuildWinnerDataList(minorHistory);
        miniWinnerList = slotJackpotStatusConnector.BuildWinnerDataList(miniHistory);

        // The top bar and the top jackpot UI are refreshed only after all four amounts and lists
        // have been replaced, so they never read a half-updated set.
        if (SM_TopUIBarManager.Instance != null)
        {
            SM_TopUIBarManager.Instance.UpdateTotalJackpot(jackpotUpdateIntervalSeconds);
        }

        if (topJackpotUIManager)
        {
            topJackpotUIManager.UpdateAllJackpot();
        }
    }

    public bool isWinnerAvailable()
    {
        // Returns true only when the mini history holds five or more winners. It logs when the
        // result is false, or on every call when isDebug is set.
        bool isJackpotShowing = miniWinnerList.Count > 4;
        if (!isJackpotShowing || isDebug)
        {
            Debug.Log("is Jackpot Showing (Mini List > 4) ?" + isJackpotShowing + " mini has: " + miniWinnerList.Count);
        }
        return isJackpotShowing;
    }

    protected virtual void OnReceivedJackpotResult(string response)
    {
        ProcessJackpotData(response);
    }

    #region IRequester
    public void OnRequestSuccess(string response, string connectorId)
    {
        OnReceivedJackpotResult(response);
    }

    /// <summary>
    /// After a failed request, the next poll is scheduled jackpotUpdateIntervalSeconds later (15 by
    /// default).
    /// </summary>
    public void OnRequestFailed(int code, string message, string connectorId)
    {
        Debug.LogWarning("WWW Error: " + message);
        UpdateJackpotComplete(jackpotUpdateIntervalSeconds);
    }
    #endregion
}
