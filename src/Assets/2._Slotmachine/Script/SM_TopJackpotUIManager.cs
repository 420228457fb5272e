/*
 * Shows the four jackpot amounts (Grand, Major, Minor, Mini) in a panel that slides in or out,
 * each scaled by the current total bet over the machine's maximum bet. Awake finds the slot
 * machine core that every other method reads, and Start finds the audio manager. While the
 * component is enabled, bet changes reach Recalculate through the OnTotalBetChange event;
 * ShowUI(true) and UpdateAllJackpot recompute from the spin manager's current bet.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;


public class SM_TopJackpotUIManager : MonoBehaviour
{
    public GameObject textGrand;
    public GameObject textMajor;
    public GameObject textMinor;
    public GameObject textMini;

    protected bool inTopJackpot;
    protected SlotMachineCore currentSlotMachine;
    protected GameAudioManager audioManager;

    protected virtual void OnEnable()
    {
        SlotMachineEvent.OnTotalBetChange += Recalculate;
    }

    protected virtual void OnDisable()
    {
        SlotMachineEvent.OnTotalBetChange -= Recalculate;
    }

    protected virtual void Awake()
    {
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
    }

    protected virtual void Start()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
    }

    public void TopJackpotPress()
    {
        // Falls back to the lobby menu sound when no GameAudioManager was found.
        if(audioManager != null)
            audioManager.UIButtonSfx(audioManager.clip.topUIBtnSfx);
        else
            UtilityBox.Singleton<SoundBox>.Instance.lobbySound.menuSound.PlaySfx();

        // Acts as a toggle: opening needs the spin manager not to be checking and the panel to be
        // closed, and every other case hides it. Both branches minimize an open jackpot list.
        if (currentSlotMachine.spinManager.inChecking == false && inTopJackpot == false)
        {
            ShowUI(true);
            SM_SettingManager.Instance.Show(false);
            HelpManager.GetInstance().Show(false);
            if (SM_JackpotUIManager.Instance.inJackpotList)
            {
                SM_JackpotUIManager.Instance.MinimizeButtonSelected();
            }
        }
        else
        {
            ShowUI(false);
            if (SM_JackpotUIManager.Instance.inJackpotList)
            {
                SM_JackpotUIManager.Instance.MinimizeButtonSelected();
            }
        }
    }

    public virtual void ShowUI(bool boolean)
    {
        // With Grand at zero nothing moves and inTopJackpot keeps its old value.
        if (SM_JackpotUIManager.Grand == 0)
            return;

        if (boolean)
        {
            LeanTween.move(gameObject, new Vector3(0, 0.1f, -3), 0.5f);
            Recalculate(currentSlotMachine.spinManager.slotdata.totalBet);
        }
        else
        {
            LeanTween.move(gameObject, new Vector3(0, 3.5f, -3), 0.5f);
        }

        inTopJackpot = boolean;
    }

    public virtual void UpdateAllJackpot()
    {
        Recalculate(currentSlotMachine.spinManager.slotdata.totalBet);
    }

    protected virtual void Recalculate(double totalBet)
    {
        if (textGrand != null)
        {
            // Example: bet 50, max bet 500 and Grand 1,000,000 show 100,000; the format groups
            // thousands, drops decimals and still prints 0.
            textGrand.GetComponent<EasyFontTextMesh>().Text = ((totalBet / currentSlotMachine.MaxBetAmount) * SM_JackpotUIManager.Grand).ToString("###,###,###,##0");
        }

        if (textMajor != null)
        {
            textMajor.GetComponent<EasyFontTextMesh>().Text = ((totalBet / currentSlotMachine.MaxBetAmount) * SM_JackpotUIManager.Major).ToString("###,###,###,##0");
        }

        if (textMinor != null)
        {
            textMinor.GetComponent<EasyFontTextMesh>().Text = ((totalBet / currentSlotMachine.MaxBetAmount) * SM_JackpotUIManager.Minor).ToString("###,###,###,##0");
        }

        if (textMini != null)
        {
            textMini.GetComponent<EasyFontTextMesh>().Text = ((totalBet / currentSlotMachine.MaxBetAmount) * SM_JackpotUIManager.Mini).ToString("###,###,###,##0");
        }
    }
}
