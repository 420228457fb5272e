/*
 * Raises one of two UnityEvents depending on whether a Selectable can currently be interacted
 * with, on demand when ReportInteractable is called. The Selectable defaults to the one on this
 * object.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    public class UISelectableStateReporter : MonoBehaviour
    {
        [SerializeField] Selectable selectableComponent = default;

        [Header("Events")]
        [SerializeField] UnityEvent reportInteractable_On = default;
        [SerializeField] UnityEvent reportInteractable_Off = default;

        void Awake()
        {
            if (this.selectableComponent == null)
                this.selectableComponent = this.GetComponent<Selectable>();
        }

        public void ReportInteractable()
        {
            // IsInteractable also takes parent CanvasGroup settings into account, not just the
            // interactable flag.
            if (this.selectableComponent.IsInteractable())
                this.reportInteractable_On.Invoke();
            else
                this.reportInteractable_Off.Invoke();
        }
    }
}
