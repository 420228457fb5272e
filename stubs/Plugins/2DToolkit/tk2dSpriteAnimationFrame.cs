// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimationFrame: the sprite shown in one frame of a clip.
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}
