// Stand-in for Unity's GraphicRaycaster: hits the raycast-target graphics of its canvas whose screen rect holds the pointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas canvas => GetComponent<Canvas>();
        /// <summary>None for an overlay canvas, else the canvas's camera (or the main camera).</summary>
        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }
        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;

        /// <summary>Every raycast-target graphic of the canvas whose rect holds the pointer's screen position.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null) return;
            Camera cam = eventCamera;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                Vector2 p = eventData.position;
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null || !CanvasGroup.Allows(g.gameObject, cg => cg.blocksRaycasts)
                    || !RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, p, cam)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, depth = i, sortingLayer = c.sortingLayerID, sortingOrder = c.sortingOrder,
                    screenPosition = p, worldPosition = g.rectTransform.position, index = resultAppendList.Count
                });
            }
        }
    }
}
