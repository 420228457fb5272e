// Stand-in for the DragonBones plug-in's EventObject: an armature event and the animation state that raised it.
namespace DragonBones
{
    public class EventObject
    {
        public const string COMPLETE = "complete";

        public string type;
        public AnimationState animationState;
        public UnityArmatureComponent armature;
    }

    public delegate void ListenerDelegate<T>(string type, T eventObject);
}
