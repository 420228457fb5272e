/*
 * Polls the screen size each frame and invokes onSizeChanged once whenever the pixel width or
 * height differs from the last recorded size.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ScreenSizeChangeDetector : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onSizeChanged;

        private Vector2 defaultResolution;

        void Awake()
        {
            // The baseline is taken in Awake.
            defaultResolution = new Vector2(Screen.width, Screen.height);
        }

        // Update is called once per frame
        void Update()
        {
            if (defaultResolution.x != Screen.width || defaultResolution.y != Screen.height)
            {
                onSizeChanged.Invoke();

                // Storing the new size after invoking makes the event fire once per change rather
                // than every frame.
                defaultResolution = new Vector2(Screen.width, Screen.height);
                return;
            }
        }
    }
}
