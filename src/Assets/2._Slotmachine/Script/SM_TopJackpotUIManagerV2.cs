/*
 * Animates the top jackpot panel instead of writing final amounts at once: Recalculate records
 * per-jackpot targets, and Update moves the shown values toward them every frame and passes the
 * unscaled values to the top bar. The first calculation uses an entry curve sized from the jackpot
 * total. Later updates follow updateCurve, then a fixed minimum rate once the curve's step gets
 * tiny. A bet change is eased linearly over one second. Awake allocates the arrays and picks
 * aspect-based positions, and Start caches the text meshes.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;

public class SM_TopJackpotUIManagerV2 : SM_TopJackpotUIManager
{
    [SerializeField] private tk2dUIItem jackpotButton;
    [SerializeField] private tk2dSprite upDownButton;
    [SerializeField] private tk2dSprite jackpotServer;
    /// <summary>
    /// Arrays are indexed 0 Grand, 1 Major, 2 Minor, 3 Mini, matching textMesh in Start and temp in
    /// Recalculate.
    /// </summary>
    private int jackpotLength = 4;
    /// <summary>
    /// Slowest counting speed, in jackpot units per second.
    /// </summary>
    private float minUpdateRate = 1f;
    private float totalBetUpdateDuration = 1f;
    private float jumpingNumberDropDuration = 2f;
    /// <summary>
    /// Grows by 0.5 seconds per loop round in the first Recalculate, so larger jackpot totals get a
    /// longer entry.
    /// </summary>
    private float firstCalculateUpdateDuration = 2f;

    public AnimationCurve updateCurve = null;
    private AnimationCurve entryCurve = null;

    //Change based on Ratio
    protected float offPos;
    protected float onPos;

    private bool firstReceive = true;
    /// <summary>
    /// Negative marks that Recalculate has not run yet; afterwards it holds the bet the display
    /// moves toward.
    /// </summary>
    private double totalBetTo = -1;
    private EasyFontTextMesh[] textMesh;
    private SM_TopUIBarManagerV3 topBar;
    private bool firstCalculate = false;
    private float jumpingNumberUpdateDuration;
    private bool playingJumpingNumber = false;
    private float totalBetUpdateTimer = 0f;
    private double totalBetFrom;
    private double displayTotalBet;
    private float jumpingNumberUpdateTimer = 0f;
    /// <summary>
    /// On-screen value at the moment new targets arrived, read by the drop blend in the time-curve
    /// step.
    /// </summary>
    private double[] lastIterationDisplayJackpot;
    private double[] displayJackpotFrom;
    private double[] displayJackpotTo;
    private bool[] useMinUpdateRate;
    private double[] currentDisplayJackpot;

    protected override void OnEnable()
    {
        jackpotButton.OnClick += TopJackpotPress;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        jackpotButton.OnClick -= TopJackpotPress;
        base.OnDisable();
    }

    protected override void Awake()
    {
        base.Awake();

        ScaleWithRatio();

        firstReceive = true;

        lastIterationDisplayJackpot = new double[jackpotLength];
        displayJackpotFrom = new double[jackpotLength];
        displayJackpotTo = new double[jackpotLength];
        useMinUpdateRate = new bool[jackpotLength];
        currentDisplayJackpot = new double[jackpotLength];

        for (int i = 0; i < jackpotLength; i++)
        {
            lastIterationDisplayJackpot[i] = 0f;
            displayJackpotFrom[i] = 0f;
            displayJackpotTo[i] = 0f;
            useMinUpdateRate[i] = false;
            currentDisplayJackpot[i] = 0f;
        }

        currentSlotMachine.onScreenChanged += ScaleWithRatio;
    }

    protected override void Start()
    {
        base.Start();

        DisplayJackpotDiamondForServer();

        textMesh = new EasyFontTextMesh[jackpotLength];
        // Unlike the base Recalculate, these lines have no null check, so all four text objects
        // must be assigned.
        textMesh[0] = textGrand.GetComponent<EasyFontTextMesh>();
        textMesh[1] = textMajor.GetComponent<EasyFontTextMesh>();
        textMesh[2] = textMinor.GetComponent<EasyFontTextMesh>();
        textMesh[3] = textMini.GetComponent<EasyFontTextMesh>();
    }

    private void Update()
    {
        if (playingJumpingNumber)
        {
            UpdateDisplayTotalBet();

            // The timer stops at jumpingNumberUpdateDuration, which the first UpdateAllJackpot
            // sets.
            if (jumpingNumberUpdateTimer < jumpingNumberUpdateDuration)
                jumpingNumberUpdateTimer += Time.deltaTime;

            for (int i = 0; i < jackpotLength; i++)
            {
                if (firstCalculate)
                {
                    UpdateDisplayJackpotonOnFirstCalculate(i);
                }
                else if (useMinUpdateRate[i])
                {
                    UpdateDisplayJackpotWithMinUpdateRate(i);
                }
                else
                {
                    UpdateDisplayJackpotWithTimeCurve(i);
                }

                // currentDisplayJackpot stays unscaled; the bet ratio is applied only to the text,
                // so the top bar gets raw amounts.
                textMesh[i].Text = ((displayTotalBet / currentSlotMachine.MaxBetAmount) * currentDisplayJackpot[i]).ToString("###,###,###,##0");
            }

            topBar.UpdateDisplayJackpot(currentDisplayJackpot);

            // Ends the entry phase and re-targets; Recalculate then resets the timer with the same
            // bet, so this fires again each time the timer climbs back.
            if (jumpingNumberUpdateTimer >= firstCalculateUpdateDuration)
            {
                firstCalculate = false;
                UpdateAllJackpot();
            }
        }
    }

    private void UpdateDisplayTotalBet()
    {
        // The first Recalculate puts the timer past the duration, so the bet shows at once; later
        // it lerps, e.g. 10 to 50 reads 30 at half a second.
        if (totalBetUpdateTimer < totalBetUpdateDuration)
        {
            totalBetUpdateTimer += Time.deltaTime;
            if (totalBetUpdateTimer > totalBetUpdateDuration)
                totalBetUpdateTimer = totalBetUpdateDuration;
            displayTotalBet = totalBetFrom + (totalBetUpdateTimer / totalBetUpdateDuration) * (totalBetTo - totalBetFrom);
        }
    }

    private void UpdateDisplayJackpotonOnFirstCalculate(int index)
    {
        // entryCurve ends at 1 - x on both axes, so the entry covers that share of the gap, e.g. x
        // = 0.01 gives 99%.
        currentDisplayJackpot[index] = displayJackpotFrom[index] + entryCurve.Evaluate(jumpingNumberUpdateTimer / firstCalculateUpdateDuration) * (displayJackpotTo[index] - displayJackpotFrom[index]);
    }

    private void UpdateDisplayJackpotWithTimeCurve(int index)
    {
        double tempValue = displayJackpotFrom[index] + updateCurve.Evaluate(jumpingNumberUpdateTimer / jumpingNumberUpdateDuration) * (displayJackpotTo[index] - displayJackpotFrom[index]);

        // When Recalculate rescaled the start after a target fell, adds a share of the gap between
        // the prior on-screen value and that start, growing linearly through the first
        // jumpingNumberDropDuration seconds.
        if (lastIterationDisplayJackpot[index] != displayJackpotFrom[index] && jumpingNumberUpdateTimer < jumpingNumberDropDuration)
            tempValue += (lastIterationDisplayJackpot[index] - displayJackpotFrom[index]) * (jumpingNumberUpdateTimer / jumpingNumberDropDuration);

        // If the curve would move less than minUpdateRate per second this frame (about 0.017 at 60
        // fps), this jackpot keeps the fixed rate until Recalculate clears the flag.
        if (Mathf.Abs((float)(currentDisplayJackpot[index] - tempValue)) < minUpdateRate * Time.deltaTime)
        {
            useMinUpdateRate[index] = true;
            UpdateDisplayJackpotWithMinUpdateRate(index);
        }
        else
        {
            currentDisplayJackpot[index] = tempValue;
        }
    }

    private void UpdateDisplayJackpotWithMinUpdateRate(int index)
    {
        if (currentDisplayJackpot[index] > displayJackpotTo[index])
        {
            currentDisplayJackpot[index] -= minUpdateRate * Time.deltaTime;
        }
        else if (currentDisplayJackpot[index] < displayJackpotTo[index])
        {
            currentDisplayJackpot[index] += minUpdateRate * Time.deltaTime;
        }

        // Whole parts are compared so a fractional overshoot snaps onto the target, e.g. 1,234.98
        // and 1,234.5 both truncate to 1234.
        if ((long)currentDisplayJackpot[index] == (long)displayJackpotTo[index])
        {
            currentDisplayJackpot[index] = displayJackpotTo[index];
        }
    }

    public override void UpdateAllJackpot()
    {
        // The first call slides the panel in (which already runs Recalculate) and sets the curve
        // duration to twice the server update interval, e.g. 5 seconds gives 10; the flag is
        // cleared even if ShowUI returned early.
        if (firstReceive)
        {
            firstReceive = false;
            ShowUI(true);
            jumpingNumberUpdateDuration = FindObjectOfType<JackpotUIManager>().jackpotUpdateIntervalSeconds * 2;
        }

        base.UpdateAllJackpot();
    }

    protected override void Recalculate(double totalBet)
    {
        if (totalBetTo < 0)
        {
            firstCalculate = true;

            totalBetTo = totalBet;
            displayTotalBet = totalBet;
            totalBetUpdateTimer = totalBetUpdateDuration + 1f;

            double maxJackpot = SM_JackpotUIManager.Grand + SM_JackpotUIManager.Major + SM_JackpotUIManager.Minor + SM_JackpotUIManager.Mini;
            double largeJackpotThreshold = 100000;
            float tmFirstUpdateLatestIterationTime = 0.1f;

            // Each round divides the sum by 10, cuts the curve's end gap tenfold, raises the
            // threshold fivefold and adds 0.5 s. Example: sum 3,000,000 gives one round (300,000
            // is under 500,000), so the curve ends at 0.99 over 2.5 s.
            while (maxJackpot > largeJackpotThreshold)
            {
                maxJackpot /= 10;
                tmFirstUpdateLatestIterationTime /= 10;
                largeJackpotThreshold *= 5;
                firstCalculateUpdateDuration += 0.5f;
            }

            entryCurve = new AnimationCurve();
            entryCurve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
            entryCurve.AddKey(new Keyframe(1f - tmFirstUpdateLatestIterationTime, 1f - tmFirstUpdateLatestIterationTime, 0f, 0f));
        }

        // Same bet, including the first call: fresh server amounts become targets and each jackpot
        // restarts from its on-screen value.
        if (totalBetTo == totalBet)
        {
            double[] temp = new double[jackpotLength];
            temp[0] = SM_JackpotUIManager.Grand;
            temp[1] = SM_JackpotUIManager.Major;
            temp[2] = SM_JackpotUIManager.Minor;
            temp[3] = SM_JackpotUIManager.Mini;

            jumpingNumberUpdateTimer = 0f;

            for (int i = 0; i < jackpotLength; i++)
            {
                // If a target fell, the start is scaled by new over old target: current 9,000, old
                // 10,000 and new 2,000 start at 1,800.
                displayJackpotFrom[i] = (displayJackpotTo[i] > temp[i]) ? (currentDisplayJackpot[i] / displayJackpotTo[i]) * temp[i] : currentDisplayJackpot[i];
                displayJackpotTo[i] = temp[i];
                lastIterationDisplayJackpot[i] = currentDisplayJackpot[i];
                useMinUpdateRate[i] = false;
            }
        }
        else
        {
            // A different bet only starts the bet easing from the shown bet; jackpot targets and
            // the curve timer stay as they are.
            totalBetFrom = displayTotalBet;
            totalBetTo = totalBet;
            totalBetUpdateTimer = 0;
        }

        playingJumpingNumber = true;
        topBar = FindObjectOfType<SM_TopUIBarManagerV3>();
    }

    public override void ShowUI(bool boolean)
    {
        if (SM_JackpotUIManager.Grand == 0)
            return;

        // offPos and onPos come from ScaleWithRatio, so the slide heights depend on the screen
        // aspect.
        if (boolean == false)
        {
            upDownButton.SetSprite("button_down");
            LeanTween.move(gameObject, new Vector3(0, offPos, -3), 0.5f);
        }
        else
        {
            upDownButton.SetSprite("button_up");
            LeanTween.move(gameObject, new Vector3(0, onPos, -3), 0.5f);
            Recalculate(currentSlotMachine.spinManager.slotdata.totalBet);
        }

        inTopJackpot = boolean;
    }

    private void DisplayJackpotDiamondForServer()
    {
        int spriteID = jackpotServer.GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(currentSlotMachine.JackpotName());
        // -1 means the collection has no sprite named after JackpotName; the error is logged and
        // the sprite is left unchanged.
        if (spriteID == -1)
        {
            string name = currentSlotMachine.JackpotName();
            Debug.LogError("Jackpot Diamond Sprite [" + name + "] not available. Kindly Edit the JackpotName() in <SlotMachineCore>Type Class.");
            return;
        }

        jackpotServer.GetComponent<tk2dSprite>().SetSprite(spriteID);
    }

    protected void ScaleWithRatio()
    {
        // Bands compare aspects rounded to hundredths, e.g. 1920 by 1080 gives 1.78 and lands in
        // the second band; position is set directly, whatever inTopJackpot is.
        float currentRatio = RoundUpRatio(Camera.main.aspect);
        if (currentRatio >= RoundUpRatio(2.1666667f))
        {
            gameObject.transform.position = new Vector3(0, .88f, -3);
            gameObject.transform.localScale = new Vector3(1.02f, 1f, 1f);
            offPos = 1.09f;
            onPos = .88f;
        }
        else if (currentRatio >= RoundUpRatio(1.7777778f))
        {
            gameObject.transform.position = new Vector3(0, 1.088f, -3);
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            offPos = 1.09f;
            onPos = .88f;
        }
        else if (currentRatio >= RoundUpRatio(1.6f))
        {
            gameObject.transform.localScale = new Vector3(.905f, .905f, 1f);
            gameObject.transform.position = new Vector3(0, 1.08f, -3);
            offPos = 1.08f;
            onPos = .895f;
        }
        else if (currentRatio >= RoundUpRatio(1.5f))
        {
            gameObject.transform.localScale = new Vector3(.85f, .85f, 1f);
            gameObject.transform.position = new Vector3(0, 1.08f, -3);
            offPos = 1.08f;
            onPos = .9f;
        }
        else
        {
            gameObject.transform.localScale = new Vector3(.75f, .75f, 1f);
            gameObject.transform.position = new Vector3(0, 1.06f, -3);
            offPos = 1.06f;
            onPos = .915f;
        }
    }

    private float RoundUpRatio(float ratio)
    {
        // Rounds to the nearest hundredth, not upward: 2.1666667 becomes 2.17.
        return Mathf.Round(ratio * 100) / 100;
    }
}
