// Stand-in for the EasyFontTextMesh plug-in: a text component that holds its text, font, top and bottom
// colours and outline. Nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text { get; set; } = "";
    public Font FontType { get; set; }
    public Color FontColorTop { get; set; } = Color.white;
    public Color FontColorBottom { get; set; } = Color.white;
    public bool EnableOutline { get; set; }
    public float OutLineWidth { get; set; }
}
