// Stand-in for Unity's Font and TextAsset.
using System.Text;

namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get; set; } = 16;
        /// <summary>
        /// This is always true, while Unity reports whether the font was imported as dynamic.
        /// </summary>
        public bool dynamic => true;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => (byte[])data.Clone();
    }
}
