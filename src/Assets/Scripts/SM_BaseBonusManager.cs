using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Shell.Stucture;
using UnityEngine;
using ValbeTia.SlotMachine;

using ValbeTia.SlotMachine.Controller;

using SimpleJSON;
using Integrate;
using DrataVik.StarterPack.Net;
using ValbeTia.Net.Slot;
using UtilityBox;
using Shell.Data;

public abstract class SM_BaseBonusManager : MonoBehaviour, IRequester
{
    /// <summary>
    /// The host url.
    /// </summary>
    protected string hostUrl;


    /// <summary>
    /// The post get bonus data.
    /// </summary>
    protected string postGetBonusData;
    /// <summary>
    /// The raw string data.
    /// </summary>
    protected string rawStringData;
    /// <summary>
    /// The raw json data.
    /// </summary>
    protected string rawJsonData;

    /// <summary>
    /// The session id.
    /// </summary>
    protected string sessionId;
    /// <summary>
    /// The slot identifier.
    /// </summary>
    protected string slotId;
    /// <summary>
    /// The client.
    /// </summary>
    protected int client;

    /// <summary>
    /// The status.
    /// </summary>
    protected int status;
    /// <summary>
    /// The total coins.
    /// </summary>
	protected long totalCoins;

    /// <summary>
    /// The current mode.
    /// </summary>
	protected int currentMode;
    /// <summary>
    /// The total coins win.
    /// </summary>
    protected int totalCoinsWin;


    /// <summary>
    /// The bonus game total amount.
    /// </summary>
    protected int bonusGameTotalAmount;
    
    private CanvasGroup canvasGroup;
    // Singleton class
    private static SM_BaseBonusManager instance;

    protected SpinManager spinManager;

    protected SlotMachineCore currentSlotMachine;

    public const string AMOUNT_FORMAT = "###,###,###,##0";//The User's Amount to win Format
    /// <summary>
    /// The slot connector.
    /// </summary>
    private ValbeTia.Net.Slot.SlotBonusConnector slotBonusConnector;

    public abstract IEnumerator EnterBonusMode();

    public abstract void ExitBonusMode();


    public virtual void ReEnterBonusMode()
    {
        // The loading indicator is hidden before leaving bonus mode, and the server result is
        // requested one second later.
        ShowLoading(false);
        ExitBonusMode();
        EndBonusGame(1f);
    }

