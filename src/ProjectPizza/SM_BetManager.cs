/*
 * Steps the slot machine's per-line bet up and down through the values the machine reports,
 * wrapping at both ends. When the machine signals ready, the value list is loaded and the index is
 * matched to the saved line bet. The add and remove buttons move the index, play a sound for it,
 * write the chosen value to the spin data, refresh the label and have the spin manager recompute
 * the total bet. UpdateTotalBetIndex works back from a total bet to the index and dims whichever
 * button has reached the end of the range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class SM_BetManager : MonoBehaviour
{
    protected bool inSpinning;
    protected bool inChecking;
    /// <summary>
    /// Holds an index into _lineBetArray, not a bet amount; every reader uses it to index that
    /// array.
    /// </summary>
    [ReadOnly] [SerializeField] protected long betList;

    public GameObject slotMachineAddBetButton;
    public GameObject slotMachineRemoveBetButton;
    public AudioClip[] lineBetSfx;

    protected tk2dUIItem addBetButton;
    protected tk2dUIItem removeBetButton;
    public GameObject textBet;
    protected SlotMachineCore currentSlotMachine;
    protected SpinManager spinManager;

    protected GameAudioManager audioManager;

    [ReadOnly] [SerializeField] protected int[] _lineBetArray;

    /// <summary>
    /// Filled on the first read of Instance by a scene search; if none is found it stays null and
    /// the next read searches again.
    /// </summary>
    private static SM_BetManager instance;

    public static SM_BetManager Instance
    {
        get
        {
            if (instance == null && instance == null)
            {
                instance = FindObjectOfType(typeof(SM_BetManager)) as SM_BetManager;
            }

            return instance;
        }
    }

    public long betManagerBetList
    {
        get
        {
            return betList;
        }
        set
        {
            betList = value;
        }
    }

    public int[] LineBetArray
    {
        get { return _lineBetArray; }
    }

    /// <summary>
    /// Runs before OnEnable, which subscribes to the tk2dUIItem components fetched here, so both
    /// button objects must be assigned.
    /// </summary>
    void Awake()
    {
        addBetButton = slotMachineAddBetButton.GetComponent<tk2dUIItem>();
        removeBetButton = slotMachineRemoveBetButton.GetComponent<tk2dUIItem>();
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        spinManager = FindObjectOfType<SpinManager>();
        audioManager = FindObjectOfType<GameAudioManager>();
    }

    void OnEnable()
    {
        SlotMachineEvent.OnSlotMachineReadyEvent += OnSlotMachineReadyHandler;
        addBetButton.OnClick += AddGameBet;
        removeBetButton.OnClick += RemoveGameBet;
    }

    void OnDisable()
    {
        SlotMachineEvent.OnSlotMachineReadyEvent -= OnSlotMachineReadyHandler;
        addBetButton.OnClick -= AddGameBet;
        removeBetButton.OnClick -= RemoveGameBet;
    }

    void OnSlotMachineReadyHandler(SlotMachineCore slotMachineCore)
    {
        // The value list must be loaded first, because the index lookup below searches it for the
        // saved line bet.
        _lineBetArray = slotMachineCore.LineBetValues();
        var lineBet = spinManager.slotdata.lineBet;
        CheckLineBetListNumber(lineBet);
    }

    public virtual void AddGameBet()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;

        // A bet change goes through only when the spin manager is not spinning, checking or in a
        // respin and IsAutoSpinAvailable returns false.
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            StartCoroutine(PressEffect(slotMachineAddBetButton));

            // Wraps forward: with four values, index 3 becomes 0, while index 1 becomes 2.
            if (betList == _lineBetArray.Length - 1)
            {
                betList = 0;
                PlayLineBetSFX(0);
            }
            else
            {
                betList = betList + 1;

                // Plays the sound for the new index; this path never lands on 0, so the loop
                // starts at 1.
                for (int i = 1; i <= _lineBetArray.Length - 1; i++)
                {
                    if (betList == i)
                    {
                        PlayLineBetSFX(i);
                    }
                }
            }

            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
    }

    void PlayLineBetSFX(int param)
    {
        // Without a GameAudioManager it plays lineBetSfx[param], so that array then needs an entry
        // for every bet index.
        if (audioManager != null)
        {
            audioManager.LineBetSfx(param);
        }
        else
        {
            lineBetSfx[param].PlaySfx();
        }
    }

    public virtual void RemoveGameBet()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;

        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            StartCoroutine(PressEffect(slotMachineRemoveBetButton));

            // Wraps backward: with four values, index 0 becomes 3.
            if (betList == 0L)
            {
                PlayLineBetSFX(_lineBetArray.Length - 1);
                betList = _lineBetArray.Length - 1;
            }
            else
            {
                betList = betList - 1;

                for (int i = 0; i <= _lineBetArray.Length - 1; i++)
                {
                    if (betList == i)
                    {
                        PlayLineBetSFX(i);
                    }
                }
            }

            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
    }

    public void UpdateTotalBetIndex(int totalBet)
    {
        // Derives the per-line bet with integer division: totalBet 500, betValue 10 and 25 lines
        // give 500/10/25 = 2, and betList becomes the index holding 2. With no match the index is
        // unchanged; with duplicates the last match wins. A betValue or line count of 0 throws
        // DivideByZeroException.
        var lines = currentSlotMachine.LineDefinition().Length;
        int betPerLine = spinManager.slotdata.betValue;

        for (int i = 0; i < _lineBetArray.Length; i++)
        {
            if (_lineBetArray[i] == (totalBet / betPerLine / lines))
            {
                betList = i;
            }
        }
        //Purpose: check bet Index is within the boundary
        // if is minumum bet -> disable remove bet button.
        // if used max bet -> disable add bet button.
        VerifyButtonState();
    }

    private void VerifyButtonState()
    {
        // Both buttons are reset to white and enabled first, so only the end that was reached ends
        // up dimmed and disabled.
        slotMachineRemoveBetButton.GetComponent<tk2dSprite>().color = IsDim(false);
        slotMachineAddBetButton.GetComponent<tk2dSprite>().color = IsDim(false);
        slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
        slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = true;

        if (betList <= 0)
        {
            slotMachineRemoveBetButton.GetComponent<tk2dSprite>().color = IsDim(true);
            slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = false;

        }
        else if (betList >= _lineBetArray.Length - 1)
        {
            slotMachineAddBetButton.GetComponent<tk2dSprite>().color = IsDim(true);
            slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;

        }
    }

    private void CheckLineBetListNumber(long lineBet)
    {
        // With no match betList is left unchanged; with duplicates the last matching index wins.
        for (int i = 0; i < _lineBetArray.Length; i++)
        {
            if (lineBet == _lineBetArray[i])
            {
                betList = i;
            }
        }
    }

    #region coroutine

    protected virtual IEnumerator PressEffect(GameObject PressObject)
    {
        // Greys the pressed button for 0.1 seconds as click feedback, then sets it back to white.
        PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        yield return new WaitForSeconds(0.1f);
        PressObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
    }

    #endregion coroutine

    #region helper

    protected Color IsDim(bool dim = true)
    {
        // Half grey when dim, otherwise white; the tint marks disabled versus enabled buttons.
        if (dim)
        {
            return new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else
        {
            return new Color(1f, 1f, 1f);
        }
    }

    #endregion helper
}
