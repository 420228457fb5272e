/*
 * Sets and clears the static portrait request on Integrate.AdaptiveGameManager. SwitchBack clears
 * the request at most once after each Execute.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;

    public class VerticalScreenSwitcher : MonoBehaviour
    {
        bool switchedBack;

        public void Execute()
        {
            Integrate.AdaptiveGameManager.SwitchToPortrait = true;
            this.switchedBack = false;
        }

        public void SwitchBack()
        {
            // Repeated SwitchBack calls do nothing until Execute runs again and resets the flag.
            if (!this.switchedBack)
            {
                this.switchedBack = true;
                Integrate.AdaptiveGameManager.SwitchToPortrait = false;
            }
        }
    }
}
