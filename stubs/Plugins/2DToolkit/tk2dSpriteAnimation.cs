// Stand-in for the 2D Toolkit plug-in's tk2dSpriteAnimation: a library of clips, looked up by name.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (tk2dSpriteAnimationClip clip in clips)
            if (clip != null && clip.name == name) return clip;
        return null;
    }
}
