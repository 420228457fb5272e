// Stand-in for the TextMeshPro plug-in: the base of its text components, holding the text, the colour and the
// font's materials. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Material[] fontSharedMaterials { get; set; } = new Material[0];
    }
}
