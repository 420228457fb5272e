/*
 * Picks, from the configured aspect ratios, the one closest to the target camera's current aspect
 * and fires that entry's UnityEvent. Execute can be called directly or run automatically on
 * enable. It first reports the chosen index through executeEvent, or -1 when there are no entries,
 * and then invokes the chosen entry's triggerEvent. The camera comes from the inspector or,
 * failing that, from Camera.main, looked up in Awake and again in Execute if still unset.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// アスペクト比毎の Unity Event 起動ヘルパー
    /// </summary>
    public class AspectRatioDependentHelper : MonoBehaviour
    {
        /// <summary>
        /// ターゲットカメラ
        /// </summary>
        [SerializeField] private Camera targetCam;

        /// <summary>
        /// カメラリサイズプロパティ
        /// </summary>
        [SerializeField] private ResizeProperties[] resizePropertieses;

        /// <summary>
        /// OnEnable での Execute を有効にする
        /// </summary>
        [SerializeField] private bool executeOnEnable = false;

        /// <summary>
        /// Execute 呼び出し時の UnityEvent
        /// </summary>
        [SerializeField] private UnityEvent<int> executeEvent;

        private void Awake()
        {
            this.CaptureCam();
        }

        /// <summary>
        /// 使用カメラをキャプチャ
        /// </summary>
        private void CaptureCam()
        {
            if (targetCam == null)
            {
                targetCam = Camera.main;
            }

            // Camera.main is null when no enabled camera is tagged MainCamera, so this only logs.
            // Execute retries the lookup later.
            if (targetCam == null)
            {
                Debug.LogError("on " + this.gameObject.name + " -> AspectRatioDependentHelper, targetCam is null!");
                return;
            }
        }

        private void OnEnable()
        {
            if (this.executeOnEnable)
            {
                this.Execute();
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            if (targetCam == null)
            {
                this.CaptureCam();
            }

            int tPropertiesIndex = this.GetClosestPropertiesIndex(targetCam.aspect);

            // The index is reported even when it is -1, so listeners must handle the no-entries
            // case themselves.
            if (this.executeEvent != null)
            {
                this.executeEvent.Invoke(tPropertiesIndex);
            }

            if (tPropertiesIndex != -1)
            {
                resizePropertieses[tPropertiesIndex].triggerEvent.Invoke();
            }
        }

        /// <summary>
        /// 現在状態のアスペクト比にもっとも近い値の ResizeProperties index を取得
        /// </summary>
        /// <returns>The properties index.</returns>
        /// <param name="aspect">Aspect.</param>
        private int GetClosestPropertiesIndex(float aspect)
        {
            if (this.resizePropertieses == null || this.resizePropertieses.Length == 0)
            {
                return -1;
            }

            // A linear scan keeps the smallest absolute difference, and the strict less-than keeps
            // the earlier entry on ties. Example: an aspect of 1.7 against (16, 9) ≈ 1.778 and (4,
            // 3) ≈ 1.333 gives differences 0.078 and 0.367, so index 0 wins.
            float tFirstDifference = Mathf.Abs(aspect - this.GetAspect(this.resizePropertieses[0].aspectRatio));
            int tResultIndex = 0;

            for (int i = 1; i < this.resizePropertieses.Length; i++)
            {
                float tCurrentDifference = Mathf.Abs(aspect - this.GetAspect(this.resizePropertieses[i].aspectRatio));

                if (tCurrentDifference < tFirstDifference)
                {
                    tFirstDifference = tCurrentDifference;
                    tResultIndex = i;
                }
            }

            return tResultIndex;
        }

        /// <summary>
        /// Vector2 から aspect を取得
        /// </summary>
        /// <returns>The aspect.</returns>
        /// <param name="vector">Vector.</param>
        private float GetAspect(Vector2 vector)
        {
            // Entries store the ratio as width and height, so (16, 9) becomes 1.778 for comparison
            // with Camera.aspect, which is also width over height.
            return vector.x / vector.y;
        }

        /// <summary>
        /// ReziseProperties
        /// </summary>
        [Serializable]
        public class ResizeProperties
        {
            /// <summary>
            /// ターゲットとなるアスペクト比
            /// </summary>
            public Vector2 aspectRatio;

            /// <summary>
            /// アクション
            /// </summary>
            public UnityEvent triggerEvent;
        }
    }
}
