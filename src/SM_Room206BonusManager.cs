/*
 * Runs a bonus round in which meteors spawn over and over and each accepted press adds the next
 * slice of the slot's bonus to a total that counts up on screen. EnterBonusMode splits
 * slotdata.bonusAmount into a random number of slices and swaps the reels view for the bonus view.
 * It then starts a chain of intro steps: title texts, a 3-2-1 countdown, and finally StartGame,
 * which unblocks presses and begins spawning. Each press reaching MeteroidItem goes to
 * MeteroidPress, which uses amountPress as the slice index; the press that brings amountPress up
 * to the slice count stops spawning and ends the round. ExitBonusMode destroys the meteors and
 * clears the running totals and the slot's win and bonus values.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class SM_Room206BonusManager : SM_BaseBonusManager
{
    /// <summary>
    /// Sets the length of the LTObject array of tween handles.
    /// </summary>
    private const int LT_LENGTH = 10;
    /// <summary>
    /// Holds the chunks written by CalculateAmount; its 40 slots cover the at most 35 chunks that
    /// Random.Range(15, 36) can ask for.
    /// </summary>
    private readonly int[] randomBonusAmount = new int[40];
    private readonly LTDescr[] LTObject = new LTDescr[LT_LENGTH];
    /// <summary>
    /// Spawn point for every meteor: respawnX is picked once in Start and respawnY is fixed, so all
    /// meteors appear at the same point.
    /// </summary>
    private float respawnX;
    private float respawnY;
    /// <summary>
    /// Start of the countdown in Introduction3, which shows 3, 2, 1 and then the last title;
    /// StartGame puts it back to 3.
    /// </summary>
    private int counter = 3;
    private int randomAmountPress;
    private meteroidScript meteoroidScript;
    private int[] distributedBonusAmounts;
    /// <summary>
    /// Number of slices the bonus is split into, which is also the number of presses a round takes.
    /// It is picked in SetupBonusRoomProperties as 5 to 19, because the integer Random.Range
    /// excludes its upper bound.
    /// </summary>
    public int separateBonusAmount;
    private int bonusAmount;
    private int tempPress;
    /// <summary>
    /// Count of presses accepted so far; it is also the index into distributedBonusAmounts for the
    /// next press.
    /// </summary>
    public int amountPress;
    /// <summary>
    /// Running total the display counts up to; tempBonusAmount below holds the value the next
    /// count-up starts from.
    /// </summary>
    private int totalShowBonus = 0;
    /// <summary>
    /// Blocks presses while the intro runs, after the last press, and in jackpot mode.
    /// </summary>
    public bool itemPressDisable;
    private bool inJackpot = false;
    public GameObject[] boxContent;
    public GameObject textTotalAmount;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject meteoroidParent;
    private GameObject newMeteor;
    private GameObject[] meteorObj;
    private GameObject wipeoutStar;
    private GameObject wipeoutFocus;
    public GameObject titleDescriptionBonus206;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;
    public AudioClip bonusOpenSfx;
    public AudioClip coinSfx;
    /// <summary>
    /// Steps Introduction through its title texts; StartGame resets it to 0.
    /// </summary>
    private int introCounter = 0;
    private int tempBonusAmount;

    private void InstantiateMeteor()
    {
        this.newMeteor = Instantiate<GameObject>(this.meteoroidParent, new Vector3(this.respawnX, this.respawnY, 1f), this.transform.rotation);
        // Each meteor is parented to the bonus view, so it is shown and hidden along with it.
        this.newMeteor.transform.parent = this.bonusMode.transform;
        this.meteoroidScript = this.newMeteor.GetComponent<meteroidScript>();
        // Gives the meteor's script a reference back to this manager.
        this.meteoroidScript.parentID = this;
        // The tagged list is refreshed on every spawn so ExitBonusMode can destroy each meteor
        // still in the scene.
        this.meteorObj = GameObject.FindGameObjectsWithTag("meteoroid");
    }

    private void RespawnMeteor()
    {
        // The first meteor appears after 0.5 s, then one every 0.7 s, until StopInstantiate
        // cancels the call by method name.
        this.InvokeRepeating("InstantiateMeteor", 0.5f, 0.7f);
    }

    private void StopInstantiate()
    {
        this.CancelInvoke("InstantiateMeteor");
    }

    /// <summary>
    /// Chains itself through tween callbacks: each call grows the title from zero scale while
    /// swapping its text, and the tween's completion calls the next step.
    /// </summary>
    private void Introduction ()
    {
        // introCounter 0 and 1 both show the first text, so it appears twice for 1.5 s each; 2
        // shows the second text; 3 shows the third for 2 s and hands over to Introduction3.
        if (this.introCounter < 2) {
            this.titleDescriptionBonus206.transform.localScale = new Vector3(0, 0, 1);
            LeanTween.scale(this.titleDescriptionBonus206, new Vector3(1, 1, 1), 1.5f).setOnComplete(Introduction);
            this.titleDescriptionBonus206.GetComponent<EasyFontTextMesh>().Text = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleDescriptionBonus206_1;
        } else if (this.introCounter == 2) {
            this.titleDescriptionBonus206.transform.localScale = new Vector3(0, 0, 1);
            LeanTween.scale(this.titleDescriptionBonus206, new Vector3(1, 1, 1), 1.5f).setOnComplete(Introduction);
            this.titleDescriptionBonus206.GetComponent<EasyFontTextMesh>().Text = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleDescriptionBonus206_2;
        } else {
            this.titleDescriptionBonus206.transform.localScale = new Vector3(0, 0, 1);
            LeanTween.scale(this.titleDescriptionBonus206, new Vector3(1, 1, 1), 2f).setOnComplete(Introduction3);
            this.titleDescriptionBonus206.GetComponent<EasyFontTextMesh>().Text = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleDescriptionBonus206_3;
        }
        // Presses stay blocked until StartGame clears the flag.
        itemPressDisable = true;
        this.introCounter ++;
    }

    private void Introduction3 ()
    {
        // With counter starting at 3, successive calls show "3", "2", "1" and then the fourth
        // title, whose tween completion starts the game.
        if (this.counter == 0) {
            this.titleDescriptionBonus206.transform.localScale = new Vector3(0, 0, 1);
            LeanTween.scale(this.titleDescriptionBonus206, new Vector3(1, 1, 1), 1f).setOnComplete(StartGame);
            this.titleDescriptionBonus206.GetComponent<EasyFontTextMesh>().Text = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleDescriptionBonus206_4;
        } else {
            this.titleDescriptionBonus206.transform.localScale = new Vector3(0, 0, 1);
            LeanTween.scale(this.titleDescriptionBonus206, new Vector3(1, 1, 1), 1f).setOnComplete(Introduction3);
            this.titleDescriptionBonus206.GetComponent<EasyFontTextMesh>().Text = this.counter.ToString();
        }
        // The sound index is read before counter is decremented, so entries 3, 2, 1 and 0 play in
        // that order.
        UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room206BonusSfx[counter].PlaySfx();
        this.counter --;
    }

    private void StartGame ()
    {
        // Resets both counters so the next bonus round can run the intro again.
        this.counter = 3;
        this.introCounter = 0;
        this.titleDescriptionBonus206.transform.localScale = new Vector3(0, 0, 1);
        this.itemPressDisable = false;
        RespawnMeteor();
    }

    public override void Start()
    {
        base.Start();
        // The float overload of Random.Range includes both ends.
        this.respawnX = Random.Range(1f, 1.6f);
        this.respawnY = 1.5f;
    }

    private void SetupBonusRoomProperties()
    {
        // The bonus is read from slot data each time the round starts and split by
        // GetDistributedBonusArray into separateBonusAmount slices, one per press.
        this.bonusAmount = spinManager.slotdata.bonusAmount;
        this.separateBonusAmount = Random.Range(5, 20);
        this.distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, this.separateBonusAmount);
    }

    public override IEnumerator EnterBonusMode()
    {
        // Setup runs before the view switch so the slices exist before any press. The one-second
        // wait lets the bonus view appear before the loading indicator is hidden and the intro
        // starts.
        SM_AudioManager.Instance.EnterBonus();
        spinManager.inChecking = false;
        this.SetupBonusRoomProperties();
        currentMode = spinManager.currentMode;
        SwitchToBonusState(isEnable: true);
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
        Introduction();
    }

    public override void ReEnterBonusMode()
    {
        this.currentMode = spinManager.currentMode;
        // Replays a press using the index held in tempPress.
        MeteroidPress(tempPress);
    }

    public override void ExitBonusMode()
    {
        // Spawning is cancelled before the meteors are destroyed, so no new meteor appears after
        // the sweep.
        StopInstantiate();
        foreach (GameObject gameObject in this.meteorObj)
        {
            Destroy(gameObject);
        }
        SoundManager.Play(defaultBgm, loop : true);
        spinManager.inChecking = false;
        this.textTotalAmount.GetComponent<EasyFontTextMesh>().Text = "0";
        this.amountPress = 0;
        this.totalShowBonus = 0;
        this.tempBonusAmount = 0;
        SwitchToBonusState(isEnable: false);
        this.itemPressDisable = false;
        LoadingIndicatorManager.Hide();
        // Clearing the win and bonus in slot data and re-enabling input hands control back to the
        // normal spin flow.
        spinManager.slotdata.totalWin = 0L;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
    }

    /// <summary>
    /// Splits the slot's bonus into 15 to 35 random chunks in randomBonusAmount. Each chunk before
    /// the last takes a random value from 100 up to, but not including, the remainder. If what is
    /// left then drops under 100, it is folded into this chunk. Example: bonus 250 and a first draw
    /// of 180 leave 70, so the chunk becomes 250 and the remainder 0; every later chunk is then 0.
    /// </summary>
    private void CalculateAmount()
    {
        this.bonusAmount = this.spinManager.slotdata.bonusAmount;
        this.randomAmountPress = Random.Range(15, 36);
        Debug.Log("random amount press: " + this.randomAmountPress);
        var lastIndex = this.randomAmountPress - 1;
        for (var index = 0; index < this.randomAmountPress; ++index)
        {
            if (index != lastIndex)
            {
                if (this.bonusAmount > 100)
                    this.randomBonusAmount[index] = Random.Range(100, this.bonusAmount);
                else
                {
                    randomBonusAmount[index] = this.bonusAmount;
                    // Once the remainder is 100 or less, the chunk takes all of it and meteor
                    // spawning is stopped.
                    this.StopInstantiate();
                }
                this.bonusAmount -= this.randomBonusAmount[index];
                if (this.bonusAmount < 100)
                {
                    this.randomBonusAmount[index] += this.bonusAmount;
                    this.bonusAmount = 0;
                }
            }
            else
            {
                // The last chunk takes whatever remains, so the chunks add up to the starting
                // bonus.
                this.randomBonusAmount[index] = this.bonusAmount;
                this.bonusAmount -= this.randomBonusAmount[index];
                this.StopInstantiate();
            }
        }
    }

    public void MeteroidItem()
    {
        // In jackpot mode the press is ignored, presses are blocked and spawning stops.
        if (VerifyJackpotMode())
        {
            this.itemPressDisable = true;
            StopInstantiate();
            return;
        }

        // A press is dropped when the slice count is exceeded or presses are blocked.
        if (this.amountPress > this.separateBonusAmount || this.itemPressDisable )
            return;

        MeteroidPress(this.amountPress);
    }

    /// <summary>
    /// Shows either the play panel, play background and reels, or the bonus view and its
    /// background, never both sets.
    /// </summary>
    private void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        this.reelsContent.SetActive(!isEnable);
        this.bonusMode.SetActive(isEnable);
        this.bonusModeBackground.SetActive(isEnable);

    }

    private void MeteroidPress(int i)
    {
        // Example: with 5 slices, presses at amountPress 0 to 3 only add their slice. The press at
        // 4 adds the last slice, stops spawning and ends the round with no delay.
        if (this.amountPress + 1 == this.separateBonusAmount)
        {
            itemPressDisable = true;
            this.StopInstantiate();
            this.CountUpBonus(i);
            EndBonusGame(0f);
            // The count still advances on the last press, leaving amountPress equal to
            // separateBonusAmount.
            this.amountPress++;
        }
        else
        {
            this.CountUpBonus(i);
            this.amountPress ++;
        }
    }

    private void CountUpBonus (int tempAmount)
    {
        // Example: slices of 120 and 80 make the display tween from 0 to 120, then from 120 to
        // 200, each over one second.
        this.totalShowBonus += this.distributedBonusAmounts[tempAmount];
        LeanTween.value(this.textTotalAmount, IncreaseBonusAmount, this.tempBonusAmount, this.totalShowBonus, 1f);
        // Stored as the next tween's start, so each count-up continues from the previous total.
        this.tempBonusAmount = this.totalShowBonus;
    }

    private void IncreaseBonusAmount (float value)
    {
        // Called by the value tween on each update to show the current value in the shared amount
        // format.
        this.textTotalAmount.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
    }
}
