/*
 * Runs a bonus round on a grid of holes in which the player picks holes one at a time. Each pick
 * plays a rabbit and fruit animation, then reveals the next of five slices of the slot's bonus,
 * which is added to a total that counts up on screen. Clicks reach HoleItem through per-hole
 * handlers attached in OnEnable. HoleItem blocks further picks until a tween chain ending in
 * ShowHoleAmount and CheckHolePressStatus has finished. The slice shown depends on how many picks
 * came before, not on which hole was chosen. After the fifth pick the round ends and the unpicked
 * holes show random amounts that do not count toward the total; ExitBonusMode resets every hole.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class SM_Room207BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Number of picks per round; it matches the five slices made in SetupBonusRoomProperties.
    /// </summary>
    private int holeAmount = 5;
    /// <summary>
    /// Sized for nine holes. OnEnable and OnDisable address indices 0 to 8, so holeContent needs
    /// nine entries.
    /// </summary>
    private tk2dUIItem[] holeItem = new tk2dUIItem[9];
    /// <summary>
    /// Each lambda is kept so OnDisable removes the same delegate instance; a freshly written
    /// lambda would not match, and the old handler would stay attached.
    /// </summary>
    private System.Action[] holeHandlers = new System.Action[9];
    private int bonusAmount;
    private int tempPress;
    /// <summary>
    /// Number of picks completed; it indexes distributedBonusAmounts and is advanced in
    /// CheckHolePressStatus.
    /// </summary>
    private int holeClick;
    private int[] distributedBonusAmounts;
    private int tempAmountTxt;
    private int totalBonusAmount;
    private bool itemPressDisable;
    private bool inJackpot;
    public GameObject[] holeContent;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject totalAmountTxt;
    private GameObject[] fruitType;
    private GameObject[] rabbitAnimation;
    private GameObject[] amountTxt;
    /// <summary>
    /// Marks picked holes so each hole counts only once and ShowOtherHoleAmount can tell which
    /// holes to reveal.
    /// </summary>
    private bool[] isHoleSelected;
    public GameObject titleDescriptionBonus207;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;
    public AudioClip rabbitSfx;
    public AudioClip coinLoopSfx;

    private void Awake()
    {
        // Awake runs before OnEnable, so the click items are cached before handlers are attached
        // to them.
        isHoleSelected = new bool[holeContent.Length];
        for (int i = 0; i < holeContent.Length; i++)
        {
            holeItem[i] = holeContent[i].GetComponent<tk2dUIItem>();
            isHoleSelected[i] = false;
        }
    }

    private void OnEnable()
    {
        // Assigning the lambda inside the += both stores it and subscribes it in one step.
        this.holeItem[0].OnClick += holeHandlers[0] = () => {HoleItem(0);};
        this.holeItem[1].OnClick += holeHandlers[1] = () => {HoleItem(1);};
        this.holeItem[2].OnClick += holeHandlers[2] = () => {HoleItem(2);};
        this.holeItem[3].OnClick += holeHandlers[3] = () => {HoleItem(3);};
        this.holeItem[4].OnClick += holeHandlers[4] = () => {HoleItem(4);};
        this.holeItem[5].OnClick += holeHandlers[5] = () => {HoleItem(5);};
        this.holeItem[6].OnClick += holeHandlers[6] = () => {HoleItem(6);};
        this.holeItem[7].OnClick += holeHandlers[7] = () => {HoleItem(7);};
        this.holeItem[8].OnClick += holeHandlers[8] = () => {HoleItem(8);};
    }

    private void OnDisable()
    {
        this.holeItem[0].OnClick -= holeHandlers[0];
        this.holeItem[1].OnClick -= holeHandlers[1];
        this.holeItem[2].OnClick -= holeHandlers[2];
        this.holeItem[3].OnClick -= holeHandlers[3];
        this.holeItem[4].OnClick -= holeHandlers[4];
        this.holeItem[5].OnClick -= holeHandlers[5];
        this.holeItem[6].OnClick -= holeHandlers[6];
        this.holeItem[7].OnClick -= holeHandlers[7];
        this.holeItem[8].OnClick -= holeHandlers[8];
    }

    public override void Start()
    {
        base.Start();
        // Registers for locale changes, which arrive through ChangeLanguage.
        LanguageManager.Register(this);
    }

    private void SetupBonusRoomProperties()
    {
        this.bonusAmount = spinManager.slotdata.bonusAmount;
        // Five slices, one for each pick allowed by holeAmount.
        int distributedCount = 5;
        Debug.Log("bonusAmount: " + this.bonusAmount);
        this.distributedBonusAmounts = this.GetDistributedBonusArray(this.bonusAmount, distributedCount);
    }

    public override IEnumerator EnterBonusMode()
    {
        this.SetupBonusRoomProperties();
        SM_AudioManager.Instance.EnterBonus();
        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;
        this.bonusAmount = spinManager.slotdata.bonusAmount;
        // The holes become clickable once the bonus view is shown; no intro is played here.
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
    }

    public override void ReEnterBonusMode()
    {
        currentMode = spinManager.currentMode;
        // Replays the animation for the last hole recorded by HoleItem.
        FruitAppearAnimation(tempPress);
    }

    public override void ExitBonusMode()
    {
        SoundManager.Play(defaultBgm, loop:true);
        spinManager.inChecking = false;
        // Hole visuals and counters are reset before the view is hidden.
        ResetToDefault();
        SwitchToBonusState(false);
        LoadingIndicatorManager.Hide();
        spinManager.slotdata.totalWin = 0L;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
    }

    private void HoleItem(int i)
    {
        // Recorded before any check, so ReEnterBonusMode can replay this hole.
        this.tempPress = i;
        if (VerifyJackpotMode())
        {
            this.itemPressDisable = true;
            return;
        }
        // A pick is refused while an earlier pick is still animating, after the round has ended,
        // or on a hole already picked.
        if (this.holeClick > this.holeAmount || this.itemPressDisable || this.isHoleSelected[i])
            return;

        FruitAppearAnimation(i);
        this.isHoleSelected[i] = true;
        // Stays set until CheckHolePressStatus allows picks again.
        this.itemPressDisable = true;
    }

    private void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        this.playModeBackground.SetActive(!isEnable);
        this.reelsContent.SetActive(!isEnable);
        this.bonusMode.SetActive(isEnable);
        this.bonusModeBackground.SetActive(isEnable);
    }

    private string RandomValue()
    {
        // The integer Random.Range excludes its upper bound, so a bonus of 1000 gives a value from
        // 100 to 499.
        return Random.Range(Mathf.RoundToInt(0.1f * this.bonusAmount), this.bonusAmount / 2).ToString(AMOUNT_FORMAT);
    }

    private void FruitAppearAnimation(int i)
    {
        SoundManager.PlaySFX(rabbitSfx, false);
        // The fruit rises to 0.22 and grows to 0.6 scale. The scale tween's completion passes on
        // the boxed hole index, which each later step unboxes.
        holeContent[i].transform.Find("FruitType").gameObject.LeanMoveLocalY(0.22f,0.3f);
        holeContent[i].transform.Find("FruitType").gameObject.LeanScale(new Vector3(0.6f,0.6f,1f),0.5f).setOnComplete(WaitForFruitJumpAnimation,i);
        holeContent[i].transform.Find("BonusRabbit").GetComponent<tk2dSpriteAnimator>().Play();
    }

    private void WaitForFruitJumpAnimation(object holeIndex)
    {
        int i = (int)holeIndex;
        StartCoroutine(FruitJumpAnimation(0.5f, i));
    }

    private void WaitForFruitDisappear(object holeIndex)
    {
        int i = (int)holeIndex;
        StartCoroutine(FruitDisappear(0.2f, i));
    }

    IEnumerator FruitJumpAnimation(float delay, int i)
    {
        yield return new WaitForSeconds(delay);
        // After a 0.5 s pause the fruit jumps to 0.48 in 0.2 s with a bounce; its completion
        // schedules the drop.
        holeContent[i].transform.Find("FruitType").gameObject.LeanMoveLocalY(0.48f, 0.2f).setEase(LeanTweenType.easeInBounce).setOnComplete(WaitForFruitDisappear,i);
    }

    IEnumerator FruitDisappear(float delay, int i)
    {
        yield return new WaitForSeconds(delay);
        // The fruit drops below the hole while shrinking to nothing; the drop's completion reveals
        // the amount.
        holeContent[i].transform.Find("FruitType").gameObject.LeanMoveLocalY(-0.2f, 0.8f).setEase(LeanTweenType.easeOutBack).setOnComplete(ShowHoleAmount, i);
        holeContent[i].transform.Find("FruitType").gameObject.LeanScale(new Vector3(0f,0f,1f),0.4f);
    }

    private void ShowHoleAmount(object holeIndex)
    {
        int i = (int)holeIndex;
        GameObject amountTxt = holeContent[i].transform.Find("BonusAmount").gameObject;
        GameObject hole = holeContent[i].transform.Find("hole").gameObject;
        amountTxt.SetActive(true);
        hole.transform.GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f,1f);
        // The coin sound repeats every 0.08 s until CheckHolePressStatus cancels it when the
        // count-up ends.
        InvokeRepeating("PlayCoinLoopSfx", 0f, 0.08f);
        // The slice comes from the pick count, not the hole: the third pick always shows slice 2,
        // whichever hole it lands on.
        this.totalBonusAmount += this.distributedBonusAmounts[this.holeClick];

        amountTxt.transform.GetComponent<EasyFontTextMesh>().Text = this.distributedBonusAmounts[this.holeClick].ToString(AMOUNT_FORMAT);
        // Counts the total up from the previous total over 1.5 s; the next pick is allowed only
        // once this tween completes.
        LeanTween.value(this.totalAmountTxt, ShowTotalAmount, this.tempAmountTxt, this.totalBonusAmount, 1.5f).setOnComplete(this.CheckHolePressStatus);
        this.tempAmountTxt = this.totalBonusAmount;
    }

    private void ShowTotalAmount(float value)
    {
        totalAmountTxt.SetActive(true);
        totalAmountTxt.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
    }

    private void PlayCoinLoopSfx()
    {
        UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[5].PlaySfx();
    }

    private void CheckHolePressStatus()
    {
        // With five picks, holeClick 0 to 3 re-enables picking. At 4 the round ends after 2 s and
        // the other holes are revealed, and picking stays blocked because this branch does not
        // clear the flag.
        if (this.holeClick + 1 == this.holeAmount)
        {
            CancelInvoke("PlayCoinLoopSfx");
            EndBonusGame(2f);
            ShowOtherHoleAmount();
        }
        else
        {
            itemPressDisable = false;
            CancelInvoke("PlayCoinLoopSfx");
        }
        // Incremented after the check, so it ends at 5 after the last pick.
        this.holeClick++;
    }

    /// <summary>
    /// Reveals the unpicked holes, dimmed like the picked ones, with RandomValue amounts that are
    /// not added to totalBonusAmount.
    /// </summary>
    private void ShowOtherHoleAmount()
    {
        for (int i = 0; i < holeContent.Length; i ++)
        {
            if (!isHoleSelected[i])
            {
                GameObject amountTxt = holeContent[i].transform.Find("BonusAmount").gameObject;
                GameObject hole = holeContent[i].transform.Find("hole").gameObject;
                GameObject fruitType = holeContent[i].transform.Find("FruitType").gameObject;
                fruitType.LeanMoveLocalY(0.22f,0.3f);
                fruitType.LeanScale(new Vector3(0.6f,0.6f,1f),0.5f);
                amountTxt.SetActive(true);
                hole.transform.GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f,1f);
                fruitType.transform.GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f,1f);
                amountTxt.transform.GetComponent<EasyFontTextMesh>().Text = RandomValue();
            }
        }
    }

    /// <summary>
    /// Returns each hole to its start: amount hidden, sprites at full color, fruit moved back and
    /// shrunk over 0.1 s, and selection cleared.
    /// </summary>
    private void ResetToDefault()
    {
        this.holeClick = 0;
        this.tempAmountTxt = 0;
        this.totalBonusAmount = 0;
        this.itemPressDisable = false;
        this.totalAmountTxt.GetComponent<EasyFontTextMesh>().Text = "0";
        this.totalAmountTxt.SetActive(false);
        for (int i = 0; i < holeContent.Length; i ++)
        {
            holeContent[i].transform.Find("BonusAmount").gameObject.SetActive(false);
            holeContent[i].transform.Find("hole").gameObject.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,1f);
            holeContent[i].transform.Find("FruitType").gameObject.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,1f);
            holeContent[i].transform.Find("FruitType").gameObject.LeanMoveLocalY(0f,0.1f);
            holeContent[i].transform.Find("FruitType").gameObject.LeanScale(new Vector3(0f,0f,1f),0.1f);
            isHoleSelected[i] = false;
        }
    }

    public void ChangeLanguage (LanguageData manager)
    {
        // Only the title text follows the locale here.
        this.titleDescriptionBonus207.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus207;
    }
}
