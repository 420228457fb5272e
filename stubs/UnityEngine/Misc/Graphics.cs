// Stand-in for Unity's Graphics: nothing is drawn, so a blit copies only the size.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Unity keeps the destination's own size and scales the image into it.
            if (source != null && dest != null) { dest.width = source.width; dest.height = source.height; }
        }
    }
}
