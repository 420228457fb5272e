// Stand-in for the DragonBones plug-in's map of an armature's animations by name: a name it does not hold gives null.
using System.Collections.Generic;

namespace DragonBones
{
    public class AnimationDataMap : Dictionary<string, AnimationData>
    {
        public new AnimationData this[string name]
        {
            get => name != null && TryGetValue(name, out AnimationData data) ? data : null;
            set => base[name] = value;
        }
    }
}