    /// <summary>
    /// Shows the loading.
    /// </summary>
    /// <param name="Condition">Condition.</param>
    public void ShowLoading(bool Condition = true)
    {
        if (Condition)
        {
            SM_TopUIBarManager.Instance.HideAllPopUp();
            LoadingIndicatorManager.Show();
        }
        else
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            LoadingIndicatorManager.Hide();
        }
    }


    protected virtual void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled manager from
        // reacting to the event.
        SlotMachineEvent.OnSetCanvasGroupInteractable += SetCanvasGroupInteractable;
    }

    protected virtual void OnDisable()
    {
        SlotMachineEvent.OnSetCanvasGroupInteractable -= SetCanvasGroupInteractable;
    }

    public virtual void Start()
    {
        spinManager = FindObjectOfType<SpinManager>();

        currentSlotMachine = FindObjectOfType<SlotMachineCore>();

        slotBonusConnector = new SlotBonusConnector();
        slotBonusConnector.SetRequester(this);

        SearchAndDeactivateBonusModeGameObjects();
    }

    private void SearchAndDeactivateBonusModeGameObjects()
    {
        // GameObject.Find only returns an active object and only the first one named "BonusMode".
        var bonusMode = GameObject.Find("BonusMode");

        if (bonusMode != null)
        {
            Debug.Log("<color=yellow>Found!, Disable all current active Object name 'BonusMode' at the beginning of the game, to be activated only in the Bonus Mode..</color>");
            bonusMode.SetActive(false);
        }
    }

    public virtual void SetCanvasGroupInteractable(bool interactable)
    {
        // The CanvasGroup is looked up once and added if absent, so the first call works on any
        // object.
        if (canvasGroup == null)
        {
            this.canvasGroup = this.GetComponent<CanvasGroup>();

            // if we still don't have one, add one!
            if (this.canvasGroup == null)
            {
                this.canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
            }
        }

        this.canvasGroup.interactable = interactable;
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static SM_BaseBonusManager Instance
    {
        get
        {
            // if we don't have singleton instance, then find one
            if (!instance)
            {
                instance = FindObjectOfType(typeof(SM_BaseBonusManager)) as SM_BaseBonusManager;
            }

            return instance;
        }
    }

    /// <summary>
    /// Processes the server bonus data.
    /// </summary>
    /// <param name="jsonData">Response.</param>
    private void ProcessServerBonusData(JSONNode jsonData)
    {
        Debug.Log("Processing Server Bonus Data");
        // Process the current json node data
        JSONNode response = JSON.Parse(jsonData);

        sessionId = response["SessionId"];
        status = response["Status"].AsInt;
        // long.Parse throws if TotalCoins is missing or not numeric, before any state below is
        // touched.
        totalCoins = long.Parse(response["TotalCoins"]);
        currentMode = response["CurrentMode"].AsInt;
        totalCoinsWin = response["TotalCoinsWin"].AsInt;

        Debug.Log("Checking Bonus Error");
        // A session id of "-1" leaves the spin manager's current session in place.
        if (sessionId != "-1")
            spinManager.sessionId = sessionId;
        // On an error status the balance and spin state stay unchanged and no bonus popup is
        // shown.
        if (status != (int)SlotMachineConstant.ErrorCode.SUCCESS)
        {
            ErrorMessageManager.Instance.ErrorCode(status);
            return;
        }
        else
        {
            AdaptiveGameManager.Instance.loginData.coinBalance = totalCoins;
            spinManager.currentMode = currentMode;
            spinManager.slotdata.totalWin = totalCoinsWin;

            // These flags are set before the popup so that it sees the bonus as already exited.
            spinManager.enterBonusMode = false;
            spinManager.exitBonusMode = true;

            OnCollectBonusCompleted();
        }
    }


    protected virtual void OnCollectBonusCompleted()
    {
        if (PopUpManager.GetInstance().GetType() == typeof(PopUpManagerV2))
        {
            PopUpManagerV2.GetInstance().PlayBonusPopup(true);
        }
        else
        {
            PopUpManagerV1.GetInstance().ShowBonus();
        }

    }

    public virtual void EndBonusGame(float delay = 0.0f)
    {
        StartCoroutine(GetBonusGameRespondServer(delay));
    }

    public IEnumerator GetBonusGameRespondServer(float delay = 0.0f)
    {
        // The URL is built before the delay, while the request fields are read after it, so they
        // pick up the latest session id.
        hostUrl = AdaptiveGameManager.Instance.GetGameServiceUrl() + "Bonus";

        yield return new WaitForSeconds(delay);

        Debug.Log("Get <color=#ff0000ff><b>Bonus Game</b></color> Response!");
        ValbeTia.Net.Slot.SlotBonusConnector.BonusRequest request = new ValbeTia.Net.Slot.SlotBonusConnector.BonusRequest();
        request.SessionId = spinManager.sessionId;
        request.Client = (int)Configuration.Instance.ClientPlatform;
        // int.Parse throws if the current game id is not numeric.
        request.SlotId = int.Parse(AdaptiveGameManager.Instance.CurrentGameId);
        request.ProtocolVersion = currentSlotMachine.protocolVersion;

        slotBonusConnector.SetUrl(hostUrl);
        slotBonusConnector.SetParam(request);

        // slotBonusConnector is created in Start, so this must not run before Start.
        yield return StartCoroutine(slotBonusConnector.Connect());
    }

    /// <summary>
    /// For Distribute The Bonus Game
    /// </summary>
    /// <returns>The a fake bonus amount.</returns>
    /// <param name="bonusGameTotalAmount">Bonus game total amount.</param>
    /// <param name="portions">Portions.</param>
    public int GetAFakeBonusAmount(int bonusGameTotalAmount, int portions = 1)
    {
        // A portions value of zero throws DivideByZeroException.
        int avgReward = bonusGameTotalAmount / portions;
        float[] fakeReward = { 0.5f, 1.0f, 1.5f, 2.0f };
        // The index is 0 to 3, so the result is half, one, one and a half or two times the
        // average. Example: 1000 over 4 portions gives 125, 250, 375 or 500.
        return (int)(avgReward * fakeReward[UnityEngine.Random.Range(0, fakeReward.Length)]);
    }

    /// <summary>
    /// Gets the distributed bonus array.
    /// </summary>
    /// <returns>The distributed bonus array.</returns>
    /// <param name="totalAmount">Total amount.</param>
    /// <param name="portions">Portions.</param>
    public int[] GetDistributedBonusArray(int totalAmount, int portions)
    {
        //set distributed ratios
        int[] distributedRatios = new int[portions];
        int[] distributedAmounts = new int[portions];
        int totalRatio = 0;
        for (int i = 0; i < portions; ++i)
        {
            // Random.Range with int arguments excludes the upper bound, so each ratio is 1 to 9
            // and totalRatio is never zero while portions is at least one. With zero portions both
            // loops are skipped and an empty array is returned.
            int r = UnityEngine.Random.Range(1, 10);
            distributedRatios[i] = r;
            totalRatio += r;
        }

        for (int i = 0; i < portions; ++i)
        {
            // Dividing before multiplying keeps every share a whole multiple of totalAmount /
            // totalRatio. Example: 105 split by ratios 3, 5, 2 gives 30, 50, 20, and the last
            // share takes the remainder 5, so the shares always add up to totalAmount.
            distributedAmounts[i] = totalAmount / totalRatio * distributedRatios[i];
            if (i == portions - 1)//append left amounts
            {
                distributedAmounts[i] += totalAmount % totalRatio;
            }
        }
        return distributedAmounts;
    }

    /// <summary>
    /// Gets the distributed bonus array.
    /// </summary>
    /// <returns>The distributed bonus array.</returns>
    /// <param name="_totalAmount">Total amount.</param>
    /// <param name="portions">Portions.</param>
    /// <param name="isMultipleOfTen">If set to <c>true</c> is multiple of ten.</param>
    public int[] GetDistributedBonusArray(int _totalAmount, int portions, bool isMultipleOfTen)
    {
        int m = isMultipleOfTen ? 10 : 1;
        // The last digit of _totalAmount is dropped here, so with isMultipleOfTen every share is a
        // multiple of ten and the sum is _totalAmount rounded down to ten. Example: 1005 becomes
        // 100, ratios 3, 5, 2 give 300, 500, 200, summing to 1000.
        int newTotalAmount = _totalAmount / m;

        //set distributed ratios
        int[] distributedRatios = new int[portions];
        int[] distributedAmounts = new int[portions];
        int totalRatio = 0;
        for (int i = 0; i < portions; ++i)
        {
            int r = UnityEngine.Random.Range(1, 10);
            distributedRatios[i] = r;
            totalRatio += r;
        }

        for (int i = 0; i < portions; ++i)
        {
            distributedAmounts[i] = newTotalAmount / totalRatio * distributedRatios[i] * m;
            if (i == portions - 1) //append left amounts
            {
                distributedAmounts[i] += newTotalAmount % totalRatio * m;
            }
        }
        return distributedAmounts;
    }


    /// <summary>
    /// Verifies the jackpot mode.
    /// </summary>
    /// <returns><c>true</c>, if jackpot mode was verifyed, <c>false</c> otherwise.</returns>
    public bool VerifyJackpotMode()
    {
        bool hasJackpot = false;

        // Only Grand mode starts the jackpot flow, and the loading indicator stays shown until the
        // jackpot response arrives.
        if (spinManager.currentMode == (int)SlotMachineConstant.GameMode.Grand)
        {
            hasJackpot = true;
            spinManager.inJackpot = true;
            ShowLoading(true);
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
        }

        return hasJackpot;
    }

    /// <summary>
    /// Changes the sprite transparency.
    /// </summary>
    /// <param name="sprite">Sprite.</param>
    /// <param name="transparency">Transparency.</param>
    /// <param name="transitionTime">Transition time.</param>
    public void ChangeSpriteTransparency(tk2dSprite sprite, float transparency, float transitionTime = 0.5f)
    {
        // Only the alpha changes, while the sprite keeps its RGB values.
        var newColor = new Color(sprite.color.r, sprite.color.g, sprite.color.b, transparency);

        // If the transition time is set to zero then we make the change instantly
        if (transitionTime == 0f)
        {
            sprite.color = newColor;
        }
        else
        {

            // Using the alpha (transparency) of the sprite we change the sprite's color overtime
            LeanTween.value(sprite.gameObject, sprite.color, newColor, transitionTime).setOnUpdate(
                (Color val) =>
                {
                    sprite.color = val;
                }
            );
        }
    }

    public void OnRequestSuccess(string response, string connectorId)
    {
        ProcessServerBonusData(response);
    }

    public void OnRequestFailed(int code, string message, string connectorId)
    {
        Debug.Log("WWW Error: " + message);

        var formattedMessage = message;
        // Line breaks are inserted after sentence, colon and semicolon separators so long messages
        // wrap in the error popup.
        formattedMessage = formattedMessage.Replace(". ", ".\n");
        formattedMessage = formattedMessage.Replace(": ", ":\n");
        formattedMessage = formattedMessage.Replace("; ", ";\n");

        ErrorMessageManager.Instance.ShowWWWErrorMessage(formattedMessage);
    }
}
