// Stand-in for the DragonBones plug-in's UnityFactory: the one factory of armature data. No data files are loaded
// here (the armatures hold their animations), so there is no cached data for Clear to drop.
namespace DragonBones
{
    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();

        public void Clear(bool disposeData = true) { }
    }
}
