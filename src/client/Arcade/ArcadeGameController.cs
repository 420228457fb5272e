/*
 * Abstract base for arcade game screens: subclasses implement the bet, result and finish handlers,
 * while the base shows a loading canvas in Awake and checks bets against the stored credit.
 */
using Fenrivia.Arcade;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Arcade
{
public abstract class ArcadeGameController : MonoBehaviour
{
    [Header("Loading Canvas")]
    [SerializeField] protected GameObject loadingCanvas;

    /// <summary>
    /// Never assigned here, so it stays 0 unless a subclass sets it.
    /// </summary>
    protected double myCredit;

    public abstract void OnBetRoundUpdate();
    public abstract void OnResultRoundUpdate();
    public abstract void OnReceivePlayerBet();
    public abstract void RequestPlayerBet();
    public abstract void OnReceiveStartGameData(ArcadeBetModel data);
    public abstract void OnReceivePlayerUpdate(double amount, int type);
    public abstract void OnReceiveWinGameData(ArcadeBetModel data);
    public abstract void OnRequestBetResult(int[] data);
    public abstract void OnFinishGame();

    protected void DisplayLoading(bool isShown)
    {
        loadingCanvas.SetActive(isShown);
    }

    /// <summary>
    /// Overrides should call base.Awake to keep the loading canvas shown.
    /// </summary>
    protected virtual void Awake()
    {
        DisplayLoading(true);
    }

    /// <summary>
    /// A bet equal to the credit passes: with credit 100, 100 is accepted and 101 rejected.
    /// </summary>
    public virtual bool checkIsEnoughCoin(int totalBet)
    {
        if (totalBet > myCredit)
            return false;

        return true;
    }
}
}
