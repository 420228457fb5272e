/*
 * Jackpot-mode popout panel: before it becomes active, it records the jackpot category from its
 * first setup parameter and exposes it as CurrentJackpotState, which the reel manager reads to
 * decide how many reels win.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
/// <summary>
/// Mono behavior for handling jackpot mode broadcasting.
/// </summary>
/// 
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class VVJackpotMode : PopOutPanel
    {

        #region Fields

        #region Debug
        [Header("Debug Mode")]
        [SerializeField]
        private bool bEnableDebugingMode;
        #endregion

        #region Serialized Fields
        [SerializeField]
        private JackpotCategory m_JackpotState;
        #endregion

        #endregion

        #region Public Properties
        public JackpotCategory CurrentJackpotState
        {
            get;
            private set;
        }
        #endregion

        #region MonoBehavior Callbacks
        private void Awake()
        {
        }
        #endregion

        #region PopOutPanel Callbacks
        protected override void ExecuteSetup(System.Object[] parameters)
        {
            base.ExecuteSetup(parameters);

         
        }

        protected override void ExecutePreActiveSetup(System.Object[] parameters)
        {
            // Expects parameters[0] to be a SlotDataController.JackpotData, and any other type
            // throws on the cast; its type field is cast straight to JackpotCategory, so the
            // numeric values of the two must line up.
            CurrentJackpotState = (JackpotCategory)((SlotDataController.JackpotData)parameters[0]).type;
        }
        #endregion
    }
}
