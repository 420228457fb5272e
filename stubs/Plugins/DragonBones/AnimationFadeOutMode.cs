// Stand-in for the DragonBones plug-in's AnimationFadeOutMode: which playing states a new one replaces.
namespace DragonBones
{
    public enum AnimationFadeOutMode { SameLayerAndGroup, All }
}
