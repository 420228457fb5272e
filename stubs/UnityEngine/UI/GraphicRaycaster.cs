// Stand-in for Unity's GraphicRaycaster: hits the raycast-target graphics of its canvas whose screen rect holds the pointer.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }

        Canvas canvas => GetComponent<Canvas>();
        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;

        /// <summary>Overlay canvases are in screen space: a graphic is hit when its world rect holds the position.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null) return;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            var corners = new Vector3[4];
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null || !CanvasGroup.Allows(g.gameObject, cg => cg.blocksRaycasts)) continue;
                g.rectTransform.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                if (p.x < corners[0].x || p.x > corners[2].x || p.y < corners[0].y || p.y > corners[2].y) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, depth = i, sortingLayer = c.sortingLayerID, sortingOrder = c.sortingOrder,
                    screenPosition = p, worldPosition = new Vector3(p.x, p.y, corners[0].z), index = resultAppendList.Count
                });
            }
        }
    }
}
