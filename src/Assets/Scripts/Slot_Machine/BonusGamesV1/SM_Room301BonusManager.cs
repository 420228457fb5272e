/*
 * Runs a two-pick tornado bonus round. Entering bonus mode starts an idle back-and-forth tornado
 * tween, resets the counters and splits the bonus amount into two shares. Each accepted
 * MoveTornado call moves the tornado to a point, sweeps away every livestock item that reports
 * IsBeingSucked, then counts the display up by the next share. After the second share it fades the
 * tornado, shows a GetAFakeBonusAmount value on each livestock item and calls EndBonusGame.
 * ExitBonusMode restores the livestock and the tornado and hands control back to the reel spin
 * manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room301BonusManager : SM_BaseBonusManager, ILanguageManager
{
    private List<int> randomNumbers;

    private int tempAmountTxt;
    private int totalBonusAmount;
    private int tempPress;

    private int bonusAmount;
    private int numberOfBonusRevealed;
    private int totalBonusClickAvailable;
    private int remainingBonusAmount;
    private int reservedRemainingBonus;
    private int totalBonusAmountEarnedSoFar;
    private int[] distributedBonusAmounts;

    private bool itemPressDisable = false;
    private bool inJackpot = false;

    [SerializeField]
    private GameObject tornado;

    [SerializeField]
    private BonusRoom301[] liveStocks;

    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;

    public GameObject totalBonusAmountEarnedGameObject;

    public GameObject titleDescriptionBonus301;

    /// <summary>
    /// Set once the final share finishes; it blocks further MoveTornado calls until
    /// SetupBonusRoomProperties clears it.
    /// </summary>
    bool isEndGame = false;

    public AudioClip defaultBgm, bonusBgm, bonusClickSfx, tornadoStart, coinLoopSfx;

    /// <summary>
    /// Captured in each setup; ResetTotalBonusAmountEarnedPosition restores the counter to it.
    /// </summary>
    private Vector3 totalBonusAmountEarnedOriginalPosition;

    private void OnEnable()
    {
        // A method group removed with -= compares equal to the one added here, so no stored
        // delegate is needed.
        PopUpManagerV1.OnBonusPopupEvent += BonusGamePopUpHandler;
    }

    private void OnDisable()
    {
        PopUpManagerV1.OnBonusPopupEvent -= BonusGamePopUpHandler;
    }

    /// <summary>
    /// exitMode false shows the enter sprite on the popup; true shows the exit sprite.
    /// </summary>
    public void BonusGamePopUpHandler(bool exitMode, GameObject popUp)
    {
        if (!exitMode)
        {
            popUp.GetComponent<tk2dSprite>().SetSprite("popUpEnter");
        }
        else
        {
            popUp.GetComponent<tk2dSprite>().SetSprite("popUpExit");
        }
    }

    /// <summary>
    /// Ignored in jackpot mode, while a pick is resolving, or after the round ends.
    /// </summary>
    public void MoveTornado(Vector3 position)
    {
        if (VerifyJackpotMode() || itemPressDisable || isEndGame)
            return;



        // The lock is set before the 3 s move, so clicks during the move are ignored.
        itemPressDisable = true;

        // Cancels the idle tween before the move starts; a cancel after the move began would also
        // stop the move, since it clears every tween on the tornado.
        RandomTornadoMovement(false);
        //play click sfx
        SoundManager.PlaySFX(bonusClickSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);

        LeanTween.move(tornado, position, 3f).setOnComplete(() =>
        {
            StartCoroutine(SuckEverything());
        });
    }

    /// <summary>
    /// Starts every livestock animation together, then waits the same 3 s, so the amount counts up
    /// only after they finish.
    /// </summary>
    IEnumerator SuckEverything()
    {
        float animationTime = 3;

        SoundManager.PlaySFX(tornadoStart, false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);

        foreach (var liveStock in liveStocks)
        {
            SuckAnimation(liveStock, tornado.transform.position, animationTime);
        }

        yield return new WaitForSeconds(animationTime);

        CheckForEndGame();
    }

    void SuckAnimation(BonusRoom301 liveStock, Vector3 targetPosition, float animationTime)
    {
        // isGone makes each item go at most once across both picks; items not reporting
        // IsBeingSucked stay where they are.
        if (liveStock.IsBeingSucked() && liveStock.isGone == false)
        {
            liveStock.isGone = true;

            //hard set the rotation
            LeanTween.rotateAround(liveStock.gameObject, Vector3.forward, 360, 1).setRepeat(-1);

            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                LeanTween.move(liveStock.gameObject, targetPosition, animationTime);

                LeanTween.scale(liveStock.gameObject, Vector3.zero, animationTime);
            });
        }
    }

    /// <summary>
    /// Example with shares [40, 60]: the first pick tweens 0 to 40 over 2 s, the count becomes 1
    /// and input unlocks. The second pick tweens 40 to 100, reaches a count of 2 and ends the
    /// round. The count rises before the tween, so the completion check already sees it.
    /// </summary>
    void CheckForEndGame()
    {
        //Do Some Animation First
        int amountToShow = distributedBonusAmounts[numberOfBonusRevealed];

        int targetAmount = totalBonusAmountEarnedSoFar + amountToShow;

        numberOfBonusRevealed += 1;

        // Plays the coin sound every 0.06 s until the tween completion cancels it.
        InvokeRepeating("PlayCoinLoopSfx", 0.06f, 0.06f);

        LeanTween.value(totalBonusAmountEarnedGameObject
            , totalBonusAmountEarnedSoFar
            , targetAmount
            , 2f)
            .setOnUpdate((float val) =>
            {
                totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = val.ToString(AMOUNT_FORMAT);
            })
            .setOnComplete(() =>
            {
                CancelInvoke("PlayCoinLoopSfx");
                totalBonusAmountEarnedSoFar = targetAmount;

                // isEndGame keeps the end sequence from running twice.
                if (numberOfBonusRevealed >= totalBonusClickAvailable && isEndGame == false)
                {
                    isEndGame = true;
                    float delayTime = 2f;
                    TornadoFading(false);

                    ShowResultForOthers();

                    EndBonusGame(delayTime);
                }
                else
                {
                    itemPressDisable = false;
                }
            });
    }

    /// <summary>
    /// With run true, the tornado tweens to local x -1 over 2 s and loops ping-pong. With false,
    /// every LeanTween tween on the tornado is cancelled, including a move in progress.
    /// </summary>
    void RandomTornadoMovement(bool run = true)
    {
        if (run)
        {
            Vector3 destinationLeft = new Vector3(-1, 0, 0);
            Vector3 destinationRight = new Vector3(1, 0, 0);

            LeanTween.moveLocal(tornado, destinationLeft, 2).setOnComplete(() =>
            {
                LeanTween.moveLocal(tornado, destinationRight, 2);
            }).setLoopPingPong();

        }
        else
        {
            LeanTween.cancel(tornado);
        }
    }

    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    void SetupBonusRoomProperties()
    {
        bonusAmount = spinManager.slotdata.bonusAmount;

        isEndGame = false;
        numberOfBonusRevealed = 0;
        totalBonusAmountEarnedSoFar = 0;
        // This value sizes the share array and is the end condition in CheckForEndGame.
        totalBonusClickAvailable = 2;
        totalBonusAmountEarnedGameObject.SetActive(true);
        totalBonusAmountEarnedSoFar = 0;
        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);

        //remember the original Position
        totalBonusAmountEarnedOriginalPosition = totalBonusAmountEarnedGameObject.transform.position;
        distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);

        Debug.Log("<color=orange>available clicks:" + totalBonusClickAvailable + "</color>");
    }

    public override IEnumerator EnterBonusMode()
    {
        // The idle movement starts before setup, so the tornado is moving when the bonus view
        // appears.
        RandomTornadoMovement();

        SetupBonusRoomProperties();

        SM_AudioManager.Instance.EnterBonus();

        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;

        SwitchToBonusState(true);
        yield return new WaitForSeconds(1);

        LoadingIndicatorManager.Hide();
    }

    public override void ExitBonusMode()
    {
        RandomTornadoMovement(false);
        SoundManager.Play(defaultBgm, true, null);
        spinManager.inChecking = false;
        SwitchToBonusState(false);
        // Restores the livestock and the tornado and clears the counters for the next round.
        ResetDefault();
        LoadingIndicatorManager.Hide();

        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }



    private void ResetDefault()
    {
        foreach (BonusRoom301 liveStock in liveStocks)
        {
            // Each livestock item returns to its local origin with no rotation and is reactivated,
            // undoing the spin, move and shrink.
            liveStock.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            liveStock.transform.localPosition = Vector3.zero;
            liveStock.Reset();
            liveStock.gameObject.SetActive(true);
        }
        TornadoFading(true);

        itemPressDisable = false;
        tempAmountTxt = 0;
        totalBonusAmount = 0;
        numberOfBonusRevealed = 0;
    }

    /// <summary>
    /// reset false disables the collider and fades the tornado out while scaling it to 2.5x over
    /// animationTime. reset true restores the collider, full opacity and unit scale at once.
    /// </summary>
    void TornadoFading(bool reset = false, float animationTime = 1)
    {
        var sprite = tornado.GetComponent<tk2dSprite>();
        if (!reset)
        {
            Debug.Log("fading the tornado");
            //set the collider to off so it can't be clicked twice
            tornado.GetComponent<SphereCollider>().enabled = false;

            ChangeSpriteTransparency(sprite, 0, animationTime);
            LeanTween.scale(tornado, Vector3.one * 2.5f, animationTime);
        }
        else
        {
            //reset the collider
            tornado.GetComponent<SphereCollider>().enabled = true;
            ChangeSpriteTransparency(sprite, 1, 0);
            tornado.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Each livestock item gets its own GetAFakeBonusAmount value from the same bonusAmount, drawn
    /// separately per item.
    /// </summary>
    void ShowResultForOthers()
    {
        //temporary hardcoded
        foreach (BonusRoom301 liveStock in liveStocks)
        {
            int fakeWinAmount = GetAFakeBonusAmount(bonusAmount);
            liveStock.DimAndShowResult(fakeWinAmount);
        }
    }

    void PlayCoinLoopSfx()
    {
        SoundManager.PlaySFX(coinLoopSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(0, 0, 0), null, SoundDuckingSetting.DoNotDuck, 0f);
    }

    void ResetTotalBonusAmountEarnedPosition()
    {
        totalBonusAmountEarnedGameObject.transform.position = totalBonusAmountEarnedOriginalPosition;
    }

    /// <summary>
    /// Works like the reel-view toggle but also switches a separate bonus background.
    /// </summary>
    void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    /// <summary>
    /// The null check lets the title object be left unassigned.
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        if (this.titleDescriptionBonus301 != null)
        {
            this.titleDescriptionBonus301.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus301;
        }
    }
}
