// Stand-in for Unity's UI Text: keeps its string and font settings; its preferred size is estimated from the characters.
using System;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text
        {
            get => m_Text;
            set { string v = value ?? string.Empty; if (m_Text == v) return; m_Text = v; SetVerticesDirty(); SetLayoutDirty(); }
        }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public float pixelsPerUnit => 1f;
        public override Texture mainTexture => font?.material?.mainTexture;

        string[] Lines => StripTags(m_Text).Split('\n');
        string StripTags(string s) => supportRichText ? System.Text.RegularExpressions.Regex.Replace(s, "<[^>]*>", "") : s;
        /// <summary>Width of the longest line at about half the font size a character.</summary>
        public virtual float preferredWidth => Lines.Max(l => l.Length) * fontSize * 0.5f;
        public virtual float preferredHeight => Lines.Length * fontSize * lineSpacing;
        public virtual float minWidth => 0f;
        public virtual float minHeight => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float flexibleHeight => -1f;
        public override void SetNativeSize() { }
    }
}
