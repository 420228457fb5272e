// Stand-in for Unity's mesh effects: BaseMeshEffect, Shadow and Outline change a VertexHelper's vertices when asked.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Shadow draws offset, recoloured copies of a graphic's triangles beneath it; Outline does
    /// this four times, once for each sign combination of the distance.
    /// </summary>
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
    }

    public class Shadow : BaseMeshEffect
    {
        /// <summary>
        /// Unity marks the graphic's vertices dirty when these values change; in this stub the
        /// setters only store the values.
        /// </summary>
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;

        /// <summary>Adds a copy of the triangles from start to end, moved by (x, y) and in the effect colour, beneath them.</summary>
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                Color32 c = color;
                if (useGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                v.color = c;
                verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            ApplyShadow(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }

    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            int count = output.Count, start = 0;
            foreach (Vector2 d in new[] { effectDistance, new Vector2(effectDistance.x, -effectDistance.y), new Vector2(-effectDistance.x, effectDistance.y), -effectDistance })
            {
                ApplyShadow(output, effectColor, start, start + count, d.x, d.y);
                start += count;
            }
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }
}
