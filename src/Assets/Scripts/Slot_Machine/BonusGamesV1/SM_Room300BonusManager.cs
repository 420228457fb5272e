/*
 * Runs a pick-three bonus round. Entering bonus mode resets the round state, hides the reel view
 * and splits the slot data's bonus amount into three shares with GetDistributedBonusArray. A click
 * on an item that has not been picked yet locks input, plays that item's sounds and animation, and
 * reveals the next share when the animation ends. The reveal counts the scoreboard up, drops
 * spawned objects and fades in the matching pile; when it finishes it either unlocks input or,
 * after the third share, calls EndBonusGame. numberOfBonusRevealed and itemPressDisable are the
 * shared state that keeps the picks one at a time and in order.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room300BonusManager : SM_BaseBonusManager, ILanguageManager
{
    private int tempPress;

    private int bonusAmount;
    private int numberOfBonusRevealed;
    private int totalBonusClickAvailable;
    private int remainingBonusAmount;
    private int reservedRemainingBonus;
    private float totalBonusAmountEarnedSoFar;
    /// <summary>
    /// One share per allowed click, read in order by numberOfBonusRevealed and refilled in
    /// SetupBonusRoomProperties.
    /// </summary>
    private int[] distributedBonusAmounts;

    /// <summary>
    /// True from a pick until its reveal finishes, so only one pick plays at a time;
    /// VerifyJackpotMode also sets it, and only ExitBonusMode clears that lock.
    /// </summary>
    private bool itemPressDisable = false;
    /// <summary>
    /// Reallocated in every SetupBonusRoomProperties call, so picks from an earlier round do not
    /// carry over.
    /// </summary>
    private bool[] isItemSelectedArray;

    /// <summary>
    /// Seconds passed to EndBonusGame after the last reveal.
    /// </summary>
    [SerializeField] float timeDelayForEndGame=1;


    [SerializeField]
    private GameObject[] monkeyBonusObject;

    private tk2dUIItem[] monkeyBonusObjUIItem;
    /// <summary>
    /// Holds each subscribed lambda so that OnDisable removes the same delegate instance; a new
    /// lambda would not match and would stay attached.
    /// </summary>
    private System.Action[] itemClickHandlers;

    [SerializeField]
    public GameObject[] bananasPiles;

    [SerializeField]
    private GameObject scoreBoardText;
    public GameObject[] bananasAmount;

    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;

    [SerializeField]
    private GameObject bananaSpawn;

    [SerializeField]
    private GameObject bananaSpawnContainer;

    [SerializeField]
    private BoxCollider dropPoint, endPoint;
    public GameObject bonusDescription;

    public AudioClip defaultBgm, bonusBgm;
    public AudioClip coinSfx;
    public AudioClip[] monkeySfx;

    bool[] bonusSpin;

    private void Awake()
    {
        // Every entry in monkeyBonusObject needs a tk2dUIItem; otherwise the subscription loop in
        // OnEnable dereferences null.
        isItemSelectedArray = new bool[monkeyBonusObject.Length];
        monkeyBonusObjUIItem = new tk2dUIItem[monkeyBonusObject.Length];
        itemClickHandlers = new System.Action[monkeyBonusObject.Length];
        for (int i = 0; i < monkeyBonusObject.Length; i++)
        {
            monkeyBonusObjUIItem[i] = monkeyBonusObject[i].GetComponent<tk2dUIItem>();
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < monkeyBonusObjUIItem.Length; i++)
        {
            // A C# for loop shares one variable across iterations, so each lambda needs its own
            // copy or all of them would see the final index.
            int index = i;
            monkeyBonusObjUIItem[index].OnClick += itemClickHandlers[index] = () => ItemClick(index);
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < monkeyBonusObjUIItem.Length; i++)
        {
            int index = i;
            monkeyBonusObjUIItem[index].OnClick -= itemClickHandlers[index];
        }
    }
    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    void PlayCoinSfx()
    {
        // Plays one coin sound with no ducking; StartDroppingBanana repeats it every 0.1 s until
        // RevealBananasAmount cancels it.
        SoundManager.PlaySFX(coinSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
    }

    /// <summary>
    /// Spawns durationLength / frequency objects, one each frequency seconds; for example, 5 / 0.05
    /// gives 100 spawns over about 5 s. The division is truncated to an int, and the coin-sound
    /// repeat started here is stopped by the reveal tween, not by this coroutine.
    /// </summary>
    IEnumerator StartDroppingBanana(float durationLength, float frequency = 0.05f)
    {
        InvokeRepeating("PlayCoinSfx", 0.1f, 0.1f);

        int totalDrop = (int)(durationLength / frequency);
        for (int i = 0; i < totalDrop; i++)
        {
            // Offsets each spawn within ±0.25 horizontally and gives it a random z rotation, so
            // the drop looks scattered.
            float randomX = Random.Range(-0.25f, 0.25f);

            var spawnPosition = new Vector3(dropPoint.transform.position.x + randomX, dropPoint.transform.position.y, dropPoint.transform.position.z);
            var spawnRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));

            var customHex = GameObject.Instantiate(bananaSpawn, spawnPosition, spawnRotation);
            customHex.transform.SetParent(bananaSpawnContainer.transform);

            yield return new WaitForSeconds(frequency);
        }
    }



    void SetupBonusRoomProperties()
    {
        bonusAmount = spinManager.slotdata.bonusAmount;
        isItemSelectedArray = new bool[monkeyBonusObject.Length];

        numberOfBonusRevealed = 0;
        totalBonusAmountEarnedSoFar = 0;
        // This value sizes the share array and is the count at which RevealBananasAmount ends the
        // round.
        totalBonusClickAvailable = 3;

        //reset the totalbananas revealed
        scoreBoardText.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);

        //hide all the banana pile- but reveal it later on
        foreach (var item in bananasPiles)
        {
            // Every pile starts fully transparent with no fade time; each reveal fades in one
            // pile.
            ChangeSpriteTransparency(item.GetComponent<tk2dSprite>(), 0f, 0f);
        }

        distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);

    }

    public override IEnumerator EnterBonusMode()
    {
        // Setup runs first, so the scoreboard already reads zero when the bonus view is shown.
        SetupBonusRoomProperties();

        SM_AudioManager.Instance.EnterBonus();

        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;

        SwitchToBonusState(true);
        // Keeps the loading indicator up for one second after the view switch.
        yield return new WaitForSeconds(1);

        LoadingIndicatorManager.Hide();
    }

    public override void ExitBonusMode()
    {
        Debug.Log("come to the Room300 Exit Bonus Mode");
        SoundManager.Play(defaultBgm, true, null);
        spinManager.inChecking = false;
        SwitchToBonusState(false);
        // Picked items were faded out, so every item is rewound to frame 0 and faded back to
        // opaque over 0.5 s.
        foreach (var item in monkeyBonusObject)
        {
            item.GetComponent<tk2dSpriteAnimator>().Stop();
            item.GetComponent<tk2dSpriteAnimator>().SetFrame(0);
            ChangeSpriteTransparency(item.GetComponent<tk2dSprite>(), 1, 0.5f);
        }

        // Clears both the per-pick lock and a jackpot lock for the next round.
        itemPressDisable = false;
        LoadingIndicatorManager.Hide();
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
        // Hands control back to the reel spin manager once the view and data are reset.
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    /// <summary>
    /// Rejects the click if jackpot mode is on, if a reveal is running or if the item was already
    /// picked. The pick proceeds only while the spin manager's mode is BONUS.
    /// </summary>
    void ItemClick(int i)
    {
        Debug.Log("Bonus Item clicked-" + i);
        currentMode = spinManager.currentMode;
        if (VerifyJackpotMode())
        {
            itemPressDisable = true;
            return;
        }

        if (!itemPressDisable && isItemSelectedArray[i] == false)
        {
            ShowLoading(true);
            tempPress = i;

            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                ShowLoading(false);
                itemPressDisable = true;
                BonusItemSelected(i);
            }
        }
        else
        {
            if (itemPressDisable)
            {
                Debug.Log("Item press is disabled");
            }
            if (isItemSelectedArray[i])
            {
                Debug.Log("the item has been selected");
            }
        }
    }

    /// <summary>
    /// Public, so it repeats the already-picked guard. AnimationCompleted is assigned, not added
    /// to, so it replaces any earlier handler on that animator. When the clip ends, the item fades
    /// out over 0.5 s and the next share is revealed.
    /// </summary>
    public void BonusItemSelected(int i)
    {
        if (isItemSelectedArray[i])
            return;

        PlayMonkeySfx(i);

        isItemSelectedArray[i] = true;
        var anm = monkeyBonusObject[i].GetComponent<tk2dSpriteAnimator>();
        anm.Play();
        anm.AnimationCompleted = (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) =>
        {
            ChangeSpriteTransparency(monkeyBonusObject[i].GetComponent<tk2dSprite>(), 0f, 0.5f);

            RevealBananasAmount();

        };

    }


    /// <summary>
    /// Each of indexes 0 to 3 plays its own fixed clips and delays; any higher index shares the
    /// last branch. That branch reads monkeySfx[9], so it needs at least ten clips.
    /// </summary>
    void PlayMonkeySfx(int i)
    {
        if (i == 0)
        {
            SoundManager.PlaySFX(monkeySfx[0], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
        }
        else if (i == 1)
        {
            SoundManager.PlaySFX(monkeySfx[2], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            LeanTween.delayedCall(gameObject, 0.8f, () =>
            {
                SoundManager.PlaySFX(monkeySfx[0], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            });
        }
        else if (i == 2)
        {
            SoundManager.PlaySFX(monkeySfx[4], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            LeanTween.delayedCall(gameObject, 0.53f, () =>
            {
                SoundManager.PlaySFX(monkeySfx[3], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            });
        }
        else if (i == 3)
        {
            SoundManager.PlaySFX(monkeySfx[5], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            LeanTween.delayedCall(gameObject, 0.15f, () =>
            {
                SoundManager.PlaySFX(monkeySfx[6], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            });
            LeanTween.delayedCall(gameObject, 0.6f, () =>
            {
                SoundManager.PlaySFX(monkeySfx[7], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            });
        }
        else
        {
            SoundManager.PlaySFX(monkeySfx[8], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            LeanTween.delayedCall(gameObject, 0.8f, () =>
            {
                SoundManager.PlaySFX(monkeySfx[9], false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
            });
        }
    }


    /// <summary>
    /// Example: with shares [20, 30, 50], the second reveal tweens the scoreboard from 20 to 50
    /// over 7 s while objects drop for 5 s. On completion the total becomes 50, the count becomes 2
    /// and input unlocks. The third reveal reaches a count of 3 and ends the game.
    /// </summary>
    void RevealBananasAmount()
    {
        float animationTime = 5;


        //some distributed logic here
        float amountEarned = distributedBonusAmounts[numberOfBonusRevealed];
        // The running total is a float, so tween values can be shown directly in AMOUNT_FORMAT.
        float finalAmount = totalBonusAmountEarnedSoFar + amountEarned;

        //some balance animation that goes along with the pile of banana coming out
        StartCoroutine(StartDroppingBanana(animationTime));
        LeanTween.value(scoreBoardText
            , totalBonusAmountEarnedSoFar
            , finalAmount
            , animationTime + 2)
            .setOnUpdate((float val) =>
            {
                scoreBoardText.GetComponent<EasyFontTextMesh>().Text = val.ToString(AMOUNT_FORMAT);
            })
            .setOnComplete(() =>
            {
                CancelInvoke("PlayCoinSfx");
                // The total and the count change only when the tween completes, so the pile fade
                // below still uses this reveal's index.
                totalBonusAmountEarnedSoFar += amountEarned;
                numberOfBonusRevealed += 1;

                if (numberOfBonusRevealed >= totalBonusClickAvailable)
                {
                    EndBonusGame(timeDelayForEndGame);
                }
                else
                {
                    itemPressDisable = false;
                }
            });

        // Runs before the tween completes, so numberOfBonusRevealed is still this reveal's index;
        // the pile fades in over the drop time.
        ChangeSpriteTransparency(bananasPiles[numberOfBonusRevealed].GetComponent<tk2dSprite>(), 1, animationTime);

    }
    /// <summary>
    /// true hides the play panel, background and reels and shows the bonus view; false reverses
    /// this.
    /// </summary>
    void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
    }

    /// <summary>
    /// LanguageManager calls this after the Register call in Start; the null check lets the
    /// description be left unassigned.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        if (this.bonusDescription != null)
        {
            this.bonusDescription.GetComponent<EasyFontTextMesh>().Text = data.titleDescriptionBonus300;
        }
    }
}
