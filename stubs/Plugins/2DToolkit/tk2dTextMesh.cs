// Stand-in for the 2D Toolkit plug-in's tk2dTextMesh: a text component that keeps its text, colours and scale;
// nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;
    [SerializeField] Color _color2 = Color.white;
    [SerializeField] bool _useGradient;
    [SerializeField] Vector3 _scale = Vector3.one;

    public string text { get => _text; set => _text = value ?? ""; }
    public Color color { get => _color; set => _color = value; }
    public Color color2 { get => _color2; set => _color2 = value; }
    public bool useGradient { get => _useGradient; set => _useGradient = value; }
    public Vector3 scale { get => _scale; set => _scale = value; }
}
