/*
 * Runs the free-spin selection popup. On enable it resets to the mystery view and rebinds the
 * paired English and Chinese buttons. A click disables them and sends the chosen type (button
 * index plus one) to the spin manager. The spin manager's pre-free-spin response, subscribed in
 * Start, then lights the matching symbol. Type 7 also reveals the spin count and multiplier before
 * leaving, and each exit plays a result sound and advances the popup manager after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

public class Room3901FreeSpinSelection : MonoBehaviour {
    ValbeTia.SlotMachine.Room3901SpinManager spinManager;
    PopUpManagerV2 popUpManager;
    [Header("ButtonList")]
    public Button[] buttonEN;
    public Button[] buttonCN;
    [Header("Result")]
    public Sprite[] freeSpinNum;
    public Sprite[] multiplyNum;
    public GameObject[] freeSpinNumObj;
    public GameObject[] multiplyNumObj;
    public GameObject[] animateSymbolObj;
    public GameObject mysteryObj;
    public GameObject resultObj;

    public float delayEnterFreeSpin = 3f;

    private void Start() {
        spinManager = FindObjectOfType<ValbeTia.SlotMachine.Room3901SpinManager>();
        popUpManager = FindObjectOfType<ValbeTia.SlotMachine.PopUpManagerV2>();

        if (spinManager != null) {
            spinManager.OnPreFreeSpinResponse += DoPreSpinResponse;
        }
    }

    private void OnEnable() {
        mysteryObj.SetActive(true);
        resultObj.SetActive(false);
        for (int i = 0; i < animateSymbolObj.Length; i++) {
            animateSymbolObj[i].SetActive(false);
        }
        EnableAllButton(true);
        BindButton();
    }

    private void BindButton() {
        for (int i = 0; i < buttonCN.Length; i++) {
            // Copying the index into a fresh local gives each listener its own button position
            // rather than the shared loop variable.
            int index = i;
            // OnEnable runs on every showing, so listeners are cleared first; otherwise each
            // reopen would add another Click call per button.
            buttonCN[index].onClick.RemoveAllListeners();
            buttonEN[index].onClick.RemoveAllListeners();

            buttonCN[index].interactable = true;
            buttonCN[index].interactable = true;

            buttonCN[index].onClick.AddListener(() => {
                Click(index);
            });
            buttonEN[index].onClick.AddListener(() => {
                Click(index);
            });
        }
    }

    private void EnableAllButton(bool isEnable = false) {
        for (int i = 0; i < buttonCN.Length; i++) {
            buttonEN[i].interactable = isEnable;
            buttonCN[i].interactable = isEnable;
        }
    }

    private void DoPreSpinResponse(int freeType, int subType) {
        // A response of 0 and 0 returns early and leaves the selection open unchanged.
        if(freeType == 0 && subType == 0) {
            return;
        }
        animateSymbolObj[freeType - 1].SetActive(true);
        if (freeType == 7) {
            BindTotalFreeSpin(spinManager.slotdata.freeSpinTotalCount, subType);
            GameAudioManager.GetInstance<Room3901AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3901AudioManager>().freespinRandomSfx, null, false);
            mysteryObj.SetActive(false);
            resultObj.SetActive(true);
            // With the result shown, type 7 waits 6 seconds before exiting, on top of the exit's
            // own delayEnterFreeSpin.
            LeanTween.delayedCall(gameObject, 6f, () => { ExitSelection(); });
        }
        else {
            ExitSelection();
        }
    }

    private void BindTotalFreeSpin(int freeSpinCount, int subType) {
        // Maps the total count to a sprite slot, for example 13 spins picks freeSpinNum[3], and
        // any count not listed keeps slot 0; subType is 1-based into multiplyNum.
        int index = 0;
        switch (freeSpinCount) {
            case 25: index = 0; break;
            case 20: index = 1; break;
            case 15: index = 2; break;
            case 13: index = 3; break;
            case 10: index = 4; break;
            case 6: index = 5; break;
        }

        for (int i = 0; i < freeSpinNumObj.Length; i++) {
            freeSpinNumObj[i].GetComponent<Image>().sprite = freeSpinNum[index];
            multiplyNumObj[i].GetComponent<Image>().sprite = multiplyNum[subType - 1];
        }
    }

    public void ExitSelection() {
        GameAudioManager.GetInstance<Room3901AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3901AudioManager>().freespinRandomResultSfx, null, false);
        LeanTween.delayedCall(gameObject, delayEnterFreeSpin, () => {
            if (popUpManager != null) {
                popUpManager.OnClickNextButton();
            }
        });
    }

    public void Click(int freeType) {
        ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room3901AudioManager>().UIButtonSfx(ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room3901AudioManager>().clip.popUpBtnClick);
        EnableAllButton(false);
        // Buttons are zero-based, but the types sent on start at 1, matching
        // animateSymbolObj[freeType - 1] in the response.
        freeType++;
        spinManager.DoPreFreeSpin(freeType);
    }
}
