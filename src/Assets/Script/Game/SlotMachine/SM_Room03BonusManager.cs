/*
 * Runs a pick-a-ship bonus round. On entry the room's bonus amount is split at random into up to
 * four portions. Each ship the player taps reveals the next portion and adds it to the running
 * total. Portions are used in tap order through tempValue, not by which ship was tapped. The first
 * zero portion ends the picking with a looping alert, a flashing background and a chain of
 * explosions, and then the result is requested from the server. In Grand mode a tap starts a
 * jackpot request instead and remembers the ship so ReEnterBonusMode can split the amount again
 * and replay that tap.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

public class SM_Room03BonusManager : SM_BaseBonusManager, ILanguageManager
{
    private int randomOptional;
    private int randomOptionalTwo;
    private int bonusGameId;
    /// <summary>
    /// Count of ships already tapped this round; it indexes bonusAddGameBox, so the nth tap gets
    /// the nth portion whichever ship was chosen.
    /// </summary>
    private int tempValue;
    /// <summary>
    /// Ship index saved by a Grand-mode tap and replayed by ReEnterBonusMode.
    /// </summary>
    private int tempPress;
    private int bonusAddAmount;
    /// <summary>
    /// Nonzero portions of the bonus amount come first, then zeros; OptionalOne fills it. Slot 4 is
    /// always 0, so a fifth tap can never add anything.
    /// </summary>
    public int[] bonusAddGameBox;
    /// <summary>
    /// Set on each accepted tap and cleared only when a nonzero portion is revealed, so a zero
    /// portion leaves taps blocked until ExitBonusMode.
    /// </summary>
    private bool shipPressDisable;
    private bool inJackpot;
    public GameObject[] shipContent;
    public GameObject[] explodeShipContent;
    public GameObject[] explodeContent;
    public GameObject[] selfExplodeContent;
    public GameObject explosionBackground;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject textBonusTotalWin;
    public GameObject titleDescriptionBonusThree;
    public tk2dSpriteAnimator[] explodeAnimation;
    public tk2dSpriteAnimator[] selfExplodeAnimation;
    private tk2dUIItem[] bonusShip;
    private LTDescr explosionTween;
    public AudioClip alertSfx;
    public AudioClip hitSfx;
    /// <summary>
    /// One cached delegate per ship, so OnDisable can unsubscribe the same instances that OnEnable
    /// added.
    /// </summary>
    private Action[] shipPressHandlers;

    private void Awake()
    {
        // Fixed at five entries: shipContent may hold at most five items, and OnEnable indexes all
        // five.
        bonusShip = new tk2dUIItem[5];
        bonusAddGameBox = new int[5];
        for (int i = 0; i < shipContent.Length; i++)
        {
            bonusShip[i] = shipContent[i].GetComponent<tk2dUIItem>();
        }

        shipPressHandlers = new Action[5];
        for (int i = 0; i < shipPressHandlers.Length; i++)
        {
            // Copy of the loop variable, so each handler captures its own ship index rather than
            // the shared i, which ends at 5.
            int index = i;
            shipPressHandlers[i] = delegate
            {
                ShipPress(index);
            };
        }
    }

    private void OnEnable()
    {
        bonusShip[0].OnClick += shipPressHandlers[0];
        bonusShip[1].OnClick += shipPressHandlers[1];
        bonusShip[2].OnClick += shipPressHandlers[2];
        bonusShip[3].OnClick += shipPressHandlers[3];
        bonusShip[4].OnClick += shipPressHandlers[4];
    }

    private void OnDisable()
    {
        bonusShip[0].OnClick -= shipPressHandlers[0];
        bonusShip[1].OnClick -= shipPressHandlers[1];
        bonusShip[2].OnClick -= shipPressHandlers[2];
        bonusShip[3].OnClick -= shipPressHandlers[3];
        bonusShip[4].OnClick -= shipPressHandlers[4];
    }

    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    /// <summary>
    /// The amount is split here only in Bonus mode; in other modes bonusAddGameBox keeps its old
    /// contents until ReEnterBonusMode calls OptionalOne. After one second the explosion background
    /// is set to fully transparent almost at once.
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();
        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString();
        if (currentMode == (int)SlotMachineConstant.GameMode.Bonus)
        {
            OptionalOne();
        }

        SwitchToBonusState(true);
        yield return new WaitForSeconds(1f);
        LeanTween.alpha(explosionBackground, 0f, 0.001f);
        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Called after the jackpot round: splits the current bonus amount again and replays the ship
    /// tap stored in tempPress.
    /// </summary>
    public override void ReEnterBonusMode()
    {
        OptionalOne();
        ShipPress(tempPress);
    }

    /// <summary>
    /// Cancelling the tween stops the ping-pong loop from ShowExplosionBackground, and StopSFX ends
    /// the looping alert. tempValue goes back to 0 so the next round reads portions from slot 0
    /// again.
    /// </summary>
    public override void ExitBonusMode()
    {
        SoundManager.StopSFX();
        LeanTween.cancel(explosionBackground);
        SM_AudioManager.Instance.EnterDefault();
        spinManager.inChecking = false;
        SwitchToBonusState(false);
        for (int i = 0; i < shipContent.Length; i++)
        {
            shipContent[i].GetComponent<BoxCollider>().enabled = true;
            shipContent[i].SetActive(true);
            explodeShipContent[i].SetActive(false);
            explodeContent[i].SetActive(false);
            selfExplodeContent[i].SetActive(false);
        }

        shipPressDisable = false;
        tempValue = 0;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        bonusGameTotalAmount = 0;
        LoadingIndicatorManager.Hide();
        spinManager.slotdata.bonusAmount = 0;
        spinManager.slotdata.totalWin = 0;
        spinManager.ResetDisplay();
        SlotMachineEvent.DoInputDisabled(false);
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    /// <summary>
    /// Picks 4, 3, 2 or 1 portions with equal chance. Each Random.Range(0, n) draw is below the
    /// amount still left, and the last filled slot takes the remainder, so the portions always sum
    /// to bonusAmount. Example: amount 100, case 2, first draw 30 gives {30, 70, 0, 0, 0}. A draw
    /// of 0 puts a zero early, and the reveals stop at that tap.
    /// </summary>
    public void OptionalOne()
    {
        bonusAddAmount = spinManager.slotdata.bonusAmount;
        int randomInt = UnityEngine.Random.Range(0, 4);
        if (randomInt == 0)
        {
            bonusAddGameBox[0] = UnityEngine.Random.Range(0, bonusAddAmount);
            bonusAddAmount -= bonusAddGameBox[0];
            bonusAddGameBox[1] = UnityEngine.Random.Range(0, bonusAddAmount);
            bonusAddAmount -= bonusAddGameBox[1];
            bonusAddGameBox[2] = UnityEngine.Random.Range(0, bonusAddAmount);
            bonusAddAmount -= bonusAddGameBox[2];
            bonusAddGameBox[3] = bonusAddAmount;
            bonusAddGameBox[4] = 0;
        }
        else if (randomInt == 1)
        {
            bonusAddGameBox[0] = UnityEngine.Random.Range(0, bonusAddAmount);
            bonusAddAmount -= bonusAddGameBox[0];
            bonusAddGameBox[1] = UnityEngine.Random.Range(0, bonusAddAmount);
            bonusAddAmount -= bonusAddGameBox[1];
            bonusAddGameBox[2] = bonusAddAmount;
            bonusAddGameBox[3] = 0;
            bonusAddGameBox[4] = 0;
        }
        else if (randomInt == 2)
        {
            bonusAddGameBox[0] = UnityEngine.Random.Range(0, bonusAddAmount);
            bonusAddAmount -= bonusAddGameBox[0];
            bonusAddGameBox[1] = bonusAddAmount;
            bonusAddGameBox[2] = 0;
            bonusAddGameBox[3] = 0;
            bonusAddGameBox[4] = 0;
        }
        else
        {
            bonusAddGameBox[0] = bonusAddAmount;
            bonusAddGameBox[1] = 0;
            bonusAddGameBox[2] = 0;
            bonusAddGameBox[3] = 0;
            bonusAddGameBox[4] = 0;
        }
    }
    /// <summary>
    /// In Bonus mode the ship's collider is switched off so that ship can't be tapped again. In
    /// Grand mode the tap is kept in tempPress and spinManager.inJackpot is set before the jackpot
    /// request; that flag blocks both branches for later taps.
    /// </summary>
    private void ShipPress(int i)
    {
        inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        if (!shipPressDisable && currentMode == (int)SlotMachineConstant.GameMode.Bonus && !inJackpot)
        {
            ShowLoading(false);
            shipPressDisable = true;
            shipContent[i].GetComponent<BoxCollider>().enabled = false;
            BonusShipSelected(i);
        }
        else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
        {
            ShowLoading(true);
            tempPress = i;
            shipPressDisable = false;
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
        }
    }

    /// <summary>
    /// ShowAddBonusAmount runs first, while tempValue still points at this tap's portion; then the
    /// ship is swapped for its exploded version.
    /// </summary>
    public void BonusShipSelected(int i)
    {
        ShowAddBonusAmount(i);
        shipContent[i].SetActive(false);
        explodeShipContent[i].SetActive(true);
    }

    private void ShowBonusExplodeAnimation(int i)
    {
        SoundManager.PlaySFX(hitSfx, false, 0f);
        explodeContent[i].SetActive(true);
        explodeAnimation[i].Play("ExplodeAnimation");
    }

    /// <summary>
    /// The alert loops, and the background alpha swings to 1 and back every half second until
    /// ExitBonusMode cancels both.
    /// </summary>
    private void ShowExplosionBackground()
    {
        SoundManager.PlaySFX(alertSfx, true, 0f);
        explosionTween = LeanTween.alpha(explosionBackground, 1f, 0.5f).setLoopPingPong();
        StartCoroutine(ShowSelfExplodeAnimation());
    }

    /// <summary>
    /// Waits two seconds, then blows up each self-explode object 0.3 seconds apart before asking
    /// the server for the result. With five objects the request starts 3.5 seconds after the call.
    /// </summary>
    private IEnumerator ShowSelfExplodeAnimation()
    {
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < selfExplodeContent.Length; i++)
        {
            SoundManager.PlaySFX(hitSfx, false, 0f);
            selfExplodeContent[i].SetActive(true);
            selfExplodeAnimation[i].Play("ExplodeAnimation");
            yield return new WaitForSeconds(0.3f);
        }

        StartCoroutine(GetBonusGameRespondServer(0f));
    }

    /// <summary>
    /// A nonzero portion is added to the total and taps are allowed again; a zero portion starts
    /// the ending instead. tempValue advances in both cases.
    /// </summary>
    private void ShowAddBonusAmount(int i)
    {
        if (bonusAddGameBox[tempValue] != 0)
        {
            shipPressDisable = false;
            bonusGameTotalAmount += bonusAddGameBox[tempValue];
            textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);
            ShowBonusExplodeAnimation(i);
        }
        else
        {
            ShowExplosionBackground();
        }

        tempValue++;
    }

    /// <summary>
    /// True shows the bonus view and hides the reels and the play panel; false does the reverse.
    /// </summary>
    private void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonusThree != null)
        {
            titleDescriptionBonusThree.GetComponent<EasyFontTextMesh>().Text =
                manager.titleDescriptionBonusThree;
        }
    }
}
