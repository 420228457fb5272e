// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimator: plays a clip of its library on the engine's clock
// (each frame of the clip lasts 1/fps seconds), shows each frame's sprite on the sprite beside it, raises the
// frame events, and when a clip that does not loop has run its length, stops and raises AnimationCompleted.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    public bool playAutomatically;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip currentClip;
    float clipTime, clipFps = -1f;
    int lastFrame = -1;
    bool playing, paused;
    tk2dBaseSprite sprite;

    public tk2dSpriteAnimation Library { get => library; set => library = value; }
    public int DefaultClipId { get => defaultClipId; set => defaultClipId = value; }
    public tk2dSpriteAnimationClip DefaultClip => library?.GetClipById(defaultClipId);
    public tk2dSpriteAnimationClip CurrentClip => currentClip;
    public bool Playing => playing;
    public bool Paused { get => paused; set => paused = value; }
    public float ClipFps { get => clipFps > 0f ? clipFps : currentClip?.fps ?? 0f; set => clipFps = value; }
    public float ClipTimeSeconds => clipTime;
    public int CurrentFrame => Math.Max(lastFrame, 0);
    public tk2dBaseSprite Sprite => sprite != null ? sprite : (sprite = GetComponent<tk2dBaseSprite>());

    void Start()
    {
        if (playAutomatically && currentClip == null && DefaultClip != null) Play(DefaultClip);
    }

    public bool IsPlaying(string name) => playing && currentClip != null && currentClip.name == name;
    public bool IsPlaying(tk2dSpriteAnimationClip clip) => playing && currentClip == clip;

    public tk2dSpriteAnimationClip GetClipByName(string name) => library?.GetClipByName(name);
    public int GetClipIdByName(string name) => library != null ? library.GetClipIdByName(name) : -1;
    public tk2dSpriteAnimationClip GetClipById(int id) => library?.GetClipById(id);

    public void Play() => Play(currentClip ?? DefaultClip);
    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = GetClipByName(name);
        if (clip == null) Debug.LogError("Unable to find clip named '" + name + "' in library");
        else Play(clip);
    }
    public void Play(tk2dSpriteAnimationClip clip) => Play(clip, 0f, -1f);
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        if (clip == null) return;
        currentClip = clip;
        clipFps = overrideFps;
        clipTime = Mathf.Max(0f, clipStartTime);
        lastFrame = -1;
        playing = true;
        paused = false;
        ShowFrame();
    }
    public void PlayFromFrame(int frame) => PlayFromFrame(currentClip ?? DefaultClip, frame);
    public void PlayFromFrame(string name, int frame) => PlayFromFrame(GetClipByName(name), frame);
    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null) return;
        Play(clip, frame / (clip.fps > 0f ? clip.fps : 1f), -1f);
    }
    public void Play(string name, float clipStartTime) => Play(GetClipByName(name), clipStartTime, -1f);

    public void Stop() { playing = false; paused = false; }
    public void StopAndResetFrame()
    {
        if (currentClip != null && !currentClip.Empty) SetSprite(currentClip.frames[0]);
        Stop();
    }
    public void Pause() => paused = true;
    public void Resume() => paused = false;

    public void SetFrame(int frame) => SetFrame(frame, true);
    public void SetFrame(int frame, bool triggerEvent)
    {
        if (currentClip == null || currentClip.Empty) return;
        float fps = ClipFps > 0f ? ClipFps : 1f;
        clipTime = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1) / fps;
        if (!triggerEvent) lastFrame = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
        ShowFrame();
    }

    void Update()
    {
        if (!playing || paused || currentClip == null) return;
        clipTime += Time.deltaTime;
        ShowFrame();
    }

    void ShowFrame()
    {
        tk2dSpriteAnimationClip clip = currentClip;
        if (clip.Empty) { Finish(clip); return; }
        int count = clip.frames.Length;
        int frame = (int)(clipTime * ClipFps);
        switch (clip.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Loop:
            case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
                frame %= count; break;
            case tk2dSpriteAnimationClip.WrapMode.LoopSection:
                int start = Mathf.Clamp(clip.loopStart, 0, count - 1);
                if (frame >= count) frame = start + (frame - start) % (count - start);
                break;
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                int period = Math.Max(1, count * 2 - 2);
                frame %= period;
                if (frame >= count) frame = period - frame;
                break;
            default:
                if (frame >= count)
                {
                    Enter(clip, count - 1);
                    if (currentClip == clip && playing) Finish(clip);
                    return;
                }
                break;
        }
        Enter(clip, frame);
    }

    void Enter(tk2dSpriteAnimationClip clip, int frame)
    {
        if (frame == lastFrame) return;
        lastFrame = frame;
        tk2dSpriteAnimationFrame f = clip.frames[frame];
        SetSprite(f);
        if (f != null && f.triggerEvent) AnimationEventTriggered?.Invoke(this, clip, frame);
    }

    void SetSprite(tk2dSpriteAnimationFrame f)
    {
        if (f == null || Sprite == null) return;
        if (f.spriteCollection != null && f.spriteCollection != Sprite.Collection) Sprite.SetSprite(f.spriteCollection, f.spriteId);
        else Sprite.SetSprite(f.spriteId);
    }

    void Finish(tk2dSpriteAnimationClip clip)
    {
        playing = false;
        AnimationCompleted?.Invoke(this, clip);
    }
}
