// Stand-in for Unity's LineRenderer and TrailRenderer: they hold their points, widths and colours; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        /// <summary>
        /// Setting this overwrites both widths and reading it returns startWidth; Unity keeps it as
        /// a separate width scale, default 1. The TrailRenderer one behaves like this one.
        /// </summary>
        public float widthMultiplier { get => startWidth; set { startWidth = endWidth = value; } }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool loop { get; set; }
        public LineAlignment alignment { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get => startWidth; set { startWidth = endWidth = value; } }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount => points.Count;
        public void Clear() => points.Clear();
    }

    public enum LineAlignment { View, TransformZ, Local = 1 }
}
