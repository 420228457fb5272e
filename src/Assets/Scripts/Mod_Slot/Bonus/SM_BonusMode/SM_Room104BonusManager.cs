using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using System.Collections;


/// <summary>
/// In this game only 3 tables can be clicked.
/// The selected table shows the bonus amount, the other two tables show random amounts
/// between half and one and a half times of the bonus amount.
/// </summary>

public class SM_Room104BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Three tables. Awake fills this from tableContent and OnEnable wires indices 0 to 2, so
    /// tableContent needs exactly three entries.
    /// </summary>
    private tk2dUIItem[] bonusTable = new tk2dUIItem[3];
    /// <summary>
    /// Kept so OnDisable removes the same delegate instances that OnEnable added.
    /// </summary>
    private System.Action[] tableHandlers = new System.Action[3];

    private int tempPress;    // save and get back server data when return from balance disconnection
    private int bonusAmount;                // mode 2 bonus amount

    private bool tablePressDisable;
    private bool inJackpot;
    
    public GameObject[] tableContent;
    public GameObject[] tableAmount;
    public GameObject[] tableAnimationContent;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject charThinkingAnimation;
    public GameObject titleDescriptionBonus104;

    public AudioClip tableChopSfx;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;

    private Vector3[] boxPosition;

    private void Awake()
    {
        // assign table bonus game script to array
        for (int i = 0; i < tableContent.Length; i++)
        {
            bonusTable[i] = tableContent[i].GetComponent<tk2dUIItem>();
        }

        // Indexed by tableContent.Length, so tableAmount needs at least as many entries. Amounts
        // start hidden at "0" until a table is chosen.
        for (int i = 0; i < tableContent.Length; i++)
        {
            tableAmount[i].GetComponent<EasyFontTextMesh>().Text = "0";
            tableAmount[i].SetActive(false);
        }
    }

    // Bonus House part 104, result under 3 tables
    private void OnEnable()
    {
        bonusTable[0].OnClick += tableHandlers[0] = () => TablePress(0);
        bonusTable[1].OnClick += tableHandlers[1] = () => TablePress(1);
        bonusTable[2].OnClick += tableHandlers[2] = () => TablePress(2);
    }

    private void OnDisable()
    {
        bonusTable[0].OnClick -= tableHandlers[0];
        bonusTable[1].OnClick -= tableHandlers[1];
        bonusTable[2].OnClick -= tableHandlers[2];
    }

    public override void Start()
    {
        base.Start();

        LanguageManager.Register(this);
    }

    /// <summary>
    /// Action from slot machine controller
    /// The bonus amount will be present at the top of screen
    /// and other objects will translated to show the bonus game scene
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();

        spinManager.inChecking = false;

        currentMode = spinManager.currentMode;

        // switch control panel state, default false for bonus mode
        SwitchToBonusState(true);

        yield return new WaitForSeconds(1);

        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Re-set bonus data when return from balance disconnection
    /// </summary>
    public override void ReEnterBonusMode()
    {
        currentMode = spinManager.currentMode;

        // Goes straight to the reveal for the pick saved in tempPress, skipping TablePress's lock
        // and mode checks.
        StartCoroutine(BonusTableSelected(tempPress));
    }

    /// <summary>
    /// Action from slot machine controller
    /// The bonus amount will be present at the top of screen
    /// and other objects will translated to show the bonus game scene
    /// </summary>
    public override void ExitBonusMode()
    {
        // Restored here because BonusTableSelected hides it when a table is chosen.
        charThinkingAnimation.SetActive(true);

        SoundManager.Play(defaultBgm, true);
        spinManager.inChecking = false;

        // switch control panel state, true for spin controlPanel state
        SwitchToBonusState(false);

        tablePressDisable = false;

        // reset the color or table after selection
        for (int i = 0; i <= 2; i++)
        {
            // Undoes the pick: the chosen table had its sprite changed and the others were dimmed
            // to half alpha.
            bonusTable[i].GetComponent<tk2dSprite>().SetSprite("bonusGame_Table03");
            bonusTable[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            tableAmount[i].GetComponent<EasyFontTextMesh>().Text="0";
            tableAmount[i].SetActive(false);
        }

        LoadingIndicatorManager.Hide();

        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;

        // re-enable control panel input
        SlotMachineEvent.DoInputDisabled(false);

        spinManager.ResetDisplay();

        // to enable user control after each bonus game
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove());
    }

    /// <summary>
    /// prevents user to click objects when background are switching, 
    /// used to avoid bug if player click the object while background is switching
    /// </summary>
    private void TablePress(int i)
    {
        inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        if (!tablePressDisable && !inJackpot)
        {
            ShowLoading(true);

            tempPress = i;

            if (currentMode == (int)SlotMachineConstant.GameMode.Bonus)
            {
                ShowLoading(false);

                // One pick per round; this lock is only cleared in ExitBonusMode.
                tablePressDisable = true;
                StartCoroutine( BonusTableSelected(i));
            }
            else if (currentMode == (int)SlotMachineConstant.GameMode.Grand)
            {
                tablePressDisable = false;

                spinManager.inJackpot = true;
                StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
            }
        }
    }

    /// <summary>
    /// Action of selecting the table which will further randomly generate 2 bonus results
    /// </summary>
    public IEnumerator BonusTableSelected(int i)
    {
        charThinkingAnimation.SetActive(false);

        // play table chop sfx
        SoundManager.PlaySFX(tableChopSfx);

        bonusTable[i].GetComponent<tk2dSprite>().SetSprite("bonusGame_Table");
        tableAnimationContent[i].GetComponent<tk2dSpriteAnimator>().Play();
        // Not awaited, so the reveal runs alongside the chop sounds. The amounts appear after 2.5
        // s and the server request follows 2 s later.
        StartCoroutine(ShowBonusAmount(i));

        yield return new WaitForSeconds(1);

        UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room104ChopSfx.PlaySfx();

    }

    /// <summary>
    /// Randomize the bonus amount of other 2 table and wait for a while, before show all of the result
    /// Show all the bonus amount once selection is made
    /// </summary>
    private IEnumerator ShowBonusAmount(int i)
    {
        // The chosen table always shows the real bonus amount; the other two show decoys.
        bonusAmount = spinManager.slotdata.bonusAmount;

        // Decoy range: a bonus of 1000 gives 500 and 1500. The int overload of Random.Range
        // excludes the max, so decoys fall in 500..1499. With a bonus of 0, both bounds are 0 and
        // Range returns 0.
        int minRandom = (int)Mathf.Round(0.5f * bonusAmount);
        int maxRandom = (int)Mathf.Round(1.5f * bonusAmount);

        // The two decoys are drawn independently, so they may equal each other or the real amount.
        int tempBonus2 = Random.Range(minRandom, maxRandom);
        int tempBonus1 = Random.Range(minRandom, maxRandom);

        yield return new WaitForSeconds(2.5f);

        tableAmount[i].SetActive(true);
        tableAmount[i].GetComponent<EasyFontTextMesh>().Text = bonusAmount.ToString(AMOUNT_FORMAT);

        // The other two tables are dimmed to half alpha and given the decoys. Which decoy goes
        // where differs per branch, but both are random.
        if (i == 0)
        {
            tableAmount[1].SetActive(true);
            tableAmount[2].SetActive(true);
            bonusTable[1].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            bonusTable[2].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            tableAmount[1].GetComponent<EasyFontTextMesh>().Text = tempBonus1.ToString(AMOUNT_FORMAT);
            tableAmount[2].GetComponent<EasyFontTextMesh>().Text = tempBonus2.ToString(AMOUNT_FORMAT);
        }
        else if (i == 1)
        {
            tableAmount[0].SetActive(true);
            tableAmount[2].SetActive(true);
            bonusTable[0].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            bonusTable[2].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            tableAmount[0].GetComponent<EasyFontTextMesh>().Text = tempBonus2.ToString(AMOUNT_FORMAT);
            tableAmount[2].GetComponent<EasyFontTextMesh>().Text = tempBonus1.ToString(AMOUNT_FORMAT);
        }
        else
        {
            tableAmount[0].SetActive(true);
            tableAmount[1].SetActive(true);
            bonusTable[0].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            bonusTable[1].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            tableAmount[0].GetComponent<EasyFontTextMesh>().Text = tempBonus1.ToString(AMOUNT_FORMAT);
            tableAmount[1].GetComponent<EasyFontTextMesh>().Text = tempBonus2.ToString(AMOUNT_FORMAT);
        }

        // Pause so the player sees all three amounts before the result request.
        yield return new WaitForSeconds(2);

        StartCoroutine(GetBonusGameRespondServer());
    }
    //******************************************************************************************

    /// <summary>
    /// Switch between play mode and bonus mode, reciprocal for both
    /// For Game Controller Manager
    /// </summary>
    private void SwitchToBonusState(bool isEnable)
    {
        // Enable bonus control panel
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);

        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    /// <summary>
    /// Method called from language manager when client request for language change
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonus104 != null)
        {
            titleDescriptionBonus104.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus104;
        }
    }
}
