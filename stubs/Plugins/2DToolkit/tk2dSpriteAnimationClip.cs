// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimationClip: a named run of frames played at a rate, once or
// in a loop.
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "Default";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}
