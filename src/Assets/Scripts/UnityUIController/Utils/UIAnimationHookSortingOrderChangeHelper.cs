/*
 * Raises a Canvas's sorting order while a keyed image animation plays, and restores it when the
 * animation stops. Awake subscribes to the play and stop events and records the starting order.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UIAnimationHookSortingOrderChangeHelper : MonoBehaviour
    {
        [SerializeField]
        private UIImageAnimation animationComponent;
        [SerializeField]
        private Canvas canvasComponent;

        [SerializeField]
        private Properties[] propertieses;

        int defaultSortingOrder;

        void Awake()
        {
            animationComponent.onAnimationPlay += OnAnimationPlayed;
            animationComponent.onAnimationStop += OnAnimationStopped;

            // Read once here, so stopping restores this value even if the order was changed
            // elsewhere meanwhile.
            defaultSortingOrder = canvasComponent.sortingOrder;
        }

        void OnAnimationPlayed(string targetKey)
        {
            // No break: duplicate keys let the last match win, and an unmatched key leaves the
            // canvas untouched.
            for (int a = 0; a < propertieses.Length; a++)
            {
                if (propertieses[a].key == targetKey)
                {
                    canvasComponent.overrideSorting = true;
                    canvasComponent.sortingOrder = propertieses[a].destinatedLayerOrder;
                }
            }
        }

        void OnAnimationStopped()
        {
            // Resets whichever key was playing.
            canvasComponent.overrideSorting = false;
            canvasComponent.sortingOrder = defaultSortingOrder;
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public int destinatedLayerOrder;
        }

    }
}
