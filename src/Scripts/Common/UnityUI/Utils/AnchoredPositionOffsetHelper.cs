/*
 * Shifts a set of UI rect transforms by a fixed offset each time Execute is called. When no
 * targets are assigned, Awake falls back to this object's own RectTransform, so Execute always has
 * something to move.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// アンカー座標のオフセットを行うクラス
    /// </summary>
    public class AnchoredPositionOffsetHelper : MonoBehaviour
    {
        /// <summary>
        /// オフセット値
        /// </summary>
        [SerializeField] private Vector2 offsetValue;

        /// <summary>
        /// ターゲット座標群
        /// </summary>
        [SerializeField] private RectTransform[] targetRectTransforms;

        private void Awake()
        {
            if (targetRectTransforms == null || targetRectTransforms.Length == 0)
            {
                targetRectTransforms = new RectTransform[] { this.GetComponent<RectTransform>() };
            }
        }

        public void Execute()
        {

            for (int i = 0; i < this.targetRectTransforms.Length; i++)
            {
                // Offsets add up: with an offset of (10, 0), two calls move each target 20 units
                // right, because nothing restores the starting position.
                this.targetRectTransforms[i].anchoredPosition += this.offsetValue;
            }
        }
    }
}
