/*
 * Captures one frame of a camera into a RenderTexture. ExecuteCaptureFrame points the camera at
 * the texture, and a coroutine hands rendering back to the screen at the end of that frame.
 */
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Camera の RenderTexture ヘルパー
    /// </summary>
    public class CameraRenderTextureHelper : MonoBehaviour
    {
        /// <summary>
        /// キャプチャ用の RenderTexture
        /// </summary>
        [SerializeField] private RenderTexture renderTexture;

        /// <summary>
        /// ターゲットのキャメラ
        /// </summary>
        [SerializeField] private Camera targetCamera;

        public void ExecuteCaptureFrame()
        {
            this.targetCamera.targetTexture = this.renderTexture;

            StartCoroutine(ResumeCamera());
        }

        private IEnumerator ResumeCamera()
        {
            // Waiting for the end of the frame lets the camera render into the texture once before
            // the target is cleared. Setting the target to null sends output back to the screen.
            yield return new WaitForEndOfFrame();

            this.targetCamera.targetTexture = null;
        }
    }
}
