/*
 * Runs the Room 204 bonus round inside the spin manager's flow. EnterBonusMode builds a fresh coin
 * list, gives each muse an amount and swaps the reels for the bonus scene. Each press of the pick
 * button reveals one curtain. WonTheBonusGame ends the round once, and ExitBonusMode restores the
 * base game and zeroes the bonus totals. pickCount indexes the coin list, so picks follow the
 * generated order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Room204Muse;
using ValbeTia.SlotMachine.Sound;

/// <summary>
/// The Room 204 bonus game: three muses behind curtains. Each pick draws the next coin of MuseAlgorithm and lifts
/// the curtains of the muses on it; the first muse whose curtain is lifted five times wins. Its end animation
/// (MuseEndAnimation) calls WonTheBonusGame, which collects the bonus from the server.
/// </summary>
public class SM_Room204BonusManager : SM_BaseBonusManager
{
    [Serializable]
    public class BonusSfx
    {
        public AudioClip clip;

        public AudioSource PlaySfx(SoundManager.SongCallBack callBackFunction = null, SoundDuckingSetting audioSettings = SoundDuckingSetting.DoNotDuck)
        {
            return clip.PlaySfx(callBackFunction, audioSettings);
        }
    }

    [Serializable]
    public class SoundClip
    {
        public BonusSfx curtainLift;
        public BonusSfx museAppear;
        public BonusSfx winningSound;
    }

    public SoundClip soundClip;
    public Muses muses;
    public tk2dUIItem pickButton;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;

    private List<int> coins;
    private int pickCount;
    private bool defaultStateSaved;
    private bool bonusWon;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed on enable and removed on disable, so the handler stays attached once however
        // often the object is toggled.
        pickButton.OnClick += PickCoin;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        pickButton.OnClick -= PickCoin;
    }

    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();
        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;

        MuseAlgorithm algorithm = new MuseAlgorithm();
        // New coins on every entry, with pickCount and bonusWon reset alongside.
        coins = algorithm.GenerateCoins();
        pickCount = 0;
        bonusWon = false;

        // The muses' default state is captured on the first entry only, before any curtain has
        // moved.
        if (!defaultStateSaved)
        {
            muses.RunOnceToSaveDefaultState();
            defaultStateSaved = true;
        }
        muses.BonusManager = this;
        // Each muse's amount comes from the server's bonusAmount and is set before the curtains
        // reset.
        muses.PrepareAndResetCurtains(GetMuseAmounts(spinManager.slotdata.bonusAmount, algorithm.WinningMuses()));

        SwitchToBonusState(true);

        // The loading indicator stays up for one second after the switch.
        yield return new WaitForSeconds(1.0f);

        LoadingIndicatorManager.Hide();
    }

    // the winning muses share the bonus; the others show an amount of the same size
    private int[] GetMuseAmounts(int bonusAmount, List<int> winningMuses)
    {
        // Example: with three muses and winning muses [2], muse 2 gets shares[0] and muses 0 and 1
        // each get a GetAFakeBonusAmount value.
        int[] amounts = new int[muses.muses.Length];
        int[] shares = GetDistributedBonusArray(bonusAmount, winningMuses.Count);
        for (int i = 0; i < amounts.Length; i++)
        {
            int winIndex = winningMuses.IndexOf(i);
            amounts[i] = winIndex >= 0 ? shares[winIndex] : GetAFakeBonusAmount(bonusAmount, winningMuses.Count);
        }
        return amounts;
    }

    public void PickCoin()
    {
        // Ignored while a curtain animates, after a win, before EnterBonusMode has built coins, or
        // once every coin is used.
        if (muses.isAnimating || muses.hasWon || coins == null || pickCount >= coins.Count)
            return;

        // A pick is dropped whenever VerifyJackpotMode returns true.
        if (VerifyJackpotMode())
            return;

        // The coin's value picks whose curtain rises.
        muses.RevealCurtain(Muses.GetMuseType(coins[pickCount]));
        pickCount++;
    }

    public void WonTheBonusGame()
    {
        // Stops a repeated call from the end animation from ending the game twice.
        if (bonusWon)
            return;

        bonusWon = true;
        EndBonusGame(1f);
    }

    public override void ExitBonusMode()
    {
        SoundManager.Play(SM_AudioManager.Instance.defaultBgm, true);
        spinManager.inChecking = false;

        SwitchToBonusState(false);
        LoadingIndicatorManager.Hide();

        // Bonus totals are zeroed before ResetDisplay redraws the base game.
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
    }

    private void SwitchToBonusState(bool isEnable)
    {
        // The play controller panel is shown only outside the bonus.
        SM_PlayControllerManager.Instance.ShowPanel(isEnable == false);

        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }
}
