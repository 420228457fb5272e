/*
 * Drives the free spin bar. Awake finds the scene's GameAudioManager, OnEnable and OnDisable hook
 * and unhook the stop button's click, and Start hides the stop button until a spin needs it. While
 * the reels turn, a stop click asks the spin manager for an instant stop and then disables the
 * button. After a win, UpdateCoinWin rolls the win and total texts with two LeanTween value
 * tweens; their ids let CancelCoinLoopTween cut both short and snap the texts to the final
 * amounts. ChangeLanguage swaps the panel sprites by index between the EN and CN name lists.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free spin bar with a stop button, localized sprites and rolling win texts;
    /// each room's free spin controller changes the look through the hooks.
    /// </summary>
    public class SM_FreeSpinControllerManagerV3 : SM_FreeSpinControllerManager
    {
        /// <summary>
        /// This is only switched on or off through EnableSpinButton; while it is unset, that call
        /// does nothing.
        /// </summary>
        public tk2dUIItem spinBtn;
        /// <summary>
        /// This is either the stop button itself or a holder with a child named StopButton, which
        /// StopButton() looks for first; showing and hiding act on this object.
        /// </summary>
        public GameObject stopSpin;
        /// <summary>
        /// ChangeLanguage swaps these sprites, giving slot i the i-th name of the chosen language
        /// list, so their order must match the name arrays.
        /// </summary>
        public tk2dSprite[] freeSpinPanelObject = new tk2dSprite[0];

        /// <summary>
        /// There are eight names in each list, in the same order as freeSpinPanelObject; the CN
        /// list is the EN list with _CN added to each name.
        /// </summary>
        protected string[] freeSpinPanelLangEN = new string[] { "TotalBetTxt", "FreeSpinStart", "WinTxt", "FreeSpinTotalWin", "FreeSpinLeft", "SpinBtn_text", "StopBtn_text", "StopBtn" };
        protected string[] freeSpinPanelLangCN = new string[] { "TotalBetTxt_CN", "FreeSpinStart_CN", "WinTxt_CN", "FreeSpinTotalWin_CN", "FreeSpinLeft_CN", "SpinBtn_text_CN", "StopBtn_text_CN", "StopBtn_CN" };

        protected GameAudioManager audioManager;
        /// <summary>
        /// These are the LeanTween ids of the two running text tweens, kept so CancelCoinLoopTween
        /// can stop them.
        /// </summary>
        protected int coinWinTween;
        protected int totalCoinWinTween;
        /// <summary>The free spins' total win before the current spin, from which the total text rolls.</summary>
        protected long store_previousAmount;

        protected override void Awake()
        {
            base.Awake();
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        protected override void Start()
        {
            base.Start();
            // The stop button stays hidden from the start; callers show it through ShowStopBtn.
            ShowStopBtn(false);
        }

        /// <summary>
        /// This is paired with OnDisable, so each enable adds one click handler and a disabled bar
        /// drops it; without the removal, every re-enable would add another handler.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            tk2dUIItem stopButton = StopButton();
            if (stopButton != null)
                stopButton.OnClick += StopSpinInstantly;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            tk2dUIItem stopButton = StopButton();
            if (stopButton != null)
                stopButton.OnClick -= StopSpinInstantly;
        }

        /// <summary>
        /// Returns the tk2dUIItem on the child StopButton if there is one, else the one on stopSpin
        /// itself; it returns null when stopSpin is unset or neither object carries the component.
        /// </summary>
        tk2dUIItem StopButton()
        {
            if (stopSpin == null)
                return null;
            Transform button = stopSpin.transform.Find("StopButton");
            return (button != null ? button.gameObject : stopSpin).GetComponent<tk2dUIItem>();
        }

        /// <summary>The stop button of the free spin bar stops the reels at once.</summary>
        protected virtual void StopSpinInstantly()
        {
            // A click between spins does nothing. Disabling the button after the request keeps a
            // second click from asking again.
            if (!spinManager.inSpinning)
                return;
            spinManager.PrepareInstantStop(SpinManager.Type.FreeSpin);
            DisableStopSpinBtn();
        }

        public override void ShowPanel(bool boolean)
        {
            base.ShowPanel(boolean);
            // The press button pulses only when the bar is shown; hiding it leaves the scale as it
            // is.
            if (boolean)
                PlayScale();
        }

        /// <summary>Draws the eye to the free spin button as the bar comes in.</summary>
        protected virtual void PlayScale()
        {
            if (freeSpinPressButton == null)
                return;
            // Cancelling and resetting the scale first means a second show in mid-pulse starts
            // again from 1, instead of growing from wherever the last tween left it. The pulse
            // goes up to 1.1 in half a second and, with one ping-pong loop, back down.
            LeanTween.cancel(freeSpinPressButton);
            freeSpinPressButton.transform.localScale = Vector3.one;
            LeanTween.scale(freeSpinPressButton, Vector3.one * 1.1f, 0.5f).setLoopPingPong(1);
        }

        public virtual void EnableSpinButton(bool enable)
        {
            if (spinBtn != null)
                spinBtn.enabled = enable;
        }

        public override void ShowStopBtn(bool show)
        {
            if (stopSpin != null)
                stopSpin.SetActive(show);
        }

        public override void EnableStopSpinBtn()
        {
            tk2dUIItem stopButton = StopButton();
            if (stopButton != null)
                stopButton.enabled = true;
        }

        public override void DisableStopSpinBtn()
        {
            tk2dUIItem stopButton = StopButton();
            if (stopButton != null)
                stopButton.enabled = false;
        }

        public virtual float CoinLoopTime()
        {
            // Wins over 5000 roll for two seconds and the rest for one: a win of 5000 rolls in 1
            // s, a win of 5001 in 2 s.
            return spinManager.slotdata.totalWin > 5000 ? 2f : 1f;
        }

        /// <summary>Rolls the spin's win and the free spins' total win up to their amounts.</summary>
        protected override void UpdateCoinWin()
        {
            long totalWin = spinManager.slotdata.totalWin;
            // freeSpinsTotalCoinsWin already includes this spin's win, so subtracting the win
            // gives the total before the spin: a total of 1000 with a win of 300 starts the total
            // text at 700.
            store_previousAmount = spinManager.slotdata.freeSpinsTotalCoinsWin - totalWin;
            float loopTime = CoinLoopTime();
            // Both tweens run from 0 to 1 over the same time and scale the win by the modifier.
            // With the numbers above, the texts read 150 and 850 at 0.5, and 300 and 1000 at the
            // end. The format adds group commas and shows 0 for no win.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0f, 1f, loopTime).setOnUpdate((float modifier) =>
            {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((long)(modifier * totalWin)).ToString("###,###,###,##0");
            }).id;
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0f, 1f, loopTime).setOnUpdate((float modifier) =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + (long)(modifier * totalWin)).ToString("###,###,###,##0");
            }).id;
        }

        public override void CancelCoinLoopTween()
        {
            // The tweens are stopped before the final amounts are written, so a late update cannot
            // overwrite them; the texts end on the same numbers the tweens would have reached.
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            // Any locale other than CN gets the EN names.
            string[] names = data.localeCode == LocaleCode.CN ? freeSpinPanelLangCN : freeSpinPanelLangEN;
            // The loop stops at the shorter of the two arrays and skips empty slots, so the sprite
            // list may be shorter than the name list.
            for (int i = 0; i < freeSpinPanelObject.Length && i < names.Length; i++)
            {
                if (freeSpinPanelObject[i] != null)
                    freeSpinPanelObject[i].SetSprite(names[i]);
            }
        }
    }
}
