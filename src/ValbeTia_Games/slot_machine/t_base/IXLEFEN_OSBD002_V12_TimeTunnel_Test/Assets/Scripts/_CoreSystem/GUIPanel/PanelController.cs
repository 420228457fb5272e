using UnityEngine;

namespace KelvinUHandler
{
    /// <summary>
    /// A control panel of a slot room (the play bar, the free spin bar). The panel shown last is the
    /// active one: the space bar presses its button.
    /// </summary>
    public abstract class PanelController : MonoBehaviour
    {
        protected static PanelController currentActivePanelController;

        protected virtual void Awake()
        {
        }

        protected virtual void Update()
        {
            if (currentActivePanelController == this && Input.GetKeyDown(KeyCode.Space))
                SpaceBarTrigger();
        }

        /// <summary>Marks the panel active when shown; a hidden panel leaves the place empty.</summary>
        protected static void SetCurrentActivePanelController(PanelController panel, bool isShowing)
        {
            if (isShowing)
                currentActivePanelController = panel;
            else if (currentActivePanelController == panel)
                currentActivePanelController = null;
        }

        public abstract void ShowPanel(bool boolean);

        public virtual void SpaceBarTrigger()
        {
        }
    }
}
