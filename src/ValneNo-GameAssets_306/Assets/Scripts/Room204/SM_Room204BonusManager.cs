using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Room204Muse;

/// <summary>
/// The muse bonus game of Room204: coins fall on the three muses and each coin lifts the curtains of its muses a step.
/// The muses uncovered first share the bonus the server gave; when a winning muse's animation ends
/// (MuseEndAnimation) the bonus is collected from the server.
/// </summary>
public class SM_Room204BonusManager : SM_BaseBonusManager
{
    [Serializable]
    public class SoundClip
    {
        public AudioClip curtainLift;
        public AudioClip museAppear;
        public AudioClip winningSound;
    }

    public SoundClip soundClip = new SoundClip();
    public Muses muses;
    public GameObject bonusMode;
    public float coinInterval = 1f;

    private bool defaultStateSaved;
    private bool bonusCollected;

    public override void Start()
    {
        base.Start();
        muses.BonusManager = this;
    }

    public override IEnumerator EnterBonusMode()
    {
        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;
        bonusCollected = false;
        if (!defaultStateSaved)
        {
            muses.RunOnceToSaveDefaultState();
            defaultStateSaved = true;
        }

        MuseAlgorithm algorithm = new MuseAlgorithm();
        List<int> coins = algorithm.GenerateCoins();
        muses.PrepareAndResetCurtains(MuseAmounts(algorithm.WinningMuses()));
        bonusMode.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        LoadingIndicatorManager.Hide();

        foreach (int coin in coins)
        {
            while (muses.isAnimating)
                yield return null;
            muses.RevealCurtain(Muses.GetMuseType(coin));
            yield return new WaitForSeconds(coinInterval);
        }
    }

    /// <summary>The amount each muse shows: the winners share the bonus, the others show what they might have paid.</summary>
    private int[] MuseAmounts(List<int> winningMuses)
    {
        int bonusAmount = spinManager.slotdata.bonusAmount;
        int[] amounts = new int[muses.muses.Length];
        for (int i = 0; i < amounts.Length; i++)
            amounts[i] = GetAFakeBonusAmount(bonusAmount);
        int[] shares = GetDistributedBonusArray(bonusAmount, winningMuses.Count);
        for (int i = 0; i < winningMuses.Count; i++)
            amounts[winningMuses[i]] = shares[i];
        return amounts;
    }

    /// <summary>A winning muse has shown itself: collect the bonus, once.</summary>
    public void WonTheBonusGame()
    {
        if (bonusCollected)
            return;
        bonusCollected = true;
        EndBonusGame(1f);
    }

    public override void ExitBonusMode()
    {
        spinManager.inChecking = false;
        bonusMode.SetActive(false);
    }
}
