/*
 * Raises a sprite's sorting order while a keyed animation plays, and restores the order captured
 * at Awake when any animation stops.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteAnimationHookSortingOrderChangeHelper : MonoBehaviour
    {
        [SerializeField]
        private Sprite2DAnimation animationComponent;
        [SerializeField]
        private SpriteRenderer spriteComponent;
        [SerializeField]
        private Properties[] propertieses;

        private int defaultSortingOrder;

        private void Awake()
        {
            this.animationComponent.onAnimationPlay += OnAnimationPlayed;
            this.animationComponent.onAnimationStop += OnAnimationStopped;
            // Captured once, so a sorting order set elsewhere after Awake is overwritten on the
            // next stop.
            defaultSortingOrder = spriteComponent.sortingOrder;
        }

        private void OnAnimationPlayed(string targetKey)
        {
            // Every matching entry is applied, so with duplicate keys the last one wins; an
            // unmatched key leaves the order unchanged.
            for(int i = 0; i < propertieses.Length; i++)
            {
                if(this.propertieses[i].key == targetKey)
                {
                    spriteComponent.sortingOrder = propertieses[i].destinatedLayerOrder;
                }
            }
        }

        private void OnAnimationStopped()
        {
            spriteComponent.sortingOrder = defaultSortingOrder;
        }

        [System.Serializable]
        public class Properties
        {
            /// <summary>
            /// Compared with the key passed by onAnimationPlay.
            /// </summary>
            public string key;
            public int destinatedLayerOrder;
        }
    }
}
