/*
 * Forwards the slide-started and slide-completed callbacks of a UITextNumberSlider to UnityEvents
 * set in the inspector, subscribing once in Awake.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine;
    using UnityEngine.UI;

    using Utils;
    public class UITextNumberSliderHelper : MonoBehaviour
    {
        [SerializeField]
        private UITextNumberSlider component;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onSlideStarted;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onSlideCompleted;

        private void Awake()
        {
            if (component == null)
            {
                component = GetComponent<UITextNumberSlider>();
            }
            if (component == null)
            {
                // Logs and skips subscription when no slider is assigned or found on this
                // GameObject.
                Debug.LogError(string.Format("On {0}, TextNumberSlider component is missing!", gameObject.name));
                return;
            }

            // Binds each UnityEvent's Invoke method, so listeners added to the UnityEvent later
            // still run.
            component.slideStartedCallback += onSlideStarted.Invoke;
            component.slideCompletedCallback += onSlideCompleted.Invoke;
        }
    }
}
