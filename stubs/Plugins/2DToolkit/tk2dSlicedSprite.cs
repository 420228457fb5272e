// Stand-in for the 2D Toolkit plug-in's tk2dSlicedSprite: a nine-sliced sprite that keeps its dimensions.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);
    public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
}
