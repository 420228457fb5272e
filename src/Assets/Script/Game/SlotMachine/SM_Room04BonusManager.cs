/*
 * Runs a three-page pick-a-box bonus round in which one box is picked per page while the running
 * total counts up. On entry calculateScore breaks the bonus amount into a page 1 share, a page 2
 * share and a page 3 multiplier. A pick runs a chained sequence: scale up, shrink to zero, burst,
 * then after half a second the value shows while the total counts up for three seconds. Then
 * currentPage advances and the next view appears. Leaving page 3 moves to page 4, which waits
 * three seconds and requests the result from the server. In Grand mode a page 1 pick starts a
 * jackpot request instead, and ReEnterBonusMode replays it.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room04BonusManager : SM_BaseBonusManager, ILanguageManager
{
    public GameObject bonusMode;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusModeBackground;

    public GameObject txtTotalAmt;

    public GameObject light01;
    public GameObject light02;
    public GameObject fighting;

    public GameObject bonusContentView01;
    public GameObject bonusContentView02;
    public GameObject bonusContentView03;

    public GameObject[] bonusBoxes01;
    public GameObject[] bonusBoxes02;
    public GameObject[] bonusBoxes03;
    public GameObject[] bonusBoxBurst;
    public GameObject[] bonusValues;
    public GameObject titleDescriptionBonusFour;

    /// <summary>
    /// Values 1 to 3 select the visible page; 4 ends the round. Every step of the pick sequence
    /// reads it to choose the page's boxes, label and target amount.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Box index 0 to 2 of the current pick; it also indexes bonusBoxBurst and bonusValues, which
    /// all pages share.
    /// </summary>
    private int currentBoxChosen;
    private int tempPress;

    private GameObject temp;

    private bool isPage01Enable;
    private bool isPage02Enable;
    private bool isPage03Enable;
    /// <summary>
    /// Gates only page 1 picks; showResult clears it once the bursts are hidden.
    /// </summary>
    private bool pressDisable;

    private int totalWinAmt;
    /// <summary>
    /// Index 2 is the page 1 value, index 1 the page 2 value and index 0 the page 3 multiplier;
    /// calculateScore fills it.
    /// </summary>
    private int[] _arrScores;

    /// <summary>
    /// Last total shown on screen, used as the start of the next count-up so each page continues
    /// from where the previous one stopped.
    /// </summary>
    private float currentValue;
    public AudioClip revealSfx01;
    public AudioClip revealSfx02;
    public AudioClip revealSfx03;
    public AudioClip punch01;
    public AudioClip punchEnd;
    private tk2dSpriteAnimator bonusBoxSpriteAnimator;

    private void Awake()
    {
        bonusBoxSpriteAnimator = fighting.GetComponent<tk2dSpriteAnimator>();
    }

    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    /// <summary>
    /// Adds handlers for boxes 0 to 2 on each page; currentIndex copies the loop variable so each
    /// handler keeps its own box. All value labels start hidden.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i <= 2; i++)
        {
            int currentIndex = i;
            bonusBoxes01[currentIndex].GetComponent<tk2dUIItem>().OnClick += delegate
            {
                boxPressedOnPage01(currentIndex);
            };
            bonusBoxes02[currentIndex].GetComponent<tk2dUIItem>().OnClick += delegate
            {
                boxPressedOnPage02(currentIndex);
            };
            bonusBoxes03[currentIndex].GetComponent<tk2dUIItem>().OnClick += delegate
            {
                boxPressedOnPage03(currentIndex);
            };
        }

        for (int i = 0; i < bonusValues.Length; i++)
        {
            bonusValues[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Page 4 has no view of its own; it only starts the end-of-round wait and the server request.
    /// </summary>
    private void switchPage()
    {
        switch (currentPage)
        {
            case 1:
                bonusContentView01.SetActive(true);
                bonusContentView02.SetActive(false);
                bonusContentView03.SetActive(false);
                break;
            case 2:
                bonusContentView01.SetActive(false);
                bonusContentView02.SetActive(true);
                bonusContentView03.SetActive(false);
                break;
            case 3:
                bonusContentView01.SetActive(false);
                bonusContentView02.SetActive(false);
                bonusContentView03.SetActive(true);
                break;
            case 4:
                StartCoroutine(UpdateServerEndBonusGame());
                break;
        }
    }

    /// <summary>
    /// The first check shows loading and the second hides it again in Bonus mode, so in Grand mode
    /// the indicator stays up while the jackpot request runs. A Bonus-mode pick locks page 1 for
    /// the rest of the round.
    /// </summary>
    private void boxPressedOnPage01(int boxNo)
    {
        var inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        if (!pressDisable && isPage01Enable && !inJackpot)
        {
            ShowLoading(true);
        }
        if (!pressDisable && isPage01Enable && currentMode == (int)SlotMachineConstant.GameMode.Bonus && !inJackpot)
        {
            ShowLoading(false);
            pressDisable = true;
            isPage01Enable = false;
            currentBoxChosen = boxNo;
            LeanTween.scale(bonusBoxes01[boxNo], new Vector3(1.5f, 1.5f, 1.5f), 0.3f)
                .setOnComplete(ScaleDown);

        }
        else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
        {
            pressDisable = false;
            tempPress = boxNo;
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
        }
    }

    /// <summary>
    /// Pages 2 and 3 check only their own flag; no mode, jackpot or pressDisable check applies to
    /// them.
    /// </summary>
    private void boxPressedOnPage02(int boxNo)
    {
        if (isPage02Enable)
        {
            isPage02Enable = false;
            currentBoxChosen = boxNo;
            LeanTween.scale(bonusBoxes02[boxNo], new Vector3(1.5f, 1.5f, 1.5f), 0.3f)
                .setOnComplete(ScaleDown);
        }
    }

    private void boxPressedOnPage03(int boxNo)
    {
        if (isPage03Enable)
        {
            isPage03Enable = false;
            currentBoxChosen = boxNo;
            LeanTween.scale(bonusBoxes03[boxNo], new Vector3(1.5f, 1.5f, 1.5f), 0.3f)
                .setOnComplete(ScaleDown);
        }
    }

    /// <summary>
    /// Runs when the scale-up tween completes and shrinks the same box to zero over 0.3 seconds
    /// before BurstEffect.
    /// </summary>
    private void ScaleDown()
    {
        SoundManager.PlaySFX(revealSfx01, false);
        switch (currentPage)
        {
            case 1:
                LeanTween.scale(bonusBoxes01[currentBoxChosen], new Vector3(0f,
                    0f, 0f), 0.3f).setOnComplete(BurstEffect);
                break;
            case 2:
                LeanTween.scale(bonusBoxes02[currentBoxChosen], new Vector3(0f,
                    0f, 0f), 0.3f).setOnComplete(BurstEffect);
                break;
            case 3:
                LeanTween.scale(bonusBoxes03[currentBoxChosen], new Vector3(0f,
                    0f, 0f), 0.3f).setOnComplete(BurstEffect);
                break;
        }
    }

    private void BurstEffect()
    {
        GameObject currentBoxBurst = bonusBoxBurst[currentBoxChosen];
        currentBoxBurst.SetActive(true);
        currentBoxBurst.GetComponent<tk2dSpriteAnimator>().Play("burst-animate");
        StartCoroutine(showResult());
    }

    /// <summary>
    /// Half a second after the burst starts, shows the value and hides all three bursts before
    /// another page 1 pick is allowed.
    /// </summary>
    IEnumerator showResult()
    {
        yield return new WaitForSeconds(0.5f);
        showScore();
        hideBurst();
        pressDisable = false;
    }

    private void hideBurst()
    {
        for (int i = 0; i < 3; i++)
        {
            bonusBoxBurst[i].SetActive(false);
        }
    }

    /// <summary>
    /// Counts the total from currentValue to getAmout over three seconds, and the tween's
    /// completion drives the page change. The label uses _arrScores[3 - currentPage]: page 1 shows
    /// index 2, page 2 index 1, and page 3 the multiplier with an X in front.
    /// </summary>
    private void showScore()
    {
        showFighting();

        LeanTween.value(txtTotalAmt,
            (amt) => UpdateBonusValue(amt),
                currentValue, getAmout(), 3f).setOnComplete(animateHideFighting);

        if (currentPage == 3)
        {
            bonusValues[currentBoxChosen].GetComponent<EasyFontTextMesh>().Text = "X " + _arrScores[3 - currentPage].ToString();
        }
        else
        {
            bonusValues[currentBoxChosen].GetComponent<EasyFontTextMesh>().Text = _arrScores[3 - currentPage].ToString();
        }

        bonusValues[currentBoxChosen].SetActive(true);
    }

    private void hideScore()
    {
        for (int i = 0; i < 3; i++)
        {
            bonusValues[i].SetActive(false);
        }
    }

    private void showFighting()
    {
        SoundManager.PlaySFX(punch01, true);
        light01.SetActive(true);
        light02.SetActive(true);
        fighting.SetActive(true);
        updateFighting();
    }

    private void updateFighting()
    {
        bonusBoxSpriteAnimator.Play("fighting");
    }

    /// <summary>
    /// On page 3 the fighting view stays on and plays its ending; on earlier pages it is hidden
    /// before the next page.
    /// </summary>
    private void animateHideFighting()
    {
        SoundManager.StopSFX();
        if (currentPage == 3)
        {
            bonusBoxSpriteAnimator.Play("ending");
            SoundManager.PlaySFX(punchEnd, false);
        }
        else
        {
            light01.SetActive(false);
            light02.SetActive(false);
            fighting.SetActive(false);
        }

        afterHideFighting();
    }

    /// <summary>
    /// The page advances here, so the next page's boxes appear only after the three-second count-up
    /// finishes.
    /// </summary>
    private void afterHideFighting()
    {
        currentPage++;
        switchPage();
        hideScore();
    }

    /// <summary>
    /// A multiple of 3 gives multiplier 3; otherwise a multiple of 4 gives 2 or 4 at random;
    /// anything else gives 2. The base amount is then split into a share of one third to one sixth
    /// and the rest. Example: 120 gives multiplier 3 and base 40; with divisor 4 the scores are {3,
    /// 10, 30}, so the total counts to 30, then 40, then 120.
    /// </summary>
    private void calculateScore()
    {
        totalWinAmt = spinManager.slotdata.bonusAmount;
        Debug.Log(totalWinAmt);
        int multiTime = 2;

        if (totalWinAmt % 3 == 0)
        {
            multiTime = 3;
        }
        else if (totalWinAmt % 4 == 0 && totalWinAmt % 2 == 0)
        {
            // The integer Random.Range leaves out its upper bound, so this yields 1 or 2, doubled
            // to 2 or 4.
            multiTime = UnityEngine.Random.Range(1, 3) * 2;
        }
        else if (totalWinAmt % 4 == 0)
        {
            multiTime = 4;
        }
        else
        {
            multiTime = 2;
        }


        int finalAmount = (totalWinAmt / multiTime);
        // Divisor from 3 to 6 inclusive.
        int randomize_number = UnityEngine.Random.Range(3, 7);

        _arrScores = null;
        _arrScores = new int[3];
        _arrScores[0] = multiTime;                                      //page 3
        _arrScores[1] = finalAmount / randomize_number;     //page 2
        _arrScores[2] = finalAmount - _arrScores[1];

    }
    /// <summary>
    /// Floors the tweened float and stores it, so a later tween starts from the last value shown.
    /// </summary>
    private void UpdateBonusValue(float amt)
    {
        long value = (long)amt;
        txtTotalAmt.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
        currentValue = value;
    }

    /// <summary>
    /// Target total after each page: page 1 its own share, page 2 both shares (the base amount),
    /// page 3 the full bonus amount. Remainders from integer division show only in the last step;
    /// with 7, multiplier 2 and base 3, the total jumps from 3 to 7.
    /// </summary>
    private int getAmout()
    {
        if (currentPage == 1) return _arrScores[2];
        if (currentPage == 2) return _arrScores[1] + _arrScores[2];
        return totalWinAmt;
    }

    /// <summary>
    /// After the one-second wait, reset returns every page to its start before calculateScore draws
    /// new scores for this round.
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();
        SM_AudioManager.Instance.EnterBonus();
        initData();
        SM_PlayControllerManager.Instance.ShowPanel(false);
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
        reset();
        calculateScore();
        yield return null;
    }

    private void initData()
    {
        currentMode = spinManager.currentMode;
    }

    /// <summary>
    /// Called after the jackpot round: draws fresh scores and replays the page 1 pick stored in
    /// tempPress.
    /// </summary>
    public override void ReEnterBonusMode()
    {
        calculateScore();
        boxPressedOnPage01(tempPress);
    }

    /// <summary>
    /// Page state is put back by reset on the next EnterBonusMode.
    /// </summary>
    public override void ExitBonusMode()
    {
        SwitchToBonusState(false);
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        spinManager.ResetDisplay();
        SM_AudioManager.Instance.EnterDefault();
        SlotMachineEvent.DoInputDisabled(false);
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    private void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
        reelsContent.SetActive(!isEnable);
        spinManager.inChecking = false;
    }

    IEnumerator UpdateServerEndBonusGame()
    {
        yield return new WaitForSeconds(3f);
        StartCoroutine(GetBonusGameRespondServer(0f));
    }

    /// <summary>
    /// Picked boxes end at scale zero, so every box is scaled back to 1; the round restarts on page
    /// 1 with the total showing 0.
    /// </summary>
    private void reset()
    {
        light01.SetActive(false);
        light02.SetActive(false);
        fighting.SetActive(false);
        isPage01Enable = true;
        isPage02Enable = true;
        isPage03Enable = true;
        currentPage = 1;
        switchPage();
        currentValue = 0;

        txtTotalAmt.GetComponent<EasyFontTextMesh>().Text = currentValue.ToString(AMOUNT_FORMAT);
        for (int i = 0; i <= 2; i++)
        {
            int currentIndex = i;
            bonusBoxes01[currentIndex].transform.localScale = new Vector3(1f, 1f, 1f);
            bonusBoxes02[currentIndex].transform.localScale = new Vector3(1f, 1f, 1f);
            bonusBoxes03[currentIndex].transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonusFour != null)
        {
            titleDescriptionBonusFour.GetComponent<EasyFontTextMesh>().Text =
                manager.titleDescriptionBonusFour;
        }
    }
}
