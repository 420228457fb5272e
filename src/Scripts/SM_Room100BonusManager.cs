/*
 * Runs a six-gift pick bonus. On entry it splits the spin's bonus amount into four random parts.
 * Each of the first four gift presses reveals the next part and counts the running total up on
 * screen. After the fourth pick, the two untouched gifts show decoy values and the end is reported
 * through the base class's server call. A press goes GiftPress → BonusGiftSelected → countUpBonus,
 * and the count-up tween's completion (enablePress) advances bonusNumber and reopens input. In
 * Grand mode a press goes to the jackpot manager instead, and ExitBonusMode resets the round state
 * to zero for the next entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class SM_Room100BonusManager : SM_BaseBonusManager, ILanguageManager
{
    private int tempPress;
    private int bonusAmountWin;
    private int bonusAmount;
    private int bonusNumber;
    /// <summary>
    /// Entries 0-3 hold the four parts, handed out in pick order, and sum to the bonus amount;
    /// entries 4 and 5 are decoys shown on the unpicked gifts.
    /// </summary>
    private int[] subBonusAmount = new int[6];
    private bool giftPressDisable;
    /// <summary>
    /// Set once a gift is picked so the same gift cannot be chosen twice in a round.
    /// </summary>
    private bool[] giftSelection = new bool[6];
    private bool inJackpot;
    private tk2dUIItem[] bonusGift = new tk2dUIItem[6];
    /// <summary>
    /// The lambdas are kept so OnDisable can remove the exact delegate instances; a new lambda
    /// passed to -= would not match and the handler would stay attached.
    /// </summary>
    private System.Action[] giftPressHandlers = new System.Action[6];
    public GameObject[] giftContent;
    public GameObject[] giftAmountContent;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject titleDescriptionBonus100;
    public GameObject bonusWinAmountTxt;
    public GameObject bonusWinTitle;
    public AudioClip giftPressSfx;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;
    private Vector3[] boxPosition;
    ValbeTia.Utils.SpriteUtility spriteUtil;
	// Use this for initialization
	void Awake () {
        spriteUtil = new ValbeTia.Utils.SpriteUtility();
        // giftContent and giftAmountContent are read by index alongside the fixed six-slot arrays
        // above.
        for(int i=0;i<giftContent.Length;++i) {
            bonusGift[i] = giftContent[i].GetComponent<tk2dUIItem>();
        }
	}	
    void OnEnable() {
        // Unity runs Awake before OnEnable, so bonusGift is already filled when the handlers are
        // attached here.
        bonusGift[0].OnClick += giftPressHandlers[0] = () => GiftPress(0);
        bonusGift[1].OnClick += giftPressHandlers[1] = () => GiftPress(1);
        bonusGift[2].OnClick += giftPressHandlers[2] = () => GiftPress(2);
        bonusGift[3].OnClick += giftPressHandlers[3] = () => GiftPress(3);
        bonusGift[4].OnClick += giftPressHandlers[4] = () => GiftPress(4);
        bonusGift[5].OnClick += giftPressHandlers[5] = () => GiftPress(5);
    }

    void OnDisable() {
        bonusGift[0].OnClick -= giftPressHandlers[0];
        bonusGift[1].OnClick -= giftPressHandlers[1];
        bonusGift[2].OnClick -= giftPressHandlers[2];
        bonusGift[3].OnClick -= giftPressHandlers[3];
        bonusGift[4].OnClick -= giftPressHandlers[4];
        bonusGift[5].OnClick -= giftPressHandlers[5];
    }

    public override void Start() {
        base.Start();
        LanguageManager.Register(this);
    }
    public override IEnumerator EnterBonusMode() {
        SM_AudioManager.Instance.EnterBonus();
        this.spinManager.inChecking = false;
        currentMode = this.spinManager.currentMode;
        // The split is computed before the bonus screen is shown, so it exists before any gift can
        // be pressed.
        CalculateBonus();
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
        UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room100IntroSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
    }
    public override void ReEnterBonusMode() {
         currentMode = this.spinManager.currentMode;
        // Replays the stored press; GiftPress re-reads the mode and jackpot flag, so it acts only
        // once spinManager.inJackpot is false.
        GiftPress(tempPress);
    }
    public override void ExitBonusMode() {
        SoundManager.Play(defaultBgm, true);
        this.spinManager.inChecking = false;
        SwitchToBonusState(false);
        // Undoes the picks: restores full opacity after the fade or the 0.5 alpha, hides the
        // amounts and clears the selections.
        for (int i = 0; i < giftContent.Length; ++i)
        {

            giftContent[i].GetComponent<tk2dSprite>().color = new Color(1f,1f,1f, 1f) ;
            giftAmountContent[i].SetActive(false);
            giftSelection[i] = false;
        } 
        // Zeroing these makes the next round read subBonusAmount from index 0 and count up from 0.
        bonusNumber = 0;
        bonusAmountWin = 0;
        giftPressDisable = false;
        bonusWinAmountTxt.SetActive(false);
        bonusWinTitle.SetActive(false);
        bonusWinAmountTxt.GetComponent<EasyFontTextMesh>().Text =  "0";
        LoadingIndicatorManager.Hide();
        this.spinManager.slotdata.totalWin = 0;
        this.spinManager.ResetDisplay();
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }
    void GiftPress(int i) {
        this.inJackpot = this.spinManager.inJackpot;
        currentMode = this.spinManager.currentMode;
        // Ignored while a count-up runs, for a gift already picked, or during a jackpot.
        if (!giftPressDisable && !giftSelection[i] && !inJackpot) {
            ShowLoading(true);
            // Remembered so ReEnterBonusMode can replay this press.
            tempPress = i;
            if (currentMode == (int)SlotMachineConstant.GameMode.Bonus) {
                ShowLoading(false);
                giftPressDisable = true;
                BonusGiftSelected(i);
            }
            else if (currentMode == (int)SlotMachineConstant.GameMode.Grand) {
                // In Grand mode the press goes to the jackpot manager; inJackpot is set first so
                // later presses are blocked, and the loading indicator stays shown.
                giftPressDisable = false;
                this.spinManager.inJackpot = true;
                StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
            }
        }

    }
    public void BonusGiftSelected(int i) {
        SoundManager.PlaySFX(giftPressSfx, false ,0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
        giftSelection[i] = true;

        // Fades the gift sprite to zero alpha and shows the amount text in its place.
        spriteUtil.SetTransparency(giftContent[i].GetComponent<tk2dSprite>(), 0, 2, null);
        giftAmountContent[i].SetActive(true);
        bonusWinAmountTxt.SetActive(true);
        bonusWinTitle.SetActive(true);
        // Indexed by the pick count, not the gift, so the first pick always shows
        // subBonusAmount[0] whichever gift was tapped.
        giftAmountContent[i].GetComponent<EasyFontTextMesh>().Text = subBonusAmount[bonusNumber].ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
        countUpBonus();
        
    }

    void ShowOtherGift() {
        // After four picks exactly two gifts remain, so j takes 4 and then 5 and hands them the
        // two decoys.
        int j = 4;
        for (var i = 0; i < giftContent.Length; ++i)
        {

            if(giftSelection[i] == false) 
            { 
                SoundManager.PlaySFX(giftPressSfx, false ,0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);                   
                // Half alpha sets the decoys apart from the fully faded picked gifts.
                giftContent[i].GetComponent<tk2dSprite>().color = new Color(1f,1f,1f, 0.5f) ;
                giftAmountContent[i].SetActive(true);
                giftAmountContent[i].GetComponent<EasyFontTextMesh>().Text =  subBonusAmount[j].ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
                j += 1;
            }
        } 

        StartCoroutine(GetBonusGameRespondServer(0f));

    }

    void countUpBonus() {
        // Example: a running total of 40 and a part of 25 tween the text from 40 to 65 over three
        // seconds.
        float tempBonus = bonusAmountWin + subBonusAmount[bonusNumber];
        Debug.Log("bonusNumber: "+ bonusNumber);
        giftPressDisable = false;
        // Each tween step calls displayScoreValue, which keeps presses disabled; enablePress
        // reopens them when the tween completes.
        LeanTween.value(this.bonusWinAmountTxt, displayScoreValue, bonusAmountWin, tempBonus, 3f).setOnComplete(enablePress);        
        // Stored immediately, so the next count-up starts from the new total.
        bonusAmountWin = (int)tempBonus;
        
    }

    void enablePress() {
        // bonusNumber advances only after the count-up ends, so the next pick reads the following
        // part.
        bonusNumber++;
        giftPressDisable = false;
        // The fourth completed count-up ends picking: input stays locked and the remaining gifts
        // are revealed.
        if(bonusNumber == 4) {
            giftPressDisable = true;
            ShowOtherGift();
        }
    }

    void displayScoreValue (float value) {
        bonusWinAmountTxt.GetComponent<EasyFontTextMesh>().Text = value.ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
        // Set again on every frame so presses stay blocked until enablePress runs.
        giftPressDisable = true;
        UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.coinLoop.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
    }

    /// <summary>
    /// true hides the play panel, reels and play background and shows the bonus screen; false
    /// reverses this.
    /// </summary>
    void SwitchToBonusState(bool isEnable) {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    #region ILanguageManager implementation
	    public void ChangeLanguage (LanguageData manager)
	    {
        // The null check lets a scene leave out the title text.
        if(titleDescriptionBonus100 != null)
            titleDescriptionBonus100.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus100;

	    }
	    #endregion
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so parts 0-2 each lie between 1 and one less
    /// than the amount still left, and part 3 takes the remainder, making parts 0-3 sum to the
    /// bonus. Example: 100 → 40 (60 left) → 25 (35 left) → 10 (25 left) → part 3 = 25. Decoys 4 and
    /// 5 are drawn against the full amount before the loop.
    /// </summary>
    void CalculateBonus() {
        this.bonusAmount = this.spinManager.slotdata.bonusAmount;
        Debug.Log("Bonus Amount : "+ this.bonusAmount);
        subBonusAmount[4] = UnityEngine.Random.Range(1, bonusAmount);
        subBonusAmount[5] = UnityEngine.Random.Range(1, bonusAmount);
        for (int i = 0; i < 3; ++i) {
            subBonusAmount[i] = UnityEngine.Random.Range(1, bonusAmount);
            Debug.Log("sub "+i+" : "+subBonusAmount[i]);
            bonusAmount = bonusAmount- subBonusAmount[i];
            Debug.Log("Bonus Left : "+ bonusAmount );
        }
        subBonusAmount[3] = bonusAmount;
        Debug.Log("sub 4 : "+ subBonusAmount[3]);
    }
}
