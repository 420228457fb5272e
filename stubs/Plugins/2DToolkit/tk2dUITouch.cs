// Stand-in for the 2D Toolkit plug-in's tk2dUITouch: one touch (or mouse press) handed to a tk2dUIItem.
using UnityEngine;

public struct tk2dUITouch
{
    public int fingerId;
    public Vector2 position;
    public tk2dUITouch(int fingerId, Vector2 position) { this.fingerId = fingerId; this.position = position; }
}
