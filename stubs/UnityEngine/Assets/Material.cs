// Stand-in for Unity's Material and Shader: a material keeps its colour, texture and named properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new shader with the name asked for, where Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var p in source.properties) properties[p.Key] = p.Value; name = source.name; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        T Get<T>(string n, T d) => properties.TryGetValue(n, out object v) && v is T t ? t : d;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetColor(string n, Color c) => properties[n] = c;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetFloat(string n, float v) => properties[n] = v;
        public void SetFloat(int id, float v) => properties[id.ToString()] = v;
        public int GetInt(string n) => Get(n, 0);
        public void SetInt(string n, int v) => properties[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTexture(string n, Texture t) => properties[n] = t;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetVector(string n, Vector4 v) => properties[n] = v;
        public void SetTextureOffset(string n, Vector2 offset) { if (n == "_MainTex") mainTextureOffset = offset; else properties[n + "_Offset"] = offset; }
        public Vector2 GetTextureOffset(string n) => n == "_MainTex" ? mainTextureOffset : Get(n + "_Offset", Vector2.zero);
    }
}
