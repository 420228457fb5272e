/*
 * Cycles the bet multiplier through multiplyAmount, taken from the scene's SlotMachineCore custom
 * options, by moving the index multiplyList, and wraps around at both ends. Awake finds the
 * buttons' tk2dUIItem components, the slot machine and the spin manager. OnEnable and OnDisable
 * attach and detach the click handlers, and Start aligns the index with the saved betValue. Each
 * accepted press plays the sound for the new index, stores the value in
 * spinManager.slotdata.betValue, updates the label and recomputes the total bet. Presses are
 * ignored while spinning, checking or in a respin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class SM_BetMultiplyManager : MonoBehaviour
{
    bool inSpinning;
    bool inChecking;
    int betValue;
    int multiplyList;
    /// <summary>
    /// Indexed in step with betValueSfx, so both arrays need at least as many entries as there are
    /// multipliers.
    /// </summary>
    protected int[] multiplyAmount;
    public GameObject slotMachineAddMultiplyButton;
    public GameObject slotMachineRemoveMultiplyButton;
    protected ValbeTia.SlotMachine.SlotMachineCore currentSlotMachine;

    tk2dUIItem addMultiplyButton;
    tk2dUIItem removeMultiplyButton;
    public GameObject textMultiply;
    protected ValbeTia.SlotMachine.SpinManager spinManager;
    public AudioClip[] betValueSfx;

    public virtual void Awake()
    {
        // Each button lookup is skipped when its object is unassigned, which leaves that
        // tk2dUIItem null for OnEnable.
        if (slotMachineAddMultiplyButton != null)
        {
            addMultiplyButton = slotMachineAddMultiplyButton.GetComponent<tk2dUIItem>();
        }
        if (slotMachineRemoveMultiplyButton != null)
        {
            removeMultiplyButton = slotMachineRemoveMultiplyButton.GetComponent<tk2dUIItem>();
        }
        currentSlotMachine = FindObjectOfType<ValbeTia.SlotMachine.SlotMachineCore>();
        multiplyAmount = currentSlotMachine.customOption.multiplyAmount;
        
        spinManager = FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
    }
    protected virtual void OnEnable()
    {
        addMultiplyButton.OnClick += AddGameMultiply;
        removeMultiplyButton.OnClick += RemoveGameMultiply;
    }
    protected virtual void OnDisable()
    {
        addMultiplyButton.OnClick -= AddGameMultiply;
        removeMultiplyButton.OnClick -= RemoveGameMultiply;
    }

    protected virtual void Start()
    {
        // If no entry equals the stored value, multiplyList keeps its default of 0.
        long value = spinManager.slotdata.betValue;
        CheckMultiplyListNumber(value);
    }
      
    public void AddGameMultiply()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin)
        {
            StartCoroutine(PressEffect(slotMachineAddMultiplyButton));
            // At the last index the press wraps to 0 and plays sound 0 here; otherwise it steps up
            // one.
            if (multiplyList == multiplyAmount.Length - 1)
            {
                multiplyList = 0;
                betValueSfx[0].PlaySfx();
              
            }
            else
            {
                multiplyList += 1;
            }
            // Starting at 1 keeps the wrap case from playing sound 0 twice. Example with three
            // multipliers: index 0 to 1 matches a = 1 and plays sound 1; index 2 wraps to 0 and
            // the loop matches nothing.
            for (int a = 1; a <= multiplyAmount.Length - 1; a++)
            {
                if (multiplyList == a)
                {
                    betValueSfx[a].PlaySfx();
                }
               
            }
            // The value is read by the new index, then shown and passed on to the total-bet
            // calculation.
            betValue = multiplyAmount[multiplyList];
            spinManager.slotdata.betValue = betValue;
            textMultiply.GetComponent<EasyFontTextMesh>().Text = betValue.ToString();
            spinManager.CalTotalBet();           
        }
    }

    public void RemoveGameMultiply()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin)
        {
            StartCoroutine(PressEffect(slotMachineRemoveMultiplyButton));
            // At index 0 the press wraps to the last multiplier and plays its sound; the lookup
            // loop runs only in the else branch.
            if (multiplyList == 0)
            {
                multiplyList = multiplyAmount.Length - 1;
                betValueSfx[multiplyAmount.Length - 1].PlaySfx();
            }
            else
            {
                multiplyList -= 1;
                for (int a = 0; a <= multiplyAmount.Length - 1; a++)
                {
                    if (multiplyList == a)
                    {
                        betValueSfx[a].PlaySfx();
                    }
                }
            }
            betValue = multiplyAmount[multiplyList];
            spinManager.slotdata.betValue = betValue;
            textMultiply.GetComponent<EasyFontTextMesh>().Text = betValue.ToString();
            spinManager.CalTotalBet();
        }
    }

    void CheckMultiplyListNumber(long betValue)
    {
        // The loop doesn't stop at the first match, so with duplicate values the last matching
        // index wins.
        for (int a = 0; a < multiplyAmount.Length; a++)
        {
            if (betValue == multiplyAmount[a])
            {
                multiplyList = a;
            }
        }
    }

    /// <summary>
    /// Always relights after 0.1 s, because the multiplier has no end where a button is disabled.
    /// </summary>
    IEnumerator PressEffect(GameObject PressObject)
    {
        PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        yield return new WaitForSeconds(0.1f);
        PressObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

    }
}
