// Stand-in for Unity's CanvasScaler: the scale factor of its Canvas worked out from the screen size and its mode.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }

        protected virtual void Update() => Handle();

        /// <summary>Sets the canvas's scale factor by the mode, as the screen is now.</summary>
        protected virtual void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            // A world-space canvas is left unchanged in this stub, unlike Unity, which sets its
            // dynamic pixels per unit.
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float factor = scaleFactor;
            // ConstantPhysicalSize keeps scaleFactor here, where Unity derives the factor from the
            // screen DPI.
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0f && referenceResolution.y > 0f)
            {
                float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.Expand: factor = Mathf.Min(w, h); break;
                    case ScreenMatchMode.Shrink: factor = Mathf.Max(w, h); break;
                    default: factor = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight)); break;
                }
            }
            canvas.scaleFactor = factor;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
