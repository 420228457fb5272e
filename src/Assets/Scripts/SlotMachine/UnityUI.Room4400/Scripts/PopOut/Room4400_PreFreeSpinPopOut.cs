/*
 * Pop-out panel that hosts the pre-free-spin minigame. Setup finds the manager and audio
 * controller and subscribes to completion, and activation starts the background music and passes
 * the remaining free-spin count to Init. Clicks are forwarded to the manager. On completion the
 * music stops and the panel fires the SendRequest/1 string function.
 */
using ValbeTia.SlotMachine;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_PreFreeSpinPopOut : PopOutPanel
    {
        public Room4400_PreFreeSpinManager PreFreeSpinManager;
        public SlotMachineAudioController AudioController;

        private SlotDataController m_FreeSpinData;
        private int m_AmountOfFreeSpinLeft = -1;

        protected override void ExecuteSetup(object[] parameters)
        {
            if (PreFreeSpinManager == null)
            {
                PreFreeSpinManager = GetComponent<Room4400_PreFreeSpinManager>();
            }

            if (AudioController == null)
            {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }

            PreFreeSpinManager.OnCompleted += OnGameCompleted;
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            AudioController.PlayAudio("MainEvent_Music/PreFreeSpinBGM");

            // parameters[0] must be a SlotDataController, or the cast throws.
            m_FreeSpinData = (SlotDataController)parameters[0];

            m_AmountOfFreeSpinLeft = m_FreeSpinData.remainingFreeSpinCount;

            PreFreeSpinManager.Init(m_AmountOfFreeSpinLeft);
        }

        public void OnButtonClicked()
        {
            PreFreeSpinManager.OnButtonClicked();
        }

        protected void OnGameCompleted()
        {
            AudioController.StopAudio("MainEvent_Music/PreFreeSpinBGM");
            FireCustomStringFunction("SendRequest/1");
        }
    }
}
