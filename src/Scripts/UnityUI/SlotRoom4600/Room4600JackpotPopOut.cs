/*
 * Runs a jackpot wheel mini-game popup. Each time it is shown, it reads the jackpot's winning
 * type, picks how many spins to play and works out in advance the type each spin will land on. The
 * wheel's begin and finish events lock and unlock the spin button. Each finished spin highlights
 * the result board for the landed type and advances a static index, and OnFinishJackpotGame fires
 * after the last planned spin. SpinWheel sends the wheel to the next planned target.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
    public class Room4600JackpotPopOut : PopOutPanel
    {
        [Range(3, 10)][SerializeField] private int m_MinAmountOfSpins;
        [Range(3, 10)][SerializeField] private int m_MaxAmountOfSpins;

        [SerializeField] private int m_WinningType = -1;
        [SerializeField] private int m_AmountOfSpins = -1;
        [SerializeField] private int[] m_DisplayTargets;

        /// <summary>
        /// Because it is static, every instance of this popup shares one spin position;
        /// ExecutePreActiveSetup sets it back to zero each time the popup is prepared.
        /// </summary>
        private static int s_Index = -1;
        public UnityEvent OnFinishJackpotGame;

        [SerializeField] private JackpotSpinningWheelBody m_SpinningWheel;
        public Button SpinWheelButton;

        public Room4600JackpotResultHighlight[] AllResultHolder = new Room4600JackpotResultHighlight[4];

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            if (m_SpinningWheel == null)
                m_SpinningWheel = FindObjectOfType<JackpotSpinningWheelBody>();
            m_SpinningWheel.EventHolder.OnBeginSpinEvent.AddListener(OnBeginSpin);
            m_SpinningWheel.EventHolder.OnFinishSpinningEvent.AddListener(OnFinishSpin);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            s_Index = 0;
            base.ExecutePreActiveSetup(parameters);
            ResetPopOut();

            //Get data.            
            var Data = (SlotDataController.JackpotData)parameters[0];
            m_WinningType = Data.type;
            // At most two fakes for each of the three non-winning types, so at most nine spins
            m_AmountOfSpins = Mathf.Min(Random.Range(m_MinAmountOfSpins, m_MaxAmountOfSpins + 1), 3 + 3 * 2);
            SetDisplayTarget();
        }

        public void ResetPopOut()
        {
            m_DisplayTargets = null;
            m_FakeTargets = null;
            foreach (var ResultBoard in AllResultHolder)
            {
                ResultBoard.Reset();
            }
        }

        void SetDisplayTarget()
        {
            // Every spin beyond three becomes a fake of another type, and all the rest show the
            // winning type, so the winning type appears exactly three times; e.g. 5 spins give 2
            // fakes and 3 winning entries.
            m_DisplayTargets = new int[m_AmountOfSpins];
            int AmountOfFakeTargets = m_AmountOfSpins - 3;
            if (AmountOfFakeTargets > 0)
            {
                m_FakeTargets = new System.Collections.Generic.Dictionary<int, int>();
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
            }

            for (int i = 0; i < m_AmountOfSpins; ++i)
            {
                if (m_FakeTargets != null && m_FakeTargets.ContainsKey(i))
                    m_DisplayTargets[i] = m_FakeTargets[i];
                else
                    m_DisplayTargets[i] = m_WinningType;
            }
        }

        System.Collections.Generic.Dictionary<int, int> m_FakeTargets = null;
        /// <summary>
        /// Draws random index and type pairs until the requested number of fakes is stored. It
        /// rejects an index already used, the winning type and any type already used twice. Each
        /// draw, accepted or not, recurses once, so the recursion grows deeper with every
        /// rejection.
        /// </summary>
        void RecursiveChooseFakeTargets(int AmountOfFakeTargets)
        {
            if (m_FakeTargets.Count >= AmountOfFakeTargets)
                return;

            // The upper bound is excluded, so indices run from 0 to spins-2; the final spin is
            // therefore never a fake and always lands on the winning type.
            int FakeIndex = Random.Range(0, m_AmountOfSpins - 1);
            int FakeType = Random.Range(0, 4);

            int conditionCount = 0;
            foreach (var i in m_FakeTargets)
                if (i.Value == FakeType) conditionCount++;

            if (m_FakeTargets.ContainsKey(FakeIndex)
                || FakeType == m_WinningType
                || conditionCount >= 2)
            {
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
                return;
            }

            m_FakeTargets.Add(FakeIndex, FakeType);
            RecursiveChooseFakeTargets(AmountOfFakeTargets);
        }

        void OnBeginSpin()
        {
            SpinWheelButton.interactable = false;
        }

        void OnFinishSpin()
        {
            SpinWheelButton.interactable = true;
            // The landed type is also the index into AllResultHolder, so types must fall within
            // its four boards.
            AllResultHolder[m_DisplayTargets[s_Index]].OnHighLight();
            s_Index++;
            if (s_Index >= m_DisplayTargets.Length)
                OnFinishJackpotGame?.Invoke();
        }

        public void SpinWheel()
        {
            // Presses are ignored once every planned spin has been played.
            if (s_Index >= m_DisplayTargets.Length)
                return;
            m_SpinningWheel.BeginSpin(m_DisplayTargets[s_Index]);
        }
    }
}
