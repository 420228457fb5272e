// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimationFrame: the sprite shown in one frame of a clip,
// and the event it raises.
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public bool triggerEvent;
    public string eventInfo = "";
    public int eventInt;
    public float eventFloat;
}
