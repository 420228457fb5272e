/*
 * Runs a pick-one bonus round on top of the reels: the player taps one of the bonus symbols and
 * sees their win, while the other symbols show decoy amounts. Awake places one button over every
 * reel cell. EnterBonusMode activates a button over the first bonus symbol in each reel and
 * enables clicks. OnClickSymbol accepts a single tap, derives the win multiplier from the slot
 * data's bonus amount and bet, and animates the chosen and unchosen buttons. Reset restores every
 * button, and it runs both at Start and when the bonus mode exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using UnityEngine.UI;


public class Room3500BonusGame : SM_BaseBonusManager
{
    public Image fadeBg;
    public tk2dTextMesh chooseAmount;
    public tk2dTextMesh multiplyAmount;
    public GameObject buttonPrefab;
    
    /// <summary>
    /// Cleared by Reset and set only at the end of EnterBonusMode, so taps made before the fade or
    /// after the first pick are ignored.
    /// </summary>
    bool isClickEnable;
    Button[] button;
    /// <summary>
    /// Counts reels holding a bonus symbol, one at most per reel, and picks the prize tier in
    /// OnClickSymbol.
    /// </summary>
    int totalBonusSymbol;
    Room3500SpinManager spinManager3500;
    SlotMachineCore slotMachineCore;

    float amountDefaultPos = -6;
    float amountRisePos = -2;

    void Awake()
    {
        gameObject.transform.localPosition = Vector3.zero;

        spinManager3500 = FindObjectOfType<Room3500SpinManager>();
        slotMachineCore = FindObjectOfType<SlotMachineCore>();

        // Built in Awake, which runs before OnEnable and Start, both of which use this array.
        button = new Button[slotMachineCore.Cols() * slotMachineCore.Rows()];

        for (int i = 0; i < spinManager3500.slotReelsObject.Length; i++)
        {
            ReelManagerV3 reel = spinManager3500.slotReelsObject[i].GetComponent<ReelManagerV3>();

            for (int j = 0; j < slotMachineCore.Rows(); j++)
            {
                GameObject go = Instantiate<GameObject>(buttonPrefab);
                go.transform.SetParent(transform, false);
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;

                go.transform.position = reel.GetSlotIconManagerOnRow(j).transform.position;
                // Buttons are stored column-major: with 3 rows, reel 2 row 1 goes to index 2 * 3 +
                // 1 = 7.
                button[i * slotMachineCore.Rows() + j] = go.GetComponent<Button>();
            }
        }

        
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        for (int i = 0; i < button.Length; i++)
        {
            // Copies the loop variable so each listener keeps its own index and not the value the
            // loop ends on.
            int index = i;
            button[i].onClick.AddListener(() => OnClickSymbol(index));
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        foreach (var item in button)
        {
            // Clearing the listeners stops OnEnable from stacking duplicates when the object is
            // enabled again.
            item.onClick.RemoveAllListeners();
        }
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        Reset();
    }

    public override IEnumerator EnterBonusMode()
    {
        totalBonusSymbol = 0;

        fadeBg.gameObject.SetActive(true);

        for (int i = 0; i < spinManager3500.slotReelsObject.Length; i++)
        { 
            ReelManagerV3 reel = spinManager3500.slotReelsObject[i].GetComponent<ReelManagerV3>();

            for (int j = 0; j < slotMachineCore.Rows(); j++)
            {
                
                if (reel.GetSlotIconManagerOnRow(j).Icon == (int)Icons.Room3500bonusGame)
                {
                    totalBonusSymbol++;
                    button[i * slotMachineCore.Rows() + j].gameObject.SetActive(true);
                    // The break means only the top-most bonus symbol of each reel gets a button.
                    break;
                }
            }
        }

        CommonFunction.TweenAlpha(fadeBg, 0, 0.7f, 1.0f, 0);

        yield return new WaitForSeconds(0.5f);
        HelpManagerV3.GetInstance().Show((int)PayCategory.BonusGame, true);

        // Clicks are allowed only after the fade and the help panel have started.
        isClickEnable = true;
    }

    public override void ExitBonusMode()
    {
        Reset();

        GameAudioManager.instance.EnterDefault();
        spinManager.slotdata.bonusAmount = 0;

        SlotMachineEvent.DoInputDisabled(false);
    }

    void Reset()
    {
        fadeBg.gameObject.SetActive(false);
        CommonFunction.SetAlpha(fadeBg, 0);

        isClickEnable = false;

        foreach (var item in button)
        {
            item.gameObject.SetActive(false);
            item.transform.GetChild(0).GetComponent<tk2dSprite>().color = Color.white;
            item.transform.GetChild(0).GetComponent<tk2dSpriteAnimator>().Play("3");

            Text amount = item.transform.GetChild(1).GetComponent<Text>();
            item.transform.GetChild(2).gameObject.SetActive(true);
            amount.transform.localPosition = new Vector3(0, amountDefaultPos, 0);
            amount.text = "";
            amount.color = Color.white;
        }
    }
    
    void OnClickSymbol(int index)
    {
        if (!isClickEnable) return;
        
        isClickEnable = false;

        GameAudioManager.instance.PlaySfx(GameAudioManager.GetInstance<Room3500AudioManager>().bonusSelectSfx, null, false);
        
        // 5 symbols give 10, 4 give 5, and any other count gives 3.
        int symbolMultiplier = totalBonusSymbol == 5 ? 
                                                           10 : 
                                                           totalBonusSymbol == 4 ? 5 
                                                                                 : 3;

        List<int> multiplierList = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8 };
        
        // Integer division. With a bonus of 20000, a bet of 1000 and 4 symbols, this gives 20000 /
        // 1000 / 5 = 4.
        int winMultiplier = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet / symbolMultiplier;

        Debug.Log("Total Bonus : " + spinManager.slotdata.bonusAmount + "\n" +
                  "Total Bet : " + spinManager.slotdata.totalBet + "\n" +
                  "Symbol Multiplier : " + symbolMultiplier + "\n" +
                  "Win Multiplier :" + winMultiplier);

        // Removes the real multiplier, so the decoys never show the amount that was won. This
        // requires winMultiplier to be between 1 and 8. In the example, the list left is 1, 2, 3,
        // 5, 6, 7 and 8.
        multiplierList.RemoveAt(winMultiplier - 1);

        // Shows 20000 / 5 = 4000 in the example, which matches the chosen button's final count of
        // 4 * 1000.
        chooseAmount.text = (spinManager.slotdata.bonusAmount / symbolMultiplier).ToString(AMOUNT_FORMAT);
        multiplyAmount.text = " x " + symbolMultiplier;

        for (int i = 0; i < button.Length; i ++)
        {
            if (i == index)
            {
                button[index].transform.GetChild(0).GetComponent<tk2dSpriteAnimator>().Play("3-SelectAnimate");
                button[index].transform.GetChild(2).gameObject.SetActive(false);

                LeanTween.delayedCall(gameObject, 1.2f, () => 
                {
                    GameAudioManager.instance.PlaySfx(GameAudioManager.instance.clip.coinSfx, null, true);
                    LeanTween.value(gameObject, 0, 1, 5f).setOnUpdate((float v) =>
                    {
                        // Lifts the amount from y = -6 to -2; at v = 0.5 it sits at 4 * 0.5 - 6 =
                        // -4.
                        button[index].transform.GetChild(1).transform.localPosition = new Vector3(0, ((amountRisePos - amountDefaultPos) * v) + amountDefaultPos, 0);
                        button[index].transform.GetChild(1).GetComponent<Text>().text = ((v * winMultiplier) * spinManager.slotdata.totalBet).ToString(AMOUNT_FORMAT);
                    }).setOnComplete(() => 
                    {
                        GameAudioManager.instance.StopAudioSourceSFX();
                    });
                });

            }
            else
            {
                if (button[i].gameObject.activeSelf)
                {
                    // Each decoy draws its multiplier without putting it back, so no two unchosen
                    // buttons show the same amount.
                    int rand = UnityEngine.Random.Range(0, multiplierList.Count);
                    int multiplier = multiplierList[rand];
                    multiplierList.RemoveAt(rand);
                    PlayUnselectEffect(button[i].gameObject, multiplier);
                }
            }
        }

        // Passes 9. The chosen count ends 6.2 s after the click and the decoy counts end at 7.7 s.
        EndBonusGame(5 + 4f);
    }

    void PlayUnselectEffect(GameObject target, int multiplier)
    {
        Text textComponent = target.transform.GetChild(1).GetComponent<Text>();

        target.transform.GetChild(2).gameObject.SetActive(false);
        CommonFunction.TweenColor(target.transform.GetChild(0).GetComponent<tk2dSprite>(), Color.white, Color.grey, 1, 0);
        textComponent.color = Color.grey;

        // Reveals decoys only after the chosen count finishes at 6.2 s, so the real win shows
        // first.
        LeanTween.delayedCall(gameObject, 6.7f, () => 
        {
            LeanTween.value(gameObject, 0, 1, 1f).setOnUpdate((float v) =>
            {
                textComponent.text = ((v * multiplier) * spinManager.slotdata.totalBet).ToString(AMOUNT_FORMAT);
            });
        });
    }
}
