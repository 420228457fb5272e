// Stand-in for Unity's Canvas, CanvasGroup and CanvasRenderer: they keep their settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Canvas rootCanvas
        {
            get { Canvas root = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas c = t.GetComponent<Canvas>(); if (c != null) root = c; } return root; }
        }
        public bool isRootCanvas => rootCanvas == this;
        /// <summary>
        /// This is always the whole screen, even for a camera canvas, whose rect Unity takes from
        /// its camera.
        /// </summary>
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
    }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>Whether the groups on this object and above it (up to one that ignores its parents) all allow it.</summary>
        internal static bool Allows(GameObject go, System.Func<CanvasGroup, bool> allows)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!allows(g)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        float alpha = 1f;
        readonly List<Material> materials = new List<Material>();
        public int materialCount { get => materials.Count; set { while (materials.Count < value) materials.Add(null); if (materials.Count > value) materials.RemoveRange(value, materials.Count - value); } }
        public Color GetColor() => color;
        public void SetColor(Color c) => color = c;
        public float GetAlpha() => alpha;
        public void SetAlpha(float a) => alpha = a;
        public Material GetMaterial() => GetMaterial(0);
        public Material GetMaterial(int index) => index < materials.Count ? materials[index] : null;
        public void SetMaterial(Material material, int index) { if (materialCount <= index) materialCount = index + 1; materials[index] = material; }
        /// <summary>
        /// The texture is dropped and SetTexture does nothing; Unity's renderer draws with it.
        /// </summary>
        public void SetMaterial(Material material, Texture texture) => SetMaterial(material, 0);
        public void SetTexture(Texture texture) { }
        public void Clear() => materials.Clear();
    }
}
