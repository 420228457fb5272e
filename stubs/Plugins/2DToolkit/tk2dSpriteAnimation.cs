// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimation: a library of clips, looked up by name or id.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        int id = GetClipIdByName(name);
        return id < 0 ? null : clips[id];
    }

    public int GetClipIdByName(string name)
    {
        for (int i = 0; i < clips.Length; i++)
            if (clips[i] != null && clips[i].name == name) return i;
        return -1;
    }

    public tk2dSpriteAnimationClip GetClipById(int id) => id >= 0 && id < clips.Length ? clips[id] : null;
}
