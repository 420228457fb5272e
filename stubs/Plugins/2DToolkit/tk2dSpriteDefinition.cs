// Stand-in for the 2D Toolkit plug-in's tk2dSpriteDefinition: one named sprite of a collection.
public class tk2dSpriteDefinition
{
    public string name;
}
