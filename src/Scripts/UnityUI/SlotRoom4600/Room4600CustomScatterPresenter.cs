/*
 * Counts the scatter symbols in the first scatter entry of the controller's current win data, caps
 * the count at nine, and raises PresentEvent with it when it reaches five. ExecutePrePresentation
 * stores the count, and the availability check and the presentation both read it, so it must run
 * first. A listener calls NotifyComplete to report that the presentation has finished.
 * OnBetAmountUpdated separately forwards a bet to a static event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
    public class Room4600CustomScatterPresenter : CustomResultPresentCandidate
    {
        [SerializeField] private SlotMachineController m_SlotMachineController;
        [SerializeField] private int m_AmountOfScatterSymbols;
        [Serializable] public class IntEvent : UnityEvent<int> { }
        public IntEvent PresentEvent;
        public static Action<long> OnBetAmountUpdatedEvent;
        void Awake()
        {
            // Searches the scene only when no controller was assigned in the inspector.
            if (m_SlotMachineController == null)
                m_SlotMachineController = FindObjectOfType<SlotMachineController>();
        }

        void OnDestroy()
        {
            // The event is static, so this drops every subscriber, including ones added by other
            // objects.
            OnBetAmountUpdatedEvent = null;
        }
        
        public void NotifyComplete()
        {
            NotifyPresentationCompleted();
        }

        protected override void ExecutePrePresentation()
        {
            m_AmountOfScatterSymbols = 0;
            // With 12 scatters the stored count is 9; with 4 it stays 4 and presentation is
            // unavailable.
            m_AmountOfScatterSymbols = Math.Min(GetCurrentTotalScatterCount(), 9);
        }

        protected override bool IsPresentationAvailable()
        {
            return m_AmountOfScatterSymbols >= 5;
        }

        protected override void ExecutePresentation()
        {
            if (m_AmountOfScatterSymbols < 5)
                return;

            PresentEvent?.Invoke(m_AmountOfScatterSymbols);
        }

        private int GetCurrentTotalScatterCount()
        {
            // Any missing link counts as zero scatters.
            if (m_SlotMachineController == null
               || m_SlotMachineController.SlotDataHandler == null
               || m_SlotMachineController.SlotDataHandler.GetWinDataClone == null
               || m_SlotMachineController.SlotDataHandler.GetWinDataClone.WinScatterFormats == null)
            {
                return 0;
            }

            var winScatterFormats = m_SlotMachineController.SlotDataHandler.GetWinDataClone.WinScatterFormats;
            if (winScatterFormats.Length == 0)
            {
                return 0;
            }

            int scatterCount = 0;
            // Only the first entry is summed; symbol counts 3 and 2 give 5.
            for (int i = 0; i < winScatterFormats[0].winScatterFormat.Length; i++)
            {
                scatterCount += winScatterFormats[0].winScatterFormat[i].symbolCount;
            }

            return scatterCount;
        }

        public void OnBetAmountUpdated(object[] Amount)
        {
            // The unboxing cast needs Amount[0] to be a boxed long; a boxed int throws
            // InvalidCastException.
            long Bet = (long)Amount[0];
            OnBetAmountUpdatedEvent?.Invoke(Bet);
        }
    }
}
