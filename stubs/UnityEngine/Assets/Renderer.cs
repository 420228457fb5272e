// Stand-in for Unity's Renderer and SpriteRenderer: they keep what is set on them; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] materials0;
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material material { get => Materials()[0]; set => Materials()[0] = value; }
        public Material[] materials { get => (Material[])Materials().Clone(); set => materials0 = value != null && value.Length > 0 ? (Material[])value.Clone() : null; }
        Material[] Materials() => materials0 ?? (materials0 = new[] { new Material((Shader)null) });
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        /// <summary>
        /// Always a zero-size box at the transform's position in this stub; Unity gives the
        /// world-space box around what the renderer draws.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class MeshRenderer : Renderer { }
}
