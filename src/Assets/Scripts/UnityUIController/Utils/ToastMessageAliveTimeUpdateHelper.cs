/*
 * Forwards a toast-message lifetime for a fixed situation and item index to the bet info panel.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ToastMessageAliveTimeUpdateHelper : MonoBehaviour
    {
        [SerializeField]
        private BetInfoPanel infoPanelComponent;

        [SerializeField]
        private BetInfoPanel.Situation situation;
        [SerializeField]
        private int itemIndex;
        [SerializeField]
        private float offsetTime;

        /// <summary>
        /// parameters[0] must be a boxed float, which is added to offsetTime; for example, 2.5 with
        /// an offset of 0.5 gives 3. The parameterless overload sends offsetTime alone.
        /// </summary>
        public void Execute(object[] parameters)
        {
            infoPanelComponent.UpdateToastMessageAliveTime(situation,
                itemIndex, (float)parameters[0] + offsetTime);

        }

        public void Execute()
        {
            infoPanelComponent.UpdateToastMessageAliveTime(situation, 
                itemIndex, offsetTime);
        }
    }
}
