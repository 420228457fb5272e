/*
 * Tints a DragonBones UI display to a fixed color and back. The original color is captured once,
 * in Awake or at the first ExecuteSetColor, and ResumeColor returns to that captured value. Both
 * changes use CrossFadeColor with zero duration, so they apply at once.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// DragonBone UI の色をセットするヘルパー
    /// </summary>
    public class DragonBoneUIColorSetter : MonoBehaviour
    {
        /// <summary>
        /// 処理対象
        /// </summary>
        [SerializeField] private UnityUGUIDisplay graphicComponent;

        /// <summary>
        /// ターゲット色
        /// </summary>
        [SerializeField] private Color targetColor;

        /// <summary>
        /// 元の色
        /// </summary>
        private Color originalColor;

        /// <summary>
        /// 元の色取得済みフラグ
        /// </summary>
        private bool originalColorCaptured;

        private void Awake()
        {
            if (graphicComponent == null)
            {
                graphicComponent = this.GetComponent<UnityUGUIDisplay>();
            }

            this.CaptureOriginalColor();
        }

        /// <summary>
        /// 色セット処理
        /// </summary>
        public void ExecuteSetColor()
        {
            // The capture is guarded by the flag, so repeated calls keep the color first captured
            // instead of overwriting it.
            this.CaptureOriginalColor();
            graphicComponent.CrossFadeColor(this.targetColor, 0f, true, true);
        }

        /// <summary>
        /// 元の色に戻す処理
        /// </summary>
        public void ResumeColor()
        {
            graphicComponent.CrossFadeColor(this.originalColor, 0f, true, true);
        }

        /// <summary>
        /// 元の色をキャプチャ
        /// </summary>
        private void CaptureOriginalColor()
        {
            // The flag makes the capture happen only once, so ResumeColor returns to the color
            // seen first, not to a color set later.
            if (!this.originalColorCaptured)
            {
                this.originalColor = this.graphicComponent.color;
                this.originalColorCaptured = true;
            }
        }
    }
}
