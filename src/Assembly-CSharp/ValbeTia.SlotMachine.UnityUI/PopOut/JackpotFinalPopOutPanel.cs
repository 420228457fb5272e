using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Jackpot result panel that takes a JackpotData from the first parameter. It sets the amount
    /// as the target, shows only the objects whose configured category matches the jackpot type,
    /// and can report state events tagged with that type.
    /// </summary>
    public class JackpotFinalPopOutPanel : EventWinPopOutPanel {
        [System.Serializable]
        public class Properties {
            public ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory  jackpotType;
            public GameObject objectReference;
        }

        [SerializeField] private Properties[] propertieses;

        JackpotCategory currentJackpotType;

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup( parameters);

            // The first parameter must be a JackpotData; its type value is cast to JackpotCategory
            // for comparing against the entries.
            SlotDataController.JackpotData data = (SlotDataController.JackpotData) parameters[ 0];

            SetTargetAmount( data.amount);
            currentJackpotType = (ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory)data.type;

            // Every entry is set: each one with a matching category is shown, all others are
            // hidden, and several entries can match.
            for (int i = 0; i < propertieses.Length; i++) {
                if ( propertieses[ i].jackpotType == currentJackpotType) {
                    propertieses[ i].objectReference.SetActive( true);
                }else{
                    propertieses[ i].objectReference.SetActive( false);
                }
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
        }

        public void FireEventWithJackpotType( string eventKey)
        {
            // The category is appended as text. With eventKey "Collect", the reported state is
            // "Collect:" followed by the enum member's name, or its number if the value is not a
            // defined member.
            ReportState( eventKey + ":" + currentJackpotType);
        }
    }
}
