// Stand-in for the 2D Toolkit plug-in's tk2dSpriteDefinition: one named sprite of a collection.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public Material material;
    public Vector3[] positions = new Vector3[0];
    public Vector2[] uvs = new Vector2[0];
    public Vector3 untrimmedBoundsData = Vector3.zero;
    public Vector3[] boundsData = { Vector3.zero, Vector3.zero };
    public bool Valid => !string.IsNullOrEmpty(name);
    public Bounds GetBounds() => new Bounds(boundsData[0], boundsData[1]);
    public Bounds GetUntrimmedBounds() => GetBounds();
}
