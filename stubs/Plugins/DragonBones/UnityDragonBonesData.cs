// Stand-in for the DragonBones plug-in's UnityDragonBonesData: names the armature data an armature is built from.
namespace DragonBones
{
    public class UnityDragonBonesData
    {
        public string dataName;
    }
}
