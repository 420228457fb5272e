// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimationClip: a named run of frames played at a rate.
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name = "Default";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public int loopStart;
    public WrapMode wrapMode = WrapMode.Loop;

    /// <summary>The clip's length in seconds: its frames at its rate.</summary>
    public float Duration => fps > 0f ? frames.Length / fps : 0f;
    public bool Empty => frames == null || frames.Length == 0;
    public bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.LoopSection || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.RandomLoop;
    public tk2dSpriteAnimationFrame GetFrame(int frame) => frames[frame];
}
