/*
 * Resizes a RectTransform once, in Awake. It picks the configured entry whose aspect ratio is
 * closest to the camera's aspect and applies that entry's sizeDelta. Missing references fall back
 * to the object's own RectTransform and to the main camera. If either is still missing, an error
 * is logged and nothing changes. Later changes to the aspect are not followed, because the size is
 * set only in Awake.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class AspectRatioDependentRectResizer : MonoBehaviour
	{
        [SerializeField]
        private RectTransform targetRect;

        [SerializeField]
        private Camera targetCam;

        [SerializeField]
        private ResizeProperties[] resizePropertieses;

        private void Awake()
        {
            if (targetRect == null)
            {
                targetRect = GetComponent<RectTransform>();
            }
            if (targetCam == null)
            {
                targetCam = Camera.main;
            }

            if(targetRect == null || targetCam == null)
            {
                Debug.LogError("on " + gameObject.name + " -> AspectRatioDependentRectResizer, targetRect or targetCam is null!");
                return;
            }

            ResizeProperties closestProperties = GetClosestProperties(targetCam.aspect);
            // A null or empty list yields no entry, and the rect keeps its current size.
            if (closestProperties != null)
            {
                targetRect.sizeDelta = closestProperties.deltaSize;
            }
        }

        /// <summary>
        /// Linear search for the smallest absolute gap between the camera aspect and each entry's
        /// ratio. Only a strictly smaller gap replaces the current best, so ties keep the earlier
        /// entry. Example: a camera aspect of 1.78, checked against entries (4, 3) giving 1.333 and
        /// (16, 9) giving 1.778, picks (16, 9).
        /// </summary>
        private ResizeProperties GetClosestProperties(float aspect)
        {
            if(resizePropertieses == null || resizePropertieses.Length == 0)
            {
                return null;
            }

            float gap = Mathf.Abs(aspect - GetAspect(resizePropertieses[0].aspectRatio));
            int index = 0;
            for (int i = 1; i < resizePropertieses.Length; i++)
            {
                float currentGap = Mathf.Abs(aspect - GetAspect(resizePropertieses[i].aspectRatio));
                if (currentGap < gap)
                {
                    gap = currentGap;
                    index = i;
                }
            }
            return resizePropertieses[index];
        }

        private float GetAspect(Vector2 vector)
        {
            // Divides x by y to get the ratio, so (16, 9) gives about 1.778, the same
            // width-over-height form as Camera.aspect.
            return vector.x / vector.y;
        }

        [Serializable]
        public class ResizeProperties
        {
            /// <summary>
            /// Entered as a width and height pair such as (16, 9), not as a ratio already worked
            /// out.
            /// </summary>
            public Vector2 aspectRatio;
            public Vector2 deltaSize;
        }
    }
}
