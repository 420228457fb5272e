// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimator: plays a clip of its library on the engine's clock (each
// frame of the clip lasts 1/fps seconds) and shows each frame's sprite on the sprite beside it; when a clip that
// plays once has run its length, it stops and raises AnimationCompleted. A looping clip never completes.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip currentClip;
    float clipTime;
    int shownFrame = -1;
    bool playing;
    tk2dBaseSprite sprite;

    public tk2dSpriteAnimation Library { get => library; set => library = value; }
    public int DefaultClipId { get => defaultClipId; set => defaultClipId = value; }
    public tk2dSpriteAnimationClip CurrentClip => currentClip;
    public tk2dBaseSprite Sprite => sprite != null ? sprite : (sprite = GetComponent<tk2dBaseSprite>());

    tk2dSpriteAnimationClip DefaultClip =>
        library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null;

    public bool IsPlaying(string name) => playing && currentClip != null && currentClip.name == name;

    public void Play() => Play(currentClip ?? DefaultClip);
    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
        if (clip == null) Debug.LogError("Unable to find clip named '" + name + "' in library");
        else Play(clip);
    }
    public void Play(tk2dSpriteAnimationClip clip) => PlayFrom(clip, 0);
    public void PlayFromFrame(int frame) => PlayFrom(currentClip ?? DefaultClip, frame);

    void PlayFrom(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null) return;
        currentClip = clip;
        clipTime = clip.fps > 0f ? frame / clip.fps : 0f;
        shownFrame = -1;
        playing = true;
        int count = clip.frames.Length;
        if (count > 0) Enter(clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop ? frame % count : Math.Min(frame, count - 1));
    }

    public void Stop() => playing = false;
    public void StopAndResetFrame()
    {
        if (currentClip != null && currentClip.frames.Length > 0) Show(currentClip.frames[0]);
        shownFrame = 0;
        Stop();
    }

    /// <summary>Shows the frame of the current clip without playing it on.</summary>
    public void SetFrame(int frame)
    {
        if (currentClip == null || currentClip.frames.Length == 0) return;
        shownFrame = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
        clipTime = currentClip.fps > 0f ? shownFrame / currentClip.fps : 0f;
        Show(currentClip.frames[shownFrame]);
    }

    /// <summary>
    /// There is no Start, so this stub plays nothing until a Play method is called, whereas the
    /// plug-in's animator plays its default clip on start when it is set to play automatically.
    /// </summary>
    void Update()
    {
        if (playing) Advance(Time.deltaTime);
    }

    void Advance(float dt)
    {
        tk2dSpriteAnimationClip clip = currentClip;
        clipTime += dt;
        int count = clip.frames.Length;
        int frame = (int)(clipTime * clip.fps);
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            if (count > 0) Enter(frame % count);
            return;
        }
        if (frame < count) { Enter(frame); return; }
        if (count > 0) Enter(count - 1);
        playing = false;
        AnimationCompleted?.Invoke(this, clip);
    }

    /// <summary>
    /// Entering a frame only swaps the sprite here, whereas the plug-in's animator can also raise
    /// AnimationEventTriggered for frames that carry an event; this stub has no such event.
    /// </summary>
    void Enter(int frame)
    {
        if (frame == shownFrame) return;
        shownFrame = frame;
        Show(currentClip.frames[frame]);
    }

    void Show(tk2dSpriteAnimationFrame f)
    {
        if (f == null || Sprite == null) return;
        if (f.spriteCollection != null) Sprite.SetSprite(f.spriteCollection, f.spriteId);
        else Sprite.SetSprite(f.spriteId);
    }
}
