// Stand-in for Unity's Graphic and MaskableGraphic: colour, material, raycast target and cross-fades over the frames; nothing is drawn.
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial_;
        public static Material defaultGraphicMaterial => defaultMaterial_ ?? (defaultMaterial_ = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" });

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        CanvasRenderer renderer_;
        Coroutine colorTween, alphaTween;

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { m_Material = value; SetMaterialDirty(); } }
        public virtual Texture mainTexture => null;
        /// <summary>
        /// This is the sibling index here, unlike Unity, where depth is the canvas renderer's
        /// absolute depth.
        /// </summary>
        public int depth => transform.GetSiblingIndex();
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (renderer_ == null) renderer_ = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return renderer_;
            }
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These three do nothing in this stub, unlike Unity, where they register the graphic for a
        /// layout or graphic rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Empty here, unlike Unity, where Rebuild updates the mesh and material that were marked
        /// dirty.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update) { }
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, Vector2.zero);
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, Vector2.up);
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, Vector2.one);
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, Vector2.right);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
        /// <summary>
        /// This is always the plain rect here, unlike Unity, which snaps it to pixels on a
        /// pixel-perfect screen-space canvas.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : default;

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }

        /// <summary>Moves the renderer's colour to the target over the duration, frame by frame.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color from = canvasRenderer.GetColor();
            Color to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            if (colorTween != null) StopCoroutine(colorTween);
            colorTween = null;
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetColor(to); return; }
            colorTween = StartCoroutine(Tween(duration, ignoreTimeScale, t => canvasRenderer.SetColor(Color.Lerp(from, to, t))));
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            float from = canvasRenderer.GetAlpha();
            if (alphaTween != null) StopCoroutine(alphaTween);
            alphaTween = null;
            if (duration <= 0f || !isActiveAndEnabled) { canvasRenderer.SetAlpha(alpha); return; }
            alphaTween = StartCoroutine(Tween(duration, ignoreTimeScale, t => canvasRenderer.SetAlpha(Mathf.Lerp(from, alpha, t))));
        }
        static IEnumerator Tween(float duration, bool ignoreTimeScale, UnityAction<float> apply)
        {
            for (float elapsed = 0f; elapsed < duration; elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                apply(Mathf.Clamp01(elapsed / duration));
                yield return null;
            }
            apply(1f);
        }
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
