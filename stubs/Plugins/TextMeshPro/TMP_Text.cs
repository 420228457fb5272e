// Stand-in for the TextMeshPro plug-in: the base of its text components, a UI graphic that holds its text and
// the font's materials (the colour is the graphic's). Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Material[] fontSharedMaterials { get; set; } = new Material[0];
    }
}
