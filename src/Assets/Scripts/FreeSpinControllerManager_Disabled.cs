/*
 * Stands in for the version-three free-spin controller, with every lifecycle, language and control
 * override left empty. None of the base class's setup, panel, button, coin-win or remaining-count
 * handling runs for this component, and each call to these members simply returns.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ValbeTia.SlotMachine
{
    public class FreeSpinControllerManager_Disabled : SM_FreeSpinControllerManagerV3
    {
        #region LifeCycle
        /// <summary>
        /// The Unity callbacks are replaced with empty bodies, so enabling, disabling or loading
        /// the object initialises nothing.
        /// </summary>
        protected override void OnEnable(){}
        protected override void OnDisable() { }

        protected override void Awake() { }

        protected override void Start() { }
        #endregion

        #region Language

        public override void ChangeLanguage(ValbeTia.Utils.LanguageData data) {}

        protected override void PlayScale() {}
        #endregion

        #region Control
        public override void EnableStopSpinBtn()
        {
        }

        public override void DisableStopSpinBtn()
        {
        }

        public override void ShowSpinButton(bool boolean) { }

        public override void CancelCoinLoopTween(){ }

        public override void FreeSpinButton(bool boolean) { }

        protected override void FreeSpinInfoIntergration(Model.SlotData data) { }

        protected override void FreeSpinRemaining(int remainingFreeSpin) { }

        public override void ShowPanel(bool boolean) { }

        public override void ShowStopBtn(bool show) { }

        protected override void StopSpinInstantly() { }

        protected override void UpdateCoinWin() { }

        public override void CleanFreeSpinCoinWin() {}

        #endregion

    }
}
