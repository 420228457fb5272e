// Stand-in for the third-party sound manager plug-in (static SoundManager): one music source and a source per
// sound effect, their volumes, pitches and mutes, ducking of the music (or of all) while an effect plays, fades
// (CrossOut) and the callbacks when a sound ends, on the engine's clock. Written from the scripts' calls; nothing is heard.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public delegate void SongCallBack();

    class Effect
    {
        public AudioSource source;
        public SongCallBack onEnd;
        public SoundDuckingSetting ducking;
        public float duckVolume;
    }

    static SoundManager instance;
    AudioSource music;
    SongCallBack musicOnEnd;
    AudioSource current;
    readonly List<Effect> effects = new List<Effect>();
    float musicVolume = 1f, sfxVolume = 1f, musicPitch = 1f, sfxPitch = 1f;
    bool musicMuted, sfxMuted;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("SoundManager");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    AudioSource Music
    {
        get
        {
            if (music == null)
                music = gameObject.AddComponent<AudioSource>();
            return music;
        }
    }

    /// <summary>Plays the clip as the music, in place of the music playing.</summary>
    public static void Play(AudioClip clip, bool loop = false, SongCallBack runOnEndFunction = null)
    {
        SoundManager manager = Instance;
        AudioSource source = manager.Music;
        source.Stop();
        source.clip = clip;
        source.loop = loop;
        source.Play();
        manager.musicOnEnd = runOnEndFunction;
        manager.current = source;
        manager.Apply();
    }

    /// <summary>Plays a sound effect on a source of its own; a volume or pitch of float.MaxValue takes the effects' setting.</summary>
    public static AudioSource PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue,
        float pitch = float.MaxValue, Vector3 location = default(Vector3), SongCallBack runOnEndFunction = null,
        SoundDuckingSetting duckingSetting = SoundDuckingSetting.DoNotDuck, float duckVolume = 0f, float duckPitch = 1f)
    {
        if (clip == null)
            return null;
        SoundManager manager = Instance;
        GameObject holder = new GameObject("SFX " + clip.name);
        holder.transform.SetParent(manager.transform);
        holder.transform.position = location;
        AudioSource source = holder.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = looping;
        source.volume = volume == float.MaxValue ? manager.sfxVolume : volume;
        source.pitch = pitch == float.MaxValue ? manager.sfxPitch : pitch;
        source.mute = manager.sfxMuted;
        if (delay > 0f)
            source.PlayDelayed(delay);
        else
            source.Play();
        manager.effects.Add(new Effect { source = source, onEnd = runOnEndFunction, ducking = duckingSetting, duckVolume = duckVolume });
        manager.current = source;
        manager.Apply();
        return source;
    }

    /// <summary>The source last started by Play or PlaySFX.</summary>
    public static AudioSource GetCurrentAudioSource()
    {
        return Instance.current;
    }

    /// <summary>Fades the source out over the duration, stops it, then calls back.</summary>
    public static void CrossOut(float duration, AudioSource source, SongCallBack callback = null)
    {
        if (source == null)
        {
            if (callback != null)
                callback();
            return;
        }
        Instance.StartCoroutine(Instance.FadeOut(duration, source, callback));
    }

    IEnumerator FadeOut(float duration, AudioSource source, SongCallBack callback)
    {
        float start = source.volume;
        for (float t = 0f; t < duration && source != null; t += Time.deltaTime)
        {
            source.volume = Mathf.Lerp(start, 0f, t / duration);
            yield return null;
        }
        if (source != null)
        {
            source.Stop();
            source.volume = start;
        }
        if (callback != null)
            callback();
    }

    public static void Stop()
    {
        StopMusic();
        StopSFX();
    }

    public static void StopMusic()
    {
        SoundManager manager = Instance;
        manager.musicOnEnd = null;
        manager.Music.Stop();
    }

    public static void StopSFX()
    {
        SoundManager manager = Instance;
        foreach (Effect effect in manager.effects)
        {
            effect.source.Stop();
            Destroy(effect.source.gameObject);
        }
        manager.effects.Clear();
        manager.Apply();
    }

    public static void StopSFXObject(AudioSource source)
    {
        SoundManager manager = Instance;
        Effect effect = manager.effects.Find(e => e.source == source);
        if (effect == null)
            return;
        source.Stop();
        manager.effects.Remove(effect);
        Destroy(source.gameObject);
        manager.Apply();
    }

    public static void SetVolumeMusic(float volume)
    {
        Instance.musicVolume = volume;
        Instance.Apply();
    }

    public static float GetVolumeMusic()
    {
        return Instance.musicVolume;
    }

    public static void SetVolumeSFX(float volume)
    {
        SoundManager manager = Instance;
        manager.sfxVolume = volume;
        foreach (Effect effect in manager.effects)
            effect.source.volume = volume;
    }

    public static float GetVolumeSFX()
    {
        return Instance.sfxVolume;
    }

    public static void SetPitchMusic(float pitch)
    {
        Instance.musicPitch = pitch;
        Instance.Apply();
    }

    public static void SetPitchSFX(float pitch)
    {
        SoundManager manager = Instance;
        manager.sfxPitch = pitch;
        foreach (Effect effect in manager.effects)
            effect.source.pitch = pitch;
    }

    public static void MuteMusic(bool mute)
    {
        Instance.musicMuted = mute;
        Instance.Apply();
    }

    public static void MuteSFX(bool mute)
    {
        SoundManager manager = Instance;
        manager.sfxMuted = mute;
        foreach (Effect effect in manager.effects)
            effect.source.mute = mute;
    }

    public static void Mute(bool mute)
    {
        MuteMusic(mute);
        MuteSFX(mute);
    }

    /// <summary>The music plays at its volume, lowered to the smallest duck volume of the effects that duck it.</summary>
    void Apply()
    {
        float duck = 1f;
        foreach (Effect effect in effects)
        {
            if (effect.ducking != SoundDuckingSetting.DoNotDuck && effect.source.isPlaying)
                duck = Mathf.Min(duck, effect.duckVolume);
        }
        Music.volume = Mathf.Clamp01(musicVolume) * duck;
        Music.pitch = musicPitch;
        Music.mute = musicMuted;
    }

    void Update()
    {
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            Effect effect = effects[i];
            if (effect.source == null || effect.source.isPlaying || effect.source.time < 0f)
                continue;
            effects.RemoveAt(i);
            Destroy(effect.source.gameObject);
            if (effect.onEnd != null)
                effect.onEnd();
        }
        if (music != null && musicOnEnd != null && !music.loop && !music.isPlaying)
        {
            SongCallBack onEnd = musicOnEnd;
            musicOnEnd = null;
            onEnd();
        }
        Apply();
    }
}
