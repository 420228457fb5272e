/*
 * Drives the free-spin panel: it fills text meshes with bet value, line bet, line count, total
 * bet, spin win, running total win and spins left, and swaps title texts on language change. While
 * enabled it listens to SlotMachineEvent: a display update adds the spin's totalWin to
 * freeSpinsTotalCoinsWin and mirrors it into slotdata, a win event calls the UpdateCoinWin hook, a
 * count change rewrites spins left, and a BASE-to-FREE mode change resets the panel. Awake caches
 * the button and SpinManager that OnEnable subscribes with. Several virtual members are empty
 * hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using KelvinUHandler;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class SM_FreeSpinControllerManager : PanelController, ILanguageManager
    {
        public GameObject freeSpinPressButton;

        public GameObject textFreeSpinBetValue;
        public GameObject textFreeSpinTotalLines;
        public GameObject textFreeSpinLineBet;
        public GameObject textFreeSpinTotalBet;
        public GameObject textFreeSpinWin;
        public GameObject textFreeSpinTotalWin;
        public GameObject textFreeSpinLeft;


        public GameObject titleWin;
        public GameObject titleTotalWin;
        public GameObject titleStartFreeSpins;
        public GameObject titleFreeSpinsLeft;
        public GameObject titleBetValue;
        public GameObject titleLine;
        public GameObject titleLineBet;
        public GameObject titleTotalBet;
        /// <summary>
        /// Cached in Awake from freeSpinPressButton; OnEnable, OnDisable and SpaceBarTrigger all
        /// use it.
        /// </summary>
        protected tk2dUIItem slotMachineFreeSpinButton;
        /// <summary>
        /// Running sum of per-spin wins added in FreeSpinInfoIntergration and copied into slotdata
        /// each time.
        /// </summary>
        public long freeSpinsTotalCoinsWin = 0;
        protected SpinManager spinManager;
        /// <summary>
        /// Local Y captured in Awake, before any ShowPanel move.
        /// </summary>
        protected float defaultPositionY;
        [SerializeField] private Multiplier multiplier;

        /// <summary>
        /// Lazy lookup: the first access searches the scene, and if nothing is found a new
        /// GameObject with a FreeSpinControllerManager_Disabled component is created and kept, so
        /// later accesses return it instead of null.
        /// </summary>
        static SM_FreeSpinControllerManager instance;
        public static SM_FreeSpinControllerManager Instance{
            get
            {
                if (!instance) //if no instance is defined then find instance
                {
                    instance = FindObjectOfType<SM_FreeSpinControllerManager>();
                    if(!instance) //if no instance is found then create disabled instance, that implements logic & does nothing
                    {
                        Debug.LogWarning("Actual object not found, We created a Disabled version of the instance FreeSpinController, that does nothing");
                        GameObject temp_holder = new GameObject();
                        instance = temp_holder.AddComponent<FreeSpinControllerManager_Disabled>();
                        temp_holder.name = "--Temp:Replacement-FreeSpinCtlMgr";
                    }
                }
                return instance;
            }
        }
        protected override void Awake()
        {
            // base.Awake runs first, then the caches that OnEnable needs; Unity calls Awake before
            // OnEnable, so the subscriptions find them set.
            base.Awake();
            defaultPositionY = gameObject.transform.localPosition.y;
            slotMachineFreeSpinButton = freeSpinPressButton.GetComponent<tk2dUIItem>();
            spinManager = FindObjectOfType<SpinManager>();

        }
        protected virtual void Start()
        {
            LanguageManager.Register(this);
        }

        /// <summary>
        /// Each subscription here is removed one-for-one in OnDisable, so repeated enable and
        /// disable cycles do not stack handlers.
        /// </summary>
        protected virtual void OnEnable()
        {
            slotMachineFreeSpinButton.OnClick += spinManager.StartFreeSpinInfo;
            SlotMachineEvent.UpdateFreeSpinDisplay += FreeSpinInfoIntergration;
            SlotMachineEvent.OnFreeSpinCountChanged += FreeSpinRemaining;
            SlotMachineEvent.OnWinningEvent += HandlingWinEvent;
            SlotMachineEvent.OnGameModeChange += HandleModeChanged;
        }
        protected virtual void OnDisable()
        {
            slotMachineFreeSpinButton.OnClick -= spinManager.StartFreeSpinInfo;
            SlotMachineEvent.UpdateFreeSpinDisplay -= FreeSpinInfoIntergration;
            SlotMachineEvent.OnFreeSpinCountChanged -= FreeSpinRemaining;
            SlotMachineEvent.OnWinningEvent -= HandlingWinEvent;
            SlotMachineEvent.OnGameModeChange -= HandleModeChanged;
        }

        /// <summary>
        /// Goes through Instance, so with no panel in the scene this returns the fallback
        /// component's multiplier field.
        /// </summary>
        public static Multiplier GetMultiplier()
        {
            return Instance.multiplier;
        }

        /// <summary>
        /// Only the BASE to FREE transition resets the panel; other transitions, including FREE
        /// back to BASE, are ignored.
        /// </summary>
        void HandleModeChanged(SlotMachineCore.GameMode from, SlotMachineCore.GameMode to)
        {
            if (from == SlotMachineCore.GameMode.BASE && to == SlotMachineCore.GameMode.FREE)
            {
                FreeSpinStartInfoIntergration();
            }
        }


        /// <summary>
        /// Shows the current bet breakdown with both win texts reset to "0"; total bet is
        /// totalLines × lineBet × betValue, e.g. 20 × 2 × 5 = 200, and the format adds group
        /// separators, so 1234567 shows as "1,234,567" while zero still shows "0".
        /// </summary>
        protected void FreeSpinStartInfoIntergration()
        {
            var betvalue = spinManager.slotdata.betValue;
            var lineValue = spinManager.slotdata.lineBet;
            var totalLineValue = spinManager.slotdata.totalLines;
            var totalBet = totalLineValue * lineValue * betvalue;
            var remaining = spinManager.slotdata.FreeSpinRemains;
            textFreeSpinBetValue.GetComponent<EasyFontTextMesh>().Text = betvalue.ToString("###,###,###,##0");
            // Line bet and line count are printed without the group format here, while
            // FreeSpinInfoIntergration formats line bet with it.
            textFreeSpinLineBet.GetComponent<EasyFontTextMesh>().Text = lineValue.ToString();
            textFreeSpinTotalLines.GetComponent<EasyFontTextMesh>().Text = totalLineValue.ToString();
            textFreeSpinTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = "0";
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
            FreeSpinRemaining(remaining);
        }
 
        /// <summary>
        /// Reads every value from spinManager.slotdata; the data argument is not used.
        /// </summary>
        protected virtual void FreeSpinInfoIntergration(Model.SlotData data)
        {
            var betValue = spinManager.slotdata.betValue;
            var lineBetValue = spinManager.slotdata.lineBet;
            var totalLineValue = spinManager.slotdata.totalLines;
            var totalWin = spinManager.slotdata.totalWin;
            var totalBet = totalLineValue * lineBetValue * betValue;
            textFreeSpinBetValue.GetComponent<EasyFontTextMesh>().Text = betValue.ToString("###,###,###,##0");
            textFreeSpinLineBet.GetComponent<EasyFontTextMesh>().Text = lineBetValue.ToString("###,###,###,##0");
            textFreeSpinTotalLines.GetComponent<EasyFontTextMesh>().Text = totalLineValue.ToString();
            textFreeSpinTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = totalWin.ToString("###,###,###,##0");
            // Each call adds totalWin again, so two updates with 300 and then 200 leave 500 in
            // both this field and slotdata.
            freeSpinsTotalCoinsWin = freeSpinsTotalCoinsWin + totalWin;
            spinManager.slotdata.freeSpinsTotalCoinsWin = freeSpinsTotalCoinsWin;
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }

            /// <summary>
            /// Win events only forward to UpdateCoinWin, which is empty here and overridden where a
            /// count-up animation is wanted.
            /// </summary>
            void HandlingWinEvent(Model.SlotData data)
        {
            UpdateCoinWin();
        }

        protected virtual void UpdateCoinWin() { }

        public virtual void CancelCoinLoopTween() { }
        /// <summary>
        /// Clears only the per-spin win text; the total win text and freeSpinsTotalCoinsWin keep
        /// their values.
        /// </summary>
        public virtual void CleanFreeSpinCoinWin()
        {
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = "0";
        }

        protected virtual void FreeSpinRemaining(int remainingFreeSpin)
        {
            textFreeSpinLeft.GetComponent<EasyFontTextMesh>().Text = remainingFreeSpin.ToString();
        }

        public virtual void FreeSpinButton(bool boolean)
        {
            freeSpinPressButton.SetActive(boolean);

        }

        public virtual void ShowSpinButton(bool boolean)
        {
        }



        /// <summary>
        /// Moves the panel by world position to y 0 when shown or y -3 when hidden, and refreshes
        /// the start info in both cases, which resets both win texts to "0".
        /// </summary>
        public override void ShowPanel(bool boolean)
        {
            SetCurrentActivePanelController(this, boolean);
            gameObject.transform.position = new Vector3(0f, boolean ? 0f : -3f, 0f);
            FreeSpinStartInfoIntergration();
        }

        public override void SpaceBarTrigger()
        {
            // The space bar acts only while the button is active and enabled and no big win is
            // showing; it presses the tk2d item with a new touch and then simulates the click.
            if(slotMachineFreeSpinButton.isActiveAndEnabled && !spinManager.inBigWin)
            {
                slotMachineFreeSpinButton.Press(new tk2dUITouch());
                slotMachineFreeSpinButton.SimulateClick();
            }
        }

        /// <summary>
        /// Empty hooks that subclasses with stop or spin buttons can override.
        /// </summary>
        public virtual void EnableStopSpinBtn() { }
        public virtual void DisableStopSpinBtn() { }

        public virtual void ShowStopBtn(bool show) { }

        /// <summary>
        /// Each title object is optional, so unassigned ones are skipped; the text comes from the
        /// matching LanguageData field, with the spins-left title taking titleFreeSpinLeft.
        /// </summary>
        public virtual void ChangeLanguage(LanguageData manager) {
            if (titleWin != null)
                titleWin.GetComponent<EasyFontTextMesh>().Text = manager.titleWin;
            if (titleTotalWin != null)
                titleTotalWin.GetComponent<EasyFontTextMesh>().Text = manager.titleTotalWin;
            if (titleStartFreeSpins != null)
                titleStartFreeSpins.GetComponent<EasyFontTextMesh>().Text = manager.titleStartFreeSpins;
            if (titleFreeSpinsLeft != null)
                titleFreeSpinsLeft.GetComponent<EasyFontTextMesh>().Text = manager.titleFreeSpinLeft;
            if (titleBetValue != null)
                titleBetValue.GetComponent<EasyFontTextMesh>().Text = manager.titleBetValue;
            if (titleLine != null)
                titleLine.GetComponent<EasyFontTextMesh>().Text = manager.titleLine;
            if (titleLineBet != null)
                titleLineBet.GetComponent<EasyFontTextMesh>().Text = manager.titleLineBet;
            if (titleTotalBet != null)
                titleTotalBet.GetComponent<EasyFontTextMesh>().Text = manager.titleTotalBet;
        }
    }
}
