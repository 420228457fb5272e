/*
 * Runs a slot machine's control panel on top of SM_PlayControllerManager: the spin, stop, auto
 * spin, max bet and quick spin buttons, their language sprites, and the rolling win counter. Start
 * registers with LanguageManager. ChangeLanguage then stores the locale, which later picks sprites
 * when the auto stop button is shown. A win enters through UpdateTotalWinTxt, which rolls the
 * number with a LeanTween value tween, drives the coin sound, and at the end refreshes the top bar
 * and may enlarge the text. CancelCoinTween ends that tween early and shares its tween ids and
 * sound source. PlayControllerManagerV4 adds three-state quick spin sprites, a one-shot coin
 * collected sound, and a max bet that also sets the SM_BetManagerV2 buttons.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;
using UnityEngine.UI;
using System.Collections;
using System.Timers;
using System;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Panel controller that adds quick spin, localized button sprites, idle shaking of the spin
    /// button and the animated win counter to the base play controller.
    /// </summary>
    public class PlayControllerManagerV3 : SM_PlayControllerManager, ILanguageManager
    {
        /// <summary>
        /// Gates FixedUpdate's idle shake; when false the timer is still read but the spin button
        /// never shakes.
        /// </summary>
        public bool isShakeSpinBtn = true;
        public GameObject quickSpinButton;
        public GameObject totalBetTxtImg; //allow update total bet from image
        public GameObject winTxtImg; //allow update win text from image
        /// <summary>
        /// Sprite shown on the auto stop button for an unlimited run in any locale but EN; the _CN
        /// field below is used for the others.
        /// </summary>
        public string AutoStopInfinitySpriteName = "InfinityCount";
        public string AutoStopInfinitySpriteName_CN = "AutoStopInfinity_CN";

        [Header("Auto Spin Button Option")]
        public bool useHolderToMove = false; //new autospin button animation
        public float openPositionY;
        public GameObject autoSpinHolder;

        [Header("Debug")]
        public bool testAnimateWinText;

        /// <summary>
        /// LeanTween ids of the two scale tweens from AnimateWinCoinTxt, kept so CancelCoinTween
        /// can stop them mid-animation.
        /// </summary>
        protected int coinScaleTweenLarge;
        protected int coinScaleTweenNormal;
        /// <summary>
        /// Scale of the win text captured in Start, before any scale tween runs, and restored by
        /// ResetCoinTxtSize.
        /// </summary>
        private Vector3 defaultCoinTxtSize; //for 0 size coin animation - Squel 926
        /// <summary>
        /// Coin loop source from the SoundManager fallback, used only when no audioManager is set;
        /// kept so the loop is not restarted while playing and can be stopped later.
        /// </summary>
        protected AudioSource asCoinLoop;
        /// <summary>
        /// Handle of the running holder coroutine, so a second toggle can stop it before starting a
        /// new one.
        /// </summary>
        protected IEnumerator autoSpinCo;
        protected LocaleCode currentLanguage;
        /// <summary>
        /// Parallel to spinPanelLangEN: the same index names the same element in both, as used by
        /// ChangeLanguage (0 auto spin, 1 max bet, 2 spin, 3 stop, 4 total bet label, 5 win label,
        /// 7 auto count background, 8 spin text, 9 stop text).
        /// </summary>
        protected string[] spinPanelLangCN = new string[] { "AutoSpin_CN", "MaxbetBtn_CN", "SpinBtn_CN", "StopBtn_CN", "TotalBetTxt_CN", "WinTxt_CN", "AutoStopInfinity_CN", "autoCountBg_CN", "SpinBtn_text_CN", "StopBtn_text_CN"};
        protected string[] spinPanelLangEN = new string[] { "AutoSpin", "MaxbetBtn", "SpinBtn", "StopBtn", "TotalBetTxt", "WinTxt", "AutoStopInfinity", "autoCountBg", "SpinBtn_text", "StopBtn_text"};
        
        ///Squel 926 - should replace btn text
        public GameObject SpinBtnText;
        /// <summary>
        /// Optional text sprites laid over the buttons; ChangeLanguage skips any that are null.
        /// </summary>
        public GameObject StopBtnText;
        public GameObject UnpressSpinBtnText;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Clicks toggle quick spin through QuickSpinMode(false), while the event only
            // refreshes the sprite through QuickSpinMode(true).
            quickSpinButton.GetComponent<tk2dUIItem>().OnClick += QuickSpinModeFalse; 
            SlotMachineEvent.OnQuickSpinEvent += QuickSpinModeTrue;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The null check lets disabling run even when the button reference is gone, while the
            // event unsubscribe still happens.
            if (quickSpinButton != null)
            {
                quickSpinButton.GetComponent<tk2dUIItem>().OnClick -= QuickSpinModeFalse;
            }
            SlotMachineEvent.OnQuickSpinEvent -= QuickSpinModeTrue;
        }
        
        protected override void Awake()
        {
            base.Awake();
            // Passing true syncs the button sprite to the current IsQuickSpin value without
            // flipping it.
            QuickSpinMode(true);
        }
        
        protected override void Start()
        {
            base.Start();
            // Starts the idle shake timer at Start, so the first shake comes ten seconds after the
            // panel starts.
            lastPressTime = Time.time;

            defaultCoinTxtSize = controlPanel.textTotalWin.transform.localScale;
            // Registers for language changes; ChangeLanguage on this object is called through
            // ILanguageManager from then on.
            LanguageManager.Register(this);

        }

        /// <summary>
        /// Each sound helper prefers the instance audioManager and falls back to the
        /// SM_AudioManager singleton when none is assigned.
        /// </summary>
        protected override void PlayAutoSpinSelectedSFX()
        {
            if (audioManager != null)
            {
                 audioManager.UIButtonSfx(audioManager.clip.autoSpinSelectedSfx);
            }
            else
            {
                SM_AudioManager.Instance.AutoSpinSelectedSfx();
            }
             
        }

        protected override void PlayStopButtonSFX() {
            if (audioManager != null) {
                audioManager.UIButtonSfx(audioManager.clip.stopBtnSfx);
            } else {
                SM_AudioManager.Instance.StopBtnSfx();
            }
        }

        protected override void StartSpinning()
        {
            // Resets the idle timer before spinning so FixedUpdate does not shake the button while
            // a spin begins.
            lastPressTime = Time.time;
            base.StartSpinning();
        }

        //Uses update display to update line, line bet and bet
        public override void UpdateDisplay(SlotData data)
        {
            // Copies the four bet values from the slot data into their text meshes; only total bet
            // gets digit grouping, so 1234567 shows as "1,234,567" and 0 as "0".
            int totalLines = data.totalLines;
            int lineBet = data.lineBet;
            int betValue = data.betValue;
            int totalBet = data.totalBet;

            controlPanel.textLine.GetComponent<EasyFontTextMesh>().Text = totalLines.ToString();
            controlPanel.textBet.GetComponent<EasyFontTextMesh>().Text = lineBet.ToString();
            controlPanel.textMultiply.GetComponent<EasyFontTextMesh>().Text = betValue.ToString();
            controlPanel.textTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");
         }

        /// <summary>
        /// With isEvent false the quick spin flag is flipped first; either way the sprite is then
        /// set from the resulting flag, so QuickSpinOn or QuickSpinOff always matches
        /// spinManager.IsQuickSpin.
        /// </summary>
        protected virtual void QuickSpinMode(bool isEvent = false)
        {
            if (!isEvent)
            {
                spinManager.IsQuickSpin = !spinManager.IsQuickSpin;

            }

            if (spinManager.IsQuickSpin)
            {
                quickSpinButton.GetComponent<tk2dSprite>().SetSprite("QuickSpinOn");
            }
            else
            {
                quickSpinButton.GetComponent<tk2dSprite>().SetSprite("QuickSpinOff");
            }
        }

        protected void QuickSpinModeFalse()
        {
            QuickSpinMode(false);
        }

        protected void QuickSpinModeTrue()
        {
            QuickSpinMode(true);
        }
        #region Slot Machine Auto Spin
        /// <summary>
        /// Idle layout: the auto start and spin buttons are visible, and their stop and unpressed
        /// variants are hidden.
        /// </summary>
        protected override void _ShowAutoSpinButton()
        {
            slotMachineAutoStartButton.SetActive(true);
            slotMachineAutoStopButton.SetActive(false);
            slotMachineUnPressAutoButton.SetActive(false);
            slotMachineStartButton.SetActive(true);
            slotMachineStopButton.SetActive(false);
            slotMachineUnpressStartButton.SetActive(false);

        }

        public override void ShowPanel(bool boolean)
        {
            // Cancelling every tween on the panel first stops a show and a hide from running
            // against each other when called in quick succession.
            SetCurrentActivePanelController(this, boolean);
            float time = 0.5f;
            LeanTween.cancel(gameObject);
            if (boolean)
            {
                // Showing slides the panel back to defaultPositionY and removes the blocker;
                // hiding slides it to local Y -2 and activates the blocker.
                LeanTween.moveLocalY(gameObject, defaultPositionY, time).setEase(LeanTweenType.easeOutBack);
                blockingObject.SetActive(false);

            }
            else
            {
                LeanTween.moveLocalY(gameObject, -2f, time).setEase(LeanTweenType.easeInBack);
                blockingObject.SetActive(true);
            }
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // The locale is stored before anything else so later calls such as _ShowAutoStopButton
            // and SetAutoStopInfinitySprite pick matching sprites.
            currentLanguage = data.localeCode;
            base.ChangeLanguage(data);
            // Only CN gets the CN sprite set; every other locale falls to the EN set in the else
            // branch.
            if (data.localeCode == LocaleCode.CN)
            {
                slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                slotMachineUnpressStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);
                slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);
                slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);
                slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
                slotMachineUnPressAutoButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
                winTxtImg.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[5]);
                totalBetTxtImg.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[4]);
                (slotMachineAutoStopButton.transform).GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
                
            // MARK: Replace text on the button with image
            if (SpinBtnText != null)
                {
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8]);
                }
                if (StopBtnText != null)
                {
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[9]);
                }
            if (UnpressSpinBtnText != null)
                {
                    UnpressSpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[8]);
                }

        }
            else
            {
                slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                slotMachineUnpressStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
                slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
                slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
                slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
                slotMachineUnPressAutoButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);

                winTxtImg.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[5]);
                totalBetTxtImg.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[4]);
            (slotMachineAutoStopButton.transform).GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);

            // MARK: Replace text on the button with image
            if (SpinBtnText != null)
            {
                SpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8]);
            }
            if (StopBtnText != null)
            {
                StopBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[9]);
            }
            if (UnpressSpinBtnText != null)
            {
                UnpressSpinBtnText.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[8]);
            }
        }
        }

        /// <summary>
        /// Swaps the auto start buttons for the auto stop button, shows either the remaining count
        /// or the infinity sprite, and disables spinning through DisableSpinButton.
        /// </summary>
        protected override void _ShowAutoStopButton()
        {
            slotMachineAutoStartButton.SetActive(false);
            slotMachineUnPressAutoButton.SetActive(false);
            slotMachineAutoStopButton.SetActive(true);
            // A counter of -1 hides the SpinCount child and shows the infinity sprite instead of a
            // number.
            if (autoSpinCounter == -1)
            {
                slotMachineAutoStopButton.transform.Find("SpinCount").gameObject.SetActive(false);
                SetAutoStopInfinitySprite();
            }
            else
            {
                slotMachineAutoStopButton.transform.Find("SpinCount").gameObject.SetActive(true);
                // Here only EN takes the EN background; any other locale takes autoCountBg_CN.
                if (currentLanguage == LocaleCode.EN)
                {
                    slotMachineAutoStopButton.transform.GetComponent<tk2dSprite>().SetSprite("autoCountBg");
                }
                else
                {
                    slotMachineAutoStopButton.transform.GetComponent<tk2dSprite>().SetSprite("autoCountBg_CN");
                }
            }
            DisableSpinButton();
        }

        protected virtual void SetAutoStopInfinitySprite()
        {
            if (currentLanguage == LocaleCode.EN)
            {
                slotMachineAutoStopButton.transform.GetComponent<tk2dSprite>().SetSprite(AutoStopInfinitySpriteName);
            }
            else
            {
                slotMachineAutoStopButton.transform.GetComponent<tk2dSprite>().SetSprite(AutoStopInfinitySpriteName_CN);
            }
        }

        /// <summary>
        /// While auto spin is unavailable, the unpressed auto button stands in for both the start
        /// and stop variants.
        /// </summary>
        protected override void _DisableAutoSpinButton()
        {
            slotMachineAutoStopButton.SetActive(false);
            slotMachineAutoStartButton.SetActive(false);
            slotMachineUnPressAutoButton.SetActive(true);
        }

        protected override void SetCustomUnlimitedAutoSpinLabel()
        {
            // Expects at least one option, because the last one is the unlimited choice and gets
            // the infinity sprite in place of its TitleSpin text.
            GameObject[] autoSpinOptions = GetAutoSpinOptions();
            autoSpinOptions[autoSpinOptions.Length - 1].transform.Find("TitleSpin").gameObject.SetActive(false);
            autoSpinOptions[autoSpinOptions.Length - 1].transform.GetComponent<tk2dSprite>().SetSprite("InfinityCount");
        }

        protected override void SetupAutoSpinOptions()
        {
            // Every option but the last shows its spin count as text; the last one goes through
            // SetCustomUnlimitedAutoSpinLabel.
            for (int i = 0; i < autoSpinValues.Length; i++)
            {
                if (i != autoSpinValues.Length - 1)
                {
                    autoSpinOptions[i].transform.Find("TitleSpin").GetComponent<EasyFontTextMesh>().Text = autoSpinValues[i].ToString();
                }
                else
                {
                    SetCustomUnlimitedAutoSpinLabel();
                }
                // A fresh local per pass gives each click lambda its own index, since a C# for
                // loop variable is one variable shared by every closure made in the loop.
                int index = i;
                autoSpinOptions[i].GetComponent<tk2dUIItem>().OnClick += () => {
                    AutoSpinStart(index);
                };
            }

        }

        protected override void ToggleAutoSpinSelection()
        {
            // isOptionOpened still holds the state from before this call throughout the method and
            // is flipped only at the end.
            StartCoroutine(PressEffect(slotMachineAutoStartButton));
            PlayAutoSpinButtonSFX();
            if (useHolderToMove)
            {
                // Any running holder coroutine is stopped before the new one starts, so only one
                // moves the holder at a time.
                if (autoSpinCo == null)
                {
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                else
                {
                    StopCoroutine(autoSpinCo);
                    autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
                }
                StartCoroutine(autoSpinCo);
            }
            else
            {
                float xOffset = 0.218f;
                float myOffset = 0.05f;
                for (int i = 0; i < autoSpinValues.Length; i++)
                {
                    float xPos, yPos;
                    LeanTweenType easeType;
                    // Cancelling each option's tween first lets a quick reopen or close take over
                    // from a half-finished move.
                    LeanTween.cancel(autoSpinOptions[i]);
                    if (isOptionOpened)
                    {
                        // Closing pulls every option back to the local origin with easeInBack.
                        xPos = 0;
                        yPos = 0;
                        easeType = LeanTweenType.easeInBack;
                    }
                    else
                    {
                        // Opening staggers the options left and right by 0.05 and stacks them
                        // upward, each optionButtonHeight above the previous one, starting at
                        // 0.218; for example, with a height of 0.2, option 2 goes to (0.05, 0.618)
                        // and option 3 to (-0.05, 0.818).
                        if (i % 2 == 1)
                            xPos = -myOffset;
                        else
                            xPos = myOffset;

                        if (i > 0)
                            yPos = optionButtonHeight * i + xOffset;
                        else
                            yPos = xOffset;

                        easeType = LeanTweenType.easeOutBack;
                    }

                    Vector3 targetPos = new Vector3(xPos, yPos, 0);
                    LeanTween.moveLocal(autoSpinOptions[i], targetPos, .5f).setEase(easeType);
                }
            }
            isOptionOpened = !isOptionOpened;
        }

        protected IEnumerator AutoSpinMoveHolder(bool isOpen)
        {
            yield return null;
        }


        protected void PlayAutoSpinButtonSFX()
        {
            if (audioManager != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.autoSpinBtnSfx);
            }
            else
            {
                SM_AudioManager.Instance.AutoSpinBtnSfx();
            }
        }
        #endregion

        #region Coins Rolling
        //Coin rolling 
        public override void UpdateTotalWinTxt(long totalWin)
        {
            // Cancels any roll or scale tween still on the win text so a new win starts from zero.
            LeanTween.cancel(controlPanel.textTotalWin);
            // Total bet is read now, before the tween, so the scale threshold at the end uses the
            // bet that produced this win.
            int totalBet = spinManager.slotdata.totalBet;

            float coinLoopTime = 0f;

            coinLoopTime = CoinLoopTime();

            // The tween runs modifier from 0 to 1 over CoinLoopTime, and each update shows
            // modifier times the win; for example, a win of 8000 at modifier 0.5 reads "4,000".
            // The id is kept in coinTween so CancelCoinTween can end it.
            coinTween = LeanTween.value(controlPanel.textTotalWin, 0f, 1f, coinLoopTime)
                .setOnUpdate((float modifier) =>
                {
                    // The coin sound is requested on every update unless free spin mode is
                    // entered; the fallback path starts a new loop only when none is playing.
                    if (!spinManager.enterFreeSpinMode)
                    {
                        if (audioManager != null)
                        {
                            if (audioManager.asCoinSfx != null)
                                audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                            else
                                audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                        }
                        else
                        {
                            if (asCoinLoop == null || !asCoinLoop.isPlaying)
                                asCoinLoop = SoundManager.PlaySFX(SM_AudioManager.Instance.coinSfx, false, 0f, float.MaxValue);
                        }
                    }
                    
                    controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = (modifier * totalWin).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    // Once the roll ends, the top bar is refreshed with the same arguments
                    // UpdatePlayerBalance passes, the coin sound is stopped, and AnimateWinCoinTxt
                    // decides whether to enlarge the text.
                    if (SM_TopUIBarManager.Instance != null)
                    {
                        SM_TopUIBarManager.Instance.TopInfoIntegration(null, long.MinValue);
                    }

                    if (audioManager != null)
                    {
                        if (audioManager.asCoinSfx != null)
                            audioManager.StopCoinSourceSfx();
                        else
                            audioManager.StopMultiSourceSfx();
                    }
                    else if (asCoinLoop != null)
                    {
                        asCoinLoop.Stop();
                    }
                    AnimateWinCoinTxt(totalWin, totalBet);

                }).id;
        }

        /// <summary>
        /// Picks the roll duration from the win: up to 5000 takes 1 s, up to 10000 takes 2 s, and
        /// up to 100000 takes 3 s. Anything else, including a win of zero, takes 6 s; for example,
        /// 7500 gives 2 s and 250000 gives 6 s.
        /// </summary>
        public virtual float CoinLoopTime()
        {

            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 5000)
            {
                return 1f;
            }
            else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 10000)
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 10000 && spinManager.slotdata.totalWin <= 100000)
            {
                return 3f;
            }

            return 6f;
        }

        /// <summary>
        /// Skips the roll: the final amount is written at once, the scale is restored, the coin
        /// sound is stopped, and both scale tweens are cancelled, so nothing from UpdateTotalWinTxt
        /// keeps running.
        /// </summary>
        protected override void CancelCoinTween(long amount)
        {
            LeanTween.cancel(coinTween);
            controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = amount.ToString("###,###,###,##0");
            ResetCoinTxtSize();
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                    audioManager.StopCoinSourceSfx();
                else
                    audioManager.StopMultiSourceSfx();
            }
            else if (asCoinLoop != null)
            {
                asCoinLoop.Stop();
            }
            LeanTween.cancel(coinScaleTweenLarge);
            LeanTween.cancel(coinScaleTweenNormal);
        }

        //Squel 926 - because largest size works, don't need this but leave it for now.
        public override void ResetCoinTxtSize()
        {
            controlPanel.textTotalWin.transform.localScale = defaultCoinTxtSize;
        }

        protected override void DisplayFullWinAmount(long amount)
        {
            controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = amount.ToString("###,###,###,##0");
        }
        #endregion

        /// <summary>
        /// Works only while idle, meaning no spin, check, respin or auto spin is under way;
        /// otherwise the press does nothing.
        /// </summary>
        public override void MaximumBet()
        {
            bool inChecking = spinManager.inChecking;
            if (!spinManager.inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
            {
                StartCoroutine(PressEffect(slotMachineMaxButton));
                if (audioManager != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.maxBetSfx);
                }
                else
                {
                    SM_AudioManager.Instance.ButtonSfx();
                }

                // Takes the last, and therefore highest, line bet and multiplier along with all
                // lines.
                int lineBetValue = currentSlotMachine.LineBetValues()[currentSlotMachine.LineBetValues().Length - 1]; // as array is from low to high.
                spinManager.slotdata.lineBet = lineBetValue;
                spinManager.slotdata.totalLines = currentSlotMachine.TotalLines();
                int multiLevelValue = currentSlotMachine.customOption.multiplyAmount[currentSlotMachine.customOption.multiplyAmount.Length - 1];
                spinManager.slotdata.betValue = multiLevelValue;

                //Update total bet by index
                SM_BetManager.Instance.UpdateTotalBetIndex(lineBetValue * currentSlotMachine.TotalLines() * multiLevelValue);
                spinManager.CalTotalBet();
            }
        }

        protected void AnimateWinCoinTxt(long totalWin, int totalBet)
        {
            // Enlarges the win text only for wins of at least five times the total bet; for
            // example, a bet of 200 needs 1000. The test flag bypasses this check but not the
            // positive-win check below.
            if (totalWin >= (totalBet * 5) || testAnimateWinText)
            {

                if (totalWin > 0)
                {
                    Debug.Log("totalwin" + totalWin);
                    // Grows the text to 1.8 in 0.3 s, then after a one-second delay eases it to
                    // (1.4, 1.7, 1). The text is left at that size until ResetCoinTxtSize runs.
                    coinScaleTweenLarge = LeanTween.scale(controlPanel.textTotalWin, Vector3.one * 1.8f, 0.3f)
                    .setEase(LeanTweenType.easeInQuad).id;

                    coinScaleTweenNormal = LeanTween.scale(controlPanel.textTotalWin, new Vector3(1.4f, 1.7f, 1f), 0.3f)
                   .setDelay(1f)
                   .setEase(LeanTweenType.easeOutBack).id;
                }
            }
        }

        #region Spin btn shake on timing
        /// <summary>
        /// Time of the last spin start or shake; FixedUpdate measures idle time from it.
        /// </summary>
        private float lastPressTime = -1;
        private void FixedUpdate()
        {
            // After more than ten seconds idle the button shakes and the timer restarts, so an
            // idle machine shakes about every ten seconds.
            if (Time.time - lastPressTime > 10f && isShakeSpinBtn)
            {
                ShakeStartSpinbtn();
                lastPressTime = Time.time;
            }
        }

        void ShakeStartSpinbtn()
        {
            // The shake is skipped during a spin, but the timer is still restarted by the caller.
            if (!spinManager.inSpinning)
            {
                // Rotates the spin button to 10 degrees in 0.3 s and ping-pongs back over two
                // loops.
                LeanTween.rotateZ(slotMachineStartButton, 10f, 0.3f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(2);
            }
        }
        #endregion

    }
}

namespace ValbeTia.SlotMachine.Controller { 

    /// <summary>
    /// Adds three-state, per-language quick spin sprites, greys quick spin while auto spin is
    /// unavailable, plays a coin collected sound once per win, and syncs SM_BetManagerV2 buttons on
    /// max bet.
    /// </summary>
    public class PlayControllerManagerV4 : PlayControllerManagerV3
    {
        /// <summary>
        /// Each array is indexed by ButtonState cast to int: Normal is 0, Over is 1 and Click is 2.
        /// </summary>
        private string[] quickspinOnStateEN = new string[] { "QuickSpinOn", "QuickSpinOnOver", "QuickSpinOnClick"};
        private string[] quickspinOnStateCN = new string[] { "QuickSpinOn_CN", "QuickSpinOnOver_CN", "QuickSpinOnClick_CN"};
        private string[] quickspinOffStateEN = new string[] { "QuickSpinOff", "QuickSpinOffOver", "QuickSpinOffClick"};
        private string[] quickspinOffStateCN = new string[] { "QuickSpinOff_CN", "QuickSpinOffOver_CN", "QuickSpinOffClick_CN"};
        private enum ButtonState { Normal, Over, Click};

        public Transform autoOptionBg;

        /// <summary>
        /// Set when the coin sound starts on the dedicated coin source. Completion or cancel then
        /// plays the collected sound once and clears the flag.
        /// </summary>
        protected bool counterForCoinCollectedSfx;
        public AudioClip coinCollectedSfx;
        #region spin speed up
        //to calculate the total timne
        private float startingTime;
        //curve acceleration 
        private float elapseTime;
        //to calculate how fast should the speed up
        private float percentage;
        #endregion

        /// <summary>
        /// Found once in Awake and used by MaximumBet to move the bet index and set the add and
        /// remove buttons.
        /// </summary>
        private SM_BetManagerV2 betManager;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (quickSpinButton != null)
            {
                // Pressing shows the Over sprite and releasing returns to Normal; clicks still
                // reach QuickSpinMode through the base subscription.
                quickSpinButton.GetComponent<tk2dUIItem>().OnDown += QuickSpinOver;
                quickSpinButton.GetComponent<tk2dUIItem>().OnUp += NormalStateButton;
            }
            
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (quickSpinButton != null)
            {
                quickSpinButton.GetComponent<tk2dUIItem>().OnDown -= QuickSpinOver;
                quickSpinButton.GetComponent<tk2dUIItem>().OnUp -= NormalStateButton;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Takes the first active SM_BetManagerV2 in the scene; MaximumBet depends on one
            // existing.
            betManager = FindObjectOfType<SM_BetManagerV2>();
        }
        #region quick spin

        private void QuickSpinOver()
        {
            // While reels spin, the press changes neither sprite nor sound.
            if (spinManager.inSpinning)
            {
                return;
            }
            if (audioManager != null && audioManager.clip.fastSpinBtnSfx != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.fastSpinBtnSfx);
            }

            QuickSpinLanguage(ButtonState.Over);
        }

        public void NormalStateButton()
        {
            QuickSpinLanguage(ButtonState.Normal);
        }

        protected override void QuickSpinMode(bool isEvent = false)
        {
            // During a spin, both clicks and quick spin events are ignored, so the flag cannot
            // change mid-spin.
            if (spinManager.inSpinning)
            {
                return;
            }
            if (!isEvent)
            {
                spinManager.IsQuickSpin = !spinManager.IsQuickSpin;
            }

            // Shows the Click sprite, which QuickSpinLanguage then returns to Normal after 0.1 s;
            // the settings toggle is updated too when a settings manager exists.
            QuickSpinLanguage(ButtonState.Click);
            if (SM_SettingManager.Instance != null)
            {
            SM_SettingManager.Instance.UpdateToggleButton(spinManager.IsQuickSpin, SM_SettingManager.Instance.toggleQuickSpinObject);
            }
        }
        #endregion
        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            // The base sets the other button sprites and the locale; this call then gives the
            // quick spin button its localized Normal sprite.
            NormalStateButton();
        }

        protected override void _DisableAutoSpinButton()
        {
            base._DisableAutoSpinButton();
            quickSpinButton.GetComponent<tk2dSprite>().color = Color.grey;
        }

        protected override void _ShowAutoSpinButton()
        {
            base._ShowAutoSpinButton();
            quickSpinButton.GetComponent<tk2dSprite>().color = new Color(255, 255, 255, 1);
        }
        private void QuickSpinLanguage(ButtonState state)
        {
            // The sprite array is chosen by the quick spin flag and the locale: CN uses the _CN
            // arrays and any other locale uses EN. The state then picks the entry.
            if (spinManager.IsQuickSpin)
            {
                if (currentLanguage == LocaleCode.CN)
                {
                    quickSpinButton.GetComponent<tk2dSprite>().SetSprite(quickspinOnStateCN[(int)state]);
                }
                else
                    quickSpinButton.GetComponent<tk2dSprite>().SetSprite(quickspinOnStateEN[(int)state]);
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                quickSpinButton.GetComponent<tk2dSprite>().SetSprite(quickspinOffStateCN[(int)state]);
            }       
            else
                quickSpinButton.GetComponent<tk2dSprite>().SetSprite(quickspinOffStateEN[(int)state]);

            if (state == ButtonState.Click)
            {
                // A click sprite lasts 0.1 s before the Normal sprite returns through the delay
                // coroutine.
                StartCoroutine(delay(.1f, NormalStateButton));
            }
        }

        /// <summary>
        /// Waits the given seconds and then invokes the callback.
        /// </summary>
        private IEnumerator delay(float time, Action oncomplete)
        {
            yield return new WaitForSeconds(time);

            oncomplete();
        }

        public override void CancelAutoSpinOptionTween()
        {
        }

        protected virtual void UpdatePlayerBalance()
        {
            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.TopInfoIntegration(null, long.MinValue);
            }
        }

        public override void UpdateTotalWinTxt(long totalWin)
        {
            LeanTween.cancel(controlPanel.textTotalWin);

            int totalBet = spinManager.slotdata.totalBet;

            float coinLoopTime = 0f;

            coinLoopTime = CoinLoopTime();
            // Unlike the base class, the coin sound starts once before the roll rather than on
            // each update. There is also no SoundManager fallback, so without an audioManager the
            // roll is silent.
            if (!spinManager.enterFreeSpinMode)
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // Only the coin-source path arms the collected sound; the multi-source
                        // path just stops at the end.
                        counterForCoinCollectedSfx = true;
                        audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                    }
                    else
                    {
                        audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                    }
                }
            }

            coinTween = LeanTween.value(controlPanel.textTotalWin, 0f, 1f, coinLoopTime)
                    .setOnUpdate((float modifier) =>
                    {

                        controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = (modifier * totalWin).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {

                        // On completion, the balance is refreshed and then either the collected
                        // sound replaces the coin loop on the same source or the loop is stopped.
                        UpdatePlayerBalance();

                        if (audioManager != null)
                        {
                            if (audioManager.asCoinSfx != null)
                            {
                                if (counterForCoinCollectedSfx)
                                {
                                    PlayCoinCollectedSfx();
                                }
                                else
                                {
                                    audioManager.StopCoinSourceSfx();
                                }
                            }
                            else
                                audioManager.StopMultiSourceSfx();
                        }
                        AnimateWinCoinTxt(totalWin, totalBet);

                    }).id;
        }

        /// <summary>
        /// Plays the collected clip once on the coin source and disarms the flag, so a later cancel
        /// does not play it again.
        /// </summary>
        protected virtual void PlayCoinCollectedSfx()
        {
            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
            counterForCoinCollectedSfx = false;
        }

        protected override void CancelCoinTween(long amount)
        {
            LeanTween.cancel(coinTween);
            controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = amount.ToString("###,###,###,##0");

            ResetCoinTxtSize();
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {

                    // A cancelled positive win still plays the collected sound if the flag is
                    // armed; the flag is cleared either way. A zero win just stops the source.
                    if (spinManager.slotdata.totalWin > 0)
                    {
                        if (counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                        }
                        else
                        {
                            audioManager.StopCoinSourceSfx();
                        }
                        counterForCoinCollectedSfx = false;

                    }
                    else
                    {
                        audioManager.StopCoinSourceSfx();
                    }
                }
                else
                    audioManager.StopMultiSourceSfx();
            }
            else if (asCoinLoop != null)
            {
                asCoinLoop.Stop();
            }

            LeanTween.cancel(coinScaleTweenLarge);
            LeanTween.cancel(coinScaleTweenNormal);
        }

        public override void MaximumBet()
        {
            bool inChecking = spinManager.inChecking;

            // Same idle guard as the base. This version also sets the bet manager's state, but it
            // does not call UpdateTotalBetIndex.
            if (!spinManager.inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
            {
                StartCoroutine(PressEffect(slotMachineMaxButton));

                // At maximum bet the add button is disabled and dimmed, and the remove button is
                // enabled and lit, so only lowering the bet remains possible.
                betManager.slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;

                betManager.DimBtn(betManager.slotMachineAddBetButton);

                betManager.slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
                betManager.LightBtn(betManager.slotMachineRemoveBetButton);

                // Moves the bet manager's index to the last line bet entry so its buttons and list
                // agree with the maximum chosen below.
                betManager.betManagerBetList = betManager.LineBetArray.Length - 1;

                if (audioManager != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.maxBetSfx);
                }
                else
                {
                    SM_AudioManager.Instance.ButtonSfx();
                }
                // Subclass hook that runs after the sound and before the slot data is set to
                // maximum; it is empty here.
                MaxBetExtraFeature();

                int lineBetValue = currentSlotMachine.LineBetValues()[currentSlotMachine.LineBetValues().Length - 1]; // as array is from low to high.
                spinManager.slotdata.lineBet = lineBetValue;
                spinManager.slotdata.totalLines = currentSlotMachine.TotalLines();
                int multiLevelValue = currentSlotMachine.customOption.multiplyAmount[currentSlotMachine.customOption.multiplyAmount.Length - 1];
                spinManager.slotdata.betValue = multiLevelValue;

                spinManager.CalTotalBet();
            }

        }

        protected virtual void MaxBetExtraFeature()
        {
        }
    }
    }
